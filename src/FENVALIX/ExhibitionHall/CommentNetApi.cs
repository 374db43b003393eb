/*
 * Wraps the two comment endpoints. Each method builds a QCNetRequest with the endpoint path, HTTP
 * method and parameters, attaches a completion delegate, and hands it to QCNetManager.instance.
 * Listing decodes result.data into a CommentListBackVO for the caller. Adding only signals that a
 * response arrived.
 */
using BestHTTP;
using RALNOZA.Manager.Net;

namespace FENVALIX.ExhibitionHall
{
    /// <summary>
    /// 评论相关
    /// </summary>
    public class CommentNetApi : NetApiBase
    {
        //分页查询留言
        private const string GET_COMMENT_URL = "kwhy/v1/site/comment/page";
        //添加留言
        private const string ADD_COMMENT_URL = "kwhy/v1/site/comment/add";


        /// <summary>
        /// 获取留言列表
        /// </summary>
        public void GetCommentList(long dataId, int dataType, System.Action<CommentListBackVO> onComplete = null)
        {
            QCNetRequest _req = new QCNetRequest();
            _req.api = GET_COMMENT_URL;
            _req.httpMethods = HTTPMethods.Get;
            _req.AddData("dataId", dataId);
            _req.AddData("dataType", dataType);
            // Only page 1 with a limit of 99 is requested, and this method makes no further page
            // requests.
            _req.AddData("page", 1);
            _req.AddData("limit", 99);
            _req.OnRequestCompleted = delegate (QCNetRequest req, QCResultVO result, string json)
            {
                //回调
                CommentListBackVO backVO = CommentListBackVO.Deserialize(result.data);
                //回调
                onComplete?.Invoke(backVO);
            };
            QCNetManager.instance.Add(_req);
        }

        /// <summary>
        /// 添加留言
        /// </summary>
        public void AddComment(long dataId, int dataType, string content, long parentId,
            System.Action onComplete = null)
        {
            QCNetRequest _req = new QCNetRequest();
            _req.api = ADD_COMMENT_URL;
            _req.httpMethods = HTTPMethods.Post;
            _req.AddData("dataId", dataId);
            _req.AddData("dataType", dataType);
            _req.AddData("content", content);
            // parentId goes to the server unchanged; nothing here checks or defaults it.
            _req.AddData("parentId", parentId);

            // The callback takes no arguments, so the caller learns only that a response came back
            // and receives none of result's contents.
            _req.OnRequestCompleted = delegate (QCNetRequest req, QCResultVO result, string json)
            {
                //回调
                onComplete?.Invoke();
            };
            QCNetManager.instance.Add(_req);
        }
    }
}
