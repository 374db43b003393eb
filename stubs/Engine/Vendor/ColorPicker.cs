// Stand-in for ColorPickerUtil's ColorPicker (the colour wheel panel): starts from currentColor; newColor is the pick (the start may set it) with alphaSlider's alpha.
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
            set
            {
                picked = value;
                if (alphaSlider != null)
                {
                    alphaSlider.value = value.a;
                }
            }
        }

        public Color newColor
        {
            get { return new Color(picked.r, picked.g, picked.b, alphaSlider != null ? alphaSlider.value : picked.a); }
            set { picked = value; }
        }
    }
}
