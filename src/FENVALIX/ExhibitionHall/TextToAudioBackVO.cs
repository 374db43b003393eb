/*
 * Holds a file description made up of module, name, url and type, with size, width and length kept
 * as strings rather than numbers. It is parsed from a response dictionary.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace FENVALIX.ExhibitionHall
{
    public class TextToAudioBackVO 
    {
        public string moduleName;
        public string size;
        public string type;
        public string fileName;
        public string url;
        public string width;
        public string length;

        public static TextToAudioBackVO Deserialize(Dictionary<string, object> data)
        {
            return JsonConvert.DeserializeObject<TextToAudioBackVO>(JsonConvert.SerializeObject(data));
        }
    }
}
