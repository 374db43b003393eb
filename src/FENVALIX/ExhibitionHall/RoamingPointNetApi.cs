/*
 * Sends server requests for roaming points, the nodes of a roaming route: add, update, single
 * fetch, removal, and listing either by parent route or by scene site. Every request goes through
 * QCNetRequest and QCNetManager.instance, and results come back through callbacks. A point is tied
 * to its route through parentNetId, so the route's net id must already be set before its points
 * are added. AddPoint in turn stores the point's own server id on the model for later Update and
 * Remove calls.
 */
using System;
using UnityEngine;
using BestHTTP;
using Newtonsoft.Json;
using RALNOZA.Manager.Net;

namespace FENVALIX.ExhibitionHall
{
    public class RoamingPointNetApi : NetApiBase
    {
        public const string ADD_API = "privenia/v1/node/add";
        public const string UPDATE_API = "privenia/v1/node/update";
        public const string LIST_API = "privenia/v1/node/list";
        public const string GET_API = "privenia/v1/node/get";
        public const string REMOVE_API = "privenia/v1/node/remove";

        public void AddPoint(RoamingPointModel pointModel, long sceneSiteId, string lan, Action<RoamingPointBackVO> onComplete)
        {
            QCNetRequest req = new QCNetRequest();
            req.httpMethods = HTTPMethods.Post;
            req.api = ADD_API;
            req.AddData("name", pointModel.name);
            req.AddData("note", pointModel.note);
            req.AddData("sceneSiteId", sceneSiteId);
            // routeId ties the point to its route.
            req.AddData("routeId", pointModel.parentNetId);
            // The point's sort value is sent as the field "no", both here and in Update.
            req.AddData("no", pointModel.sort);
            req.AddData("code", pointModel.code);
            req.AddData("cameraHeight", pointModel.cameraHeight);

            req.OnRequestCompleted = (QCNetRequest req, QCResultVO result, string json) =>
            {
                var backVO = RoamingPointBackVO.Deserialize(result.data);
                // An id of 0 means none came back. The handler logs an error and returns without
                // setting the model's id or calling onComplete.
                if (backVO.id == 0)
                {
                    Debug.LogError($"添加漫游的时候，没有返回netId");
                    return;
                }
                pointModel.SetNetId(backVO.id);
                onComplete?.Invoke(backVO);
            };
            QCNetManager.instance.Add(req);
        }

        /// <summary>
        /// Resends the point's fields keyed by pointModel.netId, which AddPoint set.
        /// </summary>
        public void Update(string lan, RoamingPointModel pointModel, Action onComplete)
        {
            QCNetRequest req = new QCNetRequest();
            req.httpMethods = HTTPMethods.Post;
            req.api = UPDATE_API;
            req.AddData("id", pointModel.netId);
            req.AddData("name", pointModel.name);
            req.AddData("note", pointModel.note);
            req.AddData("routeId", pointModel.parentNetId);
            req.AddData("no", pointModel.sort);
            req.AddData("code", pointModel.code);
            req.AddData("cameraHeight", pointModel.cameraHeight);

            req.OnRequestCompleted = (QCNetRequest req, QCResultVO result, string json) =>
            {
                onComplete?.Invoke();
            };
            QCNetManager.instance.Add(req);
        }

        /// <summary>
        /// This method always answers through onComplete, with null when the id is zero.
        /// </summary>
        public void GetItem(long netId, Action<RoamingPointBackVO> onComplete)
        {
            // A zero id is answered at once with null and no request is sent, so callers must
            // accept a null VO.
            if (netId == 0)
            {
                onComplete?.Invoke(null);
                return;
            }
            QCNetRequest req = new QCNetRequest();
            req.api = GET_API;
            req.httpMethods = HTTPMethods.Get;
            req.AddData("id", netId);
            req.OnRequestCompleted = (QCNetRequest req, QCResultVO result, string json) =>
            {
                var backVO = RoamingPointBackVO.Deserialize(result.data);
                onComplete?.Invoke(backVO);
            };
            QCNetManager.instance.Add(req);
        }

        /// <summary>
        /// Lists the points of one route.
        /// </summary>
        public void GetList(long parentNetId, Action<RoamingPointListBackVO> onComplete)
        {
            QCNetRequest req = new QCNetRequest();
            req.api = LIST_API;
            req.httpMethods = HTTPMethods.Get;
            req.AddData("routeId", parentNetId);
            // Asks for one page of up to 99 points, fewer than the 999 used by GetListBySiteId.
            req.AddData("limit", 99);
            req.AddData("page", 1);
            req.OnRequestCompleted = (QCNetRequest req, QCResultVO result, string json) =>
            {
                // result.data is first serialized back to a JSON string and then parsed, whereas
                // GetListBySiteId passes result.data to Deserialize directly.
                var backVO = RoamingPointListBackVO.Deserialize(JsonConvert.SerializeObject(result.data));
                onComplete?.Invoke(backVO);
            };
            QCNetManager.instance.Add(req);
        }

        /// <summary>
        /// Lists every point of a scene site across its routes, in one page of up to 999.
        /// </summary>
        public void GetListBySiteId(long siteId, Action<RoamingPointListBackVO> onComplete)
        {
            QCNetRequest req = new QCNetRequest();
            req.api = LIST_API;
            req.httpMethods = HTTPMethods.Get;
            req.AddData("sceneSiteId", siteId);
            req.AddData("limit", 999);
            req.AddData("page", 1);
            req.OnRequestCompleted = (QCNetRequest req, QCResultVO result, string json) =>
            {
                var backVO = RoamingPointListBackVO.Deserialize(result.data);
                onComplete?.Invoke(backVO);
            };
            QCNetManager.instance.Add(req);
        }

        /// <summary>
        /// Unlike RoamingPathNetApi.Remove, a zero id is not filtered out here and is sent as it
        /// is.
        /// </summary>
        public void Remove(long netId, Action onComplete)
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

        public void BatchRemove()
        {

        }
    }
}
