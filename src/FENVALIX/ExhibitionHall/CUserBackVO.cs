/*
 * Holds one user record read from a dictionary payload: Deserialize writes the dictionary out as
 * JSON text and reads that text back into these public fields with Json.NET.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace FENVALIX.ExhibitionHall
{
    public class CUserBackVO
    {
        public string id;
        public string name;
        public string nickName;
        public string phone;
        public string email;
        public string avatar;
        public int sex;
        public string lastLoginTime;
        public string info;

        /// <summary>
        /// Keys with no matching field are ignored, and fields with no key keep their defaults,
        /// such as 0 for sex and null for strings.
        /// </summary>
        public static CUserBackVO Deserialize(Dictionary<string, object> data)
        {
            return JsonConvert.DeserializeObject<CUserBackVO>(JsonConvert.SerializeObject(data));
        }
    }

}
