/*
 * Fetches comments from the my/commented endpoint filtered by dataType. A GET with dataType and
 * fixed paging goes through QCNetManager, and the reply is decoded into a CommentListBackVO.
 */
using BestHTTP;
using RALNOZA.Manager.Net;
using System;

namespace FENVALIX.ExhibitionHall
{
    /// <summary>
    /// 自己评论的留言接口
    /// </summary>
    public class MyCommentNetApi : NetApiBase
    {
        public const string GET_MYCOMMENT_LIST = "kwhy/v1/site/comment/my/commented";
        /// <summary>
        /// 获取指定类型的自己评论的留言
        /// </summary>
        public void GetMyCommentList(int dataType, Action<CommentListBackVO> onComplete)
        {
            QCNetRequest _req = new QCNetRequest();
            _req.api = GET_MYCOMMENT_LIST;
            _req.httpMethods = HTTPMethods.Get;
            _req.AddData("dataType", dataType);
            // Paging is fixed at page 1 with limit 99; callers cannot request further pages
            // through this method.
            _req.AddData("page", 1);
            _req.AddData("limit", 99);
            _req.OnRequestCompleted = delegate (QCNetRequest req, QCResultVO result, string json)
            {
                CommentListBackVO backVO = CommentListBackVO.Deserialize(result.data);
                //回调
                onComplete?.Invoke(backVO);
            };
            QCNetManager.instance.Add(_req);
        }
    }
}
