using System.Linq;

namespace IXVEVO.Omen.Features.Services.Gallery.Module.Utility
{
    /// <summary>
    /// This class contains the list of constants related to the contents as per requirements for accessing from contents team
    /// </summary>
    public static class ContentConstants
    {
        #region Request Header Constants
        /// <summary>
        /// Constant for PLATFORM header
        /// </summary>
        public const string PLATFORM_HEADER = "platform";

        /// <summary>
        /// Constant for COUNTRY header
        /// </summary>
        public const string COUNTRY_HEADER = "country";

        /// <summary>
        /// Constant for DEVICE_TYPE header
        /// </summary>
        public const string DEVICE_TYPE_HEADER = "deviceType";

        /// <summary>
        /// Constant for APP_LAUNCH_COUNT header
        /// </summary>
        public const string APP_LAUNCH_COUNT_HEADER = "appLaunchCount";

        /// <summary>
        /// Constant for CONNECTED_DEVICES header
        /// </summary>
        public const string CONNECTED_DEVICES_HEADER = "connectedDevices";

        /// <summary>
        /// Constant for LANGUAGE header
        /// </summary>
        public const string LANGUAGE_HEADER = "language";

        /// <summary>
        /// Constant for CURRENT_TIMESTAMP header
        /// </summary>
        public const string CURRENT_TIMESTAMP_HEADER = "currentTimestamp";

        /// <summary>
        /// Constant for HERO HARDWARE module name
        /// </summary>
        public const string HERO_HARDWARE_MODULE_NAME = "hardware";

        /// <summary>
        /// Constant for template header
        /// </summary>
        public const string TEMPLATE_HEADER = "template";

        /// <summary>
        /// Constant for app version
        /// </summary>
        public const string APP_VERSION_HEADER = "appVersion";

        /// <summary>
        /// Constant for query_page_type header
        /// </summary>
        public const string QUERY_PAGE_TYPE = "queryPageType";
        #endregion
    }
}
