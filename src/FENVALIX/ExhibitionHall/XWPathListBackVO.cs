/*
 * Parses a JSON string into a list of ordered tours, binding each element as an XWPathBackVO.
 */
using Newtonsoft.Json;

namespace FENVALIX.ExhibitionHall
{
    /// <summary>
    /// 服务管理/顺序巡游列表
    /// </summary>
    public class XWPathListBackVO : BaseListBackVO<XWPathBackVO>
    {
        public static XWPathListBackVO Deserialize(string json)
        {
            return JsonConvert.DeserializeObject<XWPathListBackVO>(json);
        }

    }
}
