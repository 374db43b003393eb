/*
 * Holds trigger search categories with an id, a name, an English name and a code. Only the list
 * class has a Deserialize, so items are parsed as part of a list.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace FENVALIX.ExhibitionHall
{
	public class TriggerSearchCateBackVO
	{
		public long	id	;
		public string	name	;
		public string	enName	;
		public string	code	;

	}

	public class TriggerSearchCateListBackVO: BaseListBackVO<TriggerSearchCateBackVO>
	{
	   public static TriggerSearchCateListBackVO Deserialize(Dictionary<string, object> data)
	    {
	        return JsonConvert.DeserializeObject<TriggerSearchCateListBackVO>(JsonConvert.SerializeObject(data));
	    }
	}
}
