using Newtonsoft.Json;

namespace FENVALIX.ExhibitionHall
{
    /// <summary>
    /// VR360播放器/全景互链更新
    /// </summary>
    public class PanoramaLinkBackVO
    {
        public long id;// 全景图ID
        public long panoramaImageId;// 全景图ID
        /// <summary>
        /// direction and enterIndex are strings even though they carry digit codes, so compare them
        /// as text.
        /// </summary>
        public string direction;// 进入方向0正方形不可点击、1前进2左转3右转4后退
        public long linkPanoramaImageId;// 链接全景ID
        public string linkPanoramaImageName;// 链接全景名字
        public string linkPanoramaImageDescription;// 链接全景描述
        public string enterIndex;// 方向动作0正方形不可点击、1可前进双箭头2左弯曲箭头3右弯曲箭头4后
        public string createTime;// 创建时间
        public string updateTime;// 更新时间
    }
}
