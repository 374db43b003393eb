using Newtonsoft.Json;
using System.Collections.Generic;

namespace FENVALIX.ExhibitionHall
{
    /// <summary>
    /// 服务管理/顺序巡游列表
    /// </summary>
    public class XWPathBackVO
    {
        public long id;// 巡游ID
        public long sceneSiteId;// 场地ID
        public string name;// 巡游名称
        public string code;// 编码
        public string lng;// 第一个节点
        public string lngName;// 第一个节点的名字
        public int isRepeat;// 是否循环
        public long audioId;// 音频ID
        public string audioType;// 音频类型
        public int experienceMode;// 体验模式1默认2静态3原地
        public string note;// 备注
        public int nodeNum;// 巡游节点数
        public int isNoStop;// 是否横跨场地。1继续播放2暂停播放，其他直接结束
        public int status;// 状态-1删除0禁用1正常

        /// <summary>
        /// Round-trips the map through JSON text; isNoStop codes other than 1 and 2 end playback.
        /// </summary>
        public static XWPathBackVO Deserialize(Dictionary<string, object> data)
        {
            return JsonConvert.DeserializeObject<XWPathBackVO>(JsonConvert.SerializeObject(data));
        }
    }

}
