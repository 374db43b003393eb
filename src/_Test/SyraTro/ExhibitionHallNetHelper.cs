/*
 * Supplies the callbacks that NetManager.Init installs on QCNetManager: header setup, a
 * pre-request hook, a counter bumped as each request starts, and handlers for transport errors and
 * response-code errors. The shared authorization string is written by GameManager once the token
 * request completes, and it is read here whenever headers are built. A failed request is added
 * back to the queue while its requestTime count is below 3. After that, a PopWinPage shows the API
 * and the error.
 */
using System;
using RALNOZA.Manager.Net;
using BestHTTP;
using UnityEngine;
using Newtonsoft.Json;
using FENVALIX.ExhibitionHall;

namespace _Test.SyraTro
{
    public class ExhibitionHallNetHelper : MonoBehaviour
    {
        /// <summary>
        /// Auth code sent as the x-authorization header. GameManager.OnAuthReqCompleted copies it
        /// from AuthorTokenBackVO.authCode.
        /// </summary>
        public static string authorization;

        public static void OnRequestStarting(QCNetRequest request) {
            // Counts attempts. OnRequestError reads this count to cap retries.
            request.requestTime++;
        }

        public static void OnUploadProgress(QCNetRequest request, float progress)
        {
        }

        public static void OnRequestError(QCNetRequest request, string error) {
            // With requestTime bumped by OnRequestStarting, failures at counts 1 and 2 re-queue
            // the same request. A failure at count 3 falls through to the popup instead.
            if (request.requestTime < 3)
            {
                Debug.Log("Re-attempting API::" + request.api + "\nError::" + error);
                QCNetManager.instance.Add(request);
                return;
            }
            PageManager.Instance.LoadPage<PopWinPage>(PopWinPage.PageName, "Re-attempting API::" + request.api + "\nError::" + error);
        }
        public static void OnResponseCodeError(QCNetRequest request, QCResultVO result, string desc) {
            // Code errors from any API under this prefix are dropped without a popup.
            if (request.api.StartsWith("user/v1/customer"))
            {
                return;
            }
            // Errors from this one API are also silent. Any other API shows desc, or
            // result.message when desc is empty.
            if (request.api != "space/v1/vfile/data/choose/data")
            {
                PageManager.Instance.LoadPage<PopWinPage>(PopWinPage.PageName, desc == string.Empty ? result.message : desc);
            }
        }

        public static void SetHeader(HTTPRequest httpReq, QCNetRequest qcReq)
        {
            httpReq.SetHeader("x-authorization", ExhibitionHallNetHelper.authorization);
            httpReq.SetHeader("Content-Type", "application/json;charset=UTF-8");
            httpReq.SetHeader("appFrom", "pc");
            // Both branches send GameManager.lan, which is the current hall's lng, or "cn" when no
            // hall is loaded.
            if (!ExhibitionHallTool.IsWindowsPlatform)
            {
                httpReq.SetHeader("x-local", GameManager.Instance.lan);
            }
            else
            {
                httpReq.SetHeader("x-local", GameManager.Instance.lan);
            }
            httpReq.SetHeader("appId", ExhibitionHallConst.appId);
        }

        public static void RequstBeforeDelegate(QCNetRequest request)
        {
            // Skipping the check API itself stops the hook from queuing a check for its own
            // request. When authorization equals "-2", a check request is added with the extra
            // true flag before the current request continues.
            if (request.api != "user/v1/authtoken/check")
            {
                if (ExhibitionHallNetHelper.authorization == "-2")
                {
                    QCNetRequest netRequest = new QCNetRequest();
                    netRequest.api = "user/v1/authtoken/check";
                    QCNetManager.instance.Add(netRequest, true);
                }
            }
        }

        public static void SetGetDataDelegate(QCNetRequest netRequest)
        {
        }

        public static void SetHeadDelegate(HTTPRequest request, QCNetRequest netRequest)
        {

            // The check API goes out without x-authorization. Every other request carries the
            // current value.
            if (netRequest.api != "user/v1/authtoken/check")
            {
                request.SetHeader("x-authorization", ExhibitionHallNetHelper.authorization);
            }
        }
    }
}
