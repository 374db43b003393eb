/*
 * Describes one HTTP request: the named server and environment it targets, the API path appended
 * to that server's URL, a key-value payload, and callback slots for completion, error and upload
 * progress. The target URL is resolved through QCServerManager each time server or apiUrl is read,
 * so it follows later registry or environment changes. The payload can be flattened into a
 * query-style string with GetRequestData.
 */
using BestHTTP;
using RALNOZA.Core.Main;
using RALNOZA.Manager.Server;
using System;
using System.Collections.Generic;

namespace RALNOZA.Manager.Net
{
    public class QCNetRequest
    {
        /// <summary>
        /// NULL means the request has no environment of its own; see the environment getter.
        /// </summary>
        private QCDefaults.ENVIRONMENT_TYPE _environment = QCDefaults.ENVIRONMENT_TYPE.NULL;
        /// <summary>
        /// Dictionary
        /// </summary>
        public Dictionary<string, object> data = new Dictionary<string, object>();
        /// <summary>
        /// Http方式
        /// </summary>
		public HTTPMethods httpMethods = HTTPMethods.Post;
        /// <summary>
        /// 请求时间戳
        /// </summary>
        public int requestTime = default;
        /// <summary>
        /// 服务名
        /// </summary>
        public string serverName = QCDefaults.DEFAULT;
        /// <summary>
        /// Api方法
        /// </summary>
        private string _api = "";
        /// <summary>
        /// 回调SetGetData
        /// </summary>
        public Action<QCNetRequest> SetGetData = default;
        /// <summary>
        /// 回调OnRequestCompleted
        /// </summary>
		public Action<QCNetRequest, QCResultVO, string> OnRequestCompleted = default;
        /// <summary>
        /// 回调OnRequestError
        /// </summary>
        public Action<QCNetRequest, string> OnRequestError = default;
        /// <summary>
        /// 回调OnUploadProgress
        /// </summary>
        public Action<QCNetRequest, float> OnUploadProgress = default;

        /// <summary>
        /// 环境
        /// </summary>
        public QCDefaults.ENVIRONMENT_TYPE environment
        {
            get
            {
                // The fallback is read on every access, so a request left at NULL follows later
                // changes to QCConfig.currentEnvironment, and assigning NULL restores this
                // behaviour.
                if (_environment == QCDefaults.ENVIRONMENT_TYPE.NULL)
                {
                    return QCConfig.currentEnvironment;
                }
                return _environment;
            }
            set
            {
                _environment = value;
            }
        }

        /// <summary>
        /// 获取服务
        /// </summary>
		public QCServer server
        {
            get
            {
                return QCServerManager.GetServer(environment, serverName);
            }
        }

        /// <summary>
        /// 请求Api方法
        /// </summary>
        public string api
        {
            set
            {
                _api = value;
            }
            get
            {
                return _api;
            }
        }

        /// <summary>
        /// 获取请求URL
        /// </summary>
        public string apiUrl
        {
            get
            {
                return server.url + "/" + _api;
            }
        }

        /// <summary>
        /// 添加数据
        /// </summary>
        /// <param name="key">键</param>
        /// <param name="value">值</param>
        public void AddData(string key, object value)
        {
            // Indexer assignment overwrites an existing key instead of throwing on a duplicate.
            data[key] = value;
        }

        /// <summary>
        /// 取得数据
        /// </summary>
        /// <param name="key">键</param>
        /// <returns>对应该键的值</returns>
        public object GetData(string key)
        {
            if (data.ContainsKey(key))
            {
                return data[key];
            }
            return null;
        }

        /// <summary>
        /// 取得请求数据
        /// <returns>请求的字符串</returns>
        /// </summary>
        public string GetRequestData()
        {
            // Joins every entry as key=value with & between entries, in the dictionary's
            // enumeration order and without URL-encoding; null values become the text "null".
            // Example: {a:1, b:null} gives "a=1&b=null".
            string dataTemp = "";
            foreach (string key in data.Keys)
            {
                if (data[key] != null)
                {
                    dataTemp += key + "=" + data[key].ToString();
                }
                else
                {
                    dataTemp += key + "=null";
                }
                dataTemp += "&";
            }
            if (data.Keys.Count > 0)
            {
                // Drops the trailing & left by the loop; with no keys the string is empty and is
                // returned as is.
                return dataTemp.Substring(0, dataTemp.Length - 1);
            }
            return dataTemp;
        }
    }
}
