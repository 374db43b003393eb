/*
 * Carries id and sort pairs. ZeroSortListVO starts with an empty records list, so its records are
 * never null after construction.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace FENVALIX.ExhibitionHall
{
    public class ZeroSiteImageSortVO
    {
        public long id;
        public int sort;
    }
    public class ZeroSortListVO
    {
        public List<ZeroSortVO> records = new List<ZeroSortVO>();
    }

    public class ZeroSortVO
    {
        public long id;
        public int sort;
    }
}
