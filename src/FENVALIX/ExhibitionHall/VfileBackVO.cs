/*
 * Holds one file record with its id, mfileId, code, name, image URL and file URL. VFileListBackVO
 * uses it as its item type.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace FENVALIX.ExhibitionHall
{
    public class VfileBackVO
    {
        public long id;
        public long mfileId;
        public string code;
        public string imageUrl;
        public string url;
        public string name;

        public static VfileBackVO Deserialize(Dictionary<string, object> data)
        {
            return JsonConvert.DeserializeObject<VfileBackVO>(JsonConvert.SerializeObject(data));
        }
    }
}
