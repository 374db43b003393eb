/*
 * Defines two list types: spaces parsed from a JSON string, and space types parsed from a
 * dictionary that is serialized to JSON first.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace FENVALIX.ExhibitionHall
{
    public class SpaceListBackVO : BaseListBackVO<SpaceBackVO>
    {
        public static SpaceListBackVO Deserialize(string json)
        {
            return JsonConvert.DeserializeObject<SpaceListBackVO>(json);
        }
    }


    public class SpaceTypeListVO : BaseListBackVO<SpaceTypeVO>
    {
        public static SpaceTypeListVO Deserialize(Dictionary<string, object> data)
        {
            return JsonConvert.DeserializeObject<SpaceTypeListVO>(JsonConvert.SerializeObject(data));
        }
    }
}
