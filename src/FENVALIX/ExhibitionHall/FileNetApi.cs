/*
 * Uploads a file body to the common upload endpoint through a QCNetUploadRequest that carries the
 * bytes, a module name and a file name. The string overload UTF-8 encodes its text and forwards to
 * the byte overload, so both share the same error handling and callback rule.
 */
using BestHTTP;
using RALNOZA.Manager.Net;
using System;
using System.Text;
using UnityEngine;

namespace FENVALIX.ExhibitionHall
{
    /// <summary>
    /// 文件接口
    /// </summary>
    public class FileNetApi : NetApiBase
    {
        //获取文件对象上传到服务器
        public const string POST_FILE = "common/v1/file/upload";

        /// <summary>
        /// 使用对象上传文件
        /// </summary>
        public void PostFile(
            byte[] data,
            string modelName,
            string fileNameWithExtension,
            Action<QCResultVO> onComplete)
        {
            QCNetUploadRequest netUploadRequest = new QCNetUploadRequest();
            netUploadRequest.api = POST_FILE;
            netUploadRequest.httpMethods = HTTPMethods.Post;
            netUploadRequest.content = data;
            netUploadRequest.moduleName = modelName;
            netUploadRequest.fileNameWithExtension = fileNameWithExtension;
            netUploadRequest.OnRequestCompleted = delegate (QCNetRequest req, QCResultVO result, string json)
            {
                // The callback fires only when result.code equals QCNetManager.ERROR_0000. For any
                // other code, SendErrorMsg shows the server message after a fixed prefix, and
                // onComplete is not called.
                if (result.code != QCNetManager.ERROR_0000)
                {
                    SendErrorMsg("上传：" + result.message);
                    return;
                }
                //回调
                onComplete?.Invoke(result);
            };
            QCNetManager.instance.Add(netUploadRequest);
        }


        /// <summary>
        /// 使用对象上传文件
        /// </summary>
        /// <param name="json"></param>
        /// <param name="fileNameWithExtension"></param>
        /// <param name="onComplete"></param>
        public void PostFile(
             string json,
             string modelName,
             string fileNameWithExtension,
             Action<QCResultVO> onComplete)
        {
            // The text is UTF-8 encoded, so any non-ASCII character takes more than one byte in
            // the upload.
            PostFile(Encoding.UTF8.GetBytes(json), modelName, fileNameWithExtension, onComplete);
        }
    }
}
