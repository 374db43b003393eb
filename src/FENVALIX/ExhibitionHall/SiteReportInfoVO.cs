/*
 * Parses a dictionary into this type by serializing it to JSON and deserializing that text with
 * Json.NET.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace FENVALIX.ExhibitionHall
{
    /// <summary>
    /// 展会信息
    /// </summary>
    public class SiteReportInfoVO
    {
        public static SiteReportInfoVO Deserialize(Dictionary<string, object> data)
        {
            return JsonConvert.DeserializeObject<SiteReportInfoVO>(JsonConvert.SerializeObject(data));
        }
    }
}
