/*
 * A user menu page whose buttons each load another page by name and then hide the menu. Logging
 * out shows a mask page while the request runs. When it returns, the user is cleared, the stored
 * auto-login keys are deleted and a new authorization is requested.
 */
using System;
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class UserMenuPage : BasePage
    {
        public static readonly string PageName = "UserMenuPage";
        public Button myUserInfoBtn;
        public Button myPublishBtn;
        public Button myRemarkBtn;
        public Button myCollectBtn;
        public Button logoutBtn;
        public Button aboutUsBtn;

        void Awake()
        {
            myUserInfoBtn.onClick.AddListener(OnMyUserInfo);
            myPublishBtn.onClick.AddListener(OnMyPublishBtn);
            myRemarkBtn.onClick.AddListener(OnMyRemarkBtn);
            myCollectBtn.onClick.AddListener(OnMyCollectBtn);
            logoutBtn.onClick.AddListener(OnLogoutBtn);
            aboutUsBtn.onClick.AddListener(OnClickAboutUsBtn);
        }

        private void OnClickAboutUsBtn()
        {
            PageManager.Instance.LoadPage(AboutUsPageAPP.PrefabName);
            Hide();
        }

        void OnMyUserInfo()
        {
            PageManager.Instance.LoadPage("PersonalInformationPageAPP");
            Hide();
        }

        public void OnMyPublishBtn()
        {
            PageManager.Instance.LoadPage(MyElementPublishPageAPP.PageName);
            Hide();
        }

        public void OnMyRemarkBtn()
        {
            PageManager.Instance.LoadPage("MyCommentPageAPP");
            Hide();
        }


        void OnMyCollectBtn()
        {
            PageManager.Instance.LoadPage("CollectPageAPP");
            Hide();
        }

        public void OnLogoutBtn()
        {
            // The mask page stays up until the logout callback removes it.
            PageManager.Instance.LoadPage(UIMaskPage.PageName);
            var api = NetApiFactory.GetFactor<LoginNetApi>();
            api.Logout(() =>
            {
                PageManager.Instance.UnLoadPage(UIMaskPage.PageName);
                // The user id is logged before cUserBackVO is set to null, because afterwards it
                // can no longer be read.
                Debug.LogError("logout:" + GameManager.Instance.cUserBackVO.id);
                GameManager.Instance.cUserBackVO = null;
                PageManager.Instance.LoadPage(TipPage.PageName, "已经退出！");
                //登出清除自动登陆
                Singleton<ExhibitionHallHelper>.Instance.PrefsDel("LoginPhoneKey");
                Singleton<ExhibitionHallHelper>.Instance.PrefsDel("LoginPasswordKey");
                //退出登陆 重新授权
                api.GetAuthorizations(data => { ExhibitionHallNetHelper.authorization = data.authCode; });
                Hide();
            });
        }

        public override void Show(object args, Action<object> action)
        {
            gameObject.SetActive(true);
        }

        public override void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
