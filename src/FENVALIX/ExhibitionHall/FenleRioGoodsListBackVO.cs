/*
 * Parses a page of goods records from a response dictionary. Its items are typed as
 * FenleRioGoodsBackVO, whose own Deserialize takes a string instead.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace FENVALIX.ExhibitionHall
{
    /// <summary>
    /// Page of FenleRioGoodsBackVO entries, built on BaseListBackVO.
    /// </summary>
    public class FenleRioGoodsListBackVO : BaseListBackVO<FenleRioGoodsBackVO>
    {
        public static FenleRioGoodsListBackVO Deserialize(Dictionary<string, object> data)
        {
            return JsonConvert.DeserializeObject<FenleRioGoodsListBackVO>(JsonConvert.SerializeObject(data));
        }
    }
}
