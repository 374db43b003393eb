/*
 * Reads goods models from the server. GetModelList asks for the whole list with no parameters, and
 * GetModelInfo asks for one model by its code. Both queue a GET through QCNetManager and decode
 * result.data into a value object for an optional callback.
 */
using BestHTTP;
using RALNOZA.Manager.Net;

namespace FENVALIX.ExhibitionHall
{
    /// <summary>
    /// 索取模型接口
    /// </summary>
    public class GoodsModelNetApi : NetApiBase
    {

        //获取模型数据 by code
        private const string GET_GOODS_MODEL_API = "goods/v1/model/get";
 
        //获取模型列表
        private const string GET_GOODS_MODEL_LIST = "goods/v1/model/list";

        //获取模型详情
        private const string GET_GOODS_MODEL_INFO = "goods/v1/model/info";


        /// <summary>
        /// 获取所有可用模型列表
        /// </summary>
        /// <param name="onComplete"></param>
        public void GetModelList(System.Action<GoodsModelListBackVO> onComplete)
        {
            QCNetRequest _req = new QCNetRequest();
            _req.api = GET_GOODS_MODEL_LIST;
            _req.httpMethods = HTTPMethods.Get;
            // No paging values are sent, so the caller gets whatever the list endpoint returns for
            // a request without them.
            _req.OnRequestCompleted = delegate (QCNetRequest req, QCResultVO result, string json)
            {
                GoodsModelListBackVO backVO = GoodsModelListBackVO.Deserialize(result.data);
                onComplete?.Invoke(backVO);
            };
            QCNetManager.instance.Add(_req);
        }


        /// <summary>
        /// 获取指定模型
        /// </summary>
        /// <param name="modelCode"></param>
        /// <param name="onComplete"></param>
        public void GetModelInfo(string modelCode, System.Action<GoodsModelBackVO> onComplete)
        {
            QCNetRequest _req = new QCNetRequest();
            _req.api = GET_GOODS_MODEL_INFO;
            _req.httpMethods = HTTPMethods.Get;
            // modelCode is sent to GET_GOODS_MODEL_INFO, not to the constant whose comment
            // mentions fetching by code.
            _req.AddData("modelCode", modelCode);
            _req.OnRequestCompleted = delegate (QCNetRequest req, QCResultVO result, string json)
            {
                GoodsModelBackVO backVO = GoodsModelBackVO.Deserialize(result.data);
                onComplete?.Invoke(backVO);
            };
            QCNetManager.instance.Add(_req);
        }
    }
}
