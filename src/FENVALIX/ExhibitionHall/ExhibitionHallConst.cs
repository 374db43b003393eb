/*
 * Central static configuration for the exhibition hall. One mutable environmentType field decides,
 * on every read, which service hosts and web addresses the address properties return, so changing
 * it redirects all of them at once. Static slots hold server-supplied type lists and user
 * defaults, and the lookup helpers in ExhibitionHallTool scan those lists, so the lists must be
 * assigned before any lookup runs. Timing values, a unit conversion factor and naming prefixes sit
 * alongside as static fields or constants. ClearData resets only the trigger condition dictionary,
 * and DebugHelper forwards log calls to Unity's Debug.
 */
using ICSharpCode.SharpZipLib.Zip;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using System.Runtime.CompilerServices;

namespace FENVALIX.ExhibitionHall
{
    /// <summary>
    /// exhibition hall常量类
    /// </summary>
    public class ExhibitionHallConst
    {
        /// <summary>
        /// The default is pro_pub. Every address property and appId switches on this field at each
        /// get and nothing is cached, so assigning it, at startup or later, redirects every request
        /// or link built after that point. A value outside the six handled cases makes each
        /// property return an empty string.
        /// </summary>
        public static EnvironmentType environmentType = EnvironmentType.pro_pub;

        #region 数据源

        /// <summary>
        /// 我的场地数据源
        /// </summary>
        public const string USER_SOURCE = "user";

        /// <summary>
        /// 发布场地数据源
        /// </summary>
        public const string PUBLIC_SOURCE = "public";

        /// <summary>
        /// 用户默认数据
        /// </summary>
        public static SiteInitParamBackVO USER_DEFAULT_DATA;

        /// <summary>
        /// 商品类型列表
        /// </summary>
        public static CommodityTypeListVO COMMODITY_TYPE_LIST;

        /// <summary>
        /// 场地类型列表
        /// </summary>
        public static SiteTypeListBackVO SITE_TYPE_LIST;

        /// <summary>
        /// 场所类型列表
        /// </summary>
        public static SpaceTypeListVO SPACE_TYPE_LIST;

        /// <summary>
        /// 触发条件类型列表
        /// </summary>
        public static TriggerSearchCateListBackVO TRIGGER_SEARCH_CATEGORY_LIST;

        /// <summary>
        /// 筛选条件
        /// </summary>
        public static Dictionary<string, TriggerSearchCondListBackVO> TRIGGER_SEARCH_CONDITION_LIST = new Dictionary<string, TriggerSearchCondListBackVO>();

        #endregion

        #region 常用值

        /// <summary>
        /// 自动播放时停留时间
        /// </summary>
        public static float ROAMING_POINT_DELAY = 2;

        /// <summary>
        /// 自动保存计时间隔 5分钟
        /// </summary>
        public static int AUTO_SAVE_INTERVAL_TIME = 300;

        /// <summary>
        /// m和mm的转换系数
        /// </summary>
        public const float CONVERT_M2MM = 0.001f;

        /// <summary>
        /// 摄像机默认角度
        /// </summary>
        public static int CAMERA_DEF_VIEW_ANGEL = 70;

        /// <summary>
        /// 图层偏移量，用于解决Z冲突
        /// </summary>
        public static float LAYER_OFFSET = 0.00001f;

        /// <summary>
        /// 自动播放间隔等待时间
        /// </summary>
        public static float AUTOPLAY_WAIT_SECOND = 1;

        /// <summary>
        /// pointerEnter等待时间
        /// </summary>
        public static float POINTER_ENTER_TIMER = 0.3f;

        #endregion

        #region VFile
        /// <summary>
        /// These prefix strings are grouped under VFile. Unlike the const values above, they are
        /// writable static fields, so any code can reassign them and change every later comparison
        /// or concatenation that reads them.
        /// </summary>
        public static string A_ = "A_";
        public static string C_ = "C_";
        public static string CE_ = "CE_";
        public static string D_ = "D_";
        public static string FL_ = "FL_";
        public static string G_ = "G_";
        public static string M_ = "M_";
        /// <summary>
        /// IMG_SLOT_ is the one entry here whose value differs from its own field name.
        /// </summary>
        public static string IMG_SLOT_ = "ImageSlot_";
        /// <summary>
        /// Unlike the others, M_00x and M_90x do not end in an underscore.
        /// </summary>
        public static string M_00x = "M_00x";
        public static string M_90x = "M_90x";
        public static string O_ = "O_";
        public static string P_ = "P_";
        public static string S_ = "S_";
        public static string SB_ = "SB_";
        public static string W_ = "W_";
        public static string RF_ = "RF_";
        #endregion

        #region 接口地址

        /// <summary>
        /// The value has host and path but no URL scheme. Each of the six environments maps to its
        /// own value, and because k starts empty, an unhandled environment yields an empty string
        /// rather than null.
        /// </summary>
        public static string WEB_SERVER_NAME
        {
            get
            {
                string k = "";
                switch (environmentType)
                {
                    case EnvironmentType.dev:
                        k = "viewer-dev.example/api/open";
                        break;
                    case EnvironmentType.test:
                        k = ("site-api-test.example/api/open");
                        break;
                    case EnvironmentType.pro:
                        k = ("viewer.example/api/open");
                        break;
                    case EnvironmentType.dev_pub:
                        k = "viewer-pub-dev.example/api/open";
                        break;
                    case EnvironmentType.test_pub:
                        k = "viewer-pub-test.example/api/open";
                        break;
                    case EnvironmentType.pro_pub:
                        k = "site.example/api/open";
                        break;
                    default: break;
                }
                return k;
            }
        }

        /// <summary>
        /// Unlike WEB_SERVER_NAME, the pub and non-pub variants of each stage share one value here,
        /// so only the dev, test or pro stage matters. As with WEB_SERVER_NAME, the value has no
        /// scheme.
        /// </summary>
        public static string APP_SERVER_NAME
        {
            get
            {
                string k = "";
                switch (environmentType)
                {
                    case EnvironmentType.dev:
                    case EnvironmentType.dev_pub:
                        k = "mobile-api-dev.example/api/open";
                        break;
                    case EnvironmentType.test:
                    case EnvironmentType.test_pub:
                        k = ("mobile-api-test.example/api/open");
                        break;
                    case EnvironmentType.pro:
                    case EnvironmentType.pro_pub:
                        k = ("mobile-api.example/api/open");
                        break;
                    default: break;
                }
                return k;
            }
        }

        /// <summary>
        /// Uses the same stage-only grouping as APP_SERVER_NAME, but its path is one segment
        /// shorter than those of the two properties above.
        /// </summary>
        public static string SERVER_NAME
        {
            get
            {
                string k = "";
                switch (environmentType)
                {
                    case EnvironmentType.dev:
                    case EnvironmentType.dev_pub:
                        k = "site-api-dev.example/api";
                        break;
                    case EnvironmentType.test:
                    case EnvironmentType.test_pub:
                        k = ("site-api-test.example/api");
                        break;
                    case EnvironmentType.pro:
                    case EnvironmentType.pro_pub:
                        k = ("api.example/api");
                        break;
                    default: break;
                }
                return k;
            }
        }

        /// <summary>
        /// oss资源url，返回的urn需要拼接在后面使用
        /// </summary>
        public static string RESOURCES_URL
        {
            // Unlike the server names, these values include a scheme and a trailing slash, so a
            // returned urn is appended directly, as in RESOURCES_URL + urn. The three pub
            // environments add one more path segment, so the same urn resolves to a different
            // location depending on whether a pub environment is selected. The scheme is http for
            // some environments and https for others.
            get
            {
                string k = "";
                switch (environmentType)
                {
                    case EnvironmentType.dev:
                        k = "http://demo-file.storage.example/static/resource/";
                        break;
                    case EnvironmentType.test:
                        k = "http://test-file.storage.example/static/resource/";
                        break;
                    case EnvironmentType.pro:
                        k = "https://pro-file.storage.example/static/resource/";
                        break;
                    case EnvironmentType.dev_pub:
                        k = "https://demo-file.storage.example/static/resource/publish/";
                        break;
                    case EnvironmentType.test_pub:
                        k = "http://test-file.storage.example/static/resource/publish/";
                        break;
                    case EnvironmentType.pro_pub:
                        k = "https://pro-file.storage.example/static/resource/publish/";
                        break;
                    default: break;
                }
                return k;
            }
        }

        /// <summary>
        /// Each value ends with the id query parameter, so callers append only the numeric id;
        /// CreateShareSiteUrl does exactly that. For the three pub environments these values equal
        /// those of PUB_WEBGL_URL.
        /// </summary>
        public static string WEBGL_URL
        {
            get
            {
                string k = "";
                switch (environmentType)
                {
                    case EnvironmentType.dev:
                        k = ("http://viewer-dev.example/?id=");
                        break;
                    case EnvironmentType.test:
                        k = ("http://viewer-test.example/?id=");
                        break;
                    case EnvironmentType.pro:
                        k = ("https://viewer.example/?id=");
                        break;
                    case EnvironmentType.dev_pub:
                        k = ("http://viewer-pub-dev.example/?id=");
                        break;
                    case EnvironmentType.test_pub:
                        k = ("http://viewer-pub-test.example/?id=");
                        break;
                    case EnvironmentType.pro_pub:
                        k = ("https://site.example/?id=");
                        break;
                    default: break;
                }
                return k;
            }
        }

        /// <summary>
        /// Grouped by stage only, so even a non-pub environment gets the published viewer address
        /// for its stage.
        /// </summary>
        public static string PUB_WEBGL_URL
        {
            get
            {
                string k = "";
                switch (environmentType)
                {
                    case EnvironmentType.dev:
                    case EnvironmentType.dev_pub:
                        k = ("http://viewer-pub-dev.example/?id=");
                        break;
                    case EnvironmentType.test:
                    case EnvironmentType.test_pub:
                        k = ("http://viewer-pub-test.example/?id=");
                        break;
                    case EnvironmentType.pro:
                    case EnvironmentType.pro_pub:
                        k = ("https://site.example/?id=");
                        break;
                    default: break;
                }
                return k;
            }
        }

        /// <summary>
        /// Only dev and test are handled. Pro and all three pub environments fall to the default
        /// case and return an empty string.
        /// </summary>
        public static string VFILE_URL
        {
            get
            {
                string k = "";
                switch (environmentType)
                {
                    case EnvironmentType.dev:
                        k = "http://spaceview-dev.example/?id=";
                        break;
                    case EnvironmentType.test:
                        k = "http://spaceview-test.example/?id=";
                        break;
                    default: break;
                }
                return k;
            }
        }

        /// <summary>
        /// Grouped by stage like APP_SERVER_NAME. The value has a scheme but neither a trailing
        /// slash nor a query parameter.
        /// </summary>
        public static string SITE_MANAGER_WEB
        {
            get
            {
                string k = "";
                switch (environmentType)
                {
                    case EnvironmentType.dev:
                    case EnvironmentType.dev_pub:
                        k = ("http://shop-dev.example");
                        break;
                    case EnvironmentType.test:
                    case EnvironmentType.test_pub:
                        k = ("http://shop-test.example");
                        break;
                    case EnvironmentType.pro:
                    case EnvironmentType.pro_pub:
                        k = ("https://shop.example");
                        break;
                    default: break;
                }
                return k;
            }
        }

        /// <summary>
        /// Splits by pub versus non-pub rather than by stage: every non-pub environment returns one
        /// value and every pub environment the other. There is no default case, so an unhandled
        /// value returns the initial empty string.
        /// </summary>
        public static string appId
        {
            get
            {
                string appId = "";
                switch (environmentType)
                {
                    case EnvironmentType.dev:
                    case EnvironmentType.test:
                    case EnvironmentType.pro:

                        appId = "3";
                        break;
                    case EnvironmentType.dev_pub:
                    case EnvironmentType.test_pub:
                    case EnvironmentType.pro_pub:

                        appId = "5";
                        break;
                }
                return appId;
            }
        }

        /// <summary>
        /// Grouped by stage and ending in the id query parameter; CreateShareH5Url appends the id
        /// and a type parameter to it.
        /// </summary>
        public static string H5_URL
        {
            get
            {
                string k = "";
                switch (environmentType)
                {
                    case EnvironmentType.dev:
                    case EnvironmentType.dev_pub:
                        k = ("http://share-dev.example/share/index.html?id=");
                        break;
                    case EnvironmentType.test:
                    case EnvironmentType.test_pub:
                        k = ("http://share-test.example/share/index.html?id=");
                        break;
                    case EnvironmentType.pro:
                    case EnvironmentType.pro_pub:
                        k = ("https://share.example/share/index.html?id=");
                        break;
                    default: break;
                }
                return k;
            }
        }

        #endregion

        #region crm element type

        /// <summary>
        /// These are compile-time constants, so any referencing assembly embeds their values when
        /// it is built, not when this one changes.
        /// </summary>
        public const string ELEMENTEXCEL = "elementExcel";
        public const string ELEMENTINFOEXCEL = "elementInfoExcel";
        public const string ELEMENTSALEEXCEL = "elementSaleExcel";
        public const string VIEWEXCEL = "viewExcel";
        public const string IMAGEEXCEL = "imageExcel";
        public const string HIDDENIMAGEEXCEL = "imageLinkElementExcel";
        public const string IMAGELINKELEMENTIDS = "";
        #endregion

        #region 方法

        /// <summary>
        /// Empties the trigger search condition dictionary in place rather than replacing it, so
        /// code holding a reference to it also sees it empty. USER_DEFAULT_DATA, the type lists,
        /// the prefixes and environmentType all keep their values.
        /// </summary>
        public static void ClearData()
        {
            TRIGGER_SEARCH_CONDITION_LIST.Clear();
        }

        #endregion
    }

    /// <summary>
    /// Thin wrappers that pass the value straight to the matching UnityEngine.Debug method, so
    /// routing logs through them lets one edit change logging everywhere.
    /// </summary>
    public static class DebugHelper
    {
        public static void LogError(object value)
        {
            Debug.LogError(value);
        }
        public static void Log(object value)
        {
            Debug.Log(value);
        }
        public static void LogWarning(object value)
        {
            Debug.LogWarning(value);
        }
    }
}
