using Newtonsoft.Json;
using System.Collections.Generic;

namespace FENVALIX.ExhibitionHall
{
    /// <summary>
    /// 服务管理/漫游巡游节点列表
    /// </summary>
    public class RoamingPointBackVO
    {
        public long id;// 节点ID
        public string name;// 节点名称
        public long routeId;// 巡游ID
        public int no;// 顺序
        public string code;// 编码
        public string lng;// 经纬度
        public float speed;// 滑动速度
        /// <summary>
        /// roateTime is a float here, while the path record holds rotateTime as an int.
        /// </summary>
        public float roateTime;// 旋转时间
        public int motionMode;// 运动模式
        public int isNoStop;// 是否暂停播放
        public long audioId;// 音频编号
        public string audioType;// 音频类型
        public string note;// 备注
        public int cameraHeight;// 相机高度
        public int status;// status

        /// <summary>
        /// Round-trips the map through JSON text; the field name roateTime must match the key as
        /// spelled.
        /// </summary>
        public static RoamingPointBackVO Deserialize(Dictionary<string, object> data)
        {
            return JsonConvert.DeserializeObject<RoamingPointBackVO>(JsonConvert.SerializeObject(data));
        }
    }

}
