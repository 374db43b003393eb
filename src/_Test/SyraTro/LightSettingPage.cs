/*
 * Panel for the scene light. The slider writes GameManager.lightIntensity, and the color button
 * opens ColorSelectPage with the light's current color. The picked color is applied to both the
 * light and the button tint. Hide also unloads the color picker and reloads TopBarPage.
 */
using System;
using UnityEngine.UI;
using UnityEngine;

namespace _Test.SyraTro
{
    public class LightSettingPage : BasePage
    {

        public static string PageName = nameof(LightSettingPage);
        public Slider slider;

        public Button colorPickBtn;

        public Button closeBtn;

        private void Awake()
        {
            slider.onValueChanged.AddListener(OnChangeLightIntensity);
            colorPickBtn.onClick.AddListener(OnChangeColor);
            closeBtn.onClick.AddListener(Hide);

        }

        private void OnChangeColor()
        {
            // The callback receives an object; the casts need ColorSelectPage to pass back a boxed
            // Color.
            PageManager.Instance.LoadPage(ColorSelectPage.PageName, GameManager.Instance.myLight.color, (color) =>
            {
                GameManager.Instance.myLight.color = (Color)color;
                colorPickBtn.GetComponent<Image>().color = (Color)color;
            });
        }

        public override void Hide()
        {
            gameObject.SetActive(false);
            PageManager.Instance.UnLoadPage(ColorSelectPage.PageName);
            PageManager.Instance.LoadPage("TopBarPage"); // 重新加载
        }

        public override void Show(object args, Action<object> action)
        {
            gameObject.SetActive(true);

        }

        private void OnChangeLightIntensity(float value)
        {
            GameManager.Instance.lightIntensity = value;
        }
    }
}
