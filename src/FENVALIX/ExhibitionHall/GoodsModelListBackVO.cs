/*
 * Builds the goods model list from a dictionary payload by a JSON round trip, binding each list
 * element as a GoodsModelBackVO.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace FENVALIX.ExhibitionHall
{
    /// <summary>
    /// 获取展商模型列表
    /// </summary>
    public class GoodsModelListBackVO : BaseListBackVO<GoodsModelBackVO>
    {
        public static GoodsModelListBackVO Deserialize(Dictionary<string, object> data)
        {
            return JsonConvert.DeserializeObject<GoodsModelListBackVO>(JsonConvert.SerializeObject(data));

        }
    }

}
