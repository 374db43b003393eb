/*
 * Once shown, the page listens to the Unity log and, on each message of type Error, fills a text
 * panel with the message, stack trace and type and brings itself to the front. The close button
 * hides the red image and the panel and empties the text.
 */
using System;
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class DeveloperPage : BasePage
    {
        public static string PageName = "DeveloperPage";

        public Image redImg;
        public Button closeBtn;
        public Text contentText;

        public GameObject contentPanel;

        private void Start()
        {
            closeBtn.onClick.AddListener(OnCloseBtnClicked);
        }

        public override void Show(object args, Action<object> action)
        {
            gameObject.SetActive(true);
            // The log handler is attached here rather than in Start, so errors are captured only
            // after the page has been shown at least once.
            Application.logMessageReceived += HandleLog;
            contentPanel.gameObject.SetActive(false);
            redImg.gameObject.SetActive(false);
        }

        public override void Hide()
        {
            gameObject.SetActive(false);
        }

        public void HandleLog(string condition, string stackTrace, LogType type)
        {
            if (type == LogType.Error)
            {
                if (contentPanel == null)
                {
                    return;
                }

                contentPanel.gameObject.SetActive(true);

                contentText.text = string.Format("condition = {0} \n stackTrace = {1} \n type = {2}", condition,
                    stackTrace, type);

                // Making this page the last sibling lets Unity UI draw it above the other pages
                // under the same parent, so the error panel stays visible.
                GetComponent<RectTransform>().SetAsLastSibling();
            }
        }

        private void OnCloseBtnClicked()
        {
            redImg.gameObject.SetActive(false);
            contentText.text = string.Empty;
            contentPanel.gameObject.SetActive(false);
        }
    }
}
