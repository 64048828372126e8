/*
 * String keys and fixed values for the deals module: a set of names ending in _HEADER, two item
 * action names, the all-category markers, a message key, a GUID string, a timeout number and the
 * GeForce NOW deal code name. They are plain constants with no behaviour.
 */
namespace IXVEVO.Omen.Features.Services.Deals.Module.Constants
{
    public static class DealsConstants
    {
        public const string TEST = "TEST";
        public const string PLATFORM_HEADER = "platform";
        public const string COUNTRY_HEADER = "country";
        public const string DEVICE_TYPE_HEADER = "deviceType";
        public const string APP_LAUNCH_COUNT_HEADER = "appLaunchCount";
        public const string CONNECTED_DEVICES_HEADER = "connectedDevices";
        public const string LANGUAGE_HEADER = "language";
        public const string CURRENT_TIMESTAMP_HEADER = "currentTimestamp";
        public const string HERO_HARDWARE_MODULE_NAME = "hardware";
        public const string TEMPLATE_HEADER = "template";
        public const string APP_VERSION_HEADER = "appVersion";
        public const string FEATURE_BYTE_HEADER = "featureByte";

        public const string DEAL_ITEM_ACTION_CLAIM = "claim";
        public const string DEAL_ITEM_ACTION_CATEGORY = "category";

        public const string ALL_CATEGORY = "all";
        /// <summary>
        /// The same literal is used to find the all-deals category in
        /// DealsContentHelper.GetCategoryDescription.
        /// </summary>
        public const string ALL_DEALS_CATEGORY = "ALL_DEALS";

        /// <summary>
        /// A read-only property, not a const, but it always returns the same string.
        /// </summary>
        public static string DEALS_MENU_COUNT_MSG
        {
            get
            {
                return "DealsMenuCountMsg";
            }
        }

        public static readonly string DEALS_MUTEX_GUID = "6945F33C-524B-4E4E-8944-24AC0F6AE3B9";

        /// <summary>
        /// Evaluates to 300,000.
        /// </summary>
        public const int PIPE_TIMEOUT = 5 * 60 * 1000;

        /// <summary>
        /// DealsContentHelper.GenerateGFNUrl compares item CodeName to this value to decide whether
        /// to fetch a promo URL instead of using ButtonUrl.
        /// </summary>
        public const string GeForceNowDeals = "deals-nvidia-geforcenow";
    }
}
