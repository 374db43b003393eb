/*
 * Account popup opened by a toggle. Show stores the toggle and sets the login button's label from
 * the current login state. The buttons open the login, collection or user-menu pages. A user
 * counts as logged in when GameManager.Instance.cUserBackVO is present and has a non-empty id. The
 * login button and a logged-in collect click turn the stored toggle off afterwards.
 */
using UnityEngine;
using UnityEngine.UI;
using FENVALIX.ExhibitionHall;

namespace _Test.SyraTro
{
    public class PersonWin : MonoBehaviour
    {
        public Button myReleaseBtn;
        public Button myCommentBtn;
        public Button myCollectBtn;
        public Button loginBtn;
        public Text loginText;

        /// <summary>
        /// Set by Show; the click handlers that turn it off rely on Show having run first.
        /// </summary>
        private Toggle togglePerson;
        public void Awake()
        {
            // Replaces the inspector value with the Text on the login button's own GameObject.
            loginText = loginBtn.GetComponent<Text>();
            myReleaseBtn.onClick.AddListener(MyReleaseClick);
            myCommentBtn.onClick.AddListener(MyCommentClick);
            myCollectBtn.onClick.AddListener(MyCollectClick);
            loginBtn.onClick.AddListener(ChangeLoginState);
        }

        private void MyCollectClick()
        {
            // With no user, the login page opens and the toggle stays on.
            if (GameManager.Instance.cUserBackVO == null)
            {
                PageManager.Instance.LoadPage(LoginPageWeb.PageName);
                return;
            }
            PageManager.Instance.LoadPage("CollectPageAPP");
            togglePerson.isOn = false;
        }

        private void MyCommentClick()
        {
            // The comment and release buttons go straight to UserMenuPage without checking login
            // here.
            PageManager.Instance.LoadPage<UserMenuPage>(UserMenuPage.PageName).OnMyRemarkBtn();
        }

        private void MyReleaseClick()
        {
            PageManager.Instance.LoadPage<UserMenuPage>(UserMenuPage.PageName).OnMyPublishBtn();
        }

        private void ChangeLoginState()
        {
            if (LoginIn())
            {
                LoginOut();
            }
            else
            {
                PageManager.Instance.LoadPage<LoginPageWeb>(LoginPageWeb.PageName);
            }
            togglePerson.isOn=false;
        }


        public void Show(Toggle to,bool show)
        {
            togglePerson = to;
            if(!show)
            {
                gameObject.SetActive(false);
                return;
            }

            // The label shows the logout text when logged in and the login text otherwise.
            loginText.text = LoginIn() ? "退出登录" : "登录";

            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        private bool LoginIn()
        {
            CUserBackVO cUserBackVO = GameManager.Instance.cUserBackVO;
            // A user object with an empty id still counts as logged out.
            if (cUserBackVO == null || string.IsNullOrEmpty(cUserBackVO.id))
                return false;
            return true;
        }

        void LoginOut()
        {
            // The account menu's logout: the server logs out, the saved login is deleted and a new token is fetched.
            PageManager.Instance.LoadPage<UserMenuPage>(UserMenuPage.PageName).OnLogoutBtn();
        }
    }
}
