/*
 * Set-password dialog of the app login page. The confirm button posts the entered password to the
 * set-password endpoint through QCNetManager, and when the request completes it shows a tip and
 * closes. The toggle switches the input between plain and masked text.
 */
using BestHTTP;
using RALNOZA.Manager;
using RALNOZA.Manager.Net;
using UnityEngine;
using UnityEngine.UI;
using static UnityEngine.UI.Toggle;

namespace _Test.SyraTro
{
    public class SetPwdParentWin : MonoBehaviour
    {
        public LoginPageAPP pageAPP;

        public Button ignoreBtn;
        public Button surePwdBtn;

        public InputField pwdInput;
        public Toggle showPwdType;
        // Start is called before the first frame update  
        void Start()
        {
            ignoreBtn.onClick.AddListener(HideWin);
            surePwdBtn.onClick.AddListener(SureBtnClick);
            showPwdType.onValueChanged.AddListener(OnClickShowPwd);
        }

        private void OnClickShowPwd(bool isOn)
        {
            if(isOn)
            {
                pwdInput.contentType = InputField.ContentType.Standard;
                // Select after changing contentType puts focus back on the field.
                pwdInput.Select();
            }
            else 
            {
                pwdInput.contentType = InputField.ContentType.Password;
                pwdInput.Select();
            }
        }

        void SureBtnClick()
        {
            RALNOZA.Manager.Net.QCNetRequest request = new RALNOZA.Manager.Net.QCNetRequest();

            request.httpMethods = HTTPMethods.Post;

            request.AddData("password", pwdInput.text);
            request.api = "user/v1/customer/login/set/password";
            // Runs when QCNetManager finishes the request; it shows the tip page with a fixed
            // message and then closes the dialog.
            request.OnRequestCompleted = delegate (QCNetRequest requ, QCResultVO updateResult, string updateJson)
            {
                PageManager.Instance.LoadPage(TipPage.PageName, "设置成功");
                HideWin();
            };
            QCNetManager.instance.Add(request);
        }
        public void ShowWin()
        {
            this.gameObject.SetActive(true);
        }
        private void HideWin()
        {
            // Closing also hides the login page that owns this dialog, so both the ignore button
            // and a completed request leave the login flow.
            pageAPP.Hide();
            this.gameObject.SetActive(false);
        }

        // Update is called once per frame  
        void Update()
        {

        }
    }
}
