/*
 * User-session and upload calls. Every method builds a request, sets one of the path constants,
 * the HTTP method and its parameters, attaches a completion callback, and queues it on
 * QCNetManager.instance, so results arrive asynchronously. The callbacks differ in how they treat
 * the response: GetAuthorizations and GetSiteInitParam deserialize result.data, Login hands back
 * the raw QCResultVO, Logout reports only completion, GetUserInfo reports a failure through
 * SendErrorMsg instead of the callback, and PostFile forwards the raw request, result and JSON
 * while sending progress and errors to the NetApiBase helpers.
 */
using BestHTTP;
using Newtonsoft.Json;
using RALNOZA.Manager.Net;
using System;
using System.IO;
using UnityEngine;

namespace FENVALIX.ExhibitionHall
{
    public class LoginNetApi : NetApiBase
    {
        public const string USER_GET_AUTHORIZATION = "user/v1/authtoken/check";
        public const string USER_LOING = "open/user/v1/login/phone";
        public const string USER_LOGIN_OUT = "user/v1/customer/info/login/out";
        public const string GET_USER_INFO = "user/v1/info/get";
        public const string POST_FILE = "common/v1/file/upload";
        public const string SITE_INIT_PARAM_GET = "privenia/v1/siteinitparam/get";

        /// <summary>
        /// Sends a GET with no parameters and deserializes result.data into an AuthorTokenBackVO.
        /// </summary>
        public void GetAuthorizations(Action<AuthorTokenBackVO> onComplete)
        {
            QCNetRequest request = new QCNetRequest();
            request.api = USER_GET_AUTHORIZATION;
            request.httpMethods = HTTPMethods.Get;
            Debug.Log("apiUrl :" + request.apiUrl);
            request.OnRequestCompleted = (req, result, json) =>
            {
                onComplete?.Invoke(AuthorTokenBackVO.Deserialize(result.data));
            };
            QCNetManager.instance.Add(request);
        }


        /// <summary>
        /// Posts phone and password and passes the unparsed QCResultVO, so the caller must check
        /// its contents itself.
        /// </summary>
        public void Login(string phone, string pwd, Action<QCResultVO> onComplete)
        {
            QCNetRequest request = new QCNetRequest();
            request.api = USER_LOING;
            request.httpMethods = HTTPMethods.Post;
            request.AddData("phone", phone);
            request.AddData("password", pwd);
            request.OnRequestCompleted = (req, result, json) =>
            {
                onComplete?.Invoke(result);
            };
            QCNetManager.instance.Add(request);
        }


        public void Logout(Action onComplete)
        {
            QCNetRequest request = new QCNetRequest();
            request.api = USER_LOGIN_OUT;
            request.httpMethods = HTTPMethods.Post;
            request.OnRequestCompleted = (req, result, json) =>
            {
                onComplete?.Invoke();
            };
            QCNetManager.instance.Add(request);
        }


        /// <summary>
        /// When deserialization yields null, an error message is sent and onComplete is never
        /// invoked, so callers must not wait on the callback alone.
        /// </summary>
        public void GetUserInfo(string phone, string pwd, Action<UserBackVO> onComplete)
        {
            QCNetRequest request = new QCNetRequest();
            request.api = GET_USER_INFO;
            request.httpMethods = HTTPMethods.Post;
            request.AddData("phone", phone);
            request.AddData("password", pwd);
            request.OnRequestCompleted = (req, result, json) =>
            {
                UserBackVO userVo = UserBackVO.Deserialize(result.data);
                if (userVo == null)
                {
                    SendErrorMsg("获取用户信息失败");
                    return;
                }
                onComplete?.Invoke(userVo);
            };
            QCNetManager.instance.Add(request);
        }

        /// <summary>
        /// The user id is sent as the "userid" query parameter.
        /// </summary>
        public void GetSiteInitParam(string userId, Action<SiteInitParamBackVO> onComplete)
        {
            QCNetRequest request = new QCNetRequest();
            request.httpMethods = HTTPMethods.Get;
            request.api = SITE_INIT_PARAM_GET;
            request.AddData("userid", userId);
            request.OnRequestCompleted = (requ, updateResult, updateJson) =>
            {
                SiteInitParamBackVO serverBack = SiteInitParamBackVO.Deserialize(updateResult.data);
                onComplete?.Invoke(serverBack);
            };
            QCNetManager.instance.Add(request);
        }

        /// <summary>
        /// Uploads the bytes in obj as a multipart field named "file" under the "audio" module;
        /// localPath supplies only the extension and the progress text.
        /// </summary>
        public void PostFile(byte[] obj, string localPath, Action<QCNetRequest, QCResultVO, string> onComplete)
        {
            QCNetUploadRequest request = new QCNetUploadRequest();
            request.content = obj;
            request.api = POST_FILE;
            request.httpMethods = HTTPMethods.Post;

            request.moduleName = "audio";
            request.fieldName = "file";
            // Path.GetExtension keeps only the extension with its dot, so "clips/intro.wav"
            // becomes ".wav".
            request.fileNameWithExtension = Path.GetExtension(localPath);

            request.OnUploadProgress = (req, process) =>
            {
                // Each progress update is sent as text naming the local path and the current
                // progress value.
                SendProcess(string.Format("正在上传{0},[{1}]", localPath, process));
            };
            request.OnRequestCompleted = (req, result, json) =>
                            {
                                onComplete?.Invoke(req, result, json);
                            };
            // Upload errors are routed to SendErrorMsg; onComplete is attached only to the
            // completed handler.
            request.OnRequestError = (req, err) =>
            {
                SendErrorMsg(err);
            };
            QCNetManager.instance.Add(request);
        }
    }
}
