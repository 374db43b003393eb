/*
 * Parses a dictionary payload into a list of booth models through JSON text, binding each element
 * as a SiteModelBackVO.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace FENVALIX.ExhibitionHall
{

    /// <summary>
    /// 获取展位模型列表
    /// </summary>
    public class SiteModelListBackVO : BaseListBackVO<SiteModelBackVO>
    {
        public static SiteModelListBackVO Deserialize(Dictionary<string, object> data)
        {
            return JsonConvert.DeserializeObject<SiteModelListBackVO>(JsonConvert.SerializeObject(data));
        }
    }


}
