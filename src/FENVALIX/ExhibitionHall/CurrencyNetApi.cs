/*
 * Fetches the currency list for one scene site. GetList sends sceneSiteId as a GET parameter
 * through QCNetManager and passes a decoded CurrencyListBackVO to the callback.
 */
using BestHTTP;
using Newtonsoft.Json;
using RALNOZA.Manager.Net;
using System;

namespace FENVALIX.ExhibitionHall
{
    /// <summary>
    /// 货币表
    /// </summary>
    public class CurrencyNetApi : NetApiBase
    {
        public const string GET_LIST = "privenia/v1/element/currency/list";
        /// <summary>
        /// 获取列表
        /// </summary>
        public void GetList(long sceneSiteId, Action<CurrencyListBackVO> _onComplete)
        {
            QCNetRequest _req = new QCNetRequest();
            _req.httpMethods = HTTPMethods.Get;
            _req.api = CurrencyNetApi.GET_LIST;
            _req.AddData("sceneSiteId", sceneSiteId);
            // result.data is re-encoded as JSON text with JsonConvert.SerializeObject, and that
            // string is what CurrencyListBackVO.Deserialize reads.
            _req.OnRequestCompleted = delegate (QCNetRequest req, QCResultVO result, string json)
            {
                //回调
                CurrencyListBackVO backVO = CurrencyListBackVO.Deserialize(JsonConvert.SerializeObject(result.data));
                //回调
                _onComplete?.Invoke(backVO);
            };
            QCNetManager.instance.Add(_req);
        }
    }
}
