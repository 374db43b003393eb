/*
 * Defines a currency entry (symbol, name and code) and a list type that Json.NET fills straight
 * from a JSON string.
 */
using Newtonsoft.Json;

namespace FENVALIX.ExhibitionHall
{
    /// <summary>
    /// 货币列表模型
    /// </summary>
    public class CurrencyBackVO
    {
        public string symbol;
        public string name;
        public string code;
    }

    /// <summary>
    /// 服务端返回后台的货币列表
    /// </summary>
    public class CurrencyListBackVO : BaseListBackVO<CurrencyBackVO>
    {
        /// <summary>
        /// Each element of the list is bound as a CurrencyBackVO, with no dictionary step.
        /// </summary>
        public static CurrencyListBackVO Deserialize(string json)
        {
            return JsonConvert.DeserializeObject<CurrencyListBackVO>(json);
        }
    }
}
