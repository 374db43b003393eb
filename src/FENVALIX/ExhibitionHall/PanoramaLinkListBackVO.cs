/*
 * Parses a dictionary payload into a list of panorama links through JSON text, binding each
 * element as a PanoramaLinkBackVO.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace FENVALIX.ExhibitionHall
{
    /// <summary>
    /// VR360播放器/全景互链更新
    /// </summary>
    public class PanoramaLinkListBackVO : BaseListBackVO<PanoramaLinkBackVO>
    {
        public static PanoramaLinkListBackVO Deserialize(Dictionary<string, object> data)
        {
            return JsonConvert.DeserializeObject<PanoramaLinkListBackVO>(JsonConvert.SerializeObject(data));
        }
    }
}
