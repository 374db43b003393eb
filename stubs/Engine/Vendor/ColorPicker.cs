// Stand-in for ColorPickerUtil's ColorPicker (the colour wheel panel): starts from currentColor; the picked colour is
// newColor with the alpha of alphaSlider. The start may set newColor as the user's pick.
using UnityEngine;
using UnityEngine.UI;

namespace ColorPickerUtil
{
    public class ColorPicker : MonoBehaviour
    {
        public Slider alphaSlider;
        Color picked = Color.white;

        public Color currentColor
        {
            set { picked = value; }
        }

        public Color newColor
        {
            get { return new Color(picked.r, picked.g, picked.b, alphaSlider != null ? alphaSlider.value : picked.a); }
            set { picked = value; }
        }
    }
}
