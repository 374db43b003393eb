/*
 * Syncs scene images with the server and keeps local slot controllers in step with it. Add and
 * Update build POST requests from a QJImageModel and count its trigger slots through SlotManager,
 * and Add writes the server id back into model.id. Remove and BatchRemove delete images on the
 * server and, once the reply arrives, delete every slot whose parent id is a removed image. The
 * other methods fetch one image, list a site's images or reset sort values. Each one queues a
 * request on QCNetManager and reports through a callback.
 */
using System.Collections.Generic;
using UnityEngine;
using RALNOZA.Manager.Net;
using BestHTTP;
using System;
using Newtonsoft.Json;

namespace FENVALIX.ExhibitionHall
{
    public class SiteImgNetApi : NetApiBase
    {
        /// <summary>
        /// 景图元素相关
        /// </summary>
        public const string GET_ELEMENT_LIST = "privenia/v1/element/list";

        /// <summary>
        /// /场景级景图列表
        /// </summary>
        public const string GET_IMG_LIST = "privenia/v1/image/list";

        /// <summary>
        /// 获取景图信息
        /// </summary>
        public const string GET_ITEM = "privenia/v1/image/get";

        /// <summary>
        /// 更新元素属性
        /// </summary>
        public const string ADD_IMG_ELEMENT = "privenia/v1/image/element/add";

        /// <summary>
        /// 添加图片
        /// </summary>
        public const string IMAGE_ADD = "privenia/v1/image/add";

        /// <summary>
        /// 更新图片
        /// </summary>
        public const string IMAGE_UPDATE = "privenia/v1/image/update";

        /// <summary>
        /// 获取图片列表
        /// </summary>
        public const string IMAGE_LIST = "privenia/v1/image/list";

        /// <summary>
        /// 获取图片
        /// </summary>
        public const string IMAGE_GET = "privenia/v1/image/get";

        /// <summary>
        /// 删除景图
        /// </summary>
        public const string IMAGE_REMOVE = "privenia/v1/image/remove";
        /// <summary>
        /// 批量删除图片
        /// </summary>
        public const string IMAGE_REMOVE_LIST = "privenia/v1/image/remove/list";

        /// <summary>
        /// 批量更新印象图为0
        /// </summary>
        public const string IMAGE_ZERO_SORT_ID = "privenia/v1/image/update/batch/sort";

        /// <summary>
        /// 添加景图到服务器
        /// </summary>
        public void Add(long sceneSiteId, QJImageModel model, Action<SiteImageBackVO> onComplete)
        {
            // Builds a POST to the image add endpoint from the model and its imageVo, and the site
            // id is turned into a string before it is added.
            QCNetRequest request = new QCNetRequest();
            request.httpMethods = HTTPMethods.Post;
            request.api = IMAGE_ADD;
            request.AddData("sceneSiteId", sceneSiteId.ToString());
            request.AddData("sceneSpaceId", model.spaceId);
            request.AddData("code", model.code);
            request.AddData("name", model.imageVo.name);
            request.AddData("url", model.imageVo.url);
            request.AddData("width", model.imageVo.width);
            request.AddData("height", model.imageVo.height);
            request.AddData("sort", model.sortNum);
            request.AddData("note", model.note);
            request.AddData("type", model.createType);
            // The attach type enum is sent as its integer value.
            request.AddData("attachType", (int)model.grandParentAttachType);
            request.AddData("attachId", model.grandParentId);

            //触发次数
            List<TriggerSlotController> slots = SlotManager.Instance.GetSlotControllersByParentId<TriggerSlotController>(model.id);
            // triggerNum is the count of all trigger slots whose parent is model.id, looked up by
            // whatever id the model holds at this moment.
            request.AddData("triggerNum", slots.Count);
            //元素次数
            int triggerNum = 0;
            // elementNum counts only the slots whose model has a nonzero elementId, even though
            // the local is named triggerNum. For example, 3 slots with element ids 5, 0 and 8 send
            // triggerNum 3 and elementNum 2.
            foreach (TriggerSlotController slot in slots)
            {
                if (slot.model.elementId != 0)
                {
                    triggerNum++;
                }
            }
            request.AddData("elementNum", triggerNum);

            request.AddData("authorizedCode", model.authorizedCode);
            request.AddData("shareViewImageId", model.shareViewImageId);
            request.AddData("priveniaImageId", model.imageVo.id);
            // elementId is added only when it is nonzero, so a zero id leaves the key out of the
            // request entirely.
            if (model.elementId != 0)
            {
                request.AddData("elementId", model.elementId);
            }
            request.AddData("imageType", model.imageVo.imgType);
            request.OnRequestCompleted = (requ, updateResult, updateJson) =>
            {
                SiteImageBackVO backVO = SiteImageBackVO.Deserialize(updateResult.data);
                // A zero id in the reply is logged and the handler returns early, so model.id
                // stays as it was and onComplete is never called.
                if (backVO.id == 0)
                {
                    Debug.LogError("添加景图的时候，返回netId为零");
                    return;
                }
                // Writing the server id into the model lets a later Update, which sends model.id,
                // address this image.
                model.id = backVO.id;
                onComplete?.Invoke(backVO);

            };
            QCNetManager.instance.Add(request);
        }
        /// <summary>
        /// 图片上传
        /// </summary>
        public void Update(long sceneSiteId, QJImageModel model, Action onComplete = null)
        {
            // Sends the full current state of an existing image, keyed by model.id. The name comes
            // from model.imgName and the displayed size from model.size, next to the source width
            // and height from imageVo.
            QCNetRequest request = new QCNetRequest();
            request.httpMethods = HTTPMethods.Post;
            request.api = IMAGE_UPDATE;
            request.AddData("id", model.id);
            request.AddData("sceneSiteId", sceneSiteId.ToString());
            request.AddData("priveniaImageId", model.imageVo.id);
            if (model.elementId != 0)
            {
                request.AddData("elementId", model.elementId);
            }
            request.AddData("sceneSpaceId", model.spaceId);
            request.AddData("code", model.code);
            request.AddData("name", model.imgName); 
            request.AddData("url", model.imageVo.url);
            request.AddData("currentWidth", model.size.x);
            request.AddData("currentHeight", model.size.y);
            request.AddData("width", model.imageVo.width);
            request.AddData("height", model.imageVo.height);
            request.AddData("sort", model.sortNum);
            request.AddData("type", model.createType);
            //触发次数
            List<TriggerSlotController> slots = SlotManager.Instance.GetSlotControllersByParentId<TriggerSlotController>(model.id);
            // Counts the same way as Add: every trigger slot under model.id goes into triggerNum,
            // and only those with a nonzero elementId go into elementNum.
            request.AddData("triggerNum", slots.Count);
            //元素次数
            int triggerNum = 0;
            foreach (TriggerSlotController slot in slots)
            {
                if (slot.model.elementId != 0)
                {
                    triggerNum++;
                }
            }
            request.AddData("elementNum", triggerNum);

            request.OnRequestCompleted = (requ, updateResult, updateJson) =>
            {
                // The reply body is not read, and onComplete fires whenever the request-completed
                // handler runs.
                onComplete?.Invoke();
            };
            QCNetManager.instance.Add(request);
        }

        /// <summary>
        /// 获取元素数据和kcard数据的接口
        /// </summary>
        public void Query(long id, Action<QCResultVO> _onComplete)
        {
            // Uses the same get endpoint as GetItem but hands back the raw result object without
            // deserializing it.
            QCNetRequest request = new QCNetRequest();
            request.api = GET_ITEM;
            request.httpMethods = HTTPMethods.Get;
            request.AddData("id", id);
            request.OnRequestCompleted = (req, result, json) =>
            {
                _onComplete?.Invoke(result);
            };
            QCNetManager.instance.Add(request);
        }
        /// <summary>
        /// 删除
        /// </summary>
        public void Remove(long netId, Action callBack = null)
        {
            // A netId of 0 marks an image never saved on the server, so the callback runs at once
            // and no request or slot cleanup happens.
            if (netId == 0)
            {
                callBack?.Invoke();
                return;
            }
            QCNetRequest request = new QCNetRequest();
            request.api = IMAGE_REMOVE;
            request.httpMethods = HTTPMethods.Post;
            request.AddData("data", netId);
            request.OnRequestCompleted = (requ, res, json) =>
            {
                // The callback runs before the child slots are deleted, so code inside it still
                // finds them in SlotManager.
                callBack?.Invoke();
                //删掉这张景图所包含的所有切片
                List<ASlotControllerBase> slots = SlotManager.Instance.GetSlotControllersByParentId<ASlotControllerBase>(netId);
                // Every slot type whose parent is netId is deleted, not only trigger slots, and
                // only after the server has replied.
                foreach (ASlotControllerBase slot in slots)
                {
                    SlotManager.Instance.DeleteSlot(slot.id);
                }
            };
            QCNetManager.instance.Add(request);
        }
        #region 批量删除
        public void BatchRemove(List<long> list, Action onComplete = null)
        {
            // An empty list completes immediately without a request.
            if (list.Count == 0)
            {
                onComplete?.Invoke();
                return;
            }
            QCNetRequest request = new QCNetRequest();
            request.api = IMAGE_REMOVE_LIST;
            request.httpMethods = HTTPMethods.Post;

            // All ids go in one request under records.
            request.AddData("records", list);
            request.OnRequestCompleted = (req, result, json) =>
            {
                // After the reply, slots under each removed id are deleted, and only then is
                // onComplete called. This is the reverse of the order in Remove.
                foreach (long removeNetId in list)
                {
                    List<ASlotControllerBase> slots = SlotManager.Instance.GetSlotControllersByParentId<ASlotControllerBase>(removeNetId);
                    foreach (ASlotControllerBase slot in slots)
                    {
                        SlotManager.Instance.DeleteSlot(slot.id);
                    }
                }
                onComplete?.Invoke();
            };
            QCNetManager.instance.Add(request);
        }
        #endregion
        #region 获取自定义内容数据
        /// <summary>
        /// 获取自定义内数据的接口
        /// </summary>
        public void GetItem(long id, Action<SiteImageBackVO> callBack)
        {
            // Sends the same request as Query, but the reply's data is deserialized into a
            // SiteImageBackVO before the callback.
            QCNetRequest request = new QCNetRequest();
            request.api = GET_ITEM;
            request.httpMethods = HTTPMethods.Get;
            request.AddData("id", id);
            request.OnRequestCompleted = (requ, res, json) =>
            {
                SiteImageBackVO resultObjBackVO = SiteImageBackVO.Deserialize(res.data);
                callBack?.Invoke(resultObjBackVO);

            };
            QCNetManager.instance.Add(request);
        }
        #endregion

        #region 列表
        /// <summary>
        /// 获取数据列表
        /// </summary>
        /// <param name="onComplete"></param>
        public void GetListInfo(long siteId, Action<SiteImgListBackVO> onComplete = null)
        {
            QCNetRequest request = new QCNetRequest();
            request.api = GET_IMG_LIST;
            request.httpMethods = BestHTTP.HTTPMethods.Get;
            request.AddData("sceneSiteId", siteId);
            //园区级排序
            request.AddData("page", 0);
            // Asks for page 0 with limit 2000 in a single call. No further pages are requested, so
            // the list holds whatever that one page returns.
            request.AddData("limit", 2000);
            request.OnRequestCompleted = (req, result, json) =>
            {
                SiteImgListBackVO vo = SiteImgListBackVO.Deserialize(result.data);
                onComplete?.Invoke(vo);
            };
            QCNetManager.instance.Add(request);
        }
        #endregion

        #region 批量更新场景空间图片排序
        /// <summary>
        /// 批量重设印象图顺序
        /// </summary>
        public void ZeroSpaceImageSortId(List<long> zeroSortImgIdList, Action onComplete = null)
        {
            // Builds one entry per id with sort forced to 0 and keeps any duplicates. Unlike
            // BatchRemove, an empty input still sends a request with an empty list.
            var vList2 = new List<ZeroSiteImageSortVO>();
            foreach (var id in zeroSortImgIdList)
            {
                vList2.Add(new ZeroSiteImageSortVO() { id = id, sort = 0 });
            }
            QCNetRequest request = new QCNetRequest();
            request.api = IMAGE_ZERO_SORT_ID;
            request.httpMethods = HTTPMethods.Post;
            // The whole list goes under the data key in one POST.
            request.AddData("data", vList2);
            request.OnRequestCompleted = (req, result, json) =>
            {
                onComplete?.Invoke();
            };
            QCNetManager.instance.Add(request);
        }
        #endregion
    }
}
