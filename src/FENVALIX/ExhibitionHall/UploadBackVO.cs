/*
 * Holds upload result details, including size and a length and width, parsed from a dictionary or
 * from a JSON string.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace FENVALIX.ExhibitionHall
{
    public class UploadBackVO
    {
        public string moduleName;
        public int size;
        public int type;
        public string fileName;
        public string url;

        public int length;
        public int width;

        public static UploadBackVO Deserialize(Dictionary<string, object> data)
        {
            // Delegates to the string overload, so both kinds of input share one parse path.
            return Deserialize(JsonConvert.SerializeObject(data));
        }

        public static UploadBackVO Deserialize(string json)
        {
            return JsonConvert.DeserializeObject<UploadBackVO>(json);
        }
    }
}
