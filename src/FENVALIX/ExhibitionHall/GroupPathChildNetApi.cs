/*
 * Wraps the server endpoints for the items inside a group route. Each method fills a QCNetRequest
 * with an endpoint path, an HTTP method and form fields, attaches a completion handler, and hands
 * the request to QCNetManager.instance. Results therefore reach the caller later, through a
 * callback, rather than as return values.
 */
using System;
using UnityEngine;
using BestHTTP;
using Newtonsoft.Json;
using RALNOZA.Manager.Net;

namespace FENVALIX.ExhibitionHall
{
    public class GroupPathChildNetApi : NetApiBase
    {
        public static readonly string ADD_ITEM = "privenia/v1/route/group/item/add";
        public static readonly string UPDATE_ITEM = "privenia/v1/route/group/item/update";
        public static readonly string REMOVE_ITME = "privenia/v1/route/group/item/remove";
        public static readonly string GET_LIST = "privenia/v1/route/group/item/list";

        /// <summary>
        /// Sends the item id under the key "data". The reply body is not read, so onComplete only
        /// signals that the handler ran.
        /// </summary>
        internal void Delete(long netId, System.Action onComplete)
        {
            QCNetRequest req = new QCNetRequest();
            req.api = REMOVE_ITME;
            req.httpMethods = HTTPMethods.Post;
            req.AddData("data", netId);
            req.OnRequestCompleted = (QCNetRequest req, QCResultVO result, string json) =>
            {
                onComplete?.Invoke();
            };
            QCNetManager.instance.Add(req);
        }

        /// <summary>
        /// Links the route held by model into the group route parentId, using the route's server
        /// id.
        /// </summary>
        public void Add(ABasePathModel model, long parentId, Action<GroupPathChildBackVO> onComplete)
        {
            QCNetRequest req = new QCNetRequest();
            req.api = ADD_ITEM;
            req.httpMethods = HTTPMethods.Post;

            req.AddData("groupRouteId", parentId);
            req.AddData("routeId", model.netId);
            // The type field comes from PathManager and is looked up from the model's controller,
            // not from the model itself.
            req.AddData("type", Singleton<PathManager>.Instance.GetPathType(model.controller));

            req.OnRequestCompleted = (QCNetRequest req, QCResultVO result, string json) =>
            {
                // The handler always calls onComplete with the parsed VO; there is no id check
                // here, unlike the add methods of the other APIs.
                var backVO = GroupPathChildBackVO.Deserialize(result.data);
                onComplete?.Invoke(backVO);
            };
            QCNetManager.instance.Add(req);
        }

    }
}
