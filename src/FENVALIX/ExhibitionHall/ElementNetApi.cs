/*
 * Queries and updates exhibition elements through QCNetManager. Each method fills a QCNetRequest
 * with an endpoint and parameters, and its completion delegate decodes result.data for the caller.
 * One field links the methods: GetListInfo stores its decoded list in elementListBackVO, and once
 * that is set the three-argument GetItem answers from it synchronously instead of calling the
 * server. Until a GetListInfo response has arrived, that GetItem always goes to the network.
 */
using BestHTTP;
using Newtonsoft.Json;
using RALNOZA.Manager.Net;
using System;
using System.Linq;

namespace FENVALIX.ExhibitionHall
{
    /// <summary>
    /// 元素交互
    /// </summary>
    public class ElementNetApi : NetApiBase
    {
        //获取元素接口
        private const string GET_API = "privenia/v1/element/get";
        //获取所有元素接口
        private const string GET_LIST = "privenia/v1/element/list";
        //获取元素的价格和音频
        public const string GET_ELEMENT_PRICE_AUDIO = "privenia/v1/element/price/audio/url";
        //获取元素的图片 
        public const string GET_ELEMENT_INFOIMGLIST = "privenia/v1/element/image/list";

        //获取可免费区域的元素列表
        public const string GET_FREETIME_LIST = "privenia/v1/element/list/free/time";

        /// <summary>
        /// 增加元素评论总数
        /// </summary>
        public const string UPDATE_COMMENT_COUNT = "open/kwhy/v1/element/statistic/update";

        //获取元素详情接口
        public const string GET_API_KWHY = "kwhy/v1/element/info/get";

        /// <summary>
        /// Holds the list from the most recent GetListInfo response. It is written only there and
        /// never cleared, so it reflects just the site and page of that last call.
        /// </summary>
        private ElementListBackVO elementListBackVO;

        public void GetItem(long netId, string currencyCode, System.Action<ElementBackVO> onComplete)
        {
            // Once a list has been cached, the lookup happens locally and the callback runs before
            // GetItem returns. Only netId is used; currencyCode is not consulted on this path.
            if(elementListBackVO != null)
            {
                // records is copied to a List so Find can be used. Find returns the first record
                // whose id matches, or null when none does, and that value is what the callback
                // receives.
                ElementBackVO elementBackVO = elementListBackVO.records.ToList().Find(
                    delegate (ElementBackVO vo)
                    {
                        return vo.id == netId;
                    });
                onComplete.Invoke(elementBackVO);
            }
            else
            {
                QCNetRequest _req = new QCNetRequest();
                _req.api = GET_API;
                _req.httpMethods = HTTPMethods.Get;
                _req.AddData("id", netId);
                // currencyCode is sent only when it is neither null nor empty; otherwise the
                // request carries no currencyCode parameter at all.
                if (!string.IsNullOrEmpty(currencyCode))
                {
                    _req.AddData("currencyCode", currencyCode);
                }
                _req.OnRequestCompleted = delegate (QCNetRequest req, QCResultVO result, string json)
                {
                    ElementBackVO backVO = ElementBackVO.Deserialize(result.data);
                    //回调
                    onComplete?.Invoke(backVO);
                };
                QCNetManager.instance.Add(_req);
            }
        }

        /// <summary>
        /// 获取元素详情
        /// </summary>
        public void GetItem(long id, Action<ElementBackVO> onComplete)
        {
            // Unlike the three-argument overload, this one never reads the cached list and always
            // requests the GET_API_KWHY detail endpoint.
            QCNetRequest _req = new QCNetRequest();
            _req.api = GET_API_KWHY;
            _req.httpMethods = HTTPMethods.Get;
            _req.AddData("id", id);
            _req.OnRequestCompleted = delegate (QCNetRequest req, QCResultVO result, string json)
            {
                ElementBackVO backVO = ElementBackVO.Deserialize(result.data);
                //回调
                onComplete?.Invoke(backVO);
            };
            QCNetManager.instance.Add(_req);
        }

        /// <summary>
        /// 获取图片
        /// </summary>
        public void GetElementImgList(long elementId, Action<ElementListBackVO> _onComplete, int _limit = 99,
            int _page = 1)
        {
            QCNetRequest _req = new QCNetRequest();
            _req.api = GET_ELEMENT_INFOIMGLIST;
            _req.httpMethods = HTTPMethods.Get;
            _req.AddData("elementId", elementId);
            // _page and _limit default to 1 and 99, so a call without them asks only for page 1
            // with limit 99.
            _req.AddData("page", _page);
            _req.AddData("limit", _limit);
            _req.OnRequestCompleted = delegate (QCNetRequest req, QCResultVO result, string json)
            {
                //回调
                ElementListBackVO backVO = ElementListBackVO.Deserialize(result.data);
                _onComplete.Invoke(backVO);
            };
            QCNetManager.instance.Add(_req);
        }



        /// <summary>
        /// 获取音频和价格
        /// </summary>
        public void GetElementPriceAudio(long elementId, string currencyCode, Action<string> _onComplete)
        {
            QCNetRequest _req = new QCNetRequest();
            _req.api = GET_ELEMENT_PRICE_AUDIO;
            _req.httpMethods = HTTPMethods.Get;
            _req.AddData("elementId", elementId);
            // currencyCode is added here even when null or empty, unlike the three-argument
            // GetItem.
            _req.AddData("currencyCode", currencyCode);
            _req.OnRequestCompleted = delegate (QCNetRequest req, QCResultVO result, string json)
            {
                //回调
                ElementAudioBackVO backVO = ElementAudioBackVO.Deserialize(JsonConvert.SerializeObject(result.data));
                // Only the data string of the decoded ElementAudioBackVO reaches the callback.
                // result.data is re-encoded as JSON before decoding.
                _onComplete.Invoke(backVO.data);
            };
            QCNetManager.instance.Add(_req);
        }

        public void GetListInfo(long siteId, Action<ElementListBackVO> _onComplete, int _limit = 99, int _page = 1)
        {
            QCNetRequest _req = new QCNetRequest();
            _req.api = GET_LIST;
            _req.httpMethods = HTTPMethods.Get;
            _req.AddData("page", _page);
            _req.AddData("limit", _limit);
            _req.AddData("sceneSiteId", siteId);
            // The decoded list is stored in elementListBackVO before the callback runs. Code
            // inside the callback can therefore already rely on the three-argument GetItem
            // answering locally.
            _req.OnRequestCompleted = delegate (QCNetRequest req, QCResultVO result, string json)
            {
                //回调
                elementListBackVO = ElementListBackVO.Deserialize(result.data);
                //回调
                _onComplete?.Invoke(elementListBackVO);
            };
            QCNetManager.instance.Add(_req);
        }

        /// <summary>
        /// Uses the same endpoint and id parameter as the three-argument GetItem, but skips both
        /// the cache and decoding and passes the raw QCResultVO to the caller.
        /// </summary>
        public void Query(long id, System.Action<QCResultVO> _onComplete)
        {
            QCNetRequest _req = new QCNetRequest();
            _req.api = GET_API;
            _req.httpMethods = HTTPMethods.Get;
            _req.AddData("id", id);
            _req.OnRequestCompleted = delegate (QCNetRequest req, QCResultVO result, string json)
            {
                //回调
                _onComplete?.Invoke(result);
            };
            QCNetManager.instance.Add(_req);
        }


        /// <summary>
        /// 增加对应元素的评论数
        /// </summary>
        /// <param name="elementId"></param>
        public void UpdateElementCommentCount(long elementId, System.Action<ElementBackVO> onComplete = null)
        {
            QCNetRequest _req = new QCNetRequest();
            _req.api = UPDATE_COMMENT_COUNT;
            // This update is sent as a GET carrying only elementId. The reply is decoded as an
            // ElementBackVO for the optional callback.
            _req.httpMethods = HTTPMethods.Get;
            _req.AddData("elementId", elementId);
            _req.OnRequestCompleted = delegate (QCNetRequest req, QCResultVO result, string json)
            {
                ElementBackVO backVO = ElementBackVO.Deserialize(result.data);
                //回调
                onComplete?.Invoke(backVO);
            };
            QCNetManager.instance.Add(_req);
        }


        /// <summary>
        /// 获取可免费区域的元素列表
        /// </summary>
        public void GetFreeTimeImgList(long siteId, Action<ElementListBackVO> _onComplete, int _limit = 99, int _page = 1)
        {
            QCNetRequest _req = new QCNetRequest();
            _req.api = GET_FREETIME_LIST;
            _req.httpMethods = HTTPMethods.Get;
            _req.AddData("sceneSiteId", siteId);
            _req.AddData("page", _page);
            _req.AddData("limit", _limit);
            // sceneModeAiType is always sent as 1; callers cannot change it.
            _req.AddData("sceneModeAiType", 1);
            _req.OnRequestCompleted = delegate (QCNetRequest req, QCResultVO result, string json)
            {
                //回调
                ElementListBackVO backVO = ElementListBackVO.Deserialize(result.data);
                _onComplete.Invoke(backVO);
            };
            QCNetManager.instance.Add(_req);
        }

    }
}
