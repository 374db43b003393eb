/*
 * Holds file type entries with sort order, isShow and type as ints, plus a code. The list class
 * parses them from a response dictionary.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace FENVALIX.ExhibitionHall
{
	public class VFileTypeBackVO
	{
		public long	id	;
		public string	name	;
		public int	sort	;
		public int	isShow	;
		public int	type	;
		public string	code	;
	}

	public class VFileTypeListBackVO:BaseListBackVO<VFileTypeBackVO>
	{
		public static VFileTypeListBackVO Deserialize(Dictionary<string, object> data)
	    {
	        return JsonConvert.DeserializeObject<VFileTypeListBackVO>(JsonConvert.SerializeObject(data));
	    }
	}
}
