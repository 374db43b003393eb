/*
 * Defines the paged-list envelope BaseListBackVO<T> and the collection and comment response shapes
 * built on it. Each Deserialize turns a loosely typed dictionary into the typed object by
 * serializing it to JSON with Json.NET and reading it back. Field names must match the JSON keys
 * for Json.NET to fill them: keys with no matching field are ignored, and fields with no key keep
 * their default values. Comments nest one level, with each CommentAPPBackVO carrying its replies
 * as an array of SecondaryCommentBackVO.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

namespace FENVALIX.ExhibitionHall
{
    /// <summary>
    /// 列表信息-基类
    /// </summary>
    public class BaseListBackVO<T>
    {
        /// <summary>
        /// 是否需要查询总数
        /// </summary>
        public bool searchCount;
        /// <summary>
        /// 总页数
        /// </summary>
        public int pages;
        /// <summary>
        /// 数据
        /// </summary>
        public T[] records;
        /// <summary>
        /// 总数
        /// </summary>
        public int total;
        /// <summary>
        /// 每页显示条数
        /// </summary>
        public int size;
        /// <summary>
        /// 当前页数
        /// </summary>
        public int current;
    }

    /// <summary>
    /// Concrete subclass so Json.NET has a closed type to build; records holds the CollectBackVO
    /// entries of one page.
    /// </summary>
    public class CollectListBackVO : BaseListBackVO<CollectBackVO>
    {
        /// <summary>
        /// The JSON round trip lets nested dictionaries and lists inside the input be mapped onto
        /// typed members such as the records array.
        /// </summary>
        public static CollectListBackVO Deserialize(Dictionary<string, object> data)
        {
            return JsonConvert.DeserializeObject<CollectListBackVO>(JsonConvert.SerializeObject(data));
        }
    }

    public class CollectBackVO
    {
        public long id;
        public long userId;
        public long collectId;
        public string coverUrl;
        public string location;
        public int type;
        public int status;
        public string createTime;
        public string title;
        public string info;
        public string moreInfo;

        public static CollectBackVO Deserialize(Dictionary<string, object> data)
        {
            return JsonConvert.DeserializeObject<CollectBackVO>(JsonConvert.SerializeObject(data));
        }
    }

    public class CommentListBackVO : BaseListBackVO<CommentAPPBackVO>
    {
        public static CommentListBackVO Deserialize(Dictionary<string, object> data)
        {
            return JsonConvert.DeserializeObject<CommentListBackVO>(JsonConvert.SerializeObject(data));
        }
    }

    /// <summary>
    /// Reply entry under a CommentAPPBackVO; it has no Deserialize of its own and is filled when
    /// its parent comment is deserialized.
    /// </summary>
    public class SecondaryCommentBackVO
    {
        public long id;
        public long dataId;
        public int dataType;
        public long userId;
        public string userName;
        public string avatar;
        public string content;
        public long parentId;
        public int commentType;
        public int praiseNum;
        public int status;
        public string createTime;
        public string updateTime;
    }

    public class CommentAPPBackVO
    {
        public long id;
        public long dataId;
        public int dataType;
        public long userId;
        public string userName;
        public string avatar;
        public string content;
        public long parentId;
        public int commentType;
        public int praiseNum;
        /// <summary>
        /// Replies to this comment; null when the JSON has no commentList key, so check before
        /// iterating.
        /// </summary>
        public SecondaryCommentBackVO[] commentList;
        public int status;
        public string createTime;
        public string updateTime;

        public static CommentAPPBackVO Deserialize(Dictionary<string, object> data)
        {
            return JsonConvert.DeserializeObject<CommentAPPBackVO>(JsonConvert.SerializeObject(data));
        }
    }
}
