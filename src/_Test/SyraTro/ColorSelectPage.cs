/*
 * A color picker page. Show seeds the picker from a Color or Color32 argument, falling back to
 * white for anything else, and keeps the callback. OnSelectColor passes the picker's new color to
 * that callback.
 */
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class ColorSelectPage : BasePage {

        public static string PageName = "ColorSelectPage";

        public ColorPickerUtil.ColorPicker picker;
        public override void Hide()
        {
            this.gameObject.SetActive(false);
        }

        System.Action<object> action;
        public override void Show(object arg, System.Action<object> _action)
        {
            this.gameObject.SetActive(true);
            action = _action;

            Color color = Color.white;
            if(arg is Color32)
            {
                color = (Color32)arg;
            }
            else if(arg is Color)
            {
                color = (Color)arg;
            }

            picker.currentColor =color;
            // Alpha is pushed to the slider separately, so the slider matches the incoming color's
            // transparency.
            picker.alphaSlider.value = color.a;
        }

        public void OnSelectColor()
        {
            // If no callback was given, selecting does nothing; otherwise the callback from the
            // latest Show receives the color.
            action?.Invoke(picker.newColor);
        }
    }
}
