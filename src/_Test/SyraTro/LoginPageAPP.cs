/*
 * Runs a login-and-register panel. Awake wires the buttons and toggles to their handlers, and Show
 * clears the error text and switches to the password form. The Enter button fills one shared
 * QCNetRequest whose endpoint and fields depend on three things: whether the login toggle is on,
 * whether the user name passes the email or phone check, and the current LoginType. When the
 * request completes, the panel shows a tip and, in login mode, fetches user info. GetUserInfo then
 * either opens the set-password window after a code login, or hides the page and passes the user
 * data to the callback stored by Show. A phone and password used in a password login are saved to
 * prefs, and ShowPwdParent fills them back in and submits at once whenever they exist.
 */
using RALNOZA.Manager.Net;
using UnityEngine;
using UnityEngine.UI;
using FENVALIX.ExhibitionHall;


namespace _Test.SyraTro
{
    /// <summary>
    /// 登录页
    /// </summary>
    public class LoginPageAPP : BasePage
    {
        
        public static string PageName = "LoginPageAPP";
        /// <summary>
        /// Chooses between password and SMS-code login for phone numbers. It is set to Password in
        /// Awake and ShowPwdParent and to Code in ShowCodeParent, and GetUserInfo reads it to
        /// decide whether to open setPwdParentWin.
        /// </summary>
        private LoginType loginType;
        public SetPwdParentWin setPwdParentWin; public ForgetPwdWin forgotPwdParent;
        public GetCodeTimer getCodeTimer; public ProtocolParentWin protocolParentWin;

        public InputField userNameInput, codeInput;
        public Button enterBtn; Text enterBtnText;
        public Button forgotPsdBtn, closeBtn;//登录页底下提示 
        public Toggle registerTol, loginTol, showPwdType,agreeMentToggle;
        public GameObject registerChoose, loginChoose;
        public Text  errorText;

        public GameObject verifyCodeParent; public Button pwdTypeBtn;
        public InputField codeTypeInput;public Toggle getCodeTog;

        public GameObject passwordParent; public Button codeTypeBtn;
        public InputField psdTypeInput;public Button yinsiBtn, useBtn;
    
        /// <summary>
        /// Created once in Awake and reused for every Enter click.
        /// </summary>
        private QCNetRequest request; 

        private string userName;
        /// <summary>
        /// Replaced only when Show receives a non-null action, so a later Show with null keeps the
        /// earlier callback. It is invoked with the user data after a password or email login.
        /// </summary>
        private System.Action<object> actionTemp;
        public enum LoginType
        {
            Code,Password
        }
        public override void Show(object args,System.Action<object> action)
        {
            gameObject.SetActive(true);
            if (action!=null)
            { 
                actionTemp = action;
            }
            errorText.text = "";
            // Every Show falls back to password mode, which also auto-submits when a phone is
            // stored in prefs.
            ShowPwdParent();
        }

        private void Awake()
        {
            request = new QCNetRequest();
            enterBtnText = enterBtn.GetComponentInChildren<Text>();
            enterBtn.onClick.AddListener(OnClickEnterBtn);
            forgotPsdBtn.onClick.AddListener(OnClickForgotPsdBtn);
            registerTol.onValueChanged.AddListener(OnClickRegisterBtn);
            loginTol.onValueChanged.AddListener(OnClickLoginBtn);
            showPwdType.onValueChanged.AddListener(OnClickShowPwd);
            closeBtn.onClick.AddListener(Hide);
            pwdTypeBtn.onClick.AddListener(ShowPwdParent);
            codeTypeBtn.onClick.AddListener(ShowCodeParent);
            getCodeTog.onValueChanged.AddListener(SendValidataCode);
            loginType = LoginType.Password;
            
            yinsiBtn.onClick.AddListener(protocolParentWin.ShowYSWin);
            useBtn.onClick.AddListener(protocolParentWin.ShowUseWin);
        }

        /// <summary>
        /// In login mode the checkbox unmasks or masks the password field. Otherwise it applies to
        /// codeInput, and the field is re-selected after its content type changes.
        /// </summary>
        private void OnClickShowPwd(bool isOn)
        {
            if (loginTol.isOn)
            {
                if (isOn)
                {
                    psdTypeInput.contentType = InputField.ContentType.Standard;
                    psdTypeInput.Select();
                }
                else
                {
                    psdTypeInput.contentType = InputField.ContentType.Password;
                    psdTypeInput.Select();
                }
            }
            else
            {
                if (isOn)
                {
                    codeInput.contentType = InputField.ContentType.Standard;
                    codeInput.Select();
                }
                else
                {
                    codeInput.contentType = InputField.ContentType.Password;
                    codeInput.Select();
                }
            }
        }

        private void OnClickEnterBtn()
        {
            // Nothing is sent until the agreement toggle is on; otherwise only a tip page opens.
            if (!agreeMentToggle.isOn)
            {
                PageManager.Instance.LoadPage(TipPage.PageName, "请阅读隐私条款和遐念协议", null);
                return;
            }
            SetNetApi();
            request.httpMethods = BestHTTP.HTTPMethods.Post;
            // On completion a success tip is shown. In login mode user info is fetched. Setting
            // loginTol on afterwards fires OnClickLoginBtn, so after a successful registration the
            // panel switches to the login form.
            request.OnRequestCompleted = delegate (QCNetRequest requ, QCResultVO updateResult, string updateJson)
            {

                PageManager.Instance.LoadPage(TipPage.PageName, "操作成功", null);
                if (loginTol.isOn)
                    GetUserInfo();
                loginTol.isOn = true;
            };

            // ErrorText shows the server message and removes itself from ResponseCodeError once it
            // runs.
            QCNetManager.instance.ResponseCodeError += ErrorText;

        }
        private void ErrorText(QCNetRequest arg1, QCResultVO arg2, string arg3)
        {
            errorText.text = arg2.message;
            QCNetManager.instance.ResponseCodeError -= ErrorText;
        }
        /// <summary>
        /// Chooses the endpoint from the mode and the user name. In login mode an email goes to the
        /// email endpoint. A phone goes to the phone endpoint in Password mode, or to the validate
        /// endpoint with "mobile" and "validate" fields in Code mode. Anything else sets an error
        /// message and queues nothing. Register mode accepts only a phone and sends it with the
        /// code and the current exhibition hall id.
        /// </summary>
        private void SetNetApi()
        {
            userName = userNameInput.text;
            if (loginTol.isOn)
            {
                if (Singleton<WebGLSiteHelper>.Instance.EmailisTrue(userName))
                {
                    request.AddData("email", userName);
                    request.AddData("password", psdTypeInput.text);
                    request.api = "user/v1/customer/login/email";
                    QCNetManager.instance.Add(request);
                }
                else if (Singleton<WebGLSiteHelper>.Instance.PhoneisTrue(userName))
                {
                    if (loginType == LoginType.Password)
                    {
                        request.AddData("phone", userName);
                        request.AddData("password", psdTypeInput.text);
                        request.api = "user/v1/customer/login/phone";

                        // Saved so that ShowPwdParent can refill both fields and log in again
                        // automatically.
                        Singleton<ExhibitionHallHelper>.Instance.PrefsSetString("LoginPhoneKey", userNameInput.text);
                        Singleton<ExhibitionHallHelper>.Instance.PrefsSetString("LoginPasswordKey", psdTypeInput.text);
                    }
                    else
                    {
                        request.AddData("mobile", userName);
                        request.AddData("validate", codeTypeInput.text);
                        request.api = "user/v1/customer/login/validate";
                    }
                    QCNetManager.instance.Add(request);
                }
                else
                {
                    errorText.text = "手机号码或邮箱输入有误";
                }
            }
            else if (Singleton<WebGLSiteHelper>.Instance.PhoneisTrue(userName))
            {
                request.AddData("phone", userName);
                request.AddData("validate", codeTypeInput.text);
                request.AddData("registerLeadId", GameManager.Instance.currentExhibitionHall.id);
                request.api = NetAPI.REGISTER_PHONE;
                QCNetManager.instance.Add(request);
            }
            else
            {
                errorText.text = "手机号码输入有误";
            }
        }

        /// <summary>
        /// Register mode shows the verification-code section; the password section is not changed
        /// here.
        /// </summary>
        private void OnClickRegisterBtn(bool isOn)
        {
            registerChoose.SetActive(isOn);
            loginChoose.SetActive(!isOn);
            enterBtnText.text = "注册";
            verifyCodeParent.SetActive(isOn);
        }

        /// <summary>
        /// Turning login on hides the code section and shows the password section; turning it off
        /// reverses both.
        /// </summary>
        private void OnClickLoginBtn(bool isOn)
        {
            registerChoose.SetActive(!isOn);
            loginChoose.SetActive(isOn);
            enterBtnText.text = "登录";
            verifyCodeParent.SetActive(!isOn);
            passwordParent.SetActive(isOn);
        }

        private void OnClickForgotPsdBtn()
        {
            forgotPwdParent.ShowWin();
        }


        /// <summary>
        /// 获取相关页面信息信息
        /// </summary>
        public void GetUserInfo()
        {
            // The result is stored on GameManager.cUserBackVO before either branch runs, so both
            // paths see the same data.
            NetApiFactory.GetFactor<CUserNetApi>().GetUserInfo((res) => {
                GameManager.Instance.cUserBackVO = res;
                // After a code login the set-password window opens instead; the page stays visible
                // and the callback is not invoked.
                if (loginType == LoginType.Code)
                {
                    setPwdParentWin.ShowWin();
                }
                else
                {
                    Hide();
                    actionTemp?.Invoke(GameManager.Instance.cUserBackVO);
                }
            });
        }

        private void ShowPwdParent()
        {
            loginType = LoginType.Password;
            passwordParent.SetActive(true);
            verifyCodeParent.SetActive(false);


            // A stored phone triggers auto-login: the agreement toggle is forced on, the stored
            // credentials are filled in, and the flow is submitted.
            if (Singleton<ExhibitionHallHelper>.Instance.PrefsHasKey("LoginPhoneKey"))
            {
                agreeMentToggle.isOn = true;
                userNameInput.text = Singleton<ExhibitionHallHelper>.Instance.PrefsGetString("LoginPhoneKey");
                psdTypeInput.text = Singleton<ExhibitionHallHelper>.Instance.PrefsGetString("LoginPasswordKey");
                

                agreeMentToggle.isOn = true;
                // This passes the agreement check in OnClickEnterBtn because the toggle was set on
                // just above.
                OnClickEnterBtn();
            }
            
        }

        private void ShowCodeParent()
        {
            loginType = LoginType.Code;
            passwordParent.SetActive(false);
            verifyCodeParent.SetActive(true);
            // Each switch to code mode resets the resend timer and clears any previously typed
            // code.
            getCodeTimer.Init();
            codeTypeInput.text = "";
        }

        private void SendValidataCode(bool isOn)
        {
            // Reacts only when the toggle turns on, so switching it off sends nothing.
            if (!isOn)
            {
                return ;
            }
            // Uses its own local request, separate from the shared field, so it does not mix its
            // data with the login request. It sends a GET with the phone taken from userNameInput.
            QCNetRequest request = new QCNetRequest();

            request.httpMethods = BestHTTP.HTTPMethods.Get;
            request.AddData("mobile", userNameInput.text);
            request.api = "user/v1/customer/login/send/message";

            // The completion handler is empty, so the result of sending the code is not handled
            // here.
            request.OnRequestCompleted = delegate (QCNetRequest requ, QCResultVO updateResult, string updateJson)
            {

                
            };
            QCNetManager.instance.Add(request);

        }

        public override void Hide()
        {
            // Only deactivates the object; Show reactivates it and resets the form.
            gameObject.SetActive(false);
        }
    }
}
