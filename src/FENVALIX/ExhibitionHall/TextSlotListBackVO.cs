/*
 * Defines the result of adding a text slot and the list type for text slot records, both parsed
 * from a dictionary by serializing it to JSON and reading that text back.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace FENVALIX.ExhibitionHall
{
    // 添加文本槽
    public class TextSlotAddBackVO
    {
        public long id;
        public string scenePanelId;
        public string code;
        public string name;
        public string content;
        public int isOnPanel;
        public int size;
        public string color;
        public string font;

        public static TextSlotAddBackVO Deserialize(Dictionary<string, object> data)
        {
            return JsonConvert.DeserializeObject<TextSlotAddBackVO>(JsonConvert.SerializeObject(data));
        }
    }
    /// <summary>
    /// 获取文本槽列表
    /// </summary>
    public class TextSlotInfoListBackVO : BaseListBackVO<TextSlotInfoVO>
    {
        /// <summary>
        /// Each list element is bound as a TextSlotInfoVO, whose fields differ from those of
        /// TextSlotAddBackVO above.
        /// </summary>
        public static TextSlotInfoListBackVO Deserialize(Dictionary<string, object> data)
        {
            return JsonConvert.DeserializeObject<TextSlotInfoListBackVO>(JsonConvert.SerializeObject(data));
        }
    }

}
