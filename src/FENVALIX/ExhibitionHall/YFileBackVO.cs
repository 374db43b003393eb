/*
 * Holds one file entry: id, name, URL and a string type.
 */
namespace FENVALIX.ExhibitionHall
{
	public class YFileBackVO
	{
		public long	id	;
		public string	name	;
		public string	url	;
		public string	type	;

	}
}
