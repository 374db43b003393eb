/*
 * Parses a JSON string into a list of view images, binding each element as a ViewImageBackVO.
 */
using Newtonsoft.Json;

namespace FENVALIX.ExhibitionHall
{
    /// <summary>
    /// 获取看图列表
    /// </summary>
    public class ViewImageListBackVO : BaseListBackVO<ViewImageBackVO>
    {
        public static ViewImageListBackVO Deserialize(string json)
        {
            return JsonConvert.DeserializeObject<ViewImageListBackVO>(json);
        }
    }
}
