/*
 * Plain request item for one viewpoint; it is added to MapnelRequsetListVO and serialized there as
 * one array element.
 */
using Newtonsoft.Json;

namespace FENVALIX.ExhibitionHall
{
    public class MapnelRequsetVO
    {
        public long sceneSpaceId;
        public int sort;
        public string lng;
        public string color;
        public string code;
        public string name;
        public string imageName;
    }
}
