/*
 * Parses a JSON string into a list of rotating tours, binding each element as a RotatePathBackVO.
 */
using Newtonsoft.Json;

namespace FENVALIX.ExhibitionHall
{
    /// <summary>
    /// 旋转巡游
    /// </summary>
    public class RotatePathListBackVO : BaseListBackVO<RotatePathBackVO>
    {
        public static RotatePathListBackVO Deserialize(string json)
        {
            return JsonConvert.DeserializeObject<RotatePathListBackVO>(json);
        }
    }
}
