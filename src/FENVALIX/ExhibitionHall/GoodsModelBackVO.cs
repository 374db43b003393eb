/*
 * Describes one goods model (its dimensions, codes and asset URLs), filled from a dictionary by
 * serializing the dictionary to JSON and deserializing that text into this type.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace FENVALIX.ExhibitionHall
{
    /// <summary>
    /// 获取展商模型列表
    /// </summary>
    public class GoodsModelBackVO
    {
        public long id;
        /// <summary>
        /// Height, length and width are all longs here, so each must arrive as a number or numeric
        /// text.
        /// </summary>
        public long height;
        public long length;
        public long width;
        public string modelCode;
        public string modelTbnailUrl;
        public string subCatCode;
        public string slotCode;
        public string assetUrl;
        public static GoodsModelBackVO Deserialize(Dictionary<string, object> data)
        {
            return JsonConvert.DeserializeObject<GoodsModelBackVO>(JsonConvert.SerializeObject(data));
        }
    }
}
