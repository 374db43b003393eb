/*
 * Carries one public string field, netApi, and nothing else.
 */
namespace FENVALIX.ExhibitionHall
{
	public class BaseRequestData 
	{
		public string	netApi	;
	}
}
