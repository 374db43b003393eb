/*
 * Holds app-wide static settings with their starting values; the environment is not stored here
 * but forwarded to QCServerManager, so both names read and write one shared value.
 */
namespace RALNOZA.Core.Main
{
    public class QCConfig
    {
        /// <summary>
        /// Changing this also changes which server set the QCServerManager overloads without an
        /// environment argument will use.
        /// </summary>
        public static QCDefaults.ENVIRONMENT_TYPE currentEnvironment
        {
            set
            {
                Manager.Server.QCServerManager.currentEnvironment = value;
            }
            get
            {
                return Manager.Server.QCServerManager.currentEnvironment;
            }
        }

        public static string appName = "6";
        public static string version = "0.0.0";
        
        public static QCDefaults.PLATFORM_TYPE currentPlatform = QCDefaults.PLATFORM_TYPE.MOBILE;

        public static int localVersionNum = 1;

        public static int serverVersionNum = 1;

        public static QCDefaults.Language language = QCDefaults.Language.ZH_CN;

        public static QCDefaults.OrientationType orientation = QCDefaults.OrientationType.Portrait;
    }
}
