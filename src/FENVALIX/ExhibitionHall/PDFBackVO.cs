/*
 * Holds one PDF file record, with size as a long, filled from a dictionary by writing it to JSON
 * and reading that text back into these fields.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace FENVALIX.ExhibitionHall
{
    /// <summary>
    /// 获取PDF列表
    /// </summary>
    public class PDFBackVO
    {
        public long id;
        public long userId;
        public string code;
        public string name;
        public string suffix;
        public string url;
        public long size;
        public int status;
        public string note;
        public static PDFBackVO Deserialize(Dictionary<string, object> data)
        {
            return JsonConvert.DeserializeObject<PDFBackVO>(JsonConvert.SerializeObject(data));
        }
    }
}
