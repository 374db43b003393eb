/*
 * Parses a dictionary payload into a list of comments through a JSON round trip, binding each
 * element as a MyCommentBackVO.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace FENVALIX.ExhibitionHall
{
    /// <summary>
    /// 我的评论
    /// </summary>
    public class MyCommentListBackVO:BaseListBackVO<MyCommentBackVO>
    {
        public static MyCommentListBackVO Deserialize(Dictionary<string,object> data)
        {
            return JsonConvert.DeserializeObject<MyCommentListBackVO>(JsonConvert.SerializeObject(data));
        }
    }
}
