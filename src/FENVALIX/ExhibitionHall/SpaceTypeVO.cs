/*
 * Holds one space type (id, name and a show flag), parsed from a dictionary through a JSON round
 * trip.
 */
using Newtonsoft.Json;
using System.Collections.Generic;


namespace FENVALIX.ExhibitionHall
{
    public class SpaceTypeVO
    {
        public long id;
        public string name;
        public int isShow;
        public static SpaceTypeVO Deserialize(Dictionary<string, object> data)
        {
            return JsonConvert.DeserializeObject<SpaceTypeVO>(JsonConvert.SerializeObject(data));
        }
    }
}
