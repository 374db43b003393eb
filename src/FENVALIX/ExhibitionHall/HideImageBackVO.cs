/*
 * Holds one hidden image entry with its linked element ids and user info strings, parsed from a
 * dictionary by serializing it to JSON and reading that text back.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace FENVALIX.ExhibitionHall
{



    /// <summary>
    /// 获取隐藏图片列表
    /// </summary>
    public class HideImageBackVO
    {
        public long id;
        public long sceneSiteId;
        public string name;
        public string url;
        /// <summary>
        /// Bound from a JSON array; if the key is absent, the array stays null rather than empty.
        /// </summary>
        public string[] elementIds;
        public string lng;
        public string note;
        public string linkElementName;
        public string userInfo;
        public string saleUserInfo;
        public string detailUserInfo;
        public static HideImageBackVO Deserialize(Dictionary<string, object> data)
        {
            return JsonConvert.DeserializeObject<HideImageBackVO>(JsonConvert.SerializeObject(data));
        }
    }
}
