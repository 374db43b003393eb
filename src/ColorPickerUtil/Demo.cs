using UnityEngine;
using UnityEngine.UI;

namespace ColorPickerUtil
{
    public class Demo : MonoBehaviour
    {
        [SerializeField]
        private ColorPicker colorPicker = null;
        private Image currColor;

        /// <summary>
        /// Opens the color picker.
        /// </summary>
        /// <param name="img">The selected element.</param>
        public void OpenColorPicker(Image img)
        {
            // Remembered so PickColor writes the confirmed colour back to this same image.
            this.currColor = img;
            //The currently selected color
            colorPicker.currentColor = img.color;
        }

        /// <summary>
        /// Picks the color.
        /// </summary>
        public void PickColor()
        {
            // Call only after OpenColorPicker, which sets currColor; before that, currColor is
            // null.
            currColor.color = colorPicker.newColor;
        }
    }
}
