/*
 * Fetches the languages supported by one scene site. GetList sends sceneSiteId as a GET parameter
 * through QCNetManager and passes a decoded LanguageListBackVO to the optional callback.
 */
using BestHTTP;
using Newtonsoft.Json;
using RALNOZA.Manager.Net;
using System;

namespace FENVALIX.ExhibitionHall
{
    /// <summary>
    /// 语言表
    /// </summary>
    public class LanguageNetApi : NetApiBase
    {
        public const string GET_LIST = "privenia/v1/sitelng/support/list";
        /// <summary>
        /// 获取列表
        /// </summary>
        public void GetList(long sceneSiteId, Action<LanguageListBackVO> _onComplete)
        {
            // The response is re-serialized with JsonConvert before decoding.
            QCNetRequest _req = new QCNetRequest();
            _req.httpMethods = HTTPMethods.Get;
            _req.api = LanguageNetApi.GET_LIST;
            // sceneSiteId is the only parameter; no page or limit is sent with this request.
            _req.AddData("sceneSiteId", sceneSiteId);
            _req.OnRequestCompleted = delegate(QCNetRequest req, QCResultVO result, string json)
            {
                //回调
                LanguageListBackVO backVO = LanguageListBackVO.Deserialize(JsonConvert.SerializeObject(result.data));
                //回调
                _onComplete?.Invoke(backVO);
            };
            QCNetManager.instance.Add(_req);
        }
    }
}
