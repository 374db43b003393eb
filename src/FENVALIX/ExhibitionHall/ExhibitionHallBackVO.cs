/*
 * Describes one exhibition venue read from a JSON string: its ids, the download URLs for its data
 * and resource files, display and publishing flags, linked audio and route, and several text
 * fields that hold spreadsheet-style content. Deserialize passes the string to Json.NET, which
 * binds matching property names to these public fields.
 */
using Newtonsoft.Json;

namespace FENVALIX.ExhibitionHall
{
    /// <summary>
    /// 获取场地对象模型
    /// </summary>
    public class ExhibitionHallBackVO
    {
        /// <summary>
        /// Each of the three file URLs pairs with the file id of the same leading letter further
        /// down: mfileId, vfileId and yfileId.
        /// </summary>
        public string mfileUrl; //数据文件下载地址
        public string vfileUrl;//静态资源文件下载地址
        public string yfileUrl;//动态资源文件下载地址
        public long id;
        public long userId;
        public string type;
        public long mfileId;//数据文件
        public long vfileId;//静态资源文件
        public string name;
        public string viewCode;
        public string url;
        public string coverUrl;
        public string logoUrl;
        public string fullLogoUrl;
        public string iconLogoUrl;
        public long yfileId;//动态资源文件
        public int isYfilePause;//是否暂停动态资源1已暂停2正常 
        public int isViewable;
        public int isPublish;
        public int visitNum;
        public int status;//1可用2删除
        public string lastVisitTime;
        public long audioId;
        public int isAudioRepeat;
        public long routeId;
        public int routeType;
        public string lng;
        public int displayMode;
        public int isDisplayCover;
        public string siteTypeCode;
        public string slogan;
        public long originalSiteId;
        public long copyPermitType;
        public int isOpenSource;
        public long currentEditId;
        public string version;
        public string elementInfoExcel;
        public string elementExcel;
        public string elementSaleExcel;
        public string viewExcel;
        public string imageExcel;
        public string hiddenImageExcel;
        public string imageLinkElementIds;
        public string elementLinkElementExcel;
        /// <summary>
        /// Unlike imageLinkElementIds, this field is a long, so its JSON value must be a number or
        /// numeric text for the conversion to succeed.
        /// </summary>
        public long hiddenImageLinkElementIds;

        public long process;//场地进度状态
        public string updateTime;
        public string createTime;
        public int isAudioInterrupt;// 音频打断
        public static ExhibitionHallBackVO Deserialize(string json)
        {
            return JsonConvert.DeserializeObject<ExhibitionHallBackVO>(json);
        }
    }
}
