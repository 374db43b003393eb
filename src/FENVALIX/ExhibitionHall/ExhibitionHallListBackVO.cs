/*
 * Parses a JSON string into a list of venue records, binding each element as an
 * ExhibitionHallBackVO.
 */
using Newtonsoft.Json;

namespace FENVALIX.ExhibitionHall
{
    public class ExhibitionHallListBackVO : BaseListBackVO<ExhibitionHallBackVO>
    {
        public static ExhibitionHallListBackVO Deserialize(string json)
        {
            return JsonConvert.DeserializeObject<ExhibitionHallListBackVO>(json);
        }
    }
}
