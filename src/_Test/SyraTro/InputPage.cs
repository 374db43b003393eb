/*
 * A single-field text prompt page. Show opens it with an optional title and stores a callback.
 * Confirm passes the field's text to that callback and hides the page, while Cancel hides it
 * without calling the callback.
 */
namespace _Test.SyraTro
{
    using System;
    using UnityEngine;
    using UnityEngine.UI;

    public class InputPage : BasePage
    {
        public static string PageName = "Tools/InputPage";
        public Text title;
        public InputField nameInput;
        public Button confirmBtn;
        public Button cancelBtn;

        private Action<string> inputAction;
        void Start()
        {
            this.confirmBtn.onClick.AddListener(this.ConfirmBtnClicked);
            this.cancelBtn.onClick.AddListener(this.CancelBtnClicked);
        }


        public override void Show(object args, System.Action<object> action)
        {
            gameObject.SetActive(true);
            inputAction = action;
            // The field is cleared on every Show so a reused page never carries over the previous
            // entry; when args is null, the title keeps its earlier text.
            nameInput.text = string.Empty;
            if (args != null)
            {
                title.text = args.ToString();
            }
        }

        public override void Hide()
        {
            gameObject.SetActive(false);
        }

        void ConfirmBtnClicked()
        {
            Debug.Log("inputValue:" + nameInput.text);
            inputAction?.Invoke(nameInput.text);
            gameObject.SetActive(false);
        }
        void CancelBtnClicked()
        {
            gameObject.SetActive(false);
        }
    }
}
