/*
 * Defines a site type entry and a list of them parsed from a dictionary through JSON, binding each
 * element as a SiteTypeBackVO.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace FENVALIX.ExhibitionHall
{
    /// <summary>
    /// 场地类型模型
    /// </summary>
    public class SiteTypeBackVO
    {
        public long id;
        public string name;
        public string code;
        public long siteNum;
        /// <summary>
        /// As a byte, isShow holds 0 to 255; values outside that range fail conversion.
        /// </summary>
        public byte isShow;
    }

    /// <summary>
    /// 服务端返回后台的 展位类型列表 
    /// </summary>
    public class SiteTypeListBackVO : BaseListBackVO<SiteTypeBackVO>
    {
        public static SiteTypeListBackVO Deserialize(Dictionary<string, object> data)
        {
            return JsonConvert.DeserializeObject<SiteTypeListBackVO>(JsonConvert.SerializeObject(data));
        }
    }
}
