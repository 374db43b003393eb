/*
 * Holds two string settings read from a dictionary payload, which is serialized to JSON and then
 * deserialized into this type with Json.NET.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace FENVALIX.ExhibitionHall
{
   
    public class CUSettingBackVO 
    {
        public string criticalIndex;
        public string startPage;
        public static CUSettingBackVO Deserialize(Dictionary<string, object> data)
        {
            return JsonConvert.DeserializeObject<CUSettingBackVO>(JsonConvert.SerializeObject(data));
        }
    }
}
