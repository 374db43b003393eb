/*
 * Parses a list of name/value pairs from a response dictionary. The item class keeps the spelling
 * SearchVfileDetialVO and has no Deserialize of its own.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace FENVALIX.ExhibitionHall
{
    public class SearchVfileDetialVO
    {
        public string name;
        public string value;
    }

    public class SearchVfileDetailListVO: BaseListBackVO<SearchVfileDetialVO>
    {
        public static SearchVfileDetailListVO Deserialize(Dictionary<string, object> data)
        {
            return JsonConvert.DeserializeObject<SearchVfileDetailListVO>(JsonConvert.SerializeObject(data));
        }

    }
}
