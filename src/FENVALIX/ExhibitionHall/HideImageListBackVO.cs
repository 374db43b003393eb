/*
 * Parses a dictionary payload into a list of hidden images through JSON text, binding each element
 * as a HideImageBackVO.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace FENVALIX.ExhibitionHall
{
    /// <summary>
    /// 获取隐藏图片列表
    /// </summary>
    public class HideImageListBackVO : BaseListBackVO<HideImageBackVO>
    {
        public static HideImageListBackVO Deserialize(Dictionary<string, object> data)
        {
            return JsonConvert.DeserializeObject<HideImageListBackVO>(JsonConvert.SerializeObject(data));
        }
    }
}
