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
        public void GetList(long sceneId, Action<LanguageListBackVO> _onComplete)
        {
            // Although named sceneId, the value is sent as sceneSiteId. The response is
            // re-serialized with JsonConvert before decoding.
            QCNetRequest _req = new QCNetRequest();
            _req.httpMethods = HTTPMethods.Get;
            _req.api = LanguageNetApi.GET_LIST;
            _req.AddData("sceneSiteId", sceneId);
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
