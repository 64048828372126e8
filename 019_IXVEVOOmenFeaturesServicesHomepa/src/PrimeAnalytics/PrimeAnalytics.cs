/*
 * Implements IPrimeAnalytics by forwarding each call to one of two places. Module bookkeeping goes
 * to the shared analytics service, and each event is sent through ModuleAnalyticsBase's builder.
 * An event is a category, an action and a label. Most labels are the shared step label, but
 * TrackNotificationsIconClicked and ProfileManagerLoadIconClick send the caller's module name as
 * the label. The class holds no state, so separate instances behave identically.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Analytics.Infrastructure;
using IXVEVO.Omen.Features.Services.Homepage.Prime.Module.PrimeAnalytics.Enums;
using IXVEVO.Omen.Features.Services.Notifications.Common.Utilities;
using IXVEVO.Omen.Features.Services.Profiles.Module.Analytics.Enums;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Features.Services.Homepage.Prime.Module.PrimeAnalytics
{
    public class PrimeAnalytics : IPrimeAnalytics
    {
        /// <summary>
        /// The action is the enum member's name, for example "UserIconClicked", not its number.
        /// </summary>
        public Task TrackSiginModalInitiated(PrimeEventActionNames action)
        {
            return ModuleAnalyticsBase.GetOrCreateBuilder(SharedAnalyticsConstants.Account, action.ToString(), SharedAnalyticsConstants.StepLabel).SendAsync();
        }

        /// <summary>
        /// Module tracking goes through the static AnalyticsLocator, so every instance of this
        /// class reaches the same service.
        /// </summary>
        public bool AddToLoadedModules(string moduleName)
        {
            return AnalyticsLocator.AnalyticsService.AddToLoadedModules(moduleName);
        }

        public bool AddToTotalModules(string moduleName)
        {
            return AnalyticsLocator.AnalyticsService.AddToTotalModules(moduleName);
        }

        public void RemoveFromLoadedModules(string moduleName)
        {
            AnalyticsLocator.AnalyticsService.RemoveFromLoadedModules(moduleName);
        }

        public void RemoveFromTotalModules(string moduleName)
        {
            AnalyticsLocator.AnalyticsService.RemoveFromTotalModules(moduleName);
        }

        public Task DropdownLogoutSignOutAttempt()
        {
            return ModuleAnalyticsBase.GetOrCreateBuilder(SharedEventCategoryNames.Account.ToString(), PrimeAnalyticsConstants.SignOutAttempt, SharedAnalyticsConstants.StepLabel).SendAsync();
        }

        public Task ManageAccountClicked()
        {
            return ModuleAnalyticsBase.GetOrCreateBuilder(SharedEventCategoryNames.Account.ToString(), PrimeAnalyticsConstants.ManageAccount, SharedAnalyticsConstants.StepLabel).SendAsync();
        }

        public Task ProfileChangeFromPrimeBar()
        {
            return ModuleAnalyticsBase.GetOrCreateBuilder(ProfileEventCategoryNames.Profiles.ToString(), ProfileEventActionNames.ChangeProfile.ToString(), SharedAnalyticsConstants.StepLabel).SendAsync();
        }

        public Task TrackHomeIconClicked()
        {
            return ModuleAnalyticsBase.GetOrCreateBuilder(SharedEventCategoryNames.TopBar.ToString(), PrimeAnalyticsConstants.HomeIconClicked, SharedAnalyticsConstants.StepLabel).SendAsync();
        }

        /// <summary>
        /// moduleName becomes the label, which records where the click came from. A null name is
        /// passed on unchanged.
        /// </summary>
        public Task TrackNotificationsIconClicked(string moduleName)
        {
            return ModuleAnalyticsBase.GetOrCreateBuilder(SharedEventCategoryNames.TopBar.ToString(), PrimeAnalyticsConstants.NotificationsIconClicked, moduleName).SendAsync();
        }

        public Task ProfileManagerLoadIconClick(string callingModule)
        {
            return ModuleAnalyticsBase.GetOrCreateBuilder(ProfileEventCategoryNames.Profiles.ToString(), PrimeAnalyticsConstants.Launch, callingModule).SendAsync();
        }


        /// <summary>
        /// Because this method is static, calls to it bypass any IPrimeAnalytics substitute handed
        /// to a caller.
        /// </summary>
        public static Task WELVAVELSignInPromptClicked()
        {
            return ModuleAnalyticsBase.GetOrCreateBuilder(SharedEventCategoryNames.Account.ToString(), PrimeAnalyticsConstants.SignInPromptClicked, SharedAnalyticsConstants.StepLabel).SendAsync();
        }
        
        /// <summary>
        /// The label is always "success", and the toggle state lives in the action name. For
        /// example, true sends "TurnOnGameTimeTracking" under category "SharedSettings".
        /// </summary>
        public Task GameTimeToggleButtonClicked(bool toggledOn)
        {
            return ModuleAnalyticsBase.GetOrCreateBuilder(PrimeAnalyticsConstants.SharedSettings, BuildGameTimeTrackingEventAction(toggledOn), PrimeAnalyticsConstants.SuccessEventLabel).SendAsync();
        }
        
        /// <summary>
        /// Produces only "TurnOnGameTimeTracking" or "TurnOffGameTimeTracking".
        /// </summary>
        private string BuildGameTimeTrackingEventAction(bool toggledOn)
        {
            return $"Turn{(toggledOn ? "On" : "Off")}GameTimeTracking";
        }
    }
}
