/*
 * Reads startup parameters from a JSON string; all four fields are strings, so numeric JSON values
 * are kept as text.
 */
using Newtonsoft.Json;

namespace FENVALIX.ExhibitionHall
{
    // 获取客户端启动进来的参数
    public class H5BackVO
    {
        public string type;
        public string id;
        public string startPage;
        public string currentSiteId;
        public static H5BackVO Deserialize(string data)
        {
            return JsonConvert.DeserializeObject<H5BackVO>(data);
        }
    }
}
