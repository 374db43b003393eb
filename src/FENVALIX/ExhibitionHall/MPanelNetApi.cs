/*
 * Creates, reads, updates and removes picture panels for a scene space through QCNetManager.
 * Single-item calls send one request and decode the reply. UpdateMPanelInfo and RemovePanel
 * instead queue one request per item, count responses in variables shared by their closures, and
 * invoke onComplete once the count reaches the number queued. AddPanel and UpdateMPanelInfo write
 * server values back into the MPanelModel objects passed in, so callers read ids from their own
 * models after the callback.
 */
using BestHTTP;
using Newtonsoft.Json;
using RALNOZA.Manager.Net;
using System;
using System.Collections.Generic;

namespace FENVALIX.ExhibitionHall
{
    /// <summary>
    /// 图片模型
    /// </summary>
    public class MPanelNetApi : NetApiBase
    {
        //添加接口
        public const string ADD_API = "";
        //批量添加接口
        public const string BATCH_ADD_API = "privenia/v1/panel/add/list";
        //修改接口
        public const string UPDATE_API = "privenia/v1/panel/update";
        //指定列表接口
        public const string LIST_API = "";
        //详情接口
        public const string GET_API = "privenia/v1/panel/get";
        //删除指定图片模型
        public const string REMOVE_API = "privenia/v1/panel/remove";
        //获取指定空间的图片模型列表
        public const string QUERY_LIST_BY_SPACEID = "privenia/v1/panel/get/scene/space/id";
        //批量删除
        public const string BATCH_REMOVE_API = "";
        //获取获取我拥有的图片模型列表接口
        public const string LIST_MINE_API = "";
        //获取获取客户已经更新的过的接口列表
        public const string LIST_CUSTOMER_API = "";
        //获取展厅场景关联的图片模型
        public const string LIST_SCENE_API = "";
        //批量修改排序
        public const string ZERO_SORT_API = "privenia/v1/panel/update/batch/sort";

        /// <summary>
        /// 修改图片模型
        /// </summary>
        public void Update(MPanelModel model, System.Action onComplete = null)
        {
            // boardModelId is not sent by this update, while dataId, dataType and isAutoAdd are.
            QCNetRequest _req = new QCNetRequest();
            _req.api = UPDATE_API;
            _req.httpMethods = HTTPMethods.Post;
            _req.AddData("id", model.id);
            // spaceId is sent as sceneSpaceId and htmlColor as color. AddPanel and
            // UpdateMPanelInfo use the same key mapping.
            _req.AddData("sceneSpaceId", model.spaceId);
            _req.AddData("elementId", model.elementId);
            _req.AddData("color", model.htmlColor);
            _req.AddData("code", model.code);
            _req.AddData("name", model.name);
            _req.AddData("sort", model.sort);
            _req.AddData("imageName", model.imageName);
            _req.AddData("isAutoAdd", model.isAutoAdd);
            _req.AddData("dataId", model.dataId);
            _req.AddData("dataType", model.dataType);
            _req.OnRequestCompleted = delegate (QCNetRequest req, QCResultVO result, string json)
            {
                //回调
                onComplete?.Invoke();
            };
            QCNetManager.instance.Add(_req);
        }




        /// <summary>
        /// 获取详情
        /// </summary>
        public void GetItem(long netId, System.Action<MPanelInfoBackVO> onComplete)
        {
            QCNetRequest _req = new QCNetRequest();
            _req.api = GET_API;
            _req.httpMethods = HTTPMethods.Get;
            _req.AddData("id", netId);
            _req.OnRequestCompleted = delegate (QCNetRequest req, QCResultVO result, string json)
            {
                MPanelInfoBackVO backVO = MPanelInfoBackVO.Deserialize(result.data);
                //回调
                onComplete?.Invoke(backVO);
            };
            QCNetManager.instance.Add(_req);
        }


        /// <summary>
        /// 添加图片模型
        /// </summary>
        public void AddPanel(MPanelModel panelModel, System.Action onComplete = null)
        {
            QCNetRequest _req = new QCNetRequest();
            _req.httpMethods = HTTPMethods.Post;
            // This request sends boardModelId but no dataId or dataType, the reverse of
            // UpdateMPanelInfo, which posts to the same path.
            _req.api = "privenia/v1/panel/add";
            _req.AddData("sort", panelModel.sort);
            _req.AddData("code", panelModel.code);
            _req.AddData("name", panelModel.name);
            _req.AddData("sceneSpaceId", panelModel.spaceId);
            _req.AddData("elementId", panelModel.elementId);
            _req.AddData("color", panelModel.htmlColor);
            _req.AddData("boardModelId", panelModel.boardModelId);
            _req.OnRequestCompleted = delegate (QCNetRequest req, QCResultVO result, string json)
            {
                // The new id from the response is copied into panelModel before onComplete runs,
                // so the caller's model already carries it inside the callback.
                MPanelInfoBackVO backVO = MPanelInfoBackVO.Deserialize(result.data);
                //回调
                panelModel.id = backVO.id;
                onComplete?.Invoke();
            };
            QCNetManager.instance.Add(_req);
        }
        public void BatchAddMPanel(MapnelRequsetListVO listVO,
    Action<MPanelInfoListBackVO> onComplete = null, Action<float, float> processAction = null)
        {
            // An empty record list short-circuits: onComplete receives null at once and no request
            // is sent, so callbacks must accept a null result.
            if (listVO.record.Count <= 0)
            {
                onComplete?.Invoke(null);
                return;
            }
            QCNetRequest _req = new QCNetRequest();
            _req.httpMethods = HTTPMethods.Post;
            _req.api = BATCH_ADD_API;
            listVO.Serialize();

            // The record list is attached under the key records. The reply is re-encoded with
            // JsonConvert before MPanelInfoListBackVO decodes it.
            _req.AddData("records", listVO.record);
            _req.OnRequestCompleted = delegate (QCNetRequest req, QCResultVO result, string json)
            {
                MPanelInfoListBackVO backVO = MPanelInfoListBackVO.Deserialize(JsonConvert.SerializeObject(result.data));
                //回调
                onComplete?.Invoke(backVO);
            };
            QCNetManager.instance.Add(_req);
        }

        public void GetListInfo(long spaceNetId, Action<MPanelInfoListBackVO> onComplete = null)
        {
            QCNetRequest _req = new QCNetRequest();
            _req.httpMethods = HTTPMethods.Get;
            _req.api = QUERY_LIST_BY_SPACEID;
            _req.AddData("sceneSpaceId", spaceNetId);
            _req.AddData("page", 1);
            // A single request asks for page 1 with limit 500; this method makes no follow-up page
            // requests.
            _req.AddData("limit", 500);
            _req.OnRequestCompleted = delegate (QCNetRequest req, QCResultVO result, string json)
            {
                MPanelInfoListBackVO backVO = MPanelInfoListBackVO.Deserialize(JsonConvert.SerializeObject(result.data));
                //回调
                onComplete?.Invoke(backVO);
            };
            QCNetManager.instance.Add(_req);
        }


        /// <summary>
        /// 单个添加更新模型
        /// </summary>
        /// <param name="mPanelModelList"></param>
        /// <param name="onComplete"></param>
        /// <param name="processAction"></param>
        public void UpdateMPanelInfo(List<MPanelModel> mPanelModelList,
            Action onComplete = null, Action<float, float> processAction = null)
        {
            // An empty list completes immediately without any request; without this return, the
            // counter below would have nothing to count and onComplete would not run. A null list
            // throws on Count.
            if (mPanelModelList.Count <= 0)
            {
                onComplete?.Invoke();
                return;
            }
            // finishCount and total are shared by every request's closure. total rises to the list
            // length as the loop queues requests, and each response raises finishCount by one.
            int finishCount = 0;
            int total = 0;
            foreach (MPanelModel model in mPanelModelList)
            {
                total++;
                QCNetRequest _req = new QCNetRequest();
                _req.httpMethods = HTTPMethods.Post;
                _req.api = "privenia/v1/panel/add";
                _req.AddData("sort", model.sort);
                _req.AddData("code", model.code);
                _req.AddData("name", model.name);
                _req.AddData("sceneSpaceId", model.spaceId);
                _req.AddData("elementId", model.elementId);
                _req.AddData("color", model.htmlColor);
                _req.AddData("dataId", model.dataId);
                _req.AddData("dataType", model.dataType);
                _req.OnRequestCompleted = delegate (QCNetRequest req, QCResultVO result, string json)
                {
                    finishCount++;
                    // Progress example: with three models the calls are (1, 3), (2, 3) and (3, 3),
                    // in response order rather than list order. The ints widen to the float
                    // parameters.
                    processAction?.Invoke(finishCount, total); //进度条
                    MPanelInfoBackVO backVO = MPanelInfoBackVO.Deserialize(result.data);
                    //回调
                    model.id = backVO.id;
                    // Response fields overwrite the caller's model, including lngName and
                    // sceneImageId, which were not sent. Each closure captures its own foreach
                    // variable, so replies arriving out of order still update the model their
                    // request was built from.
                    model.spaceId = backVO.sceneSpaceId;
                    model.elementId = backVO.elementId;
                    model.sort = backVO.sort;
                    model.htmlColor = backVO.color;
                    model.lngName = backVO.lngName;
                    model.code = backVO.code;
                    model.name = backVO.name;
                    model.sceneImageId = backVO.sceneImageId;
                    model.boardModelId = backVO.boardModelId;
                    // onComplete runs on the response that brings finishCount up to total.
                    if (finishCount >= total)
                    {
                        onComplete?.Invoke();
                    }
                };
                QCNetManager.instance.Add(_req);
            }
        }

        /// <summary>
        /// 根据图片Id移除
        /// </summary>
        public void RemovePanel(List<long> removePanelIds, Action onComplete = null)
        {
            // An empty id list calls onComplete at once and sends no request.
            if (removePanelIds.Count <= 0)
            {
                onComplete?.Invoke();
                return;
            }
            int finishCount = 0;
            int total = 0;
            // One POST is queued per id. Duplicate ids each send their own request and are each
            // counted, so onComplete waits for all of them.
            foreach (long id in removePanelIds)
            {
                total++;
                QCNetRequest _req = new QCNetRequest();
                _req.api = REMOVE_API;
                _req.httpMethods = HTTPMethods.Post;
                _req.AddData("id", id);
                _req.OnRequestCompleted = delegate (QCNetRequest req, QCResultVO result, string json)
                {
                    //回调
                    finishCount++;
                    // No response data is read; only the count matters, so onComplete fires after
                    // as many responses as ids were queued.
                    if (finishCount >= total)
                    {
                        onComplete?.Invoke();
                    }
                };
                QCNetManager.instance.Add(_req);
            }
        }

        /// <summary>
        /// 将全部插件顺序的sort参数归零
        /// </summary>
        public void ZeroSpaceMPanelSortId(List<long> mpanelIdList, Action onComplete = null)
        {
            // Every id gets sort 0. An empty list still sends one request with an empty data list,
            // because there is no early return here.
            List<ZeroSortVO> sortVos = new List<ZeroSortVO>();
            foreach (long mpanelId in mpanelIdList)
            {
                sortVos.Add(new ZeroSortVO { id = mpanelId, sort = 0 });
            }
            QCNetRequest _req = new QCNetRequest();
            _req.api = ZERO_SORT_API;
            _req.httpMethods = HTTPMethods.Post;
            _req.AddData("data", sortVos);
            _req.OnRequestCompleted = delegate (QCNetRequest req, QCResultVO result, string json)
            {
                onComplete?.Invoke();
            };
            QCNetManager.instance.Add(_req);
        }
    }
}
