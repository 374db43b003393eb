/*
 * Parses a JSON string into a list of viewpoints, binding each element as an MPanelInfoBackVO.
 */
using Newtonsoft.Json;

namespace FENVALIX.ExhibitionHall
{

    /// <summary>
    /// 全景看点返回列表VO
    /// </summary>
    public class MPanelInfoListBackVO : BaseListBackVO<MPanelInfoBackVO>
    {
        private int page;
        private int limit;
        private string sort;
        private string order;
        private string orderBy;

        /// <summary>
        /// The string goes straight to Json.NET, with no dictionary step.
        /// </summary>
        public static MPanelInfoListBackVO Deserialize(string json)
        {
            return JsonConvert.DeserializeObject<MPanelInfoListBackVO>(json);

        }
    }
}
