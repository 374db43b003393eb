/*
 * Turns notifications into pages: POP_MSG opens PopWinPage and TIP_MSG opens TipPage, each with
 * the data's string form. The listeners are added in Awake, so only messages posted after this
 * page wakes are shown.
 */
using System;
using FENVALIX.ExhibitionHall;

namespace _Test.SyraTro
{
    public class MessagePage : BasePage
    {
        public static readonly string PageName = nameof(MessagePage);


        private void Awake()
        {
            NotificationCenter.Instance.AddListener(NotificationCenter.POP_MSG, OnPopMessage);
            NotificationCenter.Instance.AddListener(NotificationCenter.TIP_MSG, OnTipMessage);
        }

        private void OnPopMessage(object data)
        {
            // data must not be null, since ToString is called on it directly.
            PageManager.Instance.LoadPage(PopWinPage.PageName, data.ToString());
        }

        private void OnTipMessage(object data)
        {
            PageManager.Instance.LoadPage(TipPage.PageName, data.ToString());
        }
        public override void Hide()
        {
            gameObject.SetActive(false);
        }

        public override void Show(object args, Action<object> action)
        {
            gameObject.SetActive(true);

        }
    }
}
