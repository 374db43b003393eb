/*
 * Defines a language entry (name and code) and a list type parsed straight from a JSON string,
 * binding each element as a LanguageBackVO.
 */
using Newtonsoft.Json;

namespace FENVALIX.ExhibitionHall
{
    /// <summary>
    /// 国际化语言模型
    /// </summary>
    public class LanguageBackVO
    {
        public string name;
        public string code;
    }

    /// <summary>
    /// 服务端返回后台的国际化列表
    /// </summary>
    public class LanguageListBackVO : BaseListBackVO<LanguageBackVO>
    {
        public static LanguageListBackVO Deserialize(string json)
        {
            return JsonConvert.DeserializeObject<LanguageListBackVO>(json);
        }
    }
}
