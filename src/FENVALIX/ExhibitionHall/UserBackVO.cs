/*
 * Holds basic user profile and counter fields, parsed either from raw JSON text or from a response
 * dictionary. The dictionary overload first turns the dictionary back into text and returns null
 * if that text is empty, before any parsing.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace FENVALIX.ExhibitionHall
{
    public class UserBackVO
    {
        public string name;
        public string nickName;
        public string phone;
        public string email;
        public int sex;
        public int sceneSiteNum;
        public int publishNum;
        public string userType;

        public static UserBackVO Deserialize(string json)
        {
            return JsonConvert.DeserializeObject<UserBackVO>(json);
        }
        public static UserBackVO Deserialize(Dictionary <string,object> data)
        {
            string json = JsonConvert.SerializeObject(data);
            if (string.IsNullOrEmpty(json)) { return null; }
            return JsonConvert.DeserializeObject<UserBackVO>(json);
        }
    }
}
