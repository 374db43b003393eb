/*
 * Holds version details for an update check, with the version as text and isForceUpdate as an int
 * flag, parsed from a dictionary through JSON.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace FENVALIX.ExhibitionHall
{

    /// <summary>
    /// 服务管理/获取服务管理版本详情
    /// </summary>
    public class ServerVersionBackVO
    {
        public long id;
        public string version;
        public int type;
        public int isForceUpdate;
        public string updateUrl;
        public string content;
        public static ServerVersionBackVO Deserialize(Dictionary<string, object> data)
        {
            return JsonConvert.DeserializeObject<ServerVersionBackVO>(JsonConvert.SerializeObject(data));
        }
    }
}
