/*
 * Turns a dictionary payload into a list of combined tours through a JSON round trip, binding each
 * element as a GroupPathBackVO.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace FENVALIX.ExhibitionHall
{
    /// <summary>
    /// 场地/根据场地ID获取组合巡游列表
    /// </summary>
    public class GroupPathListBackVO : BaseListBackVO<GroupPathBackVO>
    {
        public static GroupPathListBackVO Deserialize(Dictionary<string, object> data)
        {
            return JsonConvert.DeserializeObject<GroupPathListBackVO>(JsonConvert.SerializeObject(data));
        }
    }
}
