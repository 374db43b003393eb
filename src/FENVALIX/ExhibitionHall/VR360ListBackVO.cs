/*
 * Parses a dictionary into a list of panorama entries through a JSON round trip, reusing
 * PanoramaBackVO as the element type.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace FENVALIX.ExhibitionHall
{
    /// <summary>
    /// 根据场地id获取全景列表
    /// </summary>
    public class VR360ListBackVO : BaseListBackVO<PanoramaBackVO>
    {
        public static VR360ListBackVO Deserialize(Dictionary<string, object> data)
        {
            return JsonConvert.DeserializeObject<VR360ListBackVO>(JsonConvert.SerializeObject(data));
        }
    }
}
