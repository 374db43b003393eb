/*
 * Wraps the space endpoints of a site: read one, add, update, list, remove, and list space types.
 * Every method follows the same pattern: build a QCNetRequest, fill it, and queue it on
 * QCNetManager.instance, with results coming back only through callbacks. AddSpace is the one
 * method that writes into its argument: on completion it copies the server-assigned id into the
 * SpaceSlotModel, so any work that needs that id has to start from onComplete. UpdateSpace reads
 * its fields from the SpaceSlotModel held by the given controller.
 */
using BestHTTP;
using Newtonsoft.Json;
using RALNOZA.Manager.Net;

namespace FENVALIX.ExhibitionHall
{
    public class SpaceNetApi : NetApiBase
    {
        public const string ADD_API = "privenia/v1/space/add";
        public const string UPDATE_API = "privenia/v1/space/update";
        public const string LIST_API = "privenia/v1/space/get/scene/site/id";
        public const string GET_API = "privenia/v1/space/get";
        public const string REMOVE_API = "privenia/v1/space/remove";
        public const string BATCH_REMOVE_API = "";
        public const string LIST_MINE_API = "";
        public const string LIST_CUSTOMER_API = "";
        public const string LIST_SCENE_API = "";
        public const string GET_SPACE_TYPES_API = "common/v1/space/type/list";

        /// <summary>
        /// Loads one space by its server id, sent as "id", and hands the decoded SpaceBackVO to
        /// onComplete.
        /// </summary>
        public void GetItem(long netId, System.Action<SpaceBackVO> onComplete)
        {
            var req = new QCNetRequest();
            req.api = GET_API;
            req.httpMethods = HTTPMethods.Get;
            req.AddData("id", netId);

            req.OnRequestCompleted = (requ, result, updateJson) =>
            {
                var spaceSlotBackVo = SpaceBackVO.Deserialize(result.data);
                onComplete?.Invoke(spaceSlotBackVo);
            };
            QCNetManager.instance.Add(req);
        }


        /// <summary>
        /// sceneSiteId and lng come from the caller rather than the model, so the same model can be
        /// saved under another site or language value. controller must not be null, and GetModel
        /// must return a model, because its fields are read right away.
        /// </summary>
        public void UpdateSpace(SpaceSlotController controller, long sceneSiteId, string lng,
            System.Action onComplete = null)
        {
            var model = controller.GetModel<SpaceSlotModel>();
            var req = new QCNetRequest();
            req.api = UPDATE_API;
            req.httpMethods = HTTPMethods.Post;
            req.AddData("id", model.id);
            req.AddData("sceneSiteId", sceneSiteId);
            req.AddData("audioId", model.audioId);
            req.AddData("audioType", model.audioType);
            req.AddData("isAudioRepeat", model.isAudioRepeat);
            req.AddData("displayMode", model.displayMode);
            req.AddData("vfileId", 1364101944840728578L);
            req.AddData("floorHeight", model.floorHeight);
            req.AddData("name", model.name);
            req.AddData("lng", lng);
            req.AddData("authorizedCode", model.authorizedCode);
            req.AddData("type", model.spaceType);

            req.OnRequestCompleted = (requ, result, updateJson) => { onComplete?.Invoke(); };
            QCNetManager.instance.Add(req);
        }


        /// <summary>
        /// Lists a site's spaces in one request, page 0 with limit 100. No further pages are
        /// requested.
        /// </summary>
        public void GetListInfo(long siteId, System.Action<SpaceListBackVO> onComplete = null)
        {
            //请求展馆信息
            var req = new QCNetRequest();
            req.api = LIST_API;
            req.httpMethods = HTTPMethods.Get;
            req.AddData("sceneSiteId", siteId);
            req.AddData("page", 0);
            req.AddData("limit", 100);
            req.OnRequestCompleted = (requ, result, updateJson) =>
            {
                // result.data is serialized back to a JSON string with Json.NET first, then parsed
                // into SpaceListBackVO.
                var data = SpaceListBackVO.Deserialize(JsonConvert.SerializeObject(result.data));
                onComplete?.Invoke(data);
            };
            QCNetManager.instance.Add(req);
        }


        public void RemoveSpace(long spaceId, System.Action onComplete = null)
        {
            //请求回调
            var req = new QCNetRequest();
            req.httpMethods = HTTPMethods.Post;
            req.api = REMOVE_API;
            // As in the other remove calls, the id travels under the key "data", and the response
            // is ignored.
            req.AddData("data", spaceId);
            req.OnRequestCompleted = (requ, result, updateJson) => { onComplete?.Invoke(); };
            QCNetManager.instance.Add(req);
        }


        /// <summary>
        /// 获取房间类型列表
        /// </summary>
        /// <param name="onComplete"></param>
        public void GetSpaceTypes(System.Action<SpaceTypeListVO> onComplete)
        {
            // Fetches the list of space types; no parameters are sent.
            var req = new QCNetRequest();
            req.api = GET_SPACE_TYPES_API;
            req.httpMethods = HTTPMethods.Get;

            req.OnRequestCompleted = (requ, result, updateJson) =>
            {
                var resultData = SpaceTypeListVO.Deserialize(result.data);
                onComplete?.Invoke(resultData);
            };
            QCNetManager.instance.Add(req);
        }


        /// <summary>
        /// 添加房间
        /// </summary>
        /// <param name="model"></param>
        /// <param name="siteId"></param>
        /// <param name="onComplete">请求结束后的回调,确保请求完成了再上传指令集那些</param>
        public void AddSpace(SpaceSlotModel model, long siteId, System.Action onComplete = null, System.Action<float,float> processAction = null)
        {
            // A null model short-circuits: onComplete still fires at once, without any request, so
            // callers chaining work on it keep going.
            if (model == null)
            {
                onComplete?.Invoke();
                return;
            }

            var req = new QCNetRequest
            {
                httpMethods = HTTPMethods.Post,
                api = ADD_API
            };

            req.AddData("sceneSiteId", siteId);
            req.AddData("sort", model.sort);
            req.AddData("name", model.name);
            // model.siteModelBackVO must be non-null here, because its id is read directly.
            req.AddData("spaceModelId", model.siteModelBackVO.id);
            req.AddData("vfileId", 1364101944840728578L);
            req.AddData("displayMode", model.displayMode);
            req.AddData("floorHeight", model.floorHeight);
            req.AddData("type", model.spaceType);

            req.OnRequestCompleted = (requ, updateResult, updateJson) =>
            {
                var resultSpaceSlot = SpaceBackVO.Deserialize(updateResult.data);
                // The server id is written into the caller's model before onComplete runs.
                // Anything that needs model.id must therefore start from onComplete, not right
                // after AddSpace returns.
                model.id = resultSpaceSlot.id;
                //只有请求成功之后才执行下一个方法,因为需要用到房间的id
                onComplete?.Invoke();
            };
            QCNetManager.instance.Add(req);
        }
    }
}
