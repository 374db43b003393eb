using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

namespace FENVALIX.ExhibitionHall
{
    /// <summary>
    /// Holds a single string payload read from a JSON string.
    /// </summary>
    public class ElementAudioBackVO
    {
        public string data;

        public static ElementAudioBackVO Deserialize(string json)
        {
            return JsonConvert.DeserializeObject<ElementAudioBackVO>(json);
        }
    }

    /// <summary>
    /// 素材信息列表
    /// </summary>
    public class ElementListBackVO : BaseListBackVO<ElementBackVO>
    {
        public static ElementListBackVO Deserialize(Dictionary<string, object> data)
        {
            return JsonConvert.DeserializeObject<ElementListBackVO>(JsonConvert.SerializeObject(data));
        }
    }

    /// <summary>
    /// 素材信息 [需求：将价格/代码/类型/产品名/规格参数/关联配件属性隐藏，但是保存数据结构]
    /// </summary>
    public class ElementBackVO
    {
        /// <summary>
        /// 主键
        /// </summary>
        public long id;

        /// <summary>
        /// id编码
        /// </summary>
        public string code;
        /// <summary>
        /// 素材名称
        /// </summary>
        public string name;

        /// <summary>
        /// 场景站位ID
        /// </summary>
        public long sceneSiteId;

        /// <summary>
        /// 价格
        /// </summary>
        public string price;

        /// <summary>
        /// 价格单位
        /// </summary>
        public string priceUnit;

        /// <summary>
        /// 价格单位符号
        /// </summary>
        public string priceUnitSymbol;

        /// <summary>
        /// 优惠金额
        /// </summary>
        public string offAmount;

        /// <summary>
        /// 销售价
        /// </summary>
        public string salePrice;

        /// <summary>
        /// 产品编号
        /// </summary>
        public string sku;

        /// <summary>
        /// 描述
        /// </summary>
        public string description;
        /// <summary>
        /// 素材原图片ID
        /// </summary>
        public long imageId;
        /// <summary>
        /// 素材原图片URL
        /// </summary>
        public string imageUrl;
        /// <summary>
        /// 素材销售图片ID
        /// </summary>
        public long saleImageId;
        /// <summary>
        /// 素材销售图片URL
        /// </summary>
        public string saleImageUrl;

        /// <summary>
        /// 跳转类型：0-无 1-页面 2-URL
        /// </summary>
        public long triggerType;
        /// <summary>
        /// 跳转值：0-无 1-页面值 2-URL
        /// </summary>
        public string triggerValue;

        /// <summary>
        /// 素材类型：1-展馆-》2-场景素材》3-场景动态》4-场景控制器类型5-网页
        /// </summary>
        public int type;
        /// <summary>
        /// 排序
        /// </summary>
        public int sort;

        /// <summary>
        /// 备注
        /// </summary>
        public string note;

        /// <summary>
        /// //图标大小
        /// </summary>
        public float iconSize;
        /// <summary>
        /// 关联配件ID
        /// </summary>
        public List<long> linkElementIds;
        /// <summary>
        /// 更新时间
        /// </summary>
        public string updateTime;
        /// <summary>
        /// 创建时间
        /// </summary>
        public string createTime;


        /// <summary>
        /// 关联素材详情数量
        /// </summary>
        public long elementDetailsNum;
        /// <summary>
        /// 默认跳转-url 00-外部跳转链接（废弃）
        /// </summary>
        public string outsideSkipLink;
        /// <summary>
        /// 文档文件地址
        /// </summary>
        public string uploadDocumentUrl;
        /// <summary>
        /// 视频文件地址
        /// </summary>
        public string uploadVideoUrl;

        /// <summary>
        /// .模型CODE 生成的图片文件名称（废弃）
        /// </summary>
        public string modelCode;

        /// <summary>
        /// 模型FILE文件ID
        /// </summary>
        public long vfileId;

        /// <summary>
        /// 经过服务器处理后的地址
        /// </summary>
        public string bfileUrl;

        /// <summary>
        /// 自动生成的3D角度图片
        /// </summary>
        public string uploadRotatedImage;
        /// <summary>
        /// 站位语音(预留 废弃)
        /// </summary>
        public string siteAudioText;

        /// <summary>
        /// 素材语音(预留 废弃)
        /// </summary>
        public string appAudioText;

        /// <summary>
        /// 素材包图片ID
        /// </summary>
        public long elementImageId;
        /// <summary>
        /// 素材包图片URL
        /// </summary>
        public string elementImageUrl;
        /// <summary>
        /// 素材包图片排序
        /// </summary>
        public long elementImageSort;

        /// <summary>
        /// 素材点赞数
        /// </summary>
        public string praiseNum;

        /// <summary>
        /// 素材收藏数
        /// </summary>
        public string collectNum;

        /// <summary>
        /// 素材评论数
        /// </summary>
        public string commentNum;

        /// <summary>
        /// 状态：0-默认 1-下架 2-上架
        /// </summary>
        public int status;

        public string linkElementName;

        /// <summary>
        /// 素材信息
        /// </summary>
        public string userInfo;

        /// <summary>
        /// 个性销售商家信息
        /// </summary>
        public string saleUserInfo;

        /// <summary>
        ///  素材详情个性用户信息
        /// </summary>
        public string detailUserInfo;

        /// <summary>
        /// 反序列化
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static ElementBackVO Deserialize(Dictionary<string, object> data)
        {
            // The dictionary is serialized and then deserialized, so nested lists such as
            // linkElementIds come back as typed lists.
            return JsonConvert.DeserializeObject<ElementBackVO>(JsonConvert.SerializeObject(data));
        }
    }
}
