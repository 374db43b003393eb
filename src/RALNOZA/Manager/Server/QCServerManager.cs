/*
 * Keeps a static, process-wide registry of QCServer objects grouped first by environment and then
 * by server name, and holds the current environment that QCConfig exposes. Overloads without an
 * environment argument use QCConfig.currentEnvironment, which reads this class's own field, so
 * switching environment redirects every such call and every QCNetRequest left at NULL.
 * Environments are created on demand when a server is added; adding a duplicate environment or
 * server name is ignored, and lookups of anything missing return null.
 */
using RALNOZA.Core.Main;
using System.Collections.Generic;

namespace RALNOZA.Manager.Server
{
    public class QCServerManager
    {
        /// <summary>
        /// Starts at DEVELOPMENT, so servers added before any environment switch land there.
        /// </summary>
        public static QCDefaults.ENVIRONMENT_TYPE currentEnvironment = QCDefaults.ENVIRONMENT_TYPE.DEVELOPMENT;
        /// <summary>
        /// Outer key is the environment and inner key the server name; GetEnvironment hands out the
        /// inner dictionaries themselves, so callers that change them change the registry.
        /// </summary>
        private static Dictionary<QCDefaults.ENVIRONMENT_TYPE, Dictionary<string, QCServer>> environmentRoom = new Dictionary<QCDefaults.ENVIRONMENT_TYPE, Dictionary<string, QCServer>>();

        /// <summary>
        /// 增加一个环境
        /// </summary>
        /// <param name="environment">环境TYPE</param>
        public static void AddEnvironment(QCDefaults.ENVIRONMENT_TYPE environment)
        {
            // Returning early keeps an existing environment's servers and avoids Dictionary.Add
            // throwing on the duplicate key.
            if (environmentRoom.ContainsKey(environment))
            {
                return;
            }
            environmentRoom.Add(environment, new Dictionary<string, QCServer>());
        }

        /// <summary>
        /// 移除一个环境
        /// </summary>
        /// <param name="environment">环境TYPE</param>
        public static void RemoveEnvironment(QCDefaults.ENVIRONMENT_TYPE environment)
        {
            if (!environmentRoom.ContainsKey(environment))
            {
                return;
            }
            // Drops the whole inner dictionary, so every server registered in that environment
            // goes with it.
            environmentRoom.Remove(environment);
        }

        /// <summary>
        /// 获取当前环境
        /// </summary>
        /// <returns>返回当前环境</returns>
        public static Dictionary<string, QCServer> GetEnvironment()
        {
            // Same as passing this class's currentEnvironment, since QCConfig forwards to that
            // field.
            return GetEnvironment(QCConfig.currentEnvironment);
        }

        /// <summary>
        /// 获取一个环境
        /// </summary>
        /// <param name="environment">环境TYPE</param>
        /// <returns>返回一个服务环境</returns>
        public static Dictionary<string, QCServer> GetEnvironment(QCDefaults.ENVIRONMENT_TYPE environment)
        {
            if (!environmentRoom.ContainsKey(environment))
            {
                // Callers must handle null; RemoveServer and GetServer check for it, and AddServer
                // avoids it by creating the environment first.
                return null;
            }
            return environmentRoom[environment];
        }

        /// <summary>
        /// 在当前环境增加一个服务
        /// </summary>
        /// <param name="serverName">服务名</param>
        /// <param name="serverInfo">服务对象</param>
        public static void AddServer(string serverName, QCServer serverInfo)
        {
            AddServer(QCConfig.currentEnvironment, serverName, serverInfo);
        }

        /// <summary>
        /// 在一个环境增加一个服务
        /// </summary>
        /// <param name="environment">环境TYPE</param>
        /// <param name="serverName">服务名</param>
        /// <param name="serverInfo">服务对象</param>
        public static void AddServer(QCDefaults.ENVIRONMENT_TYPE environment, string serverName, QCServer serverInfo)
        {
            // Creating the environment first guarantees that GetEnvironment below returns a
            // dictionary, never null.
            if (!environmentRoom.ContainsKey(environment))
            {
                AddEnvironment(environment);
            }
            Dictionary<string, QCServer> roomTemp = GetEnvironment(environment);
            // First registration wins: a later AddServer with the same name is silently ignored
            // and does not replace the stored QCServer, so remove it first to change it.
            if (roomTemp.ContainsKey(serverName))
            {
                return;
            }
            roomTemp.Add(serverName, serverInfo);
        }

        /// <summary>
        /// 在当前环境增加一个服务
        /// </summary>
        /// <param name="serverName">服务名</param>
        /// <param name="ip">IP</param>
        /// <param name="host">端口</param>
        /// <param name="platform">平台</param>
        /// <param name="project">项目</param>
        /// <param name="module">模块</param>
        /// <param name="isHttps">是否为Https</param>
        public static void AddServer(string serverName, string ip, int host = default, QCDefaults.PLATFORM_TYPE platform = QCDefaults.PLATFORM_TYPE.NULL, string project = "", string module = "", bool isHttps = false)
        {
            AddServer(QCConfig.currentEnvironment, serverName, ip, host, platform, project, module, isHttps);
        }

        /// <summary>
        /// 在一个环境增加一个服务
        /// </summary>
        /// <param name="environment">环境TYPE</param>
        /// <param name="serverName">服务名</param>
        /// <param name="ip">IP</param>
        /// <param name="host">端口</param>
        /// <param name="platform">平台</param>
        /// <param name="project">项目</param>
        /// <param name="module">模块</param>
        /// <param name="isHttps">是否为Https</param>
        public static void AddServer(QCDefaults.ENVIRONMENT_TYPE environment, string serverName, string ip, int host = default, QCDefaults.PLATFORM_TYPE platform = QCDefaults.PLATFORM_TYPE.NULL, string project = "", string module = "", bool isHttps = false)
        {
            // The QCServer is built here, so its URL is composed before it is stored; with a
            // duplicate name this new object is simply discarded.
            QCServer serverInfo = new QCServer(ip, host, platform, project, module, isHttps);
            AddServer(environment, serverName, serverInfo);
        }

        /// <summary>
        /// 在当前环境移除一个服务
        /// </summary>
        /// <param name="serverName">服务名</param>
        public static void RemoveServer(string serverName)
        {
            RemoveServer(QCConfig.currentEnvironment, serverName);
        }

        /// <summary>
        /// 在一个环境移除一个服务
        /// </summary>
        /// <param name="environment">环境TYPE</param>
        /// <param name="serverName">服务名</param>
        public static void RemoveServer(QCDefaults.ENVIRONMENT_TYPE environment, string serverName)
        {
            Dictionary<string, QCServer> roomTemp = GetEnvironment(environment);
            // A missing environment or unknown name is a no-op rather than an error.
            if (roomTemp == null || !roomTemp.ContainsKey(serverName))
            {
                return;
            }
            roomTemp.Remove(serverName);
        }

        /// <summary>
        /// 获取当前环境里的一个服务
        /// </summary>
        /// <param name="serverName">服务名</param>
        /// <returns>返回一个服务对象</returns>
		public static QCServer GetServer(string serverName)
        {
            return GetServer(QCConfig.currentEnvironment, serverName);
        }

        /// <summary>
        /// 获取一个环境里的一个服务
        /// </summary>
        /// <param name="environment">环境TYPE</param>
        /// <param name="serverName">服务名</param>
        /// <returns>返回一个服务对象</returns>
		public static QCServer GetServer(QCDefaults.ENVIRONMENT_TYPE environment, string serverName)
        {
            // Returns null for an unknown environment or name; QCNetRequest.server passes that
            // null on to its callers.
            Dictionary<string, QCServer> roomTemp = GetEnvironment(environment);
            if (roomTemp == null || !roomTemp.ContainsKey(serverName))
            {
                return null;
            }
            return roomTemp[serverName];
        }
    }
}
