/*
 * Maps one commodity record, and a list of such records, from response data. Both Deserialize
 * methods turn the already-parsed dictionary back into JSON text with Newtonsoft and parse it
 * again into the typed class. Keys are matched to the public field names, unknown keys are
 * ignored, and missing keys leave defaults such as 0 or null.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace FENVALIX.ExhibitionHall
{
    public class CommodityBackVO
    {
        public long id;
        public long parentId;
        public long parentType;
        public long sceneSpaceId;
        public long sceneSiteId;
        public long elementId;
        public string code;
        public string name;
        public int type;
        public string typeValue;
        public string subValue;
        public long audioId;
        public string audioName;
        public string iconColor;
        public float iconSize;
        public int isIconDisplay;
        public string info;
        public string triggerTimes;
        public string lng;
        public string lngName;
        public string sceneImageUrl;
        public string subValueSecond;

        public static CommodityBackVO Deserialize(Dictionary<string, object> data)
        {
            return JsonConvert.DeserializeObject<CommodityBackVO>(JsonConvert.SerializeObject(data));
        }
    }

    public class CommodityListBackVO: BaseListBackVO<CommodityBackVO>
    {
        public static CommodityListBackVO Deserialize(Dictionary<string, object> data)
        {
            return JsonConvert.DeserializeObject<CommodityListBackVO>(JsonConvert.SerializeObject(data));
        }
    }
}
