/*
 * Wraps the trigger endpoints: read one, add, update, remove, list per site, and fetch trigger
 * types plus model search categories and conditions. Single triggers decode into CommodityBackVO,
 * and the site list into CommodityListBackVO. Add and Update omit elementId when it is 0. Add
 * copies the server's id, name, subValue, icon settings and lng back into the TriggerModel before
 * invoking onComplete with the same decoded object. Update and RemoveCommdity report completion
 * only, without data.
 */
using BestHTTP;
using Newtonsoft.Json;
using RALNOZA.Manager.Net;
using UnityEngine;

namespace FENVALIX.ExhibitionHall
{
    public class TriggerNetApi : NetApiBase
    {
        public const string ADD = "privenia/v1/trigger/add";
        public const string UPDATE = "privenia/v1/trigger/update";
        public const string REMOVE = "privenia/v1/trigger/remove";

        public const string LIST_API = "privenia/v1/trigger/list/back";
        public const string GET_API = "privenia/v1/trigger/click";
        public const string GET_TRIGGER_API = "privenia/v1/trigger/info";


        public const string BATCH_REMOVE_API = "";
        public const string LIST_MINE_API = "";
        public const string LIST_CUSTOMER_API = "";
        public const string LIST_SCENE_API = "";

        /// <summary>
        /// Paths used by GetCommodityTypes, GetTriggerSearchCategory and GetTriggerSearchCondition.
        /// </summary>
        public const string GET_TYPE_API = "common/v1/trigger/type/list/all";
        public const string GET_VFILE_CATEGORY_API = "space/v1/house/vfile/category/list";
        public const string GET_VFILE_SEARCH_CONDITION_API = "space/v1/house/vfile/category/search";

        public void GetItem(long netId, System.Action<CommodityBackVO> onComplete)
        {
            // Reads one trigger. Unlike most single-item reads here, the id goes under the key
            // "triggerId" instead of "id".
            var req = new QCNetRequest();
            req.api = GET_TRIGGER_API;
            req.httpMethods = HTTPMethods.Get;
            req.AddData("triggerId", netId);

            req.OnRequestCompleted = (requ, result, updateJson) =>
            {
                var commodityBackVo = CommodityBackVO.Deserialize(result.data);
                onComplete?.Invoke(commodityBackVo);
            };
            QCNetManager.instance.Add(req);
        }

        /// <summary>
        /// 添加触发
        /// </summary>
        /// <param name="model"></param>
        /// <param name="onComplete"></param>
        public void Add(TriggerModel model,
            System.Action<CommodityBackVO> onComplete = null)
        {
            var req = new QCNetRequest();
            req.httpMethods = HTTPMethods.Post;
            req.api = ADD;
            req.AddData("sceneSpaceId", model.spaceId);

            req.AddData("parentId", model.parentId);
            req.AddData("parentType", model.parentType);
            // An elementId of 0 means none, so the field is left out instead of being sent as 0.
            if (model.elementId != 0)
            {
                req.AddData("elementId", model.elementId);
            }

            // audioType is added here when linkType equals the id that
            // ExhibitionHallTool.GetTriggerTypeIdByName returns for the type name "播放音频" (play
            // audio).
            if (model.linkType == ExhibitionHallTool.GetTriggerTypeIdByName("播放音频"))
            {
                //音频触发类型
                req.AddData("audioType", model.audioType);
            }

            req.AddData("code", model.code);
            req.AddData("name", model.name);
            req.AddData("type", model.linkType);
            req.AddData("typeValue", model.typeValue);
            // The model's subValue1 and subValue2 go out under the keys subValue and
            // subValueSecond.
            req.AddData("subValue", model.subValue1);
            req.AddData("iconColor", model.iconColor);
            req.AddData("info", model.info);
            req.AddData("audioType", model.audioType);
            req.AddData("subValueSecond", model.subValue2);

            req.OnRequestCompleted = (requ, result, updateJson) =>
            {
                var commodityBackVo = CommodityBackVO.Deserialize(result.data);
                // Besides the id, the model takes the server's name, subValue, icon size, icon
                // visibility and lng from the response. onComplete then receives that same decoded
                // object.
                model.id = commodityBackVo.id;
                //删除之前的名字，因为名字尾缀可能发生了变化
                model.name = commodityBackVo.name;
                model.subValue1 = commodityBackVo.subValue;
                model.iconSize = commodityBackVo.iconSize;
                model.isIconDisplay = commodityBackVo.isIconDisplay;
                model.lng = commodityBackVo.lng;
                onComplete?.Invoke(commodityBackVo);
            };
            QCNetManager.instance.Add(req);
        }

        /// <summary>
        /// Update takes the language from the lan parameter, not from model.lng, and always posts
        /// the fixed code "cfq" instead of model.code. name and info are not sent.
        /// </summary>
        public void Update(string lan, TriggerModel model, System.Action onComplete = null)
        {
            var req = new QCNetRequest();
            req.httpMethods = HTTPMethods.Post;
            req.api = UPDATE;
            req.AddData("id", model.id);
            req.AddData("sceneSpaceId", model.spaceId);
            req.AddData("parentId", model.parentId);
            req.AddData("parentType", model.parentType);
            req.AddData("code", "cfq");
            req.AddData("type", model.linkType);
            req.AddData("typeValue", model.typeValue);
            req.AddData("subValue", model.subValue1);
            req.AddData("iconColor", model.iconColor);
            req.AddData("subValueSecond", model.subValue2);
            if (model.elementId != 0)
            {
                req.AddData("elementId", model.elementId);
            }

            if (model.linkType == ExhibitionHallTool.GetTriggerTypeIdByName("播放音频"))
            {
                //音频触发类型
                req.AddData("audioType", model.audioType);
            }

            req.AddData("lng", lan);

            req.OnRequestCompleted = (requ, result, updateJson) => { onComplete?.Invoke(); };
            QCNetManager.instance.Add(req);
        }

        public void RemoveCommdity(long id, System.Action callBack = null)
        {
            // An id of 0 skips the request, and callBack runs immediately.
            if (id == 0)
            {
                //没有id请求删除,删除有IconGo的那一份触发
                callBack?.Invoke();
                return;
            }

            var req = new QCNetRequest();
            req.api = REMOVE;
            req.httpMethods = HTTPMethods.Post;
            // The id is posted under the key "data"; callBack receives nothing from the response.
            req.AddData("data", id);

            req.OnRequestCompleted = (requ, result, updateJson) => { callBack?.Invoke(); };
            QCNetManager.instance.Add(req);
        }

        /// <summary>
        /// 获取触发类型列表
        /// </summary>
        /// <param name="onComplete"></param>
        public void GetCommodityTypes(System.Action<CommodityTypeListVO> onComplete = null)
        {
            // Fetches every trigger type with no parameters and decodes into CommodityTypeListVO.
            var req = new QCNetRequest();
            req.api = GET_TYPE_API;
            req.httpMethods = HTTPMethods.Get;

            req.OnRequestCompleted = (requ, result, updateJson) =>
            {
                var commodityTypeListVo = CommodityTypeListVO.Deserialize(result.data);

                onComplete?.Invoke(commodityTypeListVo);
            };
            QCNetManager.instance.Add(req);
        }

        /// <summary>
        /// 获取商品启动列表
        /// </summary>
        /// <param name="siteId"></param>
        /// <param name="onComplete"></param>
        public void GetListInfo(long siteId, System.Action<CommodityListBackVO> onComplete = null)
        {
            //请求回调
            var req = new QCNetRequest();
            req.api = LIST_API;
            req.httpMethods = HTTPMethods.Get;
            // One request with page 1 and limit 5000. No further pages are requested.
            req.AddData("sceneSiteId", siteId);
            req.AddData("page", 1);
            req.AddData("limit", 5000);
            req.OnRequestCompleted = (requ, result, updateJson) =>
            {
                var commodityListBackVo = CommodityListBackVO.Deserialize(result.data);
                onComplete?.Invoke(commodityListBackVo);
            };
            QCNetManager.instance.Add(req);
        }


        /// <summary>
        /// 获取触发搜索分类
        /// </summary>
        /// <param name="onComplete"></param>
        public void GetTriggerSearchCategory(System.Action<TriggerSearchCateListBackVO> onComplete)
        {
            var req = new QCNetRequest();
            // Categories come from the house vfile category path and are decoded into
            // TriggerSearchCateListBackVO.
            req.api = GET_VFILE_CATEGORY_API;
            req.httpMethods = HTTPMethods.Get;
            req.OnRequestCompleted = (requ, result, updateJson) =>
            {
                var triggerSearchCateListBackVo = TriggerSearchCateListBackVO.Deserialize(result.data);
                onComplete?.Invoke(triggerSearchCateListBackVo);
            };
            QCNetManager.instance.Add(req);
        }

        /// <summary>
        /// 获取触发搜索条件
        /// </summary>
        /// <param name="categoryCode"></param>
        /// <param name="onComplete"></param>
        public void GetTriggerSearchCondition(string categoryCode, System.Action<TriggerSearchCondListBackVO> onComplete)
        {
            var req = new QCNetRequest();
            req.api = GET_VFILE_SEARCH_CONDITION_API;
            req.httpMethods = HTTPMethods.Get;
            // categoryCode is sent under the key vfileCategoryCode, and the result decodes into
            // TriggerSearchCondListBackVO.
            req.AddData("vfileCategoryCode", categoryCode);
            req.OnRequestCompleted = (requ, result, updateJson) =>
            {
                var triggerSearchCondListBackVo = TriggerSearchCondListBackVO.Deserialize(result.data);
                onComplete?.Invoke(triggerSearchCondListBackVo);
            };
            QCNetManager.instance.Add(req);
        }
    }
}
