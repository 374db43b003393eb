/*
 * Holds one image record read from a dictionary payload, plus two fields used only by the client,
 * and can make a copy of itself.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace FENVALIX.ExhibitionHall
{
    /// <summary>
    /// 获取图片列表
    /// </summary>
    public class ImgBackVO
    {
        public long id;
        public long userId;
        public string code;
        public string name;
        public int no;//可能废除
        public string fuffix;//可能废除
        public string url;//保存地址，不一定是完整地址
        public bool isAbslutUrl;//是否为完整地址
        public int width;
        public int height;
        public int size;
        public int isUsed;
        public int status;
        public string authorizedCode;
        public long parentId;
        public int type;
        public int level;
        public string createTime;
        public string updateTime;

        //客户端用到的属性
        public string qjiUrl;
        /// <summary>
        /// 图片类型
        /// </summary>
        public string imgType;

        public static ImgBackVO Deserialize(Dictionary<string, object> data)
        {
            return JsonConvert.DeserializeObject<ImgBackVO>(JsonConvert.SerializeObject(data));
        }

        /// <summary>
        /// MemberwiseClone copies every field; because all fields are numbers, bools or immutable
        /// strings, changing the copy never changes the original.
        /// </summary>
        public ImgBackVO Clone()
        {
            // The cast cannot fail, because MemberwiseClone returns an object of the same runtime
            // type.
            return MemberwiseClone() as ImgBackVO;
        }
    }

}
