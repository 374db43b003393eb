/*
 * Plain data for one image folder; it has no parse method of its own and is filled as an element
 * of ImageFileListBackVO.
 */
namespace FENVALIX.ExhibitionHall
{
    /// <summary>
    /// 获取图片夹列表
    /// </summary>
    public class ImageFileBackVO
    {
        public string createTime;
        public string updateTime;
        public long id;
        public long userId;
        public string name;
        public string code;
        public int isSystemDefault;//是否为系统默认图片夹
        public string note;
    }
}
