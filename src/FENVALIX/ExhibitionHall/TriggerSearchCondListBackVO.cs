/*
 * Describes search conditions, each with a label, a current value and a list of options. The
 * constructor starts options as an empty list, so a condition built in code has a list rather than
 * null; the list class parses the whole set.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace FENVALIX.ExhibitionHall
{
	public class TriggerSearchCondValBackVO
	{
		public long	id	;
		public string	schemaCode	;
		public string	value	;
		public string	scriptCode	;

	}

	public class TriggerSearchCondBackVO
	{
	    public string biaoshi;
	    public List<TriggerSearchCondValBackVO> options;
	    public string value;
	    public TriggerSearchCondBackVO()
	    {
	        options = new List<TriggerSearchCondValBackVO>();
	    }
	}

	public class TriggerSearchCondListBackVO: BaseListBackVO<TriggerSearchCondBackVO>{
	    public static TriggerSearchCondListBackVO Deserialize(Dictionary<string, object> data)
	    {
	        return JsonConvert.DeserializeObject<TriggerSearchCondListBackVO>(JsonConvert.SerializeObject(data));
	    }
	}
}
