/*
 * Creates, updates, reads, removes and lists roaming routes for a scene site on the server. Each
 * method builds a QCNetRequest, queues it on QCNetManager.instance and reports back through a
 * callback. AddPath writes the server id into the RoamingPathModel, and Update and Remove key on
 * that id, so a route must be added and its add reply received before it can be updated or
 * removed. The node count sent by AddPath and Update is taken from the model's point list at the
 * time of the call.
 */
using System;
using UnityEngine;
using BestHTTP;
using Newtonsoft.Json;
using RALNOZA.Manager.Net;

namespace FENVALIX.ExhibitionHall
{
    public class RoamingPathNetApi : NetApiBase
    {
        public const string ADD_API = "privenia/v1/route/add";
        public const string UPDATE_API = "privenia/v1/route/update";
        public const string LIST_API = "privenia/v1/route/list";
        public const string GET_API = "privenia/v1/route/get";
        public const string REMOVE_API = "privenia/v1/route/remove";
        public const string BATCH_REMOVE_API = "privenia/v1/cameraroute/batch/remove";

        public const string LIST_MINE_API = "privenia/v1/cameraroute/list/mine";
        public const string LIST_CUSTOMER_API = "privenia/v1/cameraroute/list/customer";
        public const string LIST_SCENE_API = "privenia/v1/cameraroute/list/scene";


        /// <summary>
        /// Registers a new route. pathModel.pointList must not be null, since its Count is sent as
        /// nodeNum.
        /// </summary>
        public void AddPath(RoamingPathModel pathModel, long sceneSiteId, string lan, Action<RoamingPathBackVO> onComplete)
        {
            QCNetRequest req = new QCNetRequest();
            req.api = ADD_API;
            req.httpMethods = HTTPMethods.Post;

            req.AddData("sceneSiteId", sceneSiteId);
            req.AddData("name", pathModel.name);
            req.AddData("code", pathModel.code);
            req.AddData("cameraHeight", pathModel.cameraHeight);
            req.AddData("note", pathModel.note);
            // nodeNum is the count at call time: a route with 4 points sends 4, and points added
            // afterwards need an Update to change it.
            req.AddData("nodeNum", pathModel.pointList.Count);

            req.OnRequestCompleted = (QCNetRequest req, QCResultVO result, string json) =>
            {
                var backVO = RoamingPathBackVO.Deserialize(result.data);
                // An id of 0 means none came back. The handler logs an error and returns before
                // SetNetId and onComplete, so the model keeps its old id and the caller is never
                // called back.
                if (backVO.id == 0)
                {
                    Debug.LogError($"添加漫游路径的时候，没有返回NetId");
                    return;
                }
                pathModel.SetNetId(backVO.id);
                onComplete?.Invoke(backVO);
            };
            QCNetManager.instance.Add(req);
        }

        /// <summary>
        /// Sends id, site, name, note, camera height, code and node count. pathModel must already hold its net
        /// id.
        /// </summary>
        public void Update(long sceneSiteId, string lan, RoamingPathModel pathModel, Action onComplete)
        {
            QCNetRequest req = new QCNetRequest();
            req.api = UPDATE_API;
            req.httpMethods = HTTPMethods.Post;
            req.AddData("id", pathModel.netId);
            req.AddData("sceneSiteId", sceneSiteId);
            req.AddData("name", pathModel.name);
            req.AddData("note", pathModel.note);
            req.AddData("cameraHeight", pathModel.cameraHeight);
            req.AddData("code", pathModel.code);
            req.AddData("nodeNum", pathModel.pointList.Count);

            req.OnRequestCompleted = (QCNetRequest req, QCResultVO result, string json) =>
            {
                onComplete?.Invoke();
            };
            QCNetManager.instance.Add(req);
        }

        /// <summary>
        /// Fetches one route by server id. Unlike RoamingPointNetApi.GetItem, a zero id is still
        /// sent.
        /// </summary>
        public void GetItem(long netId, Action<RoamingPathBackVO> onComplete)
        {
            QCNetRequest req = new QCNetRequest();

            req.api = GET_API;
            req.httpMethods = HTTPMethods.Get;
            req.AddData("id", netId);

            req.OnRequestCompleted = (QCNetRequest req, QCResultVO result, string json) =>
            {
                var backVO = RoamingPathBackVO.Deserialize(result.data);
                onComplete?.Invoke(backVO);
            };
            QCNetManager.instance.Add(req);
        }

        /// <summary>
        /// onComplete is optional and runs before the success log.
        /// </summary>
        public void Remove(long netId, Action onComplete = null)
        {
            // A zero id returns at once with no request and no callback, so a caller must not wait
            // on onComplete for a route with no net id.
            if (netId == 0) return;

            QCNetRequest req = new QCNetRequest();
            req.api = REMOVE_API;
            req.httpMethods = HTTPMethods.Post;
            req.AddData("data", netId);

            req.OnRequestCompleted = (QCNetRequest req, QCResultVO result, string json) =>
            {
                onComplete?.Invoke();
                Debug.Log("删除路径成功");
            };
            QCNetManager.instance.Add(req);
        }

        /// <summary>
        /// Lists the site's routes in a single page of up to 999.
        /// </summary>
        public void GetList(long sceneSiteId, Action<RoamingPathListBackVO> onComplete)
        {
            QCNetRequest req = new QCNetRequest();
            req.api = LIST_API;
            req.httpMethods = HTTPMethods.Get;
            req.AddData("sceneSiteId", sceneSiteId);
            req.AddData("page", 1);
            req.AddData("limit", 999);

            req.OnRequestCompleted = (QCNetRequest req, QCResultVO result, string json) =>
            {
                var backVO = RoamingPathListBackVO.Deserialize(result.data);
                onComplete?.Invoke(backVO);
            };
            QCNetManager.instance.Add(req);
        }

    }
}
