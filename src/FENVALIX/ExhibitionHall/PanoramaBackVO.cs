/*
 * Holds one panorama entry for a site (size, dimensions, angle text, sort and link count), parsed
 * from a dictionary through a JSON round trip.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace FENVALIX.ExhibitionHall
{
    /// <summary>
    /// 根据场地id获取全景列表
    /// </summary>
    public class PanoramaBackVO
    {
        public long id;
        public long sceneSiteId;
        public string name;
        public string lng;
        public string lngName;
        public string url;
        public int width;
        public int height;
        /// <summary>
        /// size is a float, so fractional JSON values are kept, and integer values convert as well.
        /// </summary>
        public float size;
        public string angle;
        public string description;
        public int sort;
        public int status;
        public int linkNum;
        public string createTime;
        public string updateTime;
        public static PanoramaBackVO Deserialize(Dictionary<string, object> data)
        {
            return JsonConvert.DeserializeObject<PanoramaBackVO>(JsonConvert.SerializeObject(data));
        }
    }
}
