/*
 * Fetches one audio record over HTTP and passes it to a caller callback. The class holds route
 * paths for two back ends: the privenia/v1 routes of its own server and the op and public routes
 * of the shared platform. GetItem picks one of these two back ends by the audioType string. It
 * hands the finished request to QCNetManager.instance and passes on the parsed AudioBackVO only
 * when the result data is non-empty.
 */
using System;
using RALNOZA.Manager.Net;
using BestHTTP;
using UnityEngine;

namespace FENVALIX.ExhibitionHall
{
    /// <summary>
    /// Inherits NetApiBase and has a parameterless constructor, so
    /// NetApiFactory.GetFactor&lt;AudioNetApi&gt;() can create and cache it.
    /// </summary>
    public class AudioNetApi : NetApiBase
    {
        #region 自己的服务器API
        /// <summary>
        /// 音频列表
        /// </summary>
        private const string GET_LIST_AUDIO = "privenia/v1/audio/list";
        /// <summary>
        /// 获取item音频
        /// </summary>
        private const string GET_AUDIO = "privenia/v1/audio/get";
        /// <summary>
        /// 添加音频道service
        /// </summary>
        private const string ADD_AUDIO = "privenia/v1/audio/add";
        /// <summary>
        /// 更新音频
        /// </summary>
        private const string UPDATE_AUDIO = "privenia/v1/audio/update";
        /// <summary>
        /// 删除音频
        /// </summary>
        private const string REMOVE_AUDIO = "privenia/v1/audio/remove";
        /// <summary>
        /// 批量删除音频
        /// </summary>
        private const string REMOVE_BATCH_AUDIO = "privenia/v1/audio/batch/remove";
        #endregion
    
        #region 数藏中台的服务器API
        /// <summary>
        /// 添加音频
        /// </summary>
        private const string PubAudioAdd = "privenia/op/v1/audio/add";
        /// <summary>
        /// 修改音频
        /// </summary>
        private const string PubAudioUpdate = "privenia/op/v1/audio/update";
        /// <summary>
        /// 获取通用音频 【数藏中台请求地址】
        /// </summary>
        private const string PUB_AUDIO_GET_ITEM = "privenia/op/v1/public/audio/get";
        /// <summary>
        /// 获取通用音频列表 【数藏中台请求地址】
        /// </summary>
        private const string PubAudioGetList = "privenia/v1/public/audio/list";
        /// <summary>
        /// 删除音频 【数藏中台请求地址】
        /// </summary>
        private const string PubAudioRemoveItem = "privenia/op/v1/audio/remove";
        #endregion
        /// <summary>
        /// 获取一条音频的数据 
        /// </summary>
        /// <param name="audioId"></param>
        /// <param name="audioType"></param>
        /// <param name="_onComplete"></param>
        public void GetItem(long audioId, string audioType, Action<AudioBackVO> _onComplete)
        {
            QCNetRequest request = new QCNetRequest();
            // Routing is an exact, case-sensitive string match. "public" goes to
            // PUB_AUDIO_GET_ITEM (privenia/op/v1/public/audio/get), while "Public", null or any
            // other value falls back to the own-server GET_AUDIO path.
            request.api = audioType == "public" ? PUB_AUDIO_GET_ITEM : GET_AUDIO;
            request.httpMethods = HTTPMethods.Get;
            // The id is sent under the same key "id" whichever route was chosen.
            request.AddData("id", audioId);
            request.OnRequestCompleted = (QCNetRequest req, QCResultVO result, string json) =>
            {
                // 返回的数据必须有值 为0和空返回也是一样标识失败
                if (result.data.Count == 0)
                {
                    // On an empty result the user sees a pop-up message containing the id and
                    // _onComplete is not called, so a caller waiting on the callback gets no
                    // signal.
                    NotificationCenter.Instance.SendNotification(NotificationCenter.POP_MSG, $"从服务端获取到的音频文件为空，audioId:[{audioId}]");
                    return;
                }
                // Non-empty data becomes an AudioBackVO through its Deserialize; a null
                // _onComplete is skipped by ?.Invoke.
                var info = AudioBackVO.Deserialize(result.data);
                _onComplete?.Invoke(info);
            };
            // Every field and the callback are set before the request is handed to
            // QCNetManager.instance.
            QCNetManager.instance.Add(request);
        }
    }
}
