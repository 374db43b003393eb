/*
 * Keeps camera routes made of nodes in step with the server. AddPath, UpdateData and AddUpdate
 * push XWPathModel data, and AddPath and AddUpdate write server ids back through SetNetId.
 * AddUpdate walks every path in PathManager and fires one completion after all uploads and skips
 * are counted. GetItem and GetList read routes, Remove deletes one, and AddPoint and DeletePoint
 * each link or unlink node ids on a route in one request.
 */
using System.Collections.Generic;
using UnityEngine;
using RALNOZA.Manager.Net;
using BestHTTP;
using System;
using Newtonsoft.Json;

namespace FENVALIX.ExhibitionHall
{
    public class XWPathNetApi:NetApiBase
    {
        //添加相位路径
        public const string ADD_API = "privenia/v1/route/camera/add";
        //更新相位路径
        public const string UPDATE_API = "privenia/v1/route/camera/update";
        //相位路径列表
        public const string LIST_API = "privenia/v1/route/camera/list";
        //获取相位路径
        public const string GET_API = "privenia/v1/route/camera/get";
        //删除相位路径
        public const string REMOVE_API = "privenia/v1/route/camera/remove";
        //我的点位列表
        public const string LIST_MINE_API = "privenia/v1/route/camera/list/mine";
        //客户点位列表
        public const string LIST_CUSTOMER_API = "privenia/v1/route/camera/list/customer";
        //场景级路径列表
        public const string LIST_SCENE_API = "privenia/v1/route/camera/list/scene";

        /// <summary>
        /// 添加相位路径
        /// </summary>
        public void AddPath(XWPathModel pathModel, long sceneSiteId, string lan, Action<XWPathBackVO> onComplete)
        {
            // lng is taken from the lan argument, not from the model, while AddUpdate sends
            // pathModel.lng.
            QCNetRequest request = new QCNetRequest();
            request.httpMethods = HTTPMethods.Post;
            request.api = ADD_API;
            request.AddData("sceneSiteId", sceneSiteId);
            request.AddData("name", pathModel.name);
            request.AddData("code", pathModel.code);
            request.AddData("lng", lan);
            // isRepeat goes out as 1 or 0 rather than as a boolean.
            request.AddData("isRepeat", pathModel.isRepeat ? 1 : 0);
            request.AddData("experienceMode", pathModel.experienceMode);
            request.AddData("note", pathModel.note);
            // nodeNum is the local point count. The points themselves are not sent here and are
            // linked separately through AddPoint.
            request.AddData("nodeNum", pathModel.pointList.Count);
            request.AddData("status", pathModel.status);

            request.OnRequestCompleted = (req, result, json) =>
            {
                /*
                 * { 
                 *  "code": 200,
                 *  "message": "success",
                 *  "timestamp": 0,
                 *  "data": {
				 *      "id": 1, 实体id
				 *      "createDate": "2020-09-29T02:24:33.492Z" 创建时间				 
				 *  }
                 * }
                 */
                XWPathBackVO vo = XWPathBackVO.Deserialize(result.data);
                // With a zero id the error is logged and the handler returns, so the model gets no
                // net id and onComplete is not called.
                if (vo.id == 0)
                {
                    Debug.LogError("添加相位路径的时候，没有返回NetId");
                    return;
                }
                // Stores the id from the reply in the model through SetNetId before the caller is
                // told.
                pathModel.SetNetId(vo.id);
                onComplete?.Invoke(vo);
            };
            QCNetManager.instance.Add(request);
        }
        /// <summary>
        /// 更新漫游路线
        /// </summary>
        public void UpdateData(XWPathModel model, long sceneSiteId, Action onComplete = null)
        {
            QCNetRequest request = new QCNetRequest();
            request.api = UPDATE_API;
            request.httpMethods = HTTPMethods.Post;
            // Sends only id, scene, name, note, code and node count; repeat flag, mode and status
            // are left as they are on the server.
            request.AddData("id", model.netId);
            request.AddData("sceneSiteId", sceneSiteId);
            request.AddData("name", model.name);
            request.AddData("note", model.note);
            request.AddData("code", model.code);
            request.AddData("nodeNum", model.pointList.Count);
            request.OnRequestCompleted = (req, result, json) =>
            {
                // The reply is not read, and onComplete runs whenever the handler does.
                onComplete?.Invoke();
            };
            QCNetManager.instance.Add(request);
        }
        /// <summary>
        /// 批量添加更新相位路径
        /// </summary>
        public void AddUpdate(long sceneSiteId,Action onComplete)
        {
            // doneIndex is shared by the loop and every request closure. It counts both skipped
            // models and finished requests, and onComplete fires when it reaches total. For
            // example, with 3 models where the first needs no upload, the loop sets doneIndex to 1
            // and queues 2 requests, whose replies raise it to 2 and then 3, and the third step
            // calls onComplete.
            int doneIndex = 0;
            int total = 0;
            List<XWPathModel> modelList = PathManager.Instance.GetModels<XWPathModel>();
            // With no paths at all the callback runs at once.
            if (modelList.Count == 0)
            {
                onComplete?.Invoke();
                return;
            }
            total = modelList.Count;
            foreach (XWPathModel pathModel in modelList)
            {
                // A model that does not need upload counts as done straight away. If that brings
                // doneIndex to total, as when every model is skipped, onComplete runs here and the
                // method returns.
                if (pathModel.isNeedUpload == false)
                {
                    doneIndex++;
                    if (doneIndex >= total)
                    {
                        onComplete?.Invoke();
                        return;
                    }
                    continue;
                }
                QCNetRequest request = new QCNetRequest();
                request.httpMethods = HTTPMethods.Post;
                // A zero netId means the route is not yet on the server, so it is added. Otherwise
                // it is updated, with its id in the request.
                if (pathModel.netId == 0)
                {
                    request.api = ADD_API;
                }
                else
                {
                    request.api = UPDATE_API;
                    request.AddData("id", pathModel.netId);
                }
                request.AddData("sceneSiteId", sceneSiteId);
                request.AddData("name", pathModel.name);
                request.AddData("code", pathModel.code);
                request.AddData("lng", pathModel.lng);
                request.AddData("isRepeat", pathModel.isRepeat ? 1 : 0);
                request.AddData("experienceMode", pathModel.experienceMode);
                request.AddData("note", pathModel.note);
                request.AddData("nodeNum", pathModel.pointList.Count);
                request.AddData("status", pathModel.status);
                request.OnRequestCompleted = (req, result, json) =>
                {
                    doneIndex++;
                    // The progress text shows doneIndex over total, so skipped models are included
                    // in the count.
                    SendProcess($"更新相位路径[{doneIndex}/{total}]");
                    /*
                      * { 
                      *  "code": 200,
                      *  "message": "success",
                      *  "timestamp": 0,
                      *  "data": {
                      *      "id": 1, 实体id
                      *      "createDate": "2020-09-29T02:24:33.492Z" 创建时间
                      *  }
                      * }
                      */
                    RoamingPathBackVO resultObjBackVO = RoamingPathBackVO.Deserialize(result.data);
                    // A nonzero id in the reply is written into the model, and a zero id leaves
                    // the existing net id in place.
                    if (resultObjBackVO.id != 0)
                    {
                        pathModel.SetNetId(resultObjBackVO.id);
                    }
                    // Only the closure whose increment reaches total calls onComplete, so it runs
                    // once after the last reply.
                    if (doneIndex >= total)
                    {
                        onComplete?.Invoke();
                    }

                };
                QCNetManager.instance.Add(request);
            }
        }
        /// <summary>
        /// 获取相位路径
        /// </summary>
        public void GetItem(long netId, Action<XWPathBackVO> onComplete)
        {
            // A zero id short-circuits with a null result and no request, so callers must handle
            // null.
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
                XWPathBackVO vo = XWPathBackVO.Deserialize(result.data);
                onComplete?.Invoke(vo);
            };
            QCNetManager.instance.Add(request);
        }

        /// <summary>
        /// 获取列表
        /// </summary>
        public void GetList(long sceneSiteId, Action<XWPathListBackVO> onComplete)
        {
            QCNetRequest request = new QCNetRequest();
            request.api = LIST_API;
            request.httpMethods = HTTPMethods.Get;
            request.AddData("sceneSiteId", sceneSiteId);
            request.AddData("page", 1);
            // Asks for page 1 with limit 999 in one call, and no later pages are fetched.
            request.AddData("limit", 999);
            request.OnRequestCompleted = (req, result, json) =>
            {
                // result.data is first re-serialized to a JSON string with JsonConvert and then
                // deserialized into the list VO.
                XWPathListBackVO vo = XWPathListBackVO.Deserialize(JsonConvert.SerializeObject(result.data));
                onComplete?.Invoke(vo);
            };
            QCNetManager.instance.Add(request);
        }
        /// <summary>
        /// 删除
        /// </summary>
        public void Remove(long netId, Action onComplete = null)
        {
            QCNetRequest request = new QCNetRequest();
            request.api = REMOVE_API;
            request.httpMethods = HTTPMethods.Post;
            // The id is sent under the data key, and onComplete runs once the reply arrives
            // without reading it.
            request.AddData("data", netId);
            request.OnRequestCompleted = (req, result, json) =>
            {
                onComplete?.Invoke();
            };
            QCNetManager.instance.Add(request);
        }

        /// <summary>
        /// 批量删除
        /// </summary>
        public void BatchRemove()
        {
        }


        /// <summary>
        /// 添加节点到相位路径
        /// </summary>
        public const string ADD_POINT = "privenia/v1/route/camera/node/ref/add";
        /// <summary>
        /// 从相位路径删除节点
        /// </summary>
        public const string DELETE_POINT = "privenia/v1/route/camera/node/ref/remove";
        /// <summary>
        /// 添加节点到相位路径
        /// </summary>
        public void AddPoint(long pathNetId, List<long> pointNetIdList, Action onComplete)
        {
            // Sends the route's net id and the whole list of node ids in one POST.
            QCNetRequest request = new QCNetRequest();
            request.api = ADD_POINT;
            request.httpMethods = HTTPMethods.Post;
            request.AddData("cameraRouteId", pathNetId);
            request.AddData("cameraNodeIds", pointNetIdList);
            request.OnRequestCompleted = (req, result, json) =>
            {
                onComplete?.Invoke();
            };
            QCNetManager.instance.Add(request);
        }
        /// <summary>
        /// 删除节点
        /// </summary>
        public void DeletePoint(long pathNetId, List<long> pointNetIdList, Action onComplete)
        {
            // Uses the same payload shape as AddPoint, sent to the remove endpoint to unlink the
            // given node ids from the route.
            QCNetRequest request = new QCNetRequest();
            request.api = DELETE_POINT;
            request.httpMethods = HTTPMethods.Post;
            request.AddData("cameraRouteId", pathNetId);
            request.AddData("cameraNodeIds", pointNetIdList);
            request.OnRequestCompleted = (req, result, json) =>
            {
                onComplete?.Invoke();
            };
            QCNetManager.instance.Add(request);
        }
    }


}
