/*
 * Fetches the image list for one scene image: GetList sends a GET with the scene image id, page 1
 * and a limit of 99, queues it on QCNetManager.instance, and hands _onComplete the
 * ViewImageListBackVO parsed from result.data.
 */
using BestHTTP;
using Newtonsoft.Json;
using RALNOZA.Manager.Net;
using System;
using UnityEngine;

namespace FENVALIX.ExhibitionHall
{
    public class ViewImageNetApi : NetApiBase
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
                // result.data is turned back into a JSON string so the string-based Deserialize
                // can parse it.
                ViewImageListBackVO listBackVO = ViewImageListBackVO.Deserialize(JsonConvert.SerializeObject(result.data));
                _onComplete?.Invoke(listBackVO);
            };

            QCNetManager.instance.Add(request);
        }
    }
}
