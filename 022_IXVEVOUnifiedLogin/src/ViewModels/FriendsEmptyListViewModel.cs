/*
 * Navigation-aware view model for the empty friends list with no state or commands; it accepts
 * every navigation and ignores the navigation callbacks.
 */
using IXVEVO.UnifiedLogin.Events;
using IXVEVO.UnifiedLogin.Utilities;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;

namespace IXVEVO.UnifiedLogin.ViewModels
{
    class FriendsEmptyListViewModel : INavigationAware
    {

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            //no-op
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            //no-op
        }
    }
}
