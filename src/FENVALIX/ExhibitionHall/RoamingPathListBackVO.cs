/*
 * Parses a roaming tour list from a JSON string or from a dictionary; the dictionary overload
 * serializes first and then makes the same Json.NET call as the string one.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace FENVALIX.ExhibitionHall
{
    /// <summary>
    /// 服务管理/漫游巡游列表
    /// </summary>
    public class RoamingPathListBackVO : BaseListBackVO<RoamingPathBackVO>
    {
        public static RoamingPathListBackVO Deserialize(string json)
        {
            return JsonConvert.DeserializeObject<RoamingPathListBackVO>(json);
        }
        public static RoamingPathListBackVO Deserialize(Dictionary<string, object> data)
        {
            return JsonConvert.DeserializeObject<RoamingPathListBackVO>(JsonConvert.SerializeObject(data));
        }
    }


}
