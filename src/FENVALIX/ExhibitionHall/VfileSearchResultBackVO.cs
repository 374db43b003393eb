/*
 * Holds search hits, each a string dataId plus a URL. The list class parses them from a response
 * dictionary, and the item has no parser of its own.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace FENVALIX.ExhibitionHall
{
	public class VfileSearchResultBackVO
	{
		public string	dataId;
		public string	url;

	}
	public class VfileSearchResultListBackVO:BaseListBackVO<VfileSearchResultBackVO>
	{
		public static VfileSearchResultListBackVO Deserialize(Dictionary<string, object> data)
	    {
	        return JsonConvert.DeserializeObject<VfileSearchResultListBackVO>(JsonConvert.SerializeObject(data));
	    }
	}
}
