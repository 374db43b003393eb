using Newtonsoft.Json;
using System;
using UnityEngine;

namespace FENVALIX.ExhibitionHall
{
    /// <summary>
    /// 点模型的基类
    /// </summary>
    [JsonObject]
    public abstract class ABasePointModel : QCModelBase
    {
        /// <summary>
        /// 对应后台id
        /// </summary>
        public long netId;
        /// <summary>
        /// 对应相位点或漫游路线id
        /// </summary>
        public long parentNetId;
        /// <summary>
        /// 场景id
        /// </summary>
        public long sceneSiteId;
        /// <summary>
        /// 点位置
        /// </summary>
        public Vector3 position;
        /// <summary>
        /// 点旋转，人物朝向
        /// </summary>
        public Vector3 rotation;
        /// <summary>
        /// 顺序
        /// </summary>
        public int sort;
        /// <summary>
        /// 该漫游路线点是否隐藏，隐藏用null覆盖，显示用数据覆盖
        /// </summary>
        public int status;
        /// <summary>
        /// 名字
        /// </summary>
        public string name;
        /// <summary>
        /// 编号
        /// </summary>
        public string code;
        /// <summary>
        /// 关联媒体文件库音频表的主键
        /// </summary>
        public long audioId;
        /// <summary>
        /// 音频类型，对应媒体音频库的参数relevanceType
        /// </summary>
        public string audioType;
        /// <summary>
        /// 备注
        /// </summary>
        public string note;
        /// <summary>
        /// 是否进入视角
        /// </summary>
        [JsonIgnore]
        public bool displayView;
        /// <summary>
        /// 是否再音频结束时停留 0否 1是
        /// </summary>
        public int isNoStop;
        /// <summary>
        /// 发言延迟延迟（音频播放后多少秒）
        /// </summary>
        public float delay;
        /// <summary>
        /// 音频播放完疏散到下一段路径 true 是 false 否
        /// </summary>
        public bool jumpToNext;
        /// <summary>
        /// 语言  zh_cn  中文  en_us  英语  ja_jp 日语  fr_fr 法语 de_de 德语 delete 删除
        /// </summary>
        public string lng;
        /// <summary>
        /// 关联的点控制器
        /// </summary>
        [NonSerialized]
        public ABasePointController controller;

        /// <summary>
        /// Prefix used by PointManager.CreatePoint to build the controller type name, so it must
        /// match an existing "{PointType}PointController" class.
        /// </summary>
        public abstract string PointType { get; }
        /// <summary>
        /// 初始化
        /// </summary>
        public abstract void Init();


        /// <summary>
        /// Position, rotation, net id, language and parent id changes do not mark the model for
        /// upload; the other setters do.
        /// </summary>
        public void SetPosition(Vector3 position)
        {
            this.position = position;
        }

        public void SetRotation(Vector3 rotation)
        {
            this.rotation = rotation;
        }
        public void SetSort(int sort)
        {
            this.sort = sort;
            SetNeedUpLoad(true);
        }

        public void SetStatus(int status)
        {
            this.status = status;
            SetNeedUpLoad(true);
        }

        /// <summary>
        /// Called with 0 by ClearNetId to make the point count as not yet stored.
        /// </summary>
        public void SetNetId(long netId)
        {
            this.netId = netId;
        }

        public void SetName(string name)
        {
            this.name = name;
            SetNeedUpLoad(true);
        }

        public void SetCode(string code)
        {
            this.code = code;
            SetNeedUpLoad(true);
        }

        public void SetAudio(long audioId, string audioType)
        {
            this.audioId = audioId;
            this.audioType = audioType;
            SetNeedUpLoad(true);
        }

        public void SetNote(string note)
        {
            this.note = note;
            SetNeedUpLoad(true);
        }

        public void SetDisplayView(bool value)
        {
            displayView = value;
            SetNeedUpLoad(true);
        }

        public void SetIsNoStop(int value)
        {
            isNoStop = value;
            SetNeedUpLoad(true);
        }

        public void SetDelay(float value)
        {
            delay = value;
            SetNeedUpLoad(true);
        }

        public void SetJumpToNext(bool value)
        {
            jumpToNext = value;
            SetNeedUpLoad(true);
        }

        public void SetLanguage(string value)
        {
            lng = value;
        }

        public void SetParentNetId(long value)
        {
            parentNetId = value;
        }
    }
}
