/*
 * Wraps the site, site-type and model ("vfile") endpoints of the exhibition-hall backend as
 * request builders. Each method creates a QCNetRequest, sets its HTTP verb, endpoint path and
 * fields through AddData, attaches an OnRequestCompleted handler, and hands the request to the
 * shared QCNetManager.instance. Results reach the caller only through the supplied callback, after
 * the payload in result.data has been turned into a typed VO. GetList and the two void-callback
 * methods are the exceptions: they pass on the raw result or nothing at all. The methods share no
 * state, so they can be called in any order.
 */
using BestHTTP;
using Newtonsoft.Json;
using RALNOZA.Manager.Net;

namespace FENVALIX.ExhibitionHall
{
    public class SiteNetApi : NetApiBase
    {
        /// <summary>
        /// Path used by PCGetSiteBaseInfo. WebGetSiteBaseInfo uses the path below, but both send
        /// the same "id" field and decode into ExhibitionHallBackVO.
        /// </summary>
        public const string PC_GET_SITE_BASE_INFO = "privenia/v1/site/base/info";
        public const string WEB_GET_SITE_BASE_INFO = "privenia/v1/site/view/info"; //web端获取场地基础信息，和pc端应该是合并了，不用区分然后各端调用基础信息

        public const string GET_SITE_TYPE_LIST = "common/v1/site/type/list"; //获取场景类型列表

        public const string GET_VFILELIST = "space/v1/vfile/list"; //获取模型列表

        /// <summary>
        /// Private, unlike its neighbours, so this path is reachable from outside only through
        /// GetVfileTypeList.
        /// </summary>
        private const string GET_VFILE_TYPE_LIST = "space/v1/vtype/list/all";

        public const string GET_VFILE_LIST_BY_TYPE = "space/v1/vfile/type/code/list";

        public const string GET_VFILEINFO = "space/v1/vfile/info"; //根据编号 获取模型信息

        /// <summary>
        /// These list paths have no dedicated method here. GetList accepts any path like these and
        /// adds the paging fields itself.
        /// </summary>
        public const string GET_MINE_SITE = "privenia/v1/site/list/mine"; //获取我的场地列表(PC)

        public const string GET_CLIENT_SITE = "privenia/v1/site/list/customer"; //获取客户场地列表(PC)

        public const string GET_PLATFORM_SITE = "privenia/v1/site/list/scene"; //场地广场

        /// <summary>
        /// Uses the "kwhy" prefix instead of "privenia". GetSiteInfo sends it with the same "id"
        /// field and decoding as PCGetSiteBaseInfo.
        /// </summary>
        public const string GET_SITE_INFO = "kwhy/v1/site/base/info"; //获取场景基础信息

        public const string GET_DEFAULT_SITE = "kwhy/v1/site/get/gram/site"; //获取默认场景

        public void PCGetSiteBaseInfo(long siteId, System.Action<ExhibitionHallBackVO> _onComplete)
        {
            // Builds a GET for one site's base info by id. The completion handler serializes
            // result.data back to a JSON string with Json.NET, parses that string into
            // ExhibitionHallBackVO, and only then calls _onComplete. A null _onComplete still
            // sends the request, and the decoded result is simply dropped.
            var req = new QCNetRequest();
            req.httpMethods = HTTPMethods.Get;
            req.api = PC_GET_SITE_BASE_INFO;
            req.AddData("id", siteId);

            req.OnRequestCompleted = (requ, result, updateJson) =>
            {
                var resultExhibitionHallData =
                    ExhibitionHallBackVO.Deserialize(JsonConvert.SerializeObject(result.data));
                _onComplete?.Invoke(resultExhibitionHallData);
            };
            // Queues the configured request and returns without waiting. _onComplete is reached
            // only through the handler attached above.
            QCNetManager.instance.Add(req);
        }

        public void WebGetSiteBaseInfo(long appId, System.Action<ExhibitionHallBackVO> _omComplete)
        {
            // Same flow as PCGetSiteBaseInfo, but against WEB_GET_SITE_BASE_INFO. The parameter
            // named appId is sent under the same "id" key.
            var req = new QCNetRequest();
            req.httpMethods = HTTPMethods.Get;
            req.api = WEB_GET_SITE_BASE_INFO;
            req.AddData("id", appId);

            req.OnRequestCompleted = (requ, result, updateJson) =>
            {
                var resultExhibitionHallData = ExhibitionHallBackVO.Deserialize(JsonConvert.SerializeObject(result.data));
                _omComplete?.Invoke(resultExhibitionHallData);
            };
            QCNetManager.instance.Add(req);
        }


        /// <summary>
        /// 请求删除
        /// </summary>
        /// <param name="sceneSiteId"></param>
        /// <param name="onComplete"></param>
        public void Remove(long sceneSiteId, System.Action onComplete)
        {
            var req = new QCNetRequest();
            req.httpMethods = HTTPMethods.Post;
            req.api = "privenia/v1/site/clean";
            // The site id is posted under the key "data" rather than "id", as in the other remove
            // calls in these files. The response body is ignored because onComplete takes no
            // arguments.
            req.AddData("data", sceneSiteId);
            req.OnRequestCompleted = (requ, result, updateJson) => { onComplete?.Invoke(); };
            QCNetManager.instance.Add(req);
        }


        /// <summary>
        /// 通用性的方法，只有网址不一样
        /// </summary>
        /// <param name="api"></param>
        /// <param name="_curPage"></param>
        /// <param name="_limit"></param>
        /// <param name="_onComplete"></param>
        public void GetList(string api, int _curPage, int _limit, System.Action<QCResultVO> _onComplete)
        {
            // Generic paged GET: the caller supplies the path, page and page size, and gets the
            // raw QCResultVO with result.data undecoded. For example, GetList(GET_MINE_SITE, 1,
            // 20, cb) sends page=1 and limit=20 to the mine-site list path.
            var req = new QCNetRequest();
            req.api = api;
            req.httpMethods = HTTPMethods.Get;
            req.AddData("page", _curPage);
            req.AddData("limit", _limit);

            req.OnRequestCompleted = (requ, result, updateJson) => { _onComplete?.Invoke(result); };
            QCNetManager.instance.Add(req);
        }


        public void UpdateSiteInfo(ExhibitionHallBackVO exhibitionHallData, System.Action onComplete)
        {
            // exhibitionHallData must not be null, because its fields are read while the request
            // is being built. Only id plus the fields added below are posted, and onComplete
            // receives no data.
            var req = new QCNetRequest();
            req.api = "privenia/v1/site/update";
            req.httpMethods = HTTPMethods.Post;
            req.AddData("id", exhibitionHallData.id);
            req.AddData("mfileId", exhibitionHallData.mfileId);
            req.AddData("name", exhibitionHallData.name);
            req.AddData("url", exhibitionHallData.url);
            req.AddData("coverUrl", exhibitionHallData.coverUrl);
            //这些看着重复，其实是针对后台，有的后台需要这，有的后台需要那,  这边兼容后台，因为后台还没统一
            req.AddData("currentEditorId", exhibitionHallData.currentEditId);
            req.AddData("version", exhibitionHallData.version);
            req.AddData("UpdateTime", exhibitionHallData.updateTime);

            req.OnRequestCompleted = (requ, updateResult, updateJson) => { onComplete?.Invoke(); };
            QCNetManager.instance.Add(req);
        }


        /// <summary>
        /// 获取模型列表
        /// </summary>
        /// <param name="curPage"></param>
        /// <param name="limit"></param>
        /// <param name="vfileType"></param>
        /// <param name="vfileCode">空=>查询全部</param>
        /// <param name="onComplete"></param>
        public void GetVfileList(int curPage, int limit, string vfileType, string vfileCode,
            System.Action<VFileListBackVO> onComplete)
        {
            // Paged model list filtered by type. typeCode is added only when vfileCode is
            // non-empty, so null and "" both leave the field out. result.data goes straight into
            // VFileListBackVO.Deserialize, without the Json.NET round trip used for site info.
            var req = new QCNetRequest();
            req.api = GET_VFILELIST;
            req.httpMethods = HTTPMethods.Get;
            req.AddData("page", curPage);
            req.AddData("limit", limit);
            req.AddData("type", vfileType);
            if (!string.IsNullOrEmpty(vfileCode)) req.AddData("typeCode", vfileCode);

            req.OnRequestCompleted = (requ, result, updateJson) =>
            {
                var resultSilteTypeList = VFileListBackVO.Deserialize(result.data);

                onComplete?.Invoke(resultSilteTypeList);
            };
            QCNetManager.instance.Add(req);
        }


        /// <summary>
        /// 获取模型详情
        /// </summary>
        /// <param name="vfileId"></param>
        /// <param name="onComplete"></param>
        public void GetVfileInfo(long vfileId, System.Action<VfileBackVO> onComplete)
        {
            // Fetches one model by its id, sent as "vfileId", and hands the decoded VfileBackVO to
            // onComplete.
            var req = new QCNetRequest();
            req.api = GET_VFILEINFO;
            req.httpMethods = HTTPMethods.Get;
            req.AddData("vfileId", vfileId);

            req.OnRequestCompleted = (requ, result, updateJson) =>
            {
                var resultSilteTypeList = VfileBackVO.Deserialize(result.data);

                onComplete?.Invoke(resultSilteTypeList);
            };
            QCNetManager.instance.Add(req);
        }


        /// <summary>
        /// Sends no parameters. It asks for the whole type list in one call and decodes the
        /// response into VFileTypeListBackVO.
        /// </summary>
        public void GetVfileTypeList(System.Action<VFileTypeListBackVO> onComplete)
        {
            var req = new QCNetRequest();
            req.api = GET_VFILE_TYPE_LIST;
            req.httpMethods = HTTPMethods.Get;

            req.OnRequestCompleted = (requ, result, updateJson) =>
            {
                var resultData = VFileTypeListBackVO.Deserialize(result.data);

                onComplete?.Invoke(resultData);
            };
            QCNetManager.instance.Add(req);
        }

        /// <summary>
        /// 获取默认场景
        /// </summary>
        /// <param name="onComplete"></param>
        public void GetDefaultSite(System.Action<long> onComplete)
        {
            // The response is decoded into DefaultSiteModelBackVO. Only that wrapper's data field,
            // a long, is passed to onComplete, so callers never see the wrapper.
            var req = new QCNetRequest();
            req.api = GET_DEFAULT_SITE;
            req.httpMethods = HTTPMethods.Get;

            req.OnRequestCompleted = (requ, result, updateJson) =>
            {
                var resultData = DefaultSiteModelBackVO.Deserialize(result.data);
                onComplete?.Invoke(resultData.data);
            };
            QCNetManager.instance.Add(req);
        }


        /// <summary>
        /// 获取场景类型列表
        /// </summary>
        /// <param name="_onComplete"></param>
        public void GetSiteTypeList(System.Action<SiteTypeListBackVO> _onComplete)
        {
            // Fetches all site types with no paging fields, decoding into SiteTypeListBackVO.
            var req = new QCNetRequest();
            req.api = GET_SITE_TYPE_LIST;
            req.httpMethods = HTTPMethods.Get;

            req.OnRequestCompleted = (requ, result, updateJson) =>
            {
                var resultSilteTypeList = SiteTypeListBackVO.Deserialize(result.data);

                _onComplete?.Invoke(resultSilteTypeList);
            };
            QCNetManager.instance.Add(req);
        }

        /// <summary>
        /// 获取场景基础信息
        /// </summary>
        /// <param name="_omComplete"></param>
        public void GetSiteInfo(long id, System.Action<ExhibitionHallBackVO> _omComplete)
        {
            // Same Json.NET round trip and decoding as PCGetSiteBaseInfo, against GET_SITE_INFO.
            var req = new QCNetRequest();
            req.httpMethods = HTTPMethods.Get;
            req.api = GET_SITE_INFO;
            req.AddData("id", id);
            req.OnRequestCompleted = (requ, result, updateJson) =>
            {
                var resultExhibitionHallData =
                    ExhibitionHallBackVO.Deserialize(JsonConvert.SerializeObject(result.data));
                _omComplete?.Invoke(resultExhibitionHallData);
            };
            QCNetManager.instance.Add(req);
        }


        /// <summary>
        /// Field holder derived from BaseRequestData. The constructor sets only the endpoint path,
        /// so every other field starts at its default: null for strings, 0 for longs.
        /// </summary>
        public class SiteRequestData : BaseRequestData
        {
            public SiteRequestData(string _api)
            {
                api = _api;
            }


            /// <summary>
            /// Set by the constructor, which is the only place inside this type that assigns it.
            /// </summary>
            public string api;
            public string parentId;
            public long netId;
            public string name;
            public long routeId;
            public string no;
            public string npDistance;
            public string isNoStop;
            public long audioId;
            public string audioType;

            public string note;
        }
    }
}
