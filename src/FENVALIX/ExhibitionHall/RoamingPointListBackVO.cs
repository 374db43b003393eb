/*
 * Parses a list of roaming tour nodes from a JSON string or from a dictionary; the dictionary is
 * serialized to JSON first, and each element is bound as a RoamingPointBackVO.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace FENVALIX.ExhibitionHall
{
    /// <summary>
    /// 服务管理/漫游巡游节点列表
    /// </summary>
    public class RoamingPointListBackVO : BaseListBackVO<RoamingPointBackVO>
    {
        public static RoamingPointListBackVO Deserialize(string json)
        {
            return JsonConvert.DeserializeObject<RoamingPointListBackVO>(json);
        }
        public static RoamingPointListBackVO Deserialize(Dictionary<string, object> data)
        {
            return JsonConvert.DeserializeObject<RoamingPointListBackVO>(JsonConvert.SerializeObject(data));
        }
    }


}
