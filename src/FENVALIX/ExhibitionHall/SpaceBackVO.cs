/*
 * Holds one space record parsed from a dictionary through JSON; sceneSiteId and spaceModelId are
 * strings here, so numeric JSON values become text.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace FENVALIX.ExhibitionHall
{
    public class SpaceBackVO
    {
        public long id;
        public string sceneSiteId;
        public string authorizedCode;
        public int sort;
        public int displayMode;
        public string spaceModelId;
        public string name;
        public string code;

        public static SpaceBackVO Deserialize(Dictionary<string, object> data)
        {
            return JsonConvert.DeserializeObject<SpaceBackVO>(JsonConvert.SerializeObject(data));
        }
    }
}
