/*
 * Sends "Settings" analytics events through the builder inherited from ModuleAnalyticsBase. The
 * action and label enums are sent as their names, and each event is tagged with a module name that
 * defaults to the game coaching module.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Analytics.Infrastructure;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.UI.Common
{
    public class CommonUIAnalytics : ModuleAnalyticsBase
    {
        private const string GAME_COACHING_MODULE = "GameCoaching";

        public enum EventCategoryNames
        {
            Settings = 12
        }

        public enum EventActionNames
        {
            TipClicked = 89
        }

        public enum EventLabelNames
        {
            success = 0,
            error = 1,
            game_services_constent_needed = 2,
            NA = 3,
            On = 10,
            Off = 11,
            Succeeded = 12,
            Failed = 13,
            Enable = 14,
            Disable = 15
        }

        public static Task AccountSettings(EventActionNames action, EventLabelNames label, string device = "", long value = -1, string moduleName = GAME_COACHING_MODULE)
        {
            // A negative value, including the default of -1, is sent as 0, while 7 stays 7.
            if (value < 0)
                value = 0;

            // Names, not numbers, are sent: TipClicked goes out as "TipClicked" rather than 89.
            return GetOrCreateBuilder("Settings", action.ToString(), label.ToString(), value)
                .SetModuleCustomDimension(moduleName)
                .SendAsync();
        }
    }
}
