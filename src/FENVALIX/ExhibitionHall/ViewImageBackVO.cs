/*
 * Holds one view image entry (its site, image and sort position), parsed from a dictionary by
 * serializing it to JSON and then deserializing into this type.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace FENVALIX.ExhibitionHall
{
    /// <summary>
    /// 获取图片看图
    /// </summary>
    public class ViewImageBackVO
    {
        public long id;
        public long sceneSiteId;
        public long sceneImageId;
        public string code;
        public string name;
        public string url;
        public string note;
        public int sort;


        public static ViewImageBackVO Deserialize(Dictionary<string, object> data)
        {
            return JsonConvert.DeserializeObject<ViewImageBackVO>(JsonConvert.SerializeObject(data));
        }
    }


}
