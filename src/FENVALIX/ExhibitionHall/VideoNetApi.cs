/*
 * Data classes and calls for video lists. VideoListNetApi sends GET requests for a filtered, paged
 * video list or for the visible video types, queues them on QCNetManager.instance, and
 * deserializes result.data into VideoListBackVO or VideoTypeListBackVO before handing it to the
 * callback. The list classes inherit their list structure from BaseListBackVO and offer
 * Deserialize overloads for either a JSON string or a dictionary; the dictionary form is
 * re-serialized to JSON and parsed again.
 */
using BestHTTP;
using Newtonsoft.Json;
using RALNOZA.Manager.Net;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace FENVALIX.ExhibitionHall
{
    /// <summary>
    /// Fields are filled by Newtonsoft.Json matching JSON property names to field names.
    /// </summary>
    public class VideoBackVO
    {
        public long id;
        public long typeId;
        public string name;
        public string url;
        public int isFree;
        public float price;
        public long usedTimes;
        public int isShow;
        public string typeName;
    }


    public class VideoListBackVO : BaseListBackVO<VideoBackVO>
    {
        public static VideoListBackVO Deserialize(string json)
        {
            return JsonConvert.DeserializeObject<VideoListBackVO>(json);
        }

        public static VideoListBackVO Deserialize(Dictionary<string, System.Object> data)
        {
            // Round-trips the dictionary through a JSON string so the nested entries become typed
            // VideoBackVO objects.
            return JsonConvert.DeserializeObject<VideoListBackVO>(JsonConvert.SerializeObject(data));
        }
    }


    public class VideoListNetApi : NetApiBase
    {
        private readonly string VIDEO_LIST = "activity/v1/bless/video/list";
        private readonly string VIDEO_TYPE_LIST = "activity/v1/bless/video/type/list/show";


        /// <summary>
        /// Filters by typeId and pages with currentPage and limit; a name parameter is always sent.
        /// </summary>
        public void GetList(int currentPage, int limit, long typeId, Action<VideoListBackVO> onComplete)
        {
            QCNetRequest request = new QCNetRequest();
            request.api = VIDEO_LIST;
            request.httpMethods = HTTPMethods.Get;

            request.AddData("page", currentPage);
            request.AddData("limit", limit);
            request.AddData("typeId", typeId);
            request.AddData("name", string.Empty);
            request.OnRequestCompleted = (req, result, json) =>
            {
                VideoListBackVO listVO = VideoListBackVO.Deserialize(result.data);
                onComplete?.Invoke(listVO);
            };

            QCNetManager.instance.Add(request);
        }

        /// <summary>
        /// No parameters are sent; the server returns the type list.
        /// </summary>
        public void GetTypeList(Action<VideoTypeListBackVO> onComplete)
        {
            QCNetRequest request = new QCNetRequest();
            request.api = VIDEO_TYPE_LIST;
            request.httpMethods = HTTPMethods.Get;

            request.OnRequestCompleted = (req, result, json) =>
            {
                VideoTypeListBackVO typeVO = VideoTypeListBackVO.Deserialize(result.data);
                onComplete?.Invoke(typeVO);
            };

            QCNetManager.instance.Add(request);
        }
    }

    public class VideoTypeBackVO
    {
        public long id;
        public string name;
        public int isShow;
        public string createTime;
        public string updateTime;
    }


    public class VideoTypeListBackVO : BaseListBackVO<VideoTypeBackVO>
    {
        public static VideoTypeListBackVO Deserialize(string json)
        {
            return JsonConvert.DeserializeObject<VideoTypeListBackVO>(json);
        }

        /// <summary>
        /// Delegates to the string overload after serializing the dictionary.
        /// </summary>
        public static VideoTypeListBackVO Deserialize(Dictionary<string, System.Object> data)
        {
            string json = JsonConvert.SerializeObject(data);
            return Deserialize(json);
        }
    }



}
