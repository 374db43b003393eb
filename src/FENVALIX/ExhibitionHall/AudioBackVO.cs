using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

namespace FENVALIX.ExhibitionHall
{
    /// <summary>
    /// 音频返回vo
    /// </summary>
    public class AudioBackVO
    {
        /// <summary>
        ///  主键id
        /// </summary>
        public long id;

        /// <summary>
        ///  用户ID
        /// </summary>
        public string userId;

        /// <summary>
        ///  自增编码
        /// </summary>
        public string code;

        /// <summary>
        ///  音频文件名称
        /// </summary>
        public string name;

        /// <summary>
        ///  音频编号
        /// </summary>
        public int no;

        /// <summary>
        ///  音频后缀
        /// </summary>
        public string suffix;

        /// <summary>
        ///  音频存储地址
        /// </summary>
        public string url;

        /// <summary>
        ///  文件大小-B
        /// </summary>
        public int size;

        /// <summary>
        ///  时长-秒
        /// </summary>
        public int duartion;

        /// <summary>
        ///  是否使用 1-使用，2-未使用
        /// </summary>
        public int isUsed;

        /// <summary>
        ///  使用状态：0-录制中，1-转码中，2-已完成，3-转码失败
        /// </summary>
        public int status;

        public string audioType;

        public static AudioBackVO Deserialize(Dictionary<string, object> data)
        {
            // Goes through a JSON round trip so Newtonsoft can map the dictionary keys onto fields
            // by name.
            return JsonConvert.DeserializeObject<AudioBackVO>(JsonConvert.SerializeObject(data));
        }
    }

    public class AudioListBackVO : BaseListBackVO<AudioBackVO>
    {
        public static AudioListBackVO Deserialize(string json)
        {
            // Reads the paged list straight from a JSON string, not from a dictionary.
            return JsonConvert.DeserializeObject<AudioListBackVO>(json);
        }
    }

    public class AuthorTokenBackVO
    {
        public string authCode;
        public long status;

        public static AuthorTokenBackVO Deserialize(Dictionary<string, object> data)
        {
            return JsonConvert.DeserializeObject<AuthorTokenBackVO>(JsonConvert.SerializeObject(data));
        }
    }

}
