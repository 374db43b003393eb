/*
 * Parses a list of VfileBackVO records from a response dictionary through a Newtonsoft JSON round
 * trip.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace FENVALIX.ExhibitionHall
{
    public class VFileListBackVO: BaseListBackVO<VfileBackVO>
    {
        public static VFileListBackVO Deserialize(Dictionary<string, object> data)
        {
            return JsonConvert.DeserializeObject<VFileListBackVO>(JsonConvert.SerializeObject(data));
        }
    }
}
