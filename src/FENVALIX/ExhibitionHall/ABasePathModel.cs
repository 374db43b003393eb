/*
 * Holds the settings of one camera route in an exhibition hall: the ordered point ids, naming,
 * audio, and playback options such as speed, turn time, camera height and looping, plus links to a
 * camera rig and a controller that are used only at run time. Most setters assign a field and then
 * call SetNeedUpLoad(true) from the base model, so the change is marked for upload. SetStatus,
 * SetSort and SetLanguage assign without that flag. Each subclass returns its route kind through
 * PathType and decides how points are added, removed and updated.
 */
using System.Collections.Generic;
using FENVALIX.CameraController;
using System;
using Newtonsoft.Json;

namespace FENVALIX.ExhibitionHall
{
    /// <summary>
    /// With opt-out serialization every public field and property goes into the JSON unless it is
    /// marked JsonIgnore. That keeps pointModelList, PointCount and cameraRig out of the payload,
    /// while pointList carries the route's points as ids.
    /// </summary>
    [JsonObject(MemberSerialization.OptOut)]
    public abstract class ABasePathModel : QCModelBase
    {
        /// <summary>
        /// A fixed tag for the route kind. The subclasses shown return "Group", "Roaming", "Rotate"
        /// and "XW".
        /// </summary>
        public abstract string PathType
        {
            get;
        }
        /// <summary>
        /// 点位ID列表
        /// </summary>
        public List<long> pointList = new List<long>();
        /// <summary>
        /// Point models resolved at run time. They are not serialized, and BasePathView.Stop
        /// empties this list.
        /// </summary>
        [JsonIgnore]
        public List<ABasePointModel> pointModelList = new List<ABasePointModel>();
        /// <summary>
        /// Counts the ids in pointList, not the resolved models in pointModelList, so the two
        /// counts can differ.
        /// </summary>
        [JsonIgnore]
        public int PointCount
        {
            get
            {
                return pointList.Count;
            }
            
        }
        /// <summary>
        /// Ordering slot of the route. Subclass constructors append it to default names: a sort of
        /// 3 gives a name ending in 3.
        /// </summary>
        public int sort;
        public long netId;
        public long sceneSiteId;

        /// <summary>
        /// 路线名称
        /// </summary>
        public string name;

        /// <summary>
        /// 路线备注
        /// </summary>
        public string note;

        /// <summary>
        /// 路线编号
        /// </summary>
        public string code;

        /// <summary>
        /// 语音
        /// </summary>
        public long audioId;

        /// <summary>
        /// 语音类型(默认user类型)
        /// </summary>
        public string audioType;

        /// <summary>
        /// 语言(预留)
        /// </summary>
        public string lng;

        /// <summary>
        /// 状态(1:启用，0：禁用)
        /// </summary>
        public int status;

        /// <summary>
        /// 转身速度
        /// </summary>
        public float rotateTime;

        /// <summary>
        /// 自动播放模式
        /// </summary>
        public bool displayView;

        /// <summary>
        /// 相机高度
        /// </summary>
        public int cameraHeight;

        /// <summary>
        /// 体验模式(1类表一类，2类表二类)
        /// </summary>
        public int experienceMode;

        /// <summary>
        /// 速度
        /// </summary>
        public float speed;

        /// <summary>
        /// 自动播放模式是否循环
        /// </summary>
        public bool isRepeat;


        /// <summary>
        /// 一类表自动播放时，是否无需停顿播放语音，true：无需停顿，false：需要停顿
        /// </summary>
        public bool isNoStop;

        /// <summary>
        /// 一类表是否可记录观看完成进度
        /// </summary>
        public bool isRecord;

        /// <summary>
        /// 对来的cameraRig引用
        /// </summary>
        [JsonIgnore]
        public CameraRig cameraRig;

        [NonSerialized]
        public ABasePathController controller;

        public ABasePathModel()
        {

        }

        /// <summary>
        /// Sets the enable flag (1 on, 0 off) without calling SetNeedUpLoad, so this change alone
        /// does not mark the route for upload.
        /// </summary>
        public void SetStatus(int value) 
        {
            status = value;
        }

        /// <summary>
        /// From here through SetDisplayView, each setter follows one pattern: assign the field,
        /// then mark the model for upload.
        /// </summary>
        public void SetNetId(long value) 
        {
            netId = value;
            SetNeedUpLoad(true);
        }
        public void SetHeight(int value) 
        {
            cameraHeight = value;
            SetNeedUpLoad(true);
        }

        public void SetSpeed(float value)
        {
            speed = value;
            SetNeedUpLoad(true);
        }

        public void SetRoateTime(float value)
        {
            rotateTime = value;
            SetNeedUpLoad(true);
        }

        public void SetName(string value)
        {
            name = value;
            SetNeedUpLoad(true);
        }
        public void SetNote(string value)
        {
            note = value;
            SetNeedUpLoad(true);
        }

        public void SetRepeat(bool value)
        {
            isRepeat = value;
            SetNeedUpLoad(true);
        }
        public void SetExperienceMode(int value) 
        {
            experienceMode = value;
            SetNeedUpLoad(true);
        }

        public void SetAudio(long audioId, string audioType)
        {
            this.audioId = audioId;
            this.audioType = audioType;
            this.audioType = "user";
            SetNeedUpLoad(true);
        }

        /// <summary>
        /// The rig is left out of the JSON, yet setting it still marks the model for upload.
        /// </summary>
        public void SetCameraRig(CameraRig cameraRig)
        {
            this.cameraRig = cameraRig;
            SetNeedUpLoad(true);
        }

        public void SetDisplayView(bool value)
        {
            displayView = value;
            SetNeedUpLoad(true);
        }

        /// <summary>
        /// Sort order and language are assigned without the upload flag.
        /// </summary>
        public void SetSort(int value) 
        {
            sort = value;
        }

        public void SetLanguage(string value)
        {
            lng = value;
        }



        /// <summary>
        /// Subclasses fill these in. The roaming, rotate and XW models edit pointList by each
        /// point's netId; the group model keeps child route records instead.
        /// </summary>
        public abstract void Init();
        public abstract void AddPoint(ABasePointModel pointModel); 
        public abstract void DelPoint(ABasePointModel pointModel);
        public abstract void UpdatePoint(ABasePointController pointCtrl);
    }
}
