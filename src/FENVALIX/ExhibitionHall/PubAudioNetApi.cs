using UnityEngine;
using RALNOZA.Manager.Net;
using BestHTTP;

namespace FENVALIX.ExhibitionHall
{
    //公版导览
    //封装网路请求【主数据接口】
    class PubAudioNetApi : NetApiBase
    {
        /// <summary>
        /// 添加
        /// </summary>
        private string PubAudioAdd = "privenia/op/v1/audio/add";
        /// <summary>
        /// 更新
        /// </summary>
        private string PubAudioUpdate = "privenia/op/v1/audio/update";

        /// <summary>
        /// 获取单个信息
        /// </summary>
        private string PubAudioGetItem = "privenia/op/v1/audio/get";
        /// <summary>
        /// 获取列表
        /// </summary>
        private string PubAudioGetList = "privenia/v1/public/audio/list";
        /// <summary>
        /// 根据ID删除普通数据
        /// </summary>
        private string PubAudioRemoveItem = "privenia/op/v1/audio/remove";
    }
}
