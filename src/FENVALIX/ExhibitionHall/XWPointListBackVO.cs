/*
 * Parses a JSON string into a list of ordered tour nodes, binding each element as an
 * XWPointBackVO.
 */
using Newtonsoft.Json;

namespace FENVALIX.ExhibitionHall
{

    /// <summary>
    /// 服务管理/顺序巡游节点列表
    /// </summary>
    public class XWPointListBackVO : BaseListBackVO<XWPointBackVO>
    {
        public static XWPointListBackVO Deserialize(string json)
        {
            return JsonConvert.DeserializeObject<XWPointListBackVO>(json);
        }

    }
}
