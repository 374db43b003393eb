/*
 * Holds one entry of a combined tour, pointing at a route by routeId with a type code and a sort
 * position, parsed from a dictionary or from a JSON string.
 */
using Newtonsoft.Json;
using System.Collections.Generic;


namespace FENVALIX.ExhibitionHall
{
    /// <summary>
    /// 场地/根据场地ID获取组合巡游
    /// </summary>
    public class GroupPathChildBackVO
    {
        public long id;
        public long groupRouteId;
        public long routeId;
        public string lng;
        public int type;// 类型1漫游巡游路线2漫游巡游节点3旋转巡游4顺序巡游节点5顺序巡游路线
        public int sort;// 排序

        /// <summary>
        /// Serializes the dictionary first, then runs the same deserialize as the string overload
        /// below.
        /// </summary>
        public static GroupPathChildBackVO Deserialize(Dictionary<string, object> data)
        {
            return JsonConvert.DeserializeObject<GroupPathChildBackVO>(JsonConvert.SerializeObject(data));
        }

        public static GroupPathChildBackVO Deserialize(string json)
        {
            return JsonConvert.DeserializeObject<GroupPathChildBackVO>(json);
        }

    }
}
