/*
 * Settings panel for screen orientation and camera move speed, both kept in
 * GameManager.Instance.settingData. Show runs Init first, which creates default settings when none
 * exist and copies them into the button label and the input field. After that, the button and the
 * field write straight back to those settings. The close button calls Hide directly.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class SettingPage : BasePage
    {
        public static readonly string PageName = "SettingPage";

        public Button closeBtn;

        public Button deviceDirBtn;

        public InputField moveSpeedInput;

        void Awake()
        {
            deviceDirBtn.onClick.AddListener(OnDeviceBtn);
            moveSpeedInput.onEndEdit.AddListener(OnMoveSpeedInput);
            closeBtn.onClick.AddListener(Hide);
        }

        void Init()
        {
            // The defaults are direction true and speed 10; they are made once and then stay on
            // GameManager.
            if (GameManager.Instance.settingData == null)
            {
                GameManager.Instance.settingData = new FENVALIX.ExhibitionHall.SettingData();
                GameManager.Instance.settingData.deviceDirection = true;
                GameManager.Instance.settingData.cameraMoveSpeed = 10;
            }
            deviceDirBtn.GetComponentInChildren<Text>().text = GameManager.Instance.settingData.deviceDirection ? "竖屏" : "横屏";
            moveSpeedInput.text = GameManager.Instance.settingData.cameraMoveSpeed.ToString();
            
        }

        void OnDeviceBtn()
        {
            GameManager.Instance.settingData.deviceDirection = !GameManager.Instance.settingData.deviceDirection;
            // True selects LandscapeLeft and false selects Portrait. The label set below names the
            // other orientation, 竖屏 for true and 横屏 for false, which is the one the next press
            // switches to.
            if (GameManager.Instance.settingData.deviceDirection)
            {
                Screen.orientation = ScreenOrientation.LandscapeLeft;
            }
            else
            {
                Screen.orientation = ScreenOrientation.Portrait;
            }
            deviceDirBtn.GetComponentInChildren<Text>().text = GameManager.Instance.settingData.deviceDirection ? "竖屏" : "横屏";
        }

        void OnMoveSpeedInput(string value)
        {
            float speed = 0;
            // Text that doesn't parse as a float leaves the stored speed unchanged, but the field
            // keeps the typed text.
            if (float.TryParse(value, out speed))
            {
                GameManager.Instance.settingData.cameraMoveSpeed = speed;
            }
        }


        public override void Hide()
        {
            gameObject.SetActive(false);
        }

        public override void Show(object args, Action<object> action)
        {
            Init();
            gameObject.SetActive(true);
        }
    }
}
