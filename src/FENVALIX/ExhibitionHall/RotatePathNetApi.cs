/*
 * Manages rotate routes on the server: adding one to a scene site, updating it, fetching one route
 * or a site's list, and removing it. Each call fills a QCNetRequest, queues it on
 * QCNetManager.instance and hands the deserialized reply to the callback. AddPath stores the
 * server id on the RotatePathModel, and Update sends that id, so the add reply must arrive before
 * an update is sent.
 */
using System;
using UnityEngine;
using BestHTTP;
using Newtonsoft.Json;
using RALNOZA.Manager.Net;

namespace FENVALIX.ExhibitionHall
{
    public class RotatePathNetApi : NetApiBase
    {
        /// <summary>
        /// The endpoint paths are public, mutable instance fields, so any code holding an instance
        /// can change where a request goes before calling a method.
        /// </summary>
        public string ADD_API = "privenia/v1/route/rotate/add";
        public string UPDATE_API = "privenia/v1/route/rotate/update";
        public string LIST_API = "privenia/v1/route/rotate/list";
        public string GET_API = "privenia/v1/route/rotate/get";
        public string REMOVE_API = "privenia/v1/route/rotate/remove";
        public string BATCH_REMOVE_API = "privenia/v1/rotateroute/batch/remove";
        public string LIST_MINE_API = "privenia/v1/route/rotate/list/mine";
        public string LIST_CUSTOMER_API = "privenia/v1/route/rotate/list/customer";
        public string LIST_SCENE_API = "privenia/v1/route/rotate/list/scene";
        public string getLngApi = "privenia/v1/route/rotate/lng/get";

        /// <summary>
        /// Posts the name, note, code, experience mode and site for a new rotate route.
        /// </summary>
        public void AddPath(RotatePathModel model, long sceneSiteId, string lan, Action<RotatePathBackVO> onComplete)
        {
            QCNetRequest req = new QCNetRequest();
            req.api = ADD_API;
            req.httpMethods = HTTPMethods.Post;

            req.AddData("name", model.name);
            req.AddData("note", model.note);
            req.AddData("code", model.code);
            req.AddData("experienceMode", model.experienceMode);
            req.AddData("sceneSiteId", sceneSiteId);

            req.OnRequestCompleted = (QCNetRequest req, QCResultVO result, string json) =>
            {
                var backVO = RotatePathBackVO.Deserialize(result.data);
                // An id of 0 means none came back. The handler logs an error and returns before
                // SetNetId, so neither the model nor onComplete sees the reply.
                if (backVO.id == 0)
                {
                    Debug.LogError($"添加旋转路径的时候，没有返回NetId");
                    return;
                }
                model.SetNetId(backVO.id);
                onComplete?.Invoke(backVO);
            };
            QCNetManager.instance.Add(req);
        }

        /// <summary>
        /// Sends only the id, site and code; no other fields of item are part of this request.
        /// </summary>
        public void Update(RotatePathModel item, long sceneSiteId, Action onComplete)
        {
            QCNetRequest req = new QCNetRequest();
            req.api = UPDATE_API;
            req.httpMethods = HTTPMethods.Post;
            req.AddData("id", item.netId);
            req.AddData("sceneSiteId", sceneSiteId);
            req.AddData("code", item.code);
            req.OnRequestCompleted = (QCNetRequest req, QCResultVO result, string json) =>
            {
                onComplete?.Invoke();
            };
            QCNetManager.instance.Add(req);
        }

        /// <summary>
        /// Fetches one rotate route by server id and passes the parsed VO to onComplete.
        /// </summary>
        public void GetItem(long netId, Action<RotatePathBackVO> onComplete)
        {
            QCNetRequest req = new QCNetRequest();

            req.api = GET_API;
            req.httpMethods = HTTPMethods.Get;
            req.AddData("id", netId);

            req.OnRequestCompleted = (QCNetRequest req, QCResultVO result, string json) =>
            {
                var backVO = RotatePathBackVO.Deserialize(result.data);
                onComplete?.Invoke(backVO);
            };
            QCNetManager.instance.Add(req);
        }

        /// <summary>
        /// Lists up to 999 rotate routes of the site in one page; onComplete may be null.
        /// </summary>
        public void GetList(long sceneSiteId, Action<RotatePathListBackVO> onComplete = null)
        {
            QCNetRequest req = new QCNetRequest();
            req.api = LIST_API;
            req.httpMethods = HTTPMethods.Get;
            req.AddData("sceneSiteId", sceneSiteId);
            req.AddData("page", 1);
            req.AddData("limit", 999);

            req.OnRequestCompleted = (QCNetRequest req, QCResultVO result, string json) =>
            {
                // The reply data is re-serialized to a JSON string and logged, then parsed into
                // the list VO, which is logged again before the callback.
                var params_json = JsonConvert.SerializeObject(result.data);

                Debug.Log(params_json);
                var backVO = RotatePathListBackVO.Deserialize(params_json);

                Debug.Log(backVO);
                onComplete?.Invoke(backVO);
            };
            QCNetManager.instance.Add(req);
        }

        /// <summary>
        /// There is no zero-id check here: the id is posted under "data" whatever its value.
        /// </summary>
        public void Remove(long netId, Action onComplete = null)
        {
            QCNetRequest req = new QCNetRequest();
            req.api = REMOVE_API;
            req.httpMethods = HTTPMethods.Post;
            req.AddData("data", netId);
            req.OnRequestCompleted = (QCNetRequest req, QCResultVO result, string json) =>
            {
                onComplete?.Invoke();
            };
            QCNetManager.instance.Add(req);
        }
    }
}
