/*
 * Holds one combined tour record and offers two ways to parse it: from a dictionary, which is
 * first serialized to JSON, or from a JSON string directly.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace FENVALIX.ExhibitionHall
{
    /// <summary>
    /// 场地/根据场地ID获取组合巡游
    /// </summary>
    public class GroupPathBackVO
    {
        public long id;
        public long sceneSiteId;
        public string name;
        public string code;
        public string lng;
        public string note;
        public int status;
        public int pauseTime;
        public int isNoStop;

        /// <summary>
        /// Both overloads end in the same Json.NET call, so a dictionary and its JSON text give the
        /// same field values.
        /// </summary>
        public static GroupPathBackVO Deserialize(Dictionary<string, object> data)
        {
            return JsonConvert.DeserializeObject<GroupPathBackVO>(JsonConvert.SerializeObject(data));
        }

        public static GroupPathBackVO Deserialize(string json)
        {
            return JsonConvert.DeserializeObject<GroupPathBackVO>(json);
        }

    }
}
