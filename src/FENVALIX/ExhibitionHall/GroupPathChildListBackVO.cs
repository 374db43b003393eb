using Newtonsoft.Json;
using System.Collections.Generic;


namespace FENVALIX.ExhibitionHall
{
    /// <summary>
    /// 场地/根据组合巡游ID获取节点列表
    /// </summary>
    public class GroupPathChildListBackVO :
        BaseListBackVO<GroupPathChildBackVO>
    {
        /// <summary>
        /// The element type is GroupPathChildBackVO, so each item parses as
        /// a child record.
        /// </summary>
        public static GroupPathChildListBackVO Deserialize(Dictionary<string, object> data)
        {
            return JsonConvert.DeserializeObject<GroupPathChildListBackVO>(JsonConvert.SerializeObject(data));
        }
    }


}
