/*
 * Holds one comment record, with the commented item's id and type, a cover URL, a location and
 * text fields, parsed from a dictionary by serializing it to JSON and deserializing into this
 * type.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace FENVALIX.ExhibitionHall
{
    /// <summary>
    /// 我的评论
    /// </summary>
    public class MyCommentBackVO 
    {
        public long id;
        public long userId;
        public long dataId;
        public int type;
        public string coverUrl;
        public string location;
        public int status;
        public string createTime;
        public string title;
        public string info;
        public string moreInfo;
        public static MyCommentBackVO Deserialize(Dictionary<string, object> data)
        {
            return JsonConvert.DeserializeObject<MyCommentBackVO>(JsonConvert.SerializeObject(data));
        }
    }
}
