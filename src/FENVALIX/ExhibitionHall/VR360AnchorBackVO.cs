/*
 * Holds one anchor linked to a panorama image by panoramaImageId, with location and typeValue kept
 * as strings. Deserialize builds it from a response dictionary through JSON.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace FENVALIX.ExhibitionHall
{
    public class VR360AnchorBackVO
    { 
        public long	id	;
        public long	panoramaImageId	;
        public string	name	;
        public string	location	;
        public string	description	;
        public int	type	;
        public string	typeValue	;

        public static VR360AnchorBackVO Deserialize(Dictionary<string, object> data)
        {
            return JsonConvert.DeserializeObject<VR360AnchorBackVO>(JsonConvert.SerializeObject(data));
    	}
    }
}
