/*
 * Dialog that edits the shared AutoSaveData held by GameManager. Show copies the open, loop and
 * interval values into local fields, fills the controls with the interval in minutes, disables
 * confirm and registers listeners; Hide removes them again. Changing the toggle or the input only
 * alters the local copies and enables confirm through IsEditor. Confirm writes the copies back,
 * starts or stops the timer and saves the settings as JSON in PlayerPrefs under a key built from
 * the user's phone. While the page is shown, it receives countdown text through shutDownAction.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.EventSystems;
using FENVALIX.Common;
using FENVALIX.ExhibitionHall;
using Newtonsoft.Json;

namespace _Test.SyraTro
{
    public class AutoSavePage : BasePage
    {
        public static string PageName = "AutoSavePage";
        public Toggle openToggle;
        public InputField intervalTimeInput;
        public Text timeDescript;
        public Button closeBtn;
        public Button confirmBtn;
        public Text excessTime;

        private bool isEditor;
        /// <summary>
        /// The setter enables confirm on every assignment, even when the value is false.
        /// </summary>
        private bool IsEditor //是否编辑
        {
            get
            {
                return isEditor;
            }
            set
            {
                isEditor = value;
                confirmBtn.interactable = true;
            }
        }
        private bool isOpen;
        private bool isLoop;
        private int intervalTime;

        private void Register()
        {
            openToggle.onValueChanged.AddListener(OnOpenToggleClicked);
            intervalTimeInput.onEndEdit.AddListener(OnIntervalTimeInput);
            closeBtn.onClick.AddListener(OnCloseBtnClicked);
            confirmBtn.onClick.AddListener(OnConfirmBtnClicked);
            // Subscribing here and unsubscribing in UnRegister limits countdown updates to the
            // time the page is shown.
            GameManager.Instance.autoSaveData.shutDownAction += ReciveShutDownAction;
        }

        private void UnRegister()
        {
            EventTriggerHelper.RemoveTrigger(openToggle.gameObject, EventTriggerType.PointerUp);
            intervalTimeInput.onEndEdit.RemoveListener(OnIntervalTimeInput);
            closeBtn.onClick.RemoveListener(OnCloseBtnClicked);
            confirmBtn.onClick.RemoveListener(OnConfirmBtnClicked);
            GameManager.Instance.autoSaveData.shutDownAction -= ReciveShutDownAction;
        }

        public override void Show(object args, Action<object> action)
        {
            this.gameObject.SetActive(true);
            isOpen = GameManager.Instance.autoSaveData.open;
            isLoop = GameManager.Instance.autoSaveData.isLoop;
            intervalTime = GameManager.Instance.autoSaveData.intervalTime;
            openToggle.isOn = isOpen;
            intervalTimeInput.interactable = isOpen;
            // Integer division: 330 s is shown as "5".
            intervalTimeInput.text = (intervalTime / 60).ToString(); //先强制把秒转为分钟
            if (isOpen)
            {
                timeDescript.text = "距离下次保存时间：" + Utils.Second_2_HMS(intervalTime);
            }
            else
            {
                timeDescript.text = "自动保存关闭";
            }
            // Confirm starts disabled and is enabled only by an edit.
            confirmBtn.interactable = false;
            Register();
        }
        public override void Hide()
        {
            UnRegister();
            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// 点击开关
        /// </summary>
        /// <param name="data"></param>
        private void OnOpenToggleClicked(bool data)
        {
            isOpen = data;
            intervalTimeInput.interactable = isOpen;
            IsEditor = true;
        }
        /// <summary>
        /// 输入时间输入框
        /// </summary>
        private void OnIntervalTimeInput(string value)
        {
            // Input that is not a number or is 4 or less shows a tip and leaves intervalTime
            // unchanged; "6" becomes 360 seconds.
            if (!int.TryParse(value, out int min) || min <= 4)
            {
                PageManager.Instance.LoadPage(TipPage.PageName, "最小间隔为5分钟");
                return;
            }
            min = min * 60;
            intervalTime = min;
            IsEditor = true;
        }
        /// <summary>
        /// 点击关闭
        /// </summary>
        private void OnCloseBtnClicked()
        {
            Hide();
        }
        /// <summary>
        /// 点击确认
        /// </summary>
        private void OnConfirmBtnClicked()
        {
            GameManager.Instance.autoSaveData.open = isOpen;
            GameManager.Instance.autoSaveData.intervalTime = intervalTime;
            // isLoop has no control on this page, so it is written back as it was read in Show.
            GameManager.Instance.autoSaveData.isLoop = isLoop;

            confirmBtn.interactable = false; //确认一次就不给点了
            if (isOpen)
            {
                // StartTimer checks the minimum interval again and shows its own popup if it
                // refuses.
                GameManager.Instance.autoSaveData.StartTimer();
            }
            else
            {
                GameManager.Instance.autoSaveData.StopTimer();
            }

            if (GameManager.Instance.autoSaveData.open)
            {
                timeDescript.text = "距离下次自动保存还剩:" + FENVALIX.ExhibitionHall.Utils.Second_2_HMS(intervalTime);
            }
            else
            {
                timeDescript.text = "自动保存关闭";
            }


            //存储数据
            JsonSerializerSettings setting = new JsonSerializerSettings()
            {
                TypeNameHandling = TypeNameHandling.None
            };
            // Indented JSON without type names, stored under the phone number plus "_autoSaveData"
            // so each user keeps their own settings.
            string json = JsonConvert.SerializeObject(GameManager.Instance.autoSaveData, Newtonsoft.Json.Formatting.Indented, setting);
            PlayerPrefs.SetString(GameManager.Instance.user.phone + "_autoSaveData", json);
            // PlayerPrefs.Save writes the preferences out now instead of waiting for the
            // application to quit.
            PlayerPrefs.Save();
        }

        private void ReciveShutDownAction(string value)
        {
            // Receives the countdown strings published by AutoSaveData.OnUpdate.
            timeDescript.text = value;
        }
    }
}
