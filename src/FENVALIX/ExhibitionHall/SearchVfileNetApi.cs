/*
 * Asks the server for the vfile data chosen for one scene site. QuerySearchVfileResult sends a GET
 * to the choose-data endpoint, deserializes the reply's data and hands it to the caller's
 * callback.
 */
using System;
using RALNOZA.Manager.Net;

namespace FENVALIX.ExhibitionHall
{
    public class SearchVfileNetApi : NetApiBase
    {
        /// <summary>
        /// 搜索Vfile的接口
        /// </summary>
        public const string SEARCH_API = "space/v1/vfile/data/info";
        /// <summary>
        /// 通过搜索Vfile得到的结果
        /// </summary>
        public const string GET_CHOOSE_VFILE_RESULT = "space/v1/vfile/data/choose/data";
        
        public void QuerySearchVfileResult(string sceneSiteId, Action<SearchVfileResultBackVO> onComplete)
        {
            QCNetRequest request = new QCNetRequest();
            request.api = GET_CHOOSE_VFILE_RESULT;
            request.httpMethods = BestHTTP.HTTPMethods.Get;
            // The scene site id goes out under the query key code, and nothing here checks it for
            // null or empty.
            request.AddData("code", sceneSiteId);
            request.OnRequestCompleted = (req, result, json) =>
            {
                SearchVfileResultBackVO vo = SearchVfileResultBackVO.Deserialize(result.data);
                onComplete?.Invoke(vo);
            };
            QCNetManager.instance.Add(request);
        }
    }
}
