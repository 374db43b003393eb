/*
 * Collects viewpoint request items in the order they are added, keeping duplicates, and writes
 * them out as one JSON array.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace FENVALIX.ExhibitionHall
{

    public class MapnelRequsetListVO
    {
        public List<MapnelRequsetVO> record = new List<MapnelRequsetVO>();

        public void AddMPanelVO(MapnelRequsetVO vo)
        {
            record.Add(vo);
        }

        public string Serialize()
        {
            // Only the list is serialized, so two added items give a bare array such as
            // [{...},{...}], with no record key around it.
            return JsonConvert.SerializeObject(record);
        }

    }


}
