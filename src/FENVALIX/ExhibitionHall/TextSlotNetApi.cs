/*
 * Manages text slots on the server: add, update, single and batch remove, and list by site. The
 * endpoint paths are public instance fields rather than constants, so they can differ per
 * instance. Add and Update send the model's color as "#" plus Unity's RGBA hex string. Add also
 * writes the server-assigned id back into the TextSlotModel before calling onComplete.
 */
using System.Collections.Generic;
using BestHTTP;
using Newtonsoft.Json;
using RALNOZA.Manager.Net;
using UnityEngine;

namespace FENVALIX.ExhibitionHall
{
    public class TextSlotNetApi : NetApiBase
    {
        public string Add_Api = "privenia/v1/text/add";
        public string Update_Api = "privenia/v1/text/update";
        public string Remove_Api = "privenia/v1/text/remove";
        public string Batch_Remove_Api = "privenia/v1/text/remove/list";
        public string List_Api = "privenia/v1/text/get/scene/text";

        public void Add(TextSlotModel model, System.Action onComplete)
        {
            var req = new QCNetRequest();
            req.api = Add_Api;
            req.httpMethods = HTTPMethods.Post;
            req.AddData("code", model.code);
            req.AddData("name", model.name);
            req.AddData("content", model.content);
            req.AddData("lng", model.lng);
            // ColorUtility.ToHtmlStringRGBA gives eight hex digits, so opaque red is sent as
            // "#FF0000FF".
            req.AddData("color", "#" + ColorUtility.ToHtmlStringRGBA(model.color));
            req.AddData("sceneSpaceId", model.spaceId);
            req.AddData("parentType", model.parentType);
            req.AddData("parentId", model.parentId);
            req.OnRequestCompleted = (request, updateResult, json) =>
            {
                TextSlotAddBackVO result = TextSlotAddBackVO.Deserialize(updateResult.data);
                // An id of 0 is treated as a failed add. The error is logged and the handler
                // returns, so model.id keeps its previous value and onComplete is not called.
                if (result.id == 0)
                {
                    Debug.LogError("上传文字卡槽的时候，没有返回netId");
                    return;
                }

                model.id = result.id;
            
                onComplete?.Invoke();
            };
            QCNetManager.instance.Add(req);
        }


        public void Update(TextSlotModel model, System.Action onComplete = null)
        {
            var req = new QCNetRequest();
            req.api = Update_Api;
            req.httpMethods = HTTPMethods.Post;
            req.AddData("id", model.id);
            req.AddData("code", model.code);
            req.AddData("name", model.name);
            req.AddData("content", model.content);
            req.AddData("lng", model.lng);
            // parentType is sent here as its int value.
            req.AddData("parentType", (int)model.parentType);
            req.AddData("sceneSpaceId", model.spaceId);
            // Update also sends size and font, which Add does not send.
            req.AddData("size", model.textSize);
            req.AddData("color", "#" + ColorUtility.ToHtmlStringRGBA(model.color));
            req.AddData("font", model.font);
            req.AddData("parentId", model.parentId);

            req.OnRequestCompleted = (requ, result, updateJson) => { onComplete?.Invoke(); };
            QCNetManager.instance.Add(req);
        }

        public void Remove(long netId, System.Action onComplete = null)
        {
            var req = new QCNetRequest();
            req.api = Remove_Api;
            req.httpMethods = HTTPMethods.Post;
            // The id is posted under the key "data", as in the other remove calls.
            req.AddData("data", netId);

            req.OnRequestCompleted = (requ, result, updateJson) => { onComplete?.Invoke(); };
            QCNetManager.instance.Add(req);
        }

        public void BatchRemove(List<long> netIdList, System.Action onComplete = null)
        {
            // An empty list completes immediately, without a request. A null list throws at this
            // Count check.
            if (netIdList.Count == 0)
            {
                onComplete?.Invoke();
                return;
            }
            var req = new QCNetRequest();
            req.api = Batch_Remove_Api;
            req.httpMethods = HTTPMethods.Post;
            // The whole id list goes in a single request under "records".
            req.AddData("records", netIdList);

            req.OnRequestCompleted = (requ, result, updateJson) => { onComplete?.Invoke(); };
            QCNetManager.instance.Add(req);
        }

        public void GetListInfo(long sceneSiteId, System.Action<TextSlotInfoListBackVO> onComplete = null)
        {
            var req = new QCNetRequest();
            req.api = List_Api;
            req.httpMethods = HTTPMethods.Get;
            req.AddData("sceneSiteId", sceneSiteId);
            req.AddData("page", 0);
            // One request with page 0 and limit 5000. No further pages are requested.
            req.AddData("limit", 5000);

            req.OnRequestCompleted = (requ, result, updateJson) =>
            {
                var data = TextSlotInfoListBackVO.Deserialize(result.data);
                onComplete?.Invoke(data);
            };
            QCNetManager.instance.Add(req);
        }
    }
}
