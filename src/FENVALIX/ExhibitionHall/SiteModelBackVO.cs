/*
 * Describes a booth model and a wrapper for a single long value, both parsed from a dictionary by
 * a JSON round trip.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace FENVALIX.ExhibitionHall
{
    /// <summary>
    /// 获取展位模型列表
    /// </summary>
    public class SiteModelBackVO
    {
        public long id;
        /// <summary>
        /// height and length are strings but width is an int, so only width must be numeric in the
        /// payload.
        /// </summary>
        public string height;
        public string length;
        public int width;
        public string modelCode;
        public string modelTbnailUrl;
        public string subCatCode;
        public string slotCode;
        public string assetUrl;
        /// <summary>
        /// As a uint, version cannot hold a negative number, and such a value fails conversion.
        /// </summary>
        public uint version;//模型版本
        public static SiteModelBackVO Deserialize(Dictionary<string, object> data)
        {
            return JsonConvert.DeserializeObject<SiteModelBackVO>(JsonConvert.SerializeObject(data));
        }
    }

    public class DefaultSiteModelBackVO
    {
        /// <summary>
        /// Read from the payload's data key; for example, {"data": 12} gives 12.
        /// </summary>
        public long data;
        public static DefaultSiteModelBackVO Deserialize(Dictionary<string, object> data)
        {
            return JsonConvert.DeserializeObject<DefaultSiteModelBackVO>(JsonConvert.SerializeObject(data));
        }
    }
}
