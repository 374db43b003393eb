/*
 * Parses a list of YFileBackVO entries directly from raw JSON text rather than from a dictionary.
 */
using Newtonsoft.Json;
using RALNOZA.Manager.Net;

namespace FENVALIX.ExhibitionHall
{
    public class YFileListBackVO: BaseListBackVO<YFileBackVO>
    {
        public static YFileListBackVO Deserialize( string json)
        {
            return JsonConvert.DeserializeObject<YFileListBackVO>(json);
        }
    }
}
