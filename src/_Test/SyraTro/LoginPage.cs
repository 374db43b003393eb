/*
 * Login form. Start wires the button and, if the remember toggle is on, fills the fields from
 * PlayerPrefs. After the login response the page shows the message as a tip, then saves or clears
 * the stored credentials. It next starts four independent requests that fill ExhibitionHallConst
 * globals, and hides itself. Only the user-info chain ends by opening StartPage.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using FENVALIX.ExhibitionHall;

namespace _Test.SyraTro
{
    public class LoginPage : BasePage
    {
        public static string PageName = nameof(LoginPage);

        public InputField accountInput;

        public InputField pwdInpt;

        public Button loginBtn;

        public Toggle rememberPwdToggle;

        private void Start()
        {
            loginBtn.onClick.AddListener(OnLogin);
            GetRememberInfo();
        }

        private void OnLogin()
        {
            // Runs once the login response arrives; the later requests read the input fields
            // again, so they use what is typed at that moment.
            NetApiFactory.GetFactor<LoginNetApi>().Login(accountInput.text, pwdInpt.text, req =>
            {
                PageManager.Instance.LoadPage(TipPage.PageName, req.message);

                SetRememberInfo();

                // These four requests are not awaited, so their results can arrive in any order.
                // StartPage waits only on user info and site parameters.
                GetUserInfo();
                GetCommodityType();
                GetSpaceType();
                GetTriggerSearchCategory();
                Hide();
            });
        }

        private void GetUserInfo()
        {
            NetApiFactory.GetFactor<LoginNetApi>().GetUserInfo(accountInput.text, pwdInpt.text, (userBackVO) =>
            {
                GameManager.Instance.user = userBackVO;
                // Nested because the site parameters are requested by the user name that the first
                // call returns.
                NetApiFactory.GetFactor<LoginNetApi>().GetSiteInitParam(GameManager.Instance.user.name, (siteInitParamBackVo) =>
                {
                    ExhibitionHallConst.USER_DEFAULT_DATA = siteInitParamBackVo;
                    PageManager.Instance.LoadPage(StartPage.PageName);
                });
            });
        }

        private void GetCommodityType()
        {
            NetApiFactory.GetFactor<TriggerNetApi>().GetCommodityTypes(comTypeListVO =>
            {
                ExhibitionHallConst.COMMODITY_TYPE_LIST = comTypeListVO;
            });
        }

        private void GetSpaceType()
        {
            NetApiFactory.GetFactor<SpaceNetApi>().GetSpaceTypes(spaceTypeListVO =>
            {
                ExhibitionHallConst.SPACE_TYPE_LIST = spaceTypeListVO;
            });
        }

        private void GetTriggerSearchCategory()
        {
            NetApiFactory.GetFactor<TriggerNetApi>().GetTriggerSearchCategory(cateListVO =>
            {
                ExhibitionHallConst.TRIGGER_SEARCH_CATEGORY_LIST = cateListVO;
                foreach (var item in cateListVO.records)
                {
                    // One condition request per category. Each result is added under that
                    // category's code as its response comes back, in any order.
                    NetApiFactory.GetFactor<TriggerNetApi>().GetTriggerSearchCondition(item.code, (condListVO) =>
                    {
                        ExhibitionHallConst.TRIGGER_SEARCH_CONDITION_LIST.Add(item.code, condListVO);
                    });
                }

            });
        }

        private void GetRememberInfo()
        {
            // Checked once at Start, so the toggle's scene state decides whether fields are
            // pre-filled.
            if (rememberPwdToggle.isOn)
            {
                if (PlayerPrefs.HasKey("account"))
                {
                    accountInput.text = PlayerPrefs.GetString("account");
                }

                if (PlayerPrefs.HasKey("pwd"))
                {
                    pwdInpt.text = PlayerPrefs.GetString("pwd");
                }
            }
        }

        private void SetRememberInfo()
        {
            // The toggle state at login time decides whether both keys are written or both are
            // removed.
            if (rememberPwdToggle.isOn)
            {
                PlayerPrefs.SetString("account", accountInput.text);
                PlayerPrefs.SetString("pwd", pwdInpt.text);
            }
            else
            {
                PlayerPrefs.DeleteKey("account");
                PlayerPrefs.DeleteKey("pwd");
            }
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
