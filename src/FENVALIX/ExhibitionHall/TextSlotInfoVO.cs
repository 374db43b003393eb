/*
 * Holds one text slot record with its space, site and parent ids, parsed from a dictionary through
 * a JSON round trip.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace FENVALIX.ExhibitionHall
{

    // 获取文本槽列表
    public class TextSlotInfoVO
    {
        public long id;
        public string code;
        public string name;
        public string content;
        public string lng;
        public string lngName;
        public int parentType;
        public long sceneSpaceId;
        public string color;
        public long parentId;
        public long sceneSiteId;

        /// <summary>
        /// An instance method, unlike the other parsers here: it needs an existing object and
        /// returns a new one without changing the object it was called on.
        /// </summary>
        public TextSlotInfoVO Deserialize(Dictionary<string, object> data)
        {
            return JsonConvert.DeserializeObject<TextSlotInfoVO>(JsonConvert.SerializeObject(data));
        }

    }

}
