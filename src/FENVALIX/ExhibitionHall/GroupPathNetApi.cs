/*
 * Sends create, delete and list requests for group routes within a scene site. Each method builds
 * a QCNetRequest, sets its completion handler and passes it to QCNetManager.instance; the reply's
 * data is turned into a back VO and handed to the caller's callback. Add also writes the
 * server-assigned id back into the GroupPathModel, so later calls that key on the model's net id
 * depend on Add having completed first.
 */
using System;
using UnityEngine;
using BestHTTP;
using Newtonsoft.Json;
using RALNOZA.Manager.Net;

namespace FENVALIX.ExhibitionHall
{
    public class GroupPathNetApi : NetApiBase
    {
        private readonly string GET_ITEM = "privenia/v1/route/group/get";
        private readonly string ADD_ITEM = "privenia/v1/route/group/add";
        private readonly string UPDATE_ITEM = "privenia/v1/route/group/update";
        private readonly string REMVOE_ITEM = "privenia/v1/route/group/remove";
        private readonly string GET_LIST = "privenia/v1/route/group/get";
        private readonly string GET_MINE_LIST = "privenia/v1/route/group/list";

        /// <summary>
        /// Posts the model's fields for a new group route under sceneSiteId; onComplete is
        /// optional.
        /// </summary>
        public void Add(long sceneSiteId, GroupPathModel model, Action<GroupPathBackVO> onComplete = null)
        {
            QCNetRequest req = new QCNetRequest();
            req.api = ADD_ITEM;
            req.httpMethods = HTTPMethods.Post;
            req.AddData("sceneSiteId", sceneSiteId);
            req.AddData("name", model.name);
            req.AddData("code", model.code);
            req.AddData("note", model.note);
            req.AddData("status", model.status);
            req.AddData("pauseTime", model.pauseTime);
            req.AddData("isNoStop", model.isNoStop);
            req.OnRequestCompleted = (QCNetRequest req, QCResultVO result, string json) =>
            {
                var backVO = GroupPathBackVO.Deserialize(result.data);
                // An id of 0 means no id came back. The handler logs an error and returns without
                // touching the model or calling onComplete, so a caller waiting on the callback
                // gets nothing.
                if (backVO.id == 0)
                {
                    Debug.LogError($"添加组合路径时候，返回的netId为零");
                    return;
                }
                // The id is stored before the callback runs, so the callback can already rely on
                // the model's net id.
                model.SetNetId(backVO.id);
                onComplete?.Invoke(backVO);
            };
            QCNetManager.instance.Add(req);
        }

        /// <summary>
        /// Posts the group route id under the key "data"; onComplete carries no result.
        /// </summary>
        internal void Delete(long netId, System.Action onComplete)
        {
            QCNetRequest req = new QCNetRequest();
            req.api = REMVOE_ITEM;
            req.httpMethods = HTTPMethods.Post;
            req.AddData("data", netId);
            req.OnRequestCompleted = (QCNetRequest req, QCResultVO result, string json) =>
            {
                onComplete?.Invoke();
            };
            QCNetManager.instance.Add(req);
        }

        /// <summary>
        /// Fetches the site's group routes in a single GET.
        /// </summary>
        internal void GetMineList(long sceneSiteId, Action<GroupPathListBackVO> onComplete)
        {
            QCNetRequest req = new QCNetRequest();
            req.api = GET_MINE_LIST;
            req.httpMethods = HTTPMethods.Get;
            req.AddData("sceneSiteId", sceneSiteId);
            // Page 1 with a limit of 999 asks for up to 999 entries in one page.
            req.AddData("page", 1);
            req.AddData("limit", 999);
            req.OnRequestCompleted = (QCNetRequest req, QCResultVO result, string json) =>
            {
                var backVO = GroupPathListBackVO.Deserialize(result.data);
                onComplete?.Invoke(backVO);
            };
            QCNetManager.instance.Add(req);
        }
    }
}
