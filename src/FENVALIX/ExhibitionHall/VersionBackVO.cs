/*
 * Holds a version record: version text, int type and isForceUpdate values, an update URL and
 * content text. It is parsed from a response dictionary through a JSON round trip.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace FENVALIX.ExhibitionHall
{
    public class VersionBackVO
    {
        public long	id	;
        public string	version	;
        public int	type	;
        public int	isForceUpdate	;
        public string	updateUrl	;
        public string	content;

        public static VersionBackVO Deserialize(Dictionary<string, object> data)
        {
            return JsonConvert.DeserializeObject<VersionBackVO>(JsonConvert.SerializeObject(data));
        }
    }
}
