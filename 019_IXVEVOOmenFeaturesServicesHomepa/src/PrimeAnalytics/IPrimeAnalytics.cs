/*
 * Declares the instance-level analytics calls for the prime bar and for module tracking, so
 * consumers depend on an interface instead of static calls. The event methods return the pending
 * send task, while the module-list methods complete synchronously.
 */
using IXVEVO.Omen.Features.Services.Homepage.Prime.Module.PrimeAnalytics.Enums;
using IXVEVO.Omen.Features.Services.Notifications.Common.Utilities;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Features.Services.Homepage.Prime.Module.PrimeAnalytics
{
    /// <summary>
    /// Instance surface, so callers can be handed a substitute. WELVAVELSignInPromptClicked is static
    /// and not included.
    /// </summary>
    public interface IPrimeAnalytics
    {
        Task TrackSiginModalInitiated(PrimeEventActionNames action);

        /// <summary>
        /// Returns whatever the analytics service reports for the add; the implementation adds no
        /// rule of its own.
        /// </summary>
        bool AddToLoadedModules(string moduleName);

        bool AddToTotalModules(string moduleName);

        void RemoveFromLoadedModules(string moduleName);

        void RemoveFromTotalModules(string moduleName);
        
        Task DropdownLogoutSignOutAttempt();

        Task ManageAccountClicked();

        Task ProfileChangeFromPrimeBar();

        Task TrackHomeIconClicked();

        Task TrackNotificationsIconClicked(string moduleName);

        Task ProfileManagerLoadIconClick(string callingModule);
        
        Task GameTimeToggleButtonClicked(bool toggledOn);

    }
}
