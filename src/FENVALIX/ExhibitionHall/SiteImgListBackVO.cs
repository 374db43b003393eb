/*
 * Parses a dictionary payload into a list of scene images through JSON text, binding each element
 * as a SiteImageBackVO.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace FENVALIX.ExhibitionHall
{
    /// <summary>
    /// 获取场景图片列表
    /// </summary>
    public class SiteImgListBackVO : BaseListBackVO<SiteImageBackVO>
    {
        public static SiteImgListBackVO Deserialize(Dictionary<string, object> data)
        {
            return JsonConvert.DeserializeObject<SiteImgListBackVO>(JsonConvert.SerializeObject(data));
        }
    }

}
