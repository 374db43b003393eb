/*
 * Holds one goods record with its source, category, pricing, shop, view count, status and
 * timestamp fields. Unlike the dictionary-based VOs here, Deserialize takes raw JSON text. The
 * times stay strings as received and price is a float.
 */
using System;
using Newtonsoft.Json;

namespace FENVALIX.ExhibitionHall
{
	[Serializable]
	public class FenleRioGoodsBackVO
	{
		public long	id	;
		public long	spiderItemId	;
		public string	platformCode	;
		public string	categoryCode	;
		public string	platformId	;
		public long	skuid	;
		public string	keyword	;
		public string	title	;
		public string	imageUrl	;
		public string	infoImageUrl	;
		public float	price	;
		public string	url	;
		public string	shopName	;
		public int	viewNum	;
		public int	status	;
		public string	collectTime	;
		public string	createTime	;
		public string	updateTime;

	    public static FenleRioGoodsBackVO Deserialize(string json)
	    {
	        return JsonConvert.DeserializeObject<FenleRioGoodsBackVO>(json);
	    }
	}
}
