using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

namespace FENVALIX.ExhibitionHall
{
    /// <summary>
    /// .包素材(需求：将价格/代码/产品名/规格参数/关联配件属性隐藏，但是保存数据结构)
    /// </summary>
    public class BaoElementBackVO
    {
        /// <summary>
        ///  主键
        /// </summary>
        public long id;

        /// <summary>
        /// 素材包单元ID
        /// </summary>
        public long unitId;

        /// <summary>
        /// 类型：0-自定义类型 1-图片 2-文字  3-视频 4-链接（暂定 预留位置，底库为准）
        /// </summary>
        public int type;

        /// <summary>
        /// 封面图片
        /// </summary>
        public string imageUrl;
        /// <summary>
        /// 标题
        /// </summary>
        public string title;

        /// <summary>
        /// 描述
        /// </summary>
        public string description;

        /// <summary>
        /// 语音生成的文本
        /// </summary>
        public string audioText;

        /// <summary>
        /// 状态：0-默认 1-下架 2-上架
        /// </summary>
        public int status;

        /// <summary>
        /// Dictionary keys must match field names, since mapping runs through a JSON round trip.
        /// </summary>
        public static BaoElementBackVO Deserialize(Dictionary<string, object> data)
        {
            return JsonConvert.DeserializeObject<BaoElementBackVO>(JsonConvert.SerializeObject(data));
        }
    }

    /// <summary>
    /// Counts come twice: as ints, and as text in the Char fields for display.
    /// </summary>
    public class BaoElementLikeBackVO
    {
        /// <summary>
        /// 主键
        /// </summary>
        public long id;

        /// <summary>
        /// 素材包单元ID
        /// </summary>
        public long unitId;

        /// <summary>
        /// 类型：0-自定义类型 1-图片 2-文字  3-视频 4-链接（暂定 预留位置，底库为准）
        /// </summary>
        public int type;

        /// <summary>
        /// 点赞数
        /// </summary>
        public int praiseNum;

        /// <summary>
        /// 收藏数
        /// </summary>
        public int collectNum;

        /// <summary>
        /// 评论数
        /// </summary>
        public int commentNum;

        /// <summary>
        /// 状态：0-默认 1-下架 2-上架
        /// </summary>
        public int status;

        /// <summary>
        /// 封面图片
        /// </summary>
        public string imageUrl;

        /// <summary>
        /// 标题
        /// </summary>
        public string title;

        /// <summary>
        /// 描述
        /// </summary>
        public string description;

        /// <summary>
        /// 语音生成的文本
        /// </summary>
        public string audioText;

        /// <summary>
        /// 点赞数
        /// </summary>
        public string praiseNumChar;

        /// <summary>
        /// 收藏数
        /// </summary>
        public string collectNumChar;

        /// <summary>
        /// 评论数
        /// </summary>
        public string commentNumChar;

        public static BaoElementLikeBackVO Deserialize(Dictionary<string, object> data)
        {
            return JsonConvert.DeserializeObject<BaoElementLikeBackVO>(JsonConvert.SerializeObject(data));
        }
    }

    public class BaoElementListBackVO : BaseListBackVO<BaoElementBackVO>
    {
        public static BaoElementListBackVO Deserialize(Dictionary<string, object> data)
        {
            return JsonConvert.DeserializeObject<BaoElementListBackVO>(JsonConvert.SerializeObject(data));
        }
    }

    /// <summary>
    /// //.包素材(需求：将价格/代码/产品名/规格参数/关联配件属性隐藏，但是保存数据结构)
    /// </summary>
    public class BaoMyElementBackVO
    {
        /// <summary>
        /// 主键
        /// </summary>
        public long id;
        /// <summary>
        /// 用户ID
        /// </summary>
        public long userId;

        /// <summary>
        /// 封面图
        /// </summary>
        public string imageUrl;

        /// <summary>
        /// 标题
        /// </summary>
        public string title;

        /// <summary>
        /// 描述
        /// </summary>
        public string description;

        /// <summary>
        /// 语音生成的文本
        /// </summary>
        public string audioText;

        /// <summary>
        ///  状态 0-默认 1-下架 2-上架
        /// </summary>
        public int status;

        /// <summary>
        /// 点赞数
        /// </summary>
        public string praiseNum;

        /// <summary>
        /// 收藏数
        /// </summary>
        public string collectNum;

        /// <summary>
        /// 评论数
        /// </summary>
        public string commentNum;

        /// <summary>
        /// 创建时间
        /// </summary>
        public string createTime;

        /// <summary>
        /// 素材名称
        /// </summary>
        public string linkElementName;

        /// <summary>
        /// 用户信息
        /// </summary>
        public string userInfo;

        /// <summary>
        /// 用户信息-个性销售商家
        /// </summary>
        public string saleUserInfo;

        /// <summary>
        /// 用户信息-素材详情个性用户信息
        /// </summary>
        public string detailUserInfo;

        /// <summary>
        /// Goes through a JSON round trip; a missing key leaves the field at its default.
        /// </summary>
        public static BaoMyElementBackVO Deserialize(Dictionary<string, object> data)
        {
            return JsonConvert.DeserializeObject<BaoMyElementBackVO>(JsonConvert.SerializeObject(data));
        }
    }
}
