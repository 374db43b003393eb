/*
 * Manages site favourites on the kwhy/v1/site/favor routes: listing them, adding one, removing one
 * and reading one. Each method builds one QCNetRequest, sets the route and HTTP method, adds its
 * parameters and hands the request to QCNetManager.instance. The add, remove and read calls
 * identify the item by collectId together with an int type. Callbacks are optional and default to
 * null. The list call parses result.data into a CollectListBackVO, and the add and read calls
 * parse it into a CollectBackVO before invoking the callback.
 */
using System;
using RALNOZA.Manager.Net;
using UnityEngine;
using BestHTTP;
using Newtonsoft.Json;

namespace FENVALIX.ExhibitionHall
{
    /// <summary>
    /// Stateless; the class holds only private route constants, so the routes are reachable only
    /// through these methods.
    /// </summary>
    public class CollectSiteElementNetApi : NetApiBase
    {
        /// <summary>
        /// 收集列表
        /// </summary>
        private const string GET_LIST_API = "kwhy/v1/site/favor/page";
        /// <summary>
        /// 删除收集
        /// </summary>
        private const string REMOVE_COLLECT_API = "kwhy/v1/site/favor/remove";
        /// <summary>
        /// 添加收集
        /// </summary>
        private const string ADD_COLLECT_API = "kwhy/v1/site/favor/add";
        /// <summary>
        /// 状态
        /// </summary>
        private const string STATE_COLLECT_API = "kwhy/v1/site/favor/get";

        /// <summary>
        /// 获取收集列表
        /// </summary>
        /// <param name="type"></param>
        /// <param name="status"></param>
        /// <param name="onComplete"></param>
        public void GetCollectList(int type, int status, Action<CollectListBackVO> onComplete = null)
        {
            QCNetRequest request = new QCNetRequest();
            request.api = GET_LIST_API;
            request.httpMethods = HTTPMethods.Get;
            // Page 1 and limit 99 are always sent, so this method cannot ask for any page after
            // the first.
            request.AddData("page", 1);
            request.AddData("limit", 99);
            // type and status narrow the list; their meaning is defined by the server and is not
            // checked here.
            request.AddData("type", type);
            request.AddData("status", status);
            request.OnRequestCompleted = (QCNetRequest req, QCResultVO result, string json) =>
            {
                var info = CollectListBackVO.Deserialize(result.data);
                onComplete?.Invoke(info);
            };
            QCNetManager.instance.Add(request);
        }
        /// <summary>
        /// 移除收集
        /// </summary>
        /// <param name="id"></param>
        /// <param name="type"></param>
        /// <param name="onComplete"></param>
        public void RemoveCollect(long id, int type, Action onComplete = null)
        {
            QCNetRequest request = new QCNetRequest();
            request.api = REMOVE_COLLECT_API;
            request.httpMethods = HTTPMethods.Post;
            // Removal is keyed by collectId plus type, the same pair that AddCollect and
            // GetCollectItem send.
            request.AddData("collectId", id);
            request.AddData("type", type);
            request.OnRequestCompleted = (QCNetRequest req, QCResultVO result, string json) =>
            {
                onComplete?.Invoke();
            };
            QCNetManager.instance.Add(request);
        }

        /// <summary>
        /// 添加收集
        /// </summary>
        /// <param name="id"></param>
        /// <param name="type"></param>
        /// <param name="coverUrl"></param>
        /// <param name="vec3"></param>
        /// <param name="onComplete"></param>
        public void AddCollect(long id, int type, string coverUrl, string vec3, Action<CollectBackVO> onComplete = null)
        {
            QCNetRequest request = new QCNetRequest();
            request.api = ADD_COLLECT_API;
            request.httpMethods = HTTPMethods.Post;
            request.AddData("collectId", id);
            request.AddData("coverUrl", coverUrl);
            // vec3 is sent unchanged under the location key; nothing here checks or parses its
            // format, so callers decide how it is written.
            request.AddData("location", vec3);
            request.AddData("type", type);
            request.OnRequestCompleted = (QCNetRequest req, QCResultVO result, string json) =>
            {
                // The stored favourite comes back as a CollectBackVO.
                var info = CollectBackVO.Deserialize(result.data);
                onComplete?.Invoke(info);
            };
            QCNetManager.instance.Add(request);
        }

        /// <summary>
        /// 获取收集详情
        /// </summary>
        /// <param name="id"></param>
        /// <param name="type"></param>
        /// <param name="OnComplete"></param>
        public void GetCollectItem(long id,int type,Action<CollectBackVO> OnComplete=null)
        {
            QCNetRequest request = new QCNetRequest();
            // The route constant is named for state, but here it reads a single favourite. The
            // result is parsed into the same CollectBackVO that AddCollect returns.
            request.api = STATE_COLLECT_API;
            request.httpMethods = HTTPMethods.Get;
            request.AddData("collectId", id);
            request.AddData("type", type);
            request.OnRequestCompleted = (QCNetRequest req, QCResultVO result, string json) =>
            {
                var info = CollectBackVO.Deserialize(result.data);
                OnComplete?.Invoke(info);

            };
            QCNetManager.instance.Add(request);
        }

    }
}
