/*
 * Holds one scene image or video entry, with its sizes, audio binding, attached hotspot list and
 * linked element ids, parsed from a dictionary through a JSON round trip.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace FENVALIX.ExhibitionHall
{
    /// <summary>
    /// 获取场景图片列表
    /// </summary>
    public class SiteImageBackVO
    {
        public long id;
        public long sceneSiteId;
        public string code;
        public string url;
        public int type;//类型,1图片,2视频
        public int currentWidth; //当前长宽
        public int currentHeight; //当前长宽
        public int width;//文件长宽
        public int height;//文件长宽
        public int isChainImage;//是否为互链图1是2否
        public string name;
        public int sort;//排序
        public long audioId;//绑定音频
        public string audioType;//音频类型
        public string note;
        /// <summary>
        /// Each element of the JSON array is bound as a CommodityBackVO; if the key is absent, the
        /// array stays null.
        /// </summary>
        public CommodityBackVO[] triggerList;//热点(此处为商品列表，重点看文档，其他接口取热点的为不同类型)
        public string authorizedCode;
        public long shareViewImageId;//分享看图ID
        public int elementNum;//元素数量
        public int viewNum;//看图数量
        /// <summary>
        /// Filled from a JSON array of numbers; if the value is absent or null, the list stays null
        /// rather than empty.
        /// </summary>
        public List<long> linkElementIdList;//全景图绑定的元素id列表
        public int attachType;// 附属类型
        public long attachId;// 附属Id
        public string linkElementName;//关联元素名称
        public string userInfo;//分配商信息 (用户名 QQ 手机号)
        public string saleUserInfo;// 主卖人名字
        public string detailUserInfo;// 设计师名字
        public static SiteImageBackVO Deserialize(Dictionary<string, object> data)
        {
            return JsonConvert.DeserializeObject<SiteImageBackVO>(JsonConvert.SerializeObject(data));
        }
    }

}
