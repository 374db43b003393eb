/*
 * Loads hidden-image data for one scene site. GetImageInfoList fetches a page of items and GetItem
 * fetches one by id. Each queues a GET on QCNetManager, and its completion decodes result.data
 * into a value object for an optional callback.
 */
using BestHTTP;
using RALNOZA.Manager.Net;

namespace FENVALIX.ExhibitionHall
{
    /// <summary>
    /// 趣味找找接口
    /// </summary>
    public class HideImageNetApi : NetApiBase
    {
        /// <summary>
        /// 数据接口
        /// </summary>
        private const string GET_LIST_API = "privenia/v1/hidden/image/list";
        private const string GET_ITEM_API = "privenia/v1/hidden/image/get";

        /// <summary>
        /// 获取图片信息列表
        /// </summary>
        /// <param name="onComplete"></param>
        public void GetImageInfoList(long sceneSiteId, int startPage, int count, System.Action<HideImageListBackVO> onComplete = null)
        {
            QCNetRequest _req = new QCNetRequest();
            _req.api = GET_LIST_API;
            _req.httpMethods = HTTPMethods.Get;
            // startPage and count pass through unchanged as page and limit, so the caller chooses
            // the paging; no defaults or bounds are applied here.
            _req.AddData("page", startPage);
            _req.AddData("limit", count);
            _req.AddData("sceneSiteId", sceneSiteId);
            _req.OnRequestCompleted = delegate (QCNetRequest req, QCResultVO result, string json)
            {
                //回调
                HideImageListBackVO backVO = HideImageListBackVO.Deserialize(result.data);
                //回调
                onComplete?.Invoke(backVO);
            };
            QCNetManager.instance.Add(_req);
        }


        /// <summary>
        /// Fetches a single record by id from GET_ITEM_API. If the callback is null, the response
        /// is still decoded and then dropped.
        /// </summary>
        public void GetItem(long id, System.Action<HideImageBackVO> onComplete = null)
        {
            QCNetRequest _req = new QCNetRequest();
            _req.api = GET_ITEM_API;
            _req.httpMethods = HTTPMethods.Get;
            _req.AddData("id", id);
            _req.OnRequestCompleted = delegate (QCNetRequest req, QCResultVO result, string json)
            {
                //回调
                HideImageBackVO backVO = HideImageBackVO.Deserialize(result.data);
                //回调
                onComplete?.Invoke(backVO);
            };
            QCNetManager.instance.Add(_req);
        }

    }
}
