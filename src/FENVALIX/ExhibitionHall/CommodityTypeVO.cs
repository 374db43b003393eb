/*
 * Holds one commodity type: an id, a name, an int isShow flag and a note. It is parsed from a
 * response dictionary through a JSON round trip.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace FENVALIX.ExhibitionHall
{
    public class CommodityTypeVO
    {
        public long id;
        public string name;
        public int isShow;
        public string note;

        public static CommodityTypeVO Deserialize(Dictionary<string, object> data)
        {
            return JsonConvert.DeserializeObject<CommodityTypeVO>(JsonConvert.SerializeObject(data));
        }
    }
}
