/*
 * Navigation target that always accepts reuse and does nothing on arrival or departure, so it can
 * fill a region with blank content.
 */
using Prism.Regions;

namespace IXVEVO.Omen.ArticunoLightingModule.ViewModels.Snowball
{
    public class EmptyPageControlViewModel : INavigationAware
    {
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
        }
    }
}
