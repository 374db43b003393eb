/*
 * Parses a dictionary payload into a list of image folders through a JSON round trip, binding each
 * element as an ImageFileBackVO.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace FENVALIX.ExhibitionHall
{
    /// <summary>
    /// 获取图片夹分类列表
    /// </summary>
    public class ImageFileListBackVO : BaseListBackVO<ImageFileBackVO>
    {
        public static ImageFileListBackVO Deserialize(Dictionary<string, object> data)
        {
            return JsonConvert.DeserializeObject<ImageFileListBackVO>(JsonConvert.SerializeObject(data));
        }
    }
}
