/*
 * Fetches the server's app version record. GetServerVersion sends a GET carrying a type and the
 * running app's version, then passes the deserialized reply to the callback.
 */
using UnityEngine;
using System;
using BestHTTP;
using RALNOZA.Manager.Net;

namespace FENVALIX.ExhibitionHall
{
    public class ServerVersionNetApi : NetApiBase
    {
        private string GET_VERSION_API = "common/v1/app/version/get";

        /// <summary>
        /// 获取服务端App版本信息
        /// </summary>
        public void GetServerVersion(Action<ServerVersionBackVO> onComplete)
        {
            QCNetRequest request = new QCNetRequest();
            request.httpMethods = HTTPMethods.Get;
            request.api = GET_VERSION_API;

            int type = -1;
            // type always ends up as 2, because the -1 assignment is overwritten before the value
            // is sent.
            type = 2;
            request.AddData("type", type);
            request.AddData("version", Application.version);

            request.OnRequestCompleted = (req, result, json) =>
            {
                ServerVersionBackVO vo = ServerVersionBackVO.Deserialize(result.data);
                onComplete?.Invoke(vo);
            };
            QCNetManager.instance.Add(request);
        }
    }
}
