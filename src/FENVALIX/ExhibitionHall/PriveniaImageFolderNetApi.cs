/*
 * Requests the image folder list in one GET through QCNetManager and passes the decoded
 * ImageFileListBackVO to the optional callback.
 */
using BestHTTP;
using RALNOZA.Manager.Net;
using System;

namespace FENVALIX.ExhibitionHall
{
    /// <summary>
    /// 海报目录接口
    /// </summary>
    public class PriveniaImageFolderNetApi : NetApiBase
    {
        //获取列表
        public const string GET_FILE_LIST = "privenia/v1/kwaiimagefolder/list";

        /// <summary>
        /// 请求所有海报目录
        /// </summary>
        public void GetFileList(Action<ImageFileListBackVO> onComplete)
        {
            QCNetRequest _req = new QCNetRequest();
            _req.api = GET_FILE_LIST;
            _req.httpMethods = HTTPMethods.Get;
            // Page 1 with limit 99 is fixed, so the method takes no paging arguments and asks only
            // for that page.
            _req.AddData("page", 1);
            _req.AddData("limit", 99);
            _req.OnRequestCompleted = delegate (QCNetRequest req, QCResultVO result, string json)
            {
                onComplete?.Invoke(ImageFileListBackVO.Deserialize(result.data));
            };
            QCNetManager.instance.Add(_req);
        }
    }
}
