/*
 * Sends analytics events for shell actions through the base class's event builder.
 */
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Analytics.Infrastructure;

namespace IXVEVO.Omen.Application.Foreground.App
{
    public partial class OmenCommandCenterAnalytics : ModuleAnalyticsBase
    {
        public OmenCommandCenterAnalytics() : base()
        {
        }

        enum EventCategoryNames
        {
            WindowsButton,
            Account = 10
        }
        internal enum EventActionNames
        {
            CloseClicked,
            FiveStarRatingSelected = 151,
            BannerClicked = 157
        }

        public const string PROFILE_FEATURE_NAME = "Profiles";
        public const string HOME_MODULE_V_2_NAME_VIEW = "/HomePage";
        public const string STEP_LABEL = "NA";

        /// <summary>
        /// Builds an event with category "WindowsButton", the action's name and label "NA", adds
        /// the module name (default "/Shell") as a custom dimension, then sends it.
        /// </summary>
        internal static Task TrackHomeClicked(EventActionNames action, string moduleName = "/Shell")
            => SetModuleCustomDimension(GetOrCreateBuilder(EventCategoryNames.WindowsButton.ToString(), action.ToString(), STEP_LABEL), moduleName)
            .SendAsync();

        /// <summary>
        /// ToString sends the enum member's name, such as "BannerClicked", not its number 157.
        /// </summary>
        internal static Task TrackSiginModalInitiated(EventActionNames action)
            => GetOrCreateBuilder(SharedAnalyticsConstants.Account, action.ToString(), STEP_LABEL)
            .SendAsync();
    }
}
