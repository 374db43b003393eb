/*
 * Parses a dictionary payload into a list of images through JSON text, binding each element as an
 * ImgBackVO.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace FENVALIX.ExhibitionHall
{
    /// <summary>
    /// 获取图片列表
    /// </summary>
    public class ImgListBackVO : BaseListBackVO<ImgBackVO>
    {
        public static ImgListBackVO Deserialize(Dictionary<string, object> data)
        {
            return JsonConvert.DeserializeObject<ImgListBackVO>(JsonConvert.SerializeObject(data));
        }
    }

}
