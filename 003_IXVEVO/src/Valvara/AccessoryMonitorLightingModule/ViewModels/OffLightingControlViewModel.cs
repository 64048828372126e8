/*
 * Prism navigation view model for the Off lighting mode. It holds no state, ignores navigation
 * events and accepts reuse for every navigation request.
 */
using Prism.Mvvm;
using Prism.Regions;

namespace IXVEVO.Omen.AccessoryMonitorLightingModule.ViewModels
{
    public class OffLightingControlViewModel : BindableBase, INavigationAware
    {
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }
    }
}
