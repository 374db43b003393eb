/*
 * Reads a single long from the response dictionary's data key into the field of the same name; a
 * missing key leaves 0.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace FENVALIX.ExhibitionHall
{
    public class SearchVfileResultBackVO
    {
        public long data;

        public static SearchVfileResultBackVO Deserialize(Dictionary<string, object> data)
        {
            return JsonConvert.DeserializeObject<SearchVfileResultBackVO>(JsonConvert.SerializeObject(data));
        }

    }
}
