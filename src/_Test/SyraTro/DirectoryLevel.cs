/*
 * Pairs an item's id with its parent's id, both stored as long values.
 */
namespace _Test.SyraTro
{
    public class DirectoryLevel
    {
        public long parentId;
        public long id;
        public DirectoryLevel(long _parentId, long _id)
        {
            parentId = _parentId;
            id = _id;
        }
    }
}
