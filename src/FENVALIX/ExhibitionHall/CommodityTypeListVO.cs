/*
 * Parses a list of CommodityTypeVO records from a response dictionary by re-serializing it to JSON
 * and reading it back with Newtonsoft.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace FENVALIX.ExhibitionHall
{
    public class CommodityTypeListVO: BaseListBackVO<CommodityTypeVO>
    {
        public static CommodityTypeListVO Deserialize(Dictionary<string, object> data)
        {
            return JsonConvert.DeserializeObject<CommodityTypeListVO>(JsonConvert.SerializeObject(data));
        }
    }
}
