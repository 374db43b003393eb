/*
 * Message popup with confirm and cancel buttons: Show brings it to the front, sets the message and
 * keeps the caller's callback, and each button calls that callback with true or false before
 * hiding. SetStyle picks which buttons appear using bit flags.
 */
using System;
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.UI;


namespace _Test.SyraTro
{
    public class PopWinPage : BasePage
    {
        /// <summary>
        /// The values are bit flags: 1 shows confirm, 2 shows cancel, and 3 is both combined.
        /// </summary>
        public enum PopWinStyle
        {
            POPWIN_STYLE_CONFIRM = 1,
            POPWIN_STYLE_CANCEL = 2,
            POPWIN_STYLE_BOTH = 3
        }

        public static string PageName = "PopWinPage";

        //UI
        public Button confirmBtn;
        public Button cancelBtn;
        public Text msgText;
        /// <summary>
        /// Replaced on every Show, so only the latest caller hears the answer.
        /// </summary>
        System.Action<object> action = null;

        private void Start()
        {
            confirmBtn.onClick.AddListener(OnConfirmBtnClicked);
            cancelBtn.onClick.AddListener(OnCancelBtnClicked);
        }

        public override void Hide()
        {
            gameObject.SetActive(false);
        }

        public override void Show(object args, System.Action<object> _action)
        {
            gameObject.SetActive(true);
            // Last sibling is drawn on top of the other pages under the same parent.
            transform.SetAsLastSibling();
            action = _action;
            // Null args keep the previous message text.
            if (args != null)
            {
                msgText.text = args.ToString();
            }

            // Every Show resets to both buttons; a caller wanting another style must call SetStyle
            // after Show.
            SetStyle(PopWinStyle.POPWIN_STYLE_BOTH);
        }

        void OnConfirmBtnClicked()
        {
            action?.Invoke(true);
            Hide();
        }

        void OnCancelBtnClicked()
        {
            action?.Invoke(false);
            Hide();
        }

        public void SetStyle(PopWinStyle style)
        {
            // For BOTH, 3 & 1 = 1 and 3 & 2 = 2, so both buttons show; for CANCEL, 2 & 1 = 0 hides
            // confirm.
            if ((((int)style) & 1) > 0)
            {
                confirmBtn.gameObject.SetActive(true);
            }
            else
            {
                confirmBtn.gameObject.SetActive(false);
            }

            if ((((int)style) & 2) > 0)
            {
                cancelBtn.gameObject.SetActive(true);
            }
            else
            {
                cancelBtn.gameObject.SetActive(false);
            }

        }
    }
}
