/*
 * Holds one viewpoint record that links a space, a site, an image and an element, filled from a
 * dictionary by serializing it to JSON and then deserializing.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace FENVALIX.ExhibitionHall
{

    /// <summary>
    /// 单个看点返回的VO
    /// </summary>
    public class MPanelInfoBackVO
    {
        public long id;
        public long sceneSpaceId;
        public long sceneSiteId;
        public string lng;
        public string color;
        public string lngName;
        public int sort;
        public string code;
        public string name;
        public long sceneImageId;
        public long elementId;
        public long dataId;
        public int dataType;
        /// <summary>
        /// boardModelId is a string while the other ids are longs, so its JSON value is kept as
        /// text.
        /// </summary>
        public string boardModelId;

        public static MPanelInfoBackVO Deserialize(Dictionary<string, object> data)
        {
            return JsonConvert.DeserializeObject<MPanelInfoBackVO>(JsonConvert.SerializeObject(data));
        }
    }

}
