/*
 * Runs a password-reset window. Switching the code toggle on sends the entered phone number to
 * request a verification code. The confirm button posts the phone, the code and both password
 * entries to the reset endpoint, and hides the window when the request completes. Error replies
 * reach a handler that is added to QCNetManager's ResponseCodeError just before the reset request
 * is queued, and that handler removes itself when it fires. ShowWin clears every field and resets
 * the GetCodeTimer before it activates the window.
 */
using RALNOZA.Manager.Net;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class ForgetPwdWin : MonoBehaviour
    {

        public LoginPageAPP pageAPP;
        public InputField phoneInput, codeInput, pwdInput, pwdAgainInput;

        public GetCodeTimer getCodeTimer;
        public Button closeBtn, sureBtn;
        public Toggle getCodeTog;//获取验证码
        public Text timerLessText, errorText;

        private void Start()
        {
            closeBtn.onClick.AddListener(HideWin);
            sureBtn.onClick.AddListener(SureChangePwd);
            getCodeTog.onValueChanged.AddListener(GetCodeClick);
        }

        /// <summary>
        /// 获取验证码
        /// </summary>
        /// <param name="isOn"></param>
        private void GetCodeClick(bool isOn)
        {
            // Switching the toggle off also raises onValueChanged, so only the on transition sends
            // a code request.
            if (!isOn)
            {
                return;
            }
            QCNetRequest request = new QCNetRequest();

            request.httpMethods = BestHTTP.HTTPMethods.Get;
            request.AddData("mobile", phoneInput.text);
            request.api = "user/v1/customer/login/send/retrieve/message";

            request.OnRequestCompleted = delegate (QCNetRequest requ, QCResultVO updateResult, string updateJson)
            {


            };
            QCNetManager.instance.Add(request);

        }

        private void SureChangePwd()
        {
            QCNetRequest request = new QCNetRequest();
            request.httpMethods = BestHTTP.HTTPMethods.Post;
            request.AddData("phone", phoneInput.text);
            request.AddData("verificationCode", codeInput.text);
            request.AddData("onePassword", pwdInput.text);
            request.AddData("twoPassword", pwdAgainInput.text);
            request.api = "user/v1/customer/login/retrieve/password";
            request.OnRequestCompleted = delegate (QCNetRequest requ, QCResultVO updateResult, string updateJson)
            {
                HideWin();
            };

            // A new subscription is added on each submission, and ErrorText unsubscribes itself,
            // so each subscription handles one error reply.
            QCNetManager.instance.ResponseCodeError += ErrorText;
            QCNetManager.instance.Add(request);
        }
        private void ErrorText(QCNetRequest arg1, QCResultVO arg2, string arg3)
        {
            errorText.text = arg2.message;
            QCNetManager.instance.ResponseCodeError -= ErrorText;
        }
        public void ShowWin()
        {
            // The chained assignment sets the error text and all four input fields to empty before
            // the window is shown.
            errorText.text = codeInput.text = phoneInput.text = pwdInput.text =  pwdAgainInput.text = "";
            getCodeTimer.Init();
            gameObject.SetActive(true);
        }

        private void HideWin()
        {
            gameObject.SetActive(false);
        }

    }
}
