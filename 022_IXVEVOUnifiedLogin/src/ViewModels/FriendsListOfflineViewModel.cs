/*
 * Prism navigation target for the offline friends list that accepts every navigation request and
 * does nothing when navigated to or away from.
 */
namespace IXVEVO.UnifiedLogin.ViewModels {
  using Prism.Regions;

  internal class FriendsListOfflineViewModel : INavigationAware {
#region Public Methods and Operators
#region INavigationAware

    /// <param name="navigationContext">The navigation context.</param>
    public bool IsNavigationTarget(NavigationContext navigationContext) {
      // Returning true lets Prism reuse this existing instance for every request rather than
      // create a new one.
      return true;
    }

    public void OnNavigatedFrom(NavigationContext navigationContext) {
    }

    public void OnNavigatedTo(NavigationContext navigationContext) {
    }

#endregion

#endregion
  }
}
