using Newtonsoft.Json;
using System.Collections.Generic;

namespace FENVALIX.ExhibitionHall
{
    /// <summary>
    /// 场地/旋转巡游列表
    /// </summary>
    public class RotatePathBackVO
    {
        /// <summary>
        /// 巡游ID 
        /// </summary>
        public long id;

        /// <summary>
        /// 场地ID 
        /// </summary>
        public long sceneSiteId;

        /// <summary>
        /// 巡游名称 
        /// </summary>
        public string name;

        /// <summary>
        /// 编码 
        /// </summary>
        public string code;

        /// <summary>
        /// 起始点 
        /// </summary>
        public string startPoint;

        /// <summary>
        /// 圆心点 
        /// </summary>
        public string centerPoint;

        /// <summary>
        /// radius is a float, unlike the int radius of sequential-route points.
        /// </summary>
        public float radius;//半径

        /// <summary>
        /// 音频编号 
        /// </summary>
        public long audioId;

        /// <summary>
        /// 音频类型 
        /// </summary>
        public string audioType;

        /// <summary>
        /// 巡游速度 
        /// </summary>
        public float speed;

        /// <summary>
        /// 是否重复
        /// </summary>
        public int isRepeat;

        /// <summary>
        /// 备注 
        /// </summary>
        public string note;

        public int experienceMode; // 体验模式1默认2静态3原地4oculus体验模式 

        /// <summary>
        /// Status codes: -1 deleted, 0 disabled, 1 normal.
        /// </summary>
        public int status; // 状态-1删除0禁用1正常 

        public int isNoStop; // 是否横跨场地。1继续播放2暂停播放，...

        /// <summary>
        /// Round-trips the map through JSON text; startPoint and centerPoint stay raw strings.
        /// </summary>
        public static RotatePathBackVO Deserialize(Dictionary<string, object> data)
        {
            return JsonConvert.DeserializeObject<RotatePathBackVO>(JsonConvert.SerializeObject(data));
        }
    }
}
