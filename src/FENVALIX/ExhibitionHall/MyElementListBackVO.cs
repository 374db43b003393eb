/*
 * Parses a dictionary payload into a list whose elements are bound as BaoMyElementBackVO, by way
 * of a JSON round trip.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace FENVALIX.ExhibitionHall
{

    /// <summary>
    /// 修改我的元素
    /// </summary>
    public class MyElementListBackVO : BaseListBackVO<BaoMyElementBackVO>
    {
        public static MyElementListBackVO Deserialize(Dictionary<string, object> data)
        {
            return JsonConvert.DeserializeObject<MyElementListBackVO>(JsonConvert.SerializeObject(data));
        }
    }
}
