/*
 * Acts as the navigation target for the account management page. On arrival it records a view
 * analytic and announces the page through the app-wide mediator, and on leaving it resets the
 * details region to the account panel.
 */
using IXVEVO.Omen.Features.Services.Login.Management.Properties;
using IXVEVO.Omen.Features.Services.Login.Management.Utilities;
using Prism.Mvvm;
using Prism.Events;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.Common.Events;
using Prism.Regions;
using IXVEVO.Omen.Features.Services.Login.Management.Events;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Features.Services.Login.Management.ViewModels
{
    public class LoginManagementControlViewModel : BindableBase, INavigationAware
    {
        readonly IRegionManager _regionManager;

        public LoginManagementControlViewModel(IRegionManager regionManager)
        {
            _regionManager = regionManager;
        }

        /// <summary>
        /// Always accepts the navigation target
        /// </summary>
        /// <param name="navigationContext"></param>
        /// <returns></returns>
        public bool IsNavigationTarget(NavigationContext navigationContext) => true;

        /// <summary>
        /// Executes before the navigation 
        /// </summary>
        /// <param name="navigationContext"></param>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // Resetting on departure means that leaving from the edit view brings back the
            // read-only AccountPanelView next time.
            _regionManager.RequestNavigate("AccountManagementDetailsRegion", "AccountPanelView");
        }

        /// <summary>
        /// Updates the new view with navigation parameters
        /// </summary>
        /// <param name="navigationContext"></param>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // The analytics task is not awaited, so navigation does not wait for tracking.
            LoginManagementAnalytics.TrackManageAccountView().ConfigureAwait(false);
            Mediator.EventAggregator.GetEvent<HeroCardClickedEvent>().Publish(new[] { navigationContext.Uri.OriginalString });
            // The navigation URI string is passed as the module's first argument together with the
            // account card title resource and three positional flags.
            Mediator.EventAggregator.GetEvent<ModuleChangeEvent>().Publish(new ModuleInfo(navigationContext.Uri.OriginalString, Resources.Account_CardTitile, true, false, false));
            // This event carries no payload.
            Mediator.EventAggregator.GetEvent<AccountManagementSubMenuChanged>().Publish();
        }
    }
}
