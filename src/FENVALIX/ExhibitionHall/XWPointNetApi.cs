/*
 * Manages camera nodes on the server. AddPoint creates one and stores the returned id through
 * SetNetId, and UpdatePoint rewrites its route, order, color and display flag. GetItem, GetList
 * and Remove read or delete nodes, each reporting through a callback.
 */
using UnityEngine;
using RALNOZA.Manager.Net;
using BestHTTP;
using System;
using Newtonsoft.Json;

namespace FENVALIX.ExhibitionHall
{
    public class XWPointNetApi : NetApiBase
    {
        //添加相位点
        public const string ADD_API = "privenia/v1/node/camera/add";
        //更新相位点
        public const string UPDATE_API = "privenia/v1/node/camera/update";
        //相位点列表
        public const string LIST_API = "privenia/v1/node/camera/list";
        //我的点位列表
        public const string LIST_MINE_API = "privenia/v1/node/camera/list/mine";
        //客户点位列表
        public const string LIST_CUSTOMER_API = "privenia/v1/node/camera/list/customer";
        //场景级相位点列表
        public const string LIST_SCENE_API = "privenia/v1/node/camera/list/scene";
        //获取相位点
        public const string GET_API = "privenia/v1/node/camera/get";
        //删除相位点
        public const string REMOVE_API = "privenia/v1/node/camera/remove";

        /// <summary>
        /// 添加相位点
        /// </summary>
        public void AddPoint(XWPointModel point, long sceneSiteId, Action<XWPointBackVO> onComplete)
        {
            QCNetRequest request = new QCNetRequest();
            request.httpMethods = HTTPMethods.Post;
            request.api = ADD_API;
            request.AddData("sceneSiteId", sceneSiteId);
            // Name and note are sent only here, because UpdatePoint does not send them.
            request.AddData("name", point.name);
            request.AddData("note", point.note);
            // The code is built from the sort value, so sort 3 gives xwd3, and two points with the
            // same sort get the same code.
            request.AddData("code", $"xwd{point.sort}");
            request.AddData("sort", point.sort);
            request.AddData("isDisplay", point.isDisplay);
            request.AddData("color", point.color);

            request.OnRequestCompleted = (req, result, json) =>
            {
                XWPointBackVO backVO1 = XWPointBackVO.Deserialize(result.data);
                // A zero id is logged and the handler returns, leaving the point without a net id
                // and the callback uncalled.
                if (backVO1.id == 0)
                {
                    Debug.LogError("添加相位点，服务端没有返回netId");
                    return;
                }
                point.SetNetId(backVO1.id);
                onComplete?.Invoke(backVO1);
            };
            QCNetManager.instance.Add(request);
        }
        public void UpdatePoint(XWPointModel point, long sceneSiteId, string lan, Action onComplete)
        {
            QCNetRequest request = new QCNetRequest();
            request.httpMethods = HTTPMethods.Post;
            request.api = UPDATE_API;
            // The update is keyed by point.netId, and name and note are not part of it.
            request.AddData("id", point.netId);
            request.AddData("sceneSiteId", sceneSiteId);
            // cameraRouteId ties the point to a route in this request, which AddPoint does not
            // send.
            request.AddData("cameraRouteId", point.cameraRouteId);
            // The code is rebuilt from the current sort, so a changed sort also sends a changed
            // code.
            request.AddData("code", $"xwd{point.sort}");
            request.AddData("sort", point.sort);
            request.AddData("color", point.color);
            request.AddData("isDisplay", point.isDisplay);

            request.OnRequestCompleted = (req, result, json) =>
            {
                // The callback runs without reading the reply.
                onComplete?.Invoke();
            };
            QCNetManager.instance.Add(request);
        }

        /// <summary>
        /// 获取相位点
        /// </summary>
        public void GetItem(long netId, Action<XWPointBackVO> onComplete)
        {
            // A zero net id returns null at once without a request.
            if (netId == 0)
            {
                onComplete?.Invoke(null);
                return;
            }
            QCNetRequest request = new QCNetRequest();
            request.api = GET_API;
            request.httpMethods = HTTPMethods.Get;
            request.AddData("id", netId);
            request.OnRequestCompleted = (req, result, json) =>
            {
                XWPointBackVO vo = XWPointBackVO.Deserialize(result.data);
                onComplete?.Invoke(vo);
            };
            QCNetManager.instance.Add(request);
        }

        /// <summary>
        /// 获取列表
        /// </summary>
        public void GetList(long sceneSiteId, Action<XWPointListBackVO> onComplete)
        {
            QCNetRequest request = new QCNetRequest();
            request.api = LIST_API;
            request.httpMethods = HTTPMethods.Get;
            request.AddData("sceneSiteId", sceneSiteId);
            request.AddData("page", 1);
            // Requests page 1 with limit 999 in a single call, the same paging as the route list.
            request.AddData("limit", 999);
            request.OnRequestCompleted = (req, result, json) =>
            {
                // The data is re-serialized to JSON before being deserialized into
                // XWPointListBackVO.
                XWPointListBackVO vo = XWPointListBackVO.Deserialize(JsonConvert.SerializeObject(result.data));
                onComplete?.Invoke(vo);
            };
            QCNetManager.instance.Add(request);
        }
        /// <summary>
        /// 删除
        /// </summary>
        public void Remove(long netId, Action onComplete)
        {
            QCNetRequest request = new QCNetRequest();
            request.api = REMOVE_API;
            request.httpMethods = HTTPMethods.Post;
            // The id goes under the data key, as in the route and image remove calls.
            request.AddData("data", netId);
            request.OnRequestCompleted = (req, result, json) =>
            {
                // onComplete is invoked with ?., so passing null for it is allowed.
                onComplete?.Invoke();
            };
            QCNetManager.instance.Add(request);
        }
        #region 批量操作

        /// <summary>
        /// 批量删除
        /// </summary>
        public void BatchRemove()
        {
        }
        #endregion
    }
}
