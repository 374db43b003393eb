/*
 * Page that only shows and hides itself; the close button is wired in Awake, and Show ignores its
 * arguments.
 */
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class WebViewPage : BasePage
    {
        public static string PageName = "WebViewPage";

        public Button closeBtn;

        private void Awake()
        {
            closeBtn.onClick.AddListener(Hide);
        }

        public override void Hide()
        {
            gameObject.SetActive(false);
        }

        public override void Show(object args, System.Action<object> action)
        {
            gameObject.SetActive(true);
        }
    }
}
