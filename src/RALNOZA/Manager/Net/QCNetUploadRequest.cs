namespace RALNOZA.Manager.Net
{
    /// <summary>
    /// Adds upload fields to a request. The file can be given as a path in filePath or as bytes in
    /// content, and is sent under fieldName with mimeType, "file" and "multipart/form-data" unless
    /// changed.
    /// </summary>
    public class QCNetUploadRequest : QCNetRequest
    {
        /// <summary>
        /// 是否跳过鉴权Code
        /// </summary>
        public bool canSkipAuthCode = default;
        /// <summary>
        /// 模块名
        /// </summary>
        public string moduleName = default;
        /// <summary>
        /// 文件名
        /// </summary>
        public string fileNameWithExtension = default;
        /// <summary>
        /// 文件内容Byte化后
        /// </summary>
        public System.Byte[] content = default;
        /// <summary>
        /// 文件路径
        /// </summary>
        public string filePath = "";
        /// <summary>
        /// 字段名
        /// </summary>
        public string fieldName = "file";
        /// <summary>
        /// 媒体格式
        /// </summary>
        public string mimeType = "multipart/form-data";

        public QCNetUploadRequest() : base()
        {

        }
    }
}
