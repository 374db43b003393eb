/*
 * Parses a PDF list from either a JSON string or a dictionary; the dictionary overload serializes
 * first and then runs the same Json.NET deserialize as the string one.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace FENVALIX.ExhibitionHall
{
    /// <summary>
    /// 获取PDF列表
    /// </summary>
    public class PDFListBackVO : BaseListBackVO<PDFBackVO>
    {
        public static PDFListBackVO Deserialize(string json)
        {
            return JsonConvert.DeserializeObject<PDFListBackVO>(json);
        }
        public static PDFListBackVO Deserialize(Dictionary<string, object> data)
        {
            return JsonConvert.DeserializeObject<PDFListBackVO>(JsonConvert.SerializeObject(data));
        }
    }

}
