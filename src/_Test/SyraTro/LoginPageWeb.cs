/*
 * Runs a combined login and registration page. Two toggles switch the visible form and the enter
 * button's label. The enter button loads a mask page, uses regexes to classify the user name as an
 * email or a phone number, and queues a login or registration request on the single QCNetRequest
 * created in Awake. After a successful login the profile is fetched, stored on GameManager and
 * passed to the callback given to Show, and the page closes. Error replies and rejected input
 * unload the mask and show a message.
 */
using RALNOZA.Manager.Net;
using FENVALIX.ExhibitionHall;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro { 
/// <summary>
/// 登录页
/// </summary>
public class LoginPageWeb : BasePage
{
    public static string PageName = "LoginPageAPP";
    public GameObject setPwdParentWin, forgotPwdParent;
    public InputField userNameInput, codeInput;
    public Button enterBtn; Text enterBtnText;
    public Button forgotPsdBtn, closeBtn;//登录页底下提示 
    public Toggle registerTol, loginTol, showPwdType;
    public GameObject registerChoose, loginChoose;
    public InputField psdTypeInput;
    public Text errorText;
    private QCNetRequest request;
    private string userName;
    private System.Action<object> actionTemp;

    /// <summary>
    /// The stored callback is only replaced when a non-null one is passed, so a later Show without
    /// a callback keeps the earlier one.
    /// </summary>
    public override void Show(object args, System.Action<object> action)
    {
        gameObject.SetActive(true);
        if(action!=null)
            actionTemp = action;
            errorText.text = "";
    }

    

    private void Awake()
    {
        request = new QCNetRequest();
        // The label is taken from the enter button's child rather than set in the inspector. The
        // register and login toggle handlers rewrite it.
        enterBtnText = enterBtn.GetComponentInChildren<Text>();
        enterBtn.onClick.AddListener(OnClickEnterBtn);
        forgotPsdBtn.onClick.AddListener(OnClickForgotPsdBtn);
        registerTol.onValueChanged.AddListener(OnClickRegisterBtn);
        loginTol.onValueChanged.AddListener(OnClickLoginBtn);
        showPwdType.onValueChanged.AddListener(OnClickShowPwd);
        closeBtn.onClick.AddListener(Hide);
    }

    private void OnClickShowPwd(bool isOn)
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

    private void OnClickEnterBtn()
    {
            // The mask stays loaded until it is unloaded by the profile callback, the registration
            // success branch, ErrorText or a rejected user name in SetNetApi.
            PageManager.Instance.LoadPage(UIMaskPage.PageName, null, null);
        SetNetApi();
            request.httpMethods = BestHTTP.HTTPMethods.Post;
        request.OnRequestCompleted = delegate (QCNetRequest requ, QCResultVO updateResult, string updateJson)
        {

            PageManager.Instance.LoadPage(TipPage.PageName, "操作成功", null);
            // loginTol is read when the reply arrives, so the login path fetches the profile while
            // the registration path only unloads the mask.
            if (loginTol.isOn)
                GetUserInfo();
            else
                PageManager.Instance.UnLoadPage(UIMaskPage.PageName);
            // After a registration this switches the form back to login.
            loginTol.isOn = true;
            
        };
            
        // One subscription is added per click, and ErrorText removes it after the first error
        // reply.
        QCNetManager.instance.ResponseCodeError += ErrorText;

    }
    private void ErrorText(QCNetRequest arg1, QCResultVO arg2, string arg3)
    {
        errorText.text = arg2.message;
        QCNetManager.instance.ResponseCodeError -= ErrorText;
            PageManager.Instance.UnLoadPage(UIMaskPage.PageName);

        }
        private void SetNetApi()
    {
        userName = userNameInput.text;

            // Login sends the password plus an email or phone. Registration also sends
            // registerLeadId from the current exhibition hall, and it queues the request only
            // after all fields are added.
            if (loginTol.isOn)
        {
            request.AddData("password", psdTypeInput.text);
                if (EmailisTrue(userName))
            {
                request.AddData("email", userName);
                    request.api = "user/v1/customer/login/email";
                    QCNetManager.instance.Add(request);
            }else if (PhoneIsTrue(userName))
            {
                
                request.AddData("phone", userName);
                    request.api = "user/v1/customer/login/phone";
                    QCNetManager.instance.Add(request);
            }
                else
                {
                    errorText.text = "手机号码或邮箱输入有误";
                    PageManager.Instance.UnLoadPage(UIMaskPage.PageName);
                    
                }
        }
            else
            {
                if (EmailisTrue(userName))
                {
                    request.AddData("email", userName);
                    request.api = "user/v1/customer/register/email";
                }
                else if (PhoneIsTrue(userName))
                {
                    request.AddData("phone", userName);
                    request.api = "user/v1/customer/register/phone";
                }
                else
                {
                    errorText.text = "手机号码或邮箱输入有误";
                    PageManager.Instance.UnLoadPage(UIMaskPage.PageName);
                    return ;
                }
                request.AddData("registerLeadId", GameManager.Instance.currentExhibitionHall.id);
                request.AddData("password", psdTypeInput.text);
                QCNetManager.instance.Add(request);
            }
    }

    /// <summary>
    /// 正则匹配手机号码
    /// </summary>
    private bool PhoneIsTrue(string userName)
    {
        // Accepts exactly 11 digits that start with 1 followed by 3 to 9. For example,
        // "12345678901" fails on its second digit.
        string pattern = @"^1[3-9]\d{9}$";
        if (Regex.IsMatch(userName, pattern))
        {   
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// 正则匹配邮件地址
    /// </summary>
    private bool EmailisTrue(string userName)
    {
        // Needs word characters on both sides of @ and at least one dot part after the domain
        // word. For example, "user@host" fails because nothing matches \.\w+ after host.
        string pattern = @"^\w+([-+.]\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*$";
        if (Regex.IsMatch(userName, pattern))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    private void OnClickRegisterBtn(bool isOn)
    {
        registerChoose.SetActive(isOn);
        loginChoose.SetActive(!isOn);
        enterBtnText.text = "注册";
    }

    private void OnClickLoginBtn(bool isOn)
    {
        registerChoose.SetActive(!isOn);
        loginChoose.SetActive(isOn);
        enterBtnText.text = "登录";
    }

    private void OnClickForgotPsdBtn()
    {

    }


    /// <summary>
    /// 获取相关页面信息信息
    /// </summary>
    private void GetUserInfo()
    {
        QCNetRequest request = new QCNetRequest();
        request.httpMethods = BestHTTP.HTTPMethods.Get;
        request.api = "user/v1/customer/info/get";
        request.OnRequestCompleted = delegate (QCNetRequest requ, QCResultVO updateResult, string updateJson)
        {
            // The reply's data becomes the shared user object. MyInfoMenuUI checks this object for
            // null to decide whether collecting needs a login first.
            GameManager.Instance.cUserBackVO = CUserBackVO.Deserialize(updateResult.data);
            actionTemp?.Invoke(GameManager.Instance.cUserBackVO);
            Hide();
            PageManager.Instance.UnLoadPage(UIMaskPage.PageName);

        };
        QCNetManager.instance.Add(request);
    }

    public override void Hide()
    {
        gameObject.SetActive(false);
    }
}
}
