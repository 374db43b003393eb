/*
 * Declares the shared enums and string constants for language, orientation, environment and
 * platform, plus a helper that turns a platform value into the lowercase path segment QCServer
 * puts in its URLs.
 */
namespace RALNOZA.Core.Main
{
    public class QCDefaults
    {
        public enum Language
        {
            ZH_CN,//简体中文
            EN_US//英文
        }

        /// <summary>
        /// 屏幕旋转方向
        /// </summary>
        public enum OrientationType
        {
            Portrait,
            Landscape
        }

        /// <summary>
        /// 环境类型
        /// </summary>
        public enum ENVIRONMENT_TYPE
        {
            /// <summary>
            /// Numbering starts at 1, and NULL serves elsewhere as an unset marker, for example
            /// when a request falls back to the configured environment.
            /// </summary>
            NULL = 1,
            DEVELOPMENT,
            TEST,
            PRODUCTION
        }

        /// <summary>
        /// 平台类型
        /// </summary>
        public enum PLATFORM_TYPE
        {
            /// <summary>
            /// NULL here means QCServer adds no platform segment to its URL.
            /// </summary>
            NULL = 1,
            PC,
            MOBILE,
            WEB,
            Android,
            IOS
        }

        /// <summary>
        /// 服务器回调是成功
        /// </summary>
        public const string NET_SUCCESS = "net_success";
        /// <summary>
        /// 服务器回调是失败
        /// </summary>
        public const string NET_FAIL = "net_fail";

        public static string DEFAULT = "default";

        public static string GetPlatformString(PLATFORM_TYPE platform)
        {
            string platformTemp = "";
            // NULL, or any value not listed, matches no case and returns the empty string; for
            // example IOS gives "ios" while NULL gives "".
            switch (platform)
            {
                case PLATFORM_TYPE.PC:
                    platformTemp = "pc";
                    break;
                case PLATFORM_TYPE.MOBILE:
                    platformTemp = "mobile";
                    break;
                case PLATFORM_TYPE.WEB:
                    platformTemp = "web";
                    break;
                case PLATFORM_TYPE.Android:
                    platformTemp = "android";
                    break;
                case PLATFORM_TYPE.IOS:
                    platformTemp = "ios";
                    break;
            }
            return platformTemp;
        }
    }
}
