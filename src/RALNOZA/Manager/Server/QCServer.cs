/*
 * Represents one server endpoint as its parts (scheme, address, port, platform, project, module)
 * and keeps a composed base URL in step with them. Each property setter stores its part and
 * rebuilds the URL at once, so url never goes stale and needs no setter of its own.
 * QCServerManager stores these objects and QCNetRequest appends its API path to url.
 */
using RALNOZA.Core.Main;

namespace RALNOZA.Manager.Server
{
    public class QCServer
    {
        /// <summary>
        /// IP
        /// </summary>
        private string _ip = "";
        /// <summary>
        /// 端口
        /// </summary>
        private int _host = default;
        /// <summary>
        /// 是否为Https
        /// </summary>
        private bool _isHttps;
        /// <summary>
        /// 平台
        /// </summary>
        private QCDefaults.PLATFORM_TYPE _platform = QCDefaults.PLATFORM_TYPE.NULL;
        /// <summary>
        /// 项目
        /// </summary>
        private string _project = "";
        /// <summary>
        /// 模块
        /// </summary>
        private string _module = "";
        /// <summary>
        /// 定义URL
        /// </summary>
        private string _url = "";

        /// <summary>
        /// IP
        /// </summary>
        public string ip
        {
            get
            {
                return _ip;
            }
            set
            {
                _ip = value;
                // Every setter follows this store-then-Update pattern, so changing several parts
                // rebuilds the URL once per assignment.
                Update();
            }
        }

        /// <summary>
        /// 端口
        /// </summary>
        public int host
        {
            get
            {
                return _host;
            }
            set
            {
                _host = value;
                Update();
            }
        }

        /// <summary>
        /// 平台
        /// </summary>
        public QCDefaults.PLATFORM_TYPE platform
        {
            get
            {
                return _platform;
            }
            set
            {
                _platform = value;
                Update();
            }
        }

        /// <summary>
        /// 项目
        /// </summary>
        public string project
        {
            get
            {
                return _project;
            }
            set
            {
                _project = value;
                Update();
            }
        }

        /// <summary>
        /// 模块
        /// </summary>
        public string module
        {
            get
            {
                return _module;
            }
            set
            {
                _module = value;
                Update();
            }
        }

        /// <summary>
        /// 是否为Https
        /// </summary>
        public bool isHttps
        {
            get
            {
                return _isHttps;
            }
            set
            {
                _isHttps = value;
                Update();
            }
        }

        /// <summary>
        /// 定义URL
        /// </summary>
        public string url
        {
            get
            {
                return _url;
            }
        }

        /// <summary>
        /// 创建一个QCServer对象
        /// </summary>
        /// <param name="ip">IP</param>
        /// <param name="host">端口</param>
        /// <param name="platform">平台</param>
        /// <param name="project">项目</param>
        /// <param name="module">模块</param>
        /// <param name="isHttps">是否为Https</param>
		public QCServer(string ip, int host = default, QCDefaults.PLATFORM_TYPE platform = QCDefaults.PLATFORM_TYPE.NULL, string project = "", string module = "", bool isHttps = false)
        {
            // Assigns the backing fields directly rather than through the setters, so the URL is
            // built only once, by the closing Update call.
            _ip = ip;
            _host = host;
            _platform = platform;
            _project = project;
            _module = module;
            _isHttps = isHttps;
            Update();
        }

        /// <summary>
        /// 更新URL
        /// </summary>
        private void Update()
        {
            if (isHttps)
            {
                _url = "https://";
            }
            else
            {
                _url = "http://";
            }
            _url += ip;
            // A port of 0, the default, is treated as absent and leaves no ":port" in the URL.
            if (host != default)
            {
                _url += ":" + host;
            }
            if (platform != QCDefaults.PLATFORM_TYPE.NULL)
            {
                _url += "/" + QCDefaults.GetPlatformString(platform);
            }
            // Empty project and module are skipped, so they add no empty path segments.
            if (project != "")
            {
                _url += "/" + project;
            }
            if (module != "")
            {
                _url += "/" + module;
            }
        }
    }
}
