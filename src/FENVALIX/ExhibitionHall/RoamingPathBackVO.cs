/*
 * Holds one roaming tour's settings, including speed, rotate time, camera height, node count, a
 * repeat flag and a cross-site flag, parsed from a dictionary through JSON.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace FENVALIX.ExhibitionHall
{
    /// <summary>
    /// 服务管理/漫游巡游列表
    /// </summary>
    public class RoamingPathBackVO
    {
        public long id;// 巡游ID
        public long sceneSiteId;// 场地ID
        public string name;// 巡游名称
        public string code;// 编码
        public int distance;// 两个巡游点之间的巡游距离
        public float speed;// 巡游速度
        public int rotateTime;// 旋转时间
        public int experienceMode;
        public long audioId;
        public string audioType;
        public int nodeNum;// 巡游节点数
        public string note;// 备注
        public int status;
        public int cameraHeight;
        public int isRepeat;
        public string lng;// 第一个节点
        public int isNoStop;// 是否横跨场地。1继续播放2暂停播放，...

        /// <summary>
        /// Dictionary keys are matched to these field names first exactly and then ignoring case,
        /// as Json.NET does by default; unmatched keys are dropped.
        /// </summary>
        public static RoamingPathBackVO Deserialize(Dictionary<string, object> data)
        {
            return JsonConvert.DeserializeObject<RoamingPathBackVO>(JsonConvert.SerializeObject(data));
        }
    }


}
