/*
 * Singleton that fetches the image list for one scene image. GetList sends a GET with the scene
 * image id and a fixed first page of at most 99 entries, queues it on QCNetManager.instance, and
 * returns the parsed ViewImageListBackVO through _onComplete.
 */
using BestHTTP;
using Newtonsoft.Json;
using RALNOZA.Manager.Net;
using System;
using UnityEngine;

namespace FENVALIX.ExhibitionHall
{
    public class NetManager : Singleton<NetManager>
    {
        public const string VIEW_IMG_LIST = "privenia/v1/view/image/list";

        public void GetList(long sceneImageId, Action<ViewImageListBackVO> _onComplete)
        {
            QCNetRequest request = new QCNetRequest();

            request.httpMethods = HTTPMethods.Get;
            request.api = VIEW_IMG_LIST;

            request.AddData("sceneImageId", sceneImageId);
            request.AddData("page", 1);
            request.AddData("limit", 99);

            request.OnRequestCompleted = (req, result, json) =>
            {
                // result.data is serialized back to a JSON string so the string overload of
                // Deserialize can parse it.
                ViewImageListBackVO listBackVO = ViewImageListBackVO.Deserialize(JsonConvert.SerializeObject(result.data));
                _onComplete?.Invoke(listBackVO);
            };

            QCNetManager.instance.Add(request);
        }
    }

}
