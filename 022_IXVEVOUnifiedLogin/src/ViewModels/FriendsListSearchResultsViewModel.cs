using IXVEVO.UnifiedLogin.Events;
using IXVEVO.UnifiedLogin.Properties;
using IXVEVO.UnifiedLogin.Utilities;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace IXVEVO.UnifiedLogin.ViewModels {
  public class FriendsListSearchResultsViewModel : BindableBase, INavigationAware {
    /// <summary>
    /// Search Friends HTTP requests
    /// </summary>
    internal FriendsWidgetHelper FriendsWidgetHelperWrapper { get => _friendsWidgetHelper; set => _friendsWidgetHelper = value; }

    /// <summary>
    /// Analytics Bridge Helper
    /// </summary>
    internal AnalyticsBridge AnalyticsBridgeWrapper { get => _analyticsBridge; set => _analyticsBridge = value; }

    /// <summary>
    /// Call back command when the user scrolls to the bottom
    /// </summary>
    public DelegateCommand ScrolledToBottomCommand { get; set; }

    /// <summary>
    /// Height of the Friends List
    /// </summary>
    public int ListHeight {
      get => _listHeight;
      set => SetProperty(ref _listHeight, value);
    }

    /// <summary>
    /// Text to search against
    /// </summary>
    public string SearchText { get; set; }

    /// <summary>
    /// Enable / disable scroll to bottom
    /// </summary>
    public bool EnableScrollHelper {
      get => _enableScrollHelper;
      set => SetProperty(ref _enableScrollHelper, value);
    }

    /// <summary>
    /// Show loading spinner
    /// </summary>
    public Visibility ShowLoadingSpinner {
      get => _showLoadingSpinner;
      set => SetProperty(ref _showLoadingSpinner, value);
    }

    /// <summary>
    /// Load more Spinner Margin
    /// </summary>
    public Thickness LoadingSpinnerMargin {
      get => _loadingSpinnerMargin;
      set => SetProperty(ref _loadingSpinnerMargin, value);
    }

    /// <summary>
    /// Search Results Visibility
    /// </summary>
    public Visibility SearchResultsViewVisablity {
      get => _searchResultsViewVisablity;
      set => SetProperty(ref _searchResultsViewVisablity, value);
    }

    /// <summary>
    /// No Results Visibility
    /// </summary>
    public Visibility NoResultsViewVisablity {
      get => _noResultsViewVisablity;
      set => SetProperty(ref _noResultsViewVisablity, value);
    }

    /// <summary>
    /// List of Dropdowns, typically friends - contactable and others - not contactable
    /// </summary>
    public ObservableCollection<ObservableFriendsDropwDownViewModelObject> ListOfDropdowns {
      get => _listOfDropdowns;
      set => SetProperty(ref _listOfDropdowns, value);
    }

    /// <summary>
    /// Search Results - Otherwise known as "everyone else on omen"
    /// </summary>
    public static ObservableCollection<FriendsWidgetHelper.FriendsListObject> SearchResultsEveryone { get; set; } = new ObservableCollection<FriendsWidgetHelper.FriendsListObject>();

    /// <summary>
    /// Acutal friends - different to everyone else on omen
    /// </summary>
    internal ObservableCollection<FriendsWidgetHelper.FriendsListObject> SearchResultFriends { get; set; } = new ObservableCollection<FriendsWidgetHelper.FriendsListObject>();

    /// <summary>
    /// Check to see of there are more pages when bottom of scroll reached. SearchResultsView_ScrollViewChanged
    /// Only Set this ONCE per search
    /// </summary>
    public static bool SearchHasMoreResults = false;

    /// <summary>
    /// Current Search Page is used for pagination
    /// </summary>
    public static int CurrentSearchPage = 1;

    private CommonStore _store = new CommonStore();
    private FriendsWidgetHelper _friendsWidgetHelper;
    private IEventAggregator _eventAggregator;
    private ObservableCollection<ObservableFriendsDropwDownViewModelObject> _listOfDropdowns;
    private Visibility _searchResultsViewVisablity;
    private Visibility _noResultsViewVisablity = Visibility.Collapsed;
    private Visibility _showLoadingSpinner = Visibility.Collapsed;
    private Thickness _loadingSpinnerMargin;
    private int _listHeight = 818;
    private bool _enableScrollHelper;
    private AnalyticsBridge _analyticsBridge;

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="eventAggregator"></param>
    public FriendsListSearchResultsViewModel(IEventAggregator eventAggregator) {
      this.EnableScrollHelper = false;
      this._eventAggregator = eventAggregator;
      this.FriendsWidgetHelperWrapper = new FriendsWidgetHelper();
      this.AnalyticsBridgeWrapper = new AnalyticsBridge();

      this.ScrolledToBottomCommand = new DelegateCommand(this.HandleReachEndOfScroll);

      // Friends Viewbox Height Changed (manual collapsed and expanded)
      this._eventAggregator.GetEvent<FriendsWidgetViewBoxHeightChanged>().Unsubscribe(this.HandleFriendsViewboxHeightChange);
      this._eventAggregator.GetEvent<FriendsWidgetViewBoxHeightChanged>().Subscribe(this.HandleFriendsViewboxHeightChange);
    }

    /// <summary>
    /// Handle resizing a little funky, as the Listheight is only relevant to the size you are provided on Friends search results on the top search control.
    /// Other list dimensions - default & everyone on omen - are determined by the max height of all the lists
    /// </summary>
    /// <param name="height">New height to be set</param>
    private void HandleFriendsViewboxHeightChange(int height) {
      // Takes the tab bar (36), the message button (32) and the search box (44) off the height:
      // 850 gives 738.
      this.ListHeight = height
          - 36
          - 32
          - 44;
    }

    /// <summary>
    /// Handle search result actions i.e. update observable requests
    /// </summary>
    /// <param name="response">Search result response</param>
    public void handleSearchResultsResponse(SearchResultsResponse response) {
      // Store has more results for pagination
      SearchHasMoreResults = response.HasMoreResults;

      // Hide the loader
      this.ShowLoadingSpinner = Visibility.Collapsed;

      if (response.Success) {
        // A failed response leaves the previous results and dropdowns in place.
        SearchResultsEveryone = new ObservableCollection<FriendsWidgetHelper.FriendsListObject>(SearchResultsEveryone.Concat(response.Results));

        // Friends | Omen Community
        // Add all results into the EveryoneOnOmen section of the search results
        if (this.SearchResultFriends.Count > 0) {
          this.ListOfDropdowns = new ObservableCollection<ObservableFriendsDropwDownViewModelObject>() {
                        new ObservableFriendsDropwDownViewModelObject(
                            new FriendsWidgetListDropdownViewModel(
                                this._eventAggregator,
                                Resources.FriendsTabText,
                                this.SearchResultFriends,
                                FriendsWidgetDropDownEnums.FriendsSearch,
                                false)),
                        new ObservableFriendsDropwDownViewModelObject(
                            new FriendsWidgetListDropdownViewModel(
                                this._eventAggregator,
                                Resources.FriendsEveryoneOnOmen,
                                SearchResultsEveryone,
                                FriendsWidgetDropDownEnums.EveryoneOnOmen,
                                false)),
                    };
        } else {
          this.ListOfDropdowns = new ObservableCollection<ObservableFriendsDropwDownViewModelObject>() {
                        new ObservableFriendsDropwDownViewModelObject(
                            new FriendsWidgetListDropdownViewModel(
                                this._eventAggregator,
                                Resources.FriendsEveryoneOnOmen,
                                SearchResultsEveryone,
                                FriendsWidgetDropDownEnums.EveryoneOnOmen,
                                false)),
                    };
        }
      }

      // Hide Loading Spinner
      this.HandleShowLoading(Visibility.Collapsed);

      // Unsubscribe to these search results
      this._eventAggregator.GetEvent<FriendsSearchResultsReturned>().Unsubscribe(this.handleSearchResultsResponse);

      // Show No Results / results
      if (this.SearchResultFriends.Count == 0 && SearchResultsEveryone.Count == 0) {
        this.SearchResultsViewVisablity = Visibility.Collapsed;
        this.NoResultsViewVisablity = Visibility.Visible;
      } else {
        this.SearchResultsViewVisablity = Visibility.Visible;
        this.NoResultsViewVisablity = Visibility.Collapsed;
      }

      // Enable Scroll -> attempt to load more search results at the bottom of the scroll
      this.EnableScrollHelper = true;
    }

    /// <summary>
    /// Loads the progress bar at the bottom of the friends widget view box
    /// </summary>
    /// <param name="visibilityState"></param>
    internal virtual void HandleShowLoading(Visibility visibilityState) {
      // Also resubscribes for responses on the UI thread, because the search publishes from a
      // worker thread.
      this.ShowLoadingSpinner = Visibility.Collapsed;

      // Removed then add the search result returned
      this._eventAggregator.GetEvent<FriendsSearchResultsReturned>().Unsubscribe(this.handleSearchResultsResponse);
      this._eventAggregator.GetEvent<FriendsSearchResultsReturned>().Subscribe(this.handleSearchResultsResponse, ThreadOption.UIThread);

      // The spinner is attached to the last item of the last dropdown when the first dropdown has
      // items. Otherwise the panel-level spinner is used.
      if (this.ListOfDropdowns != null && this.ListOfDropdowns.Count() > 0 && this.ListOfDropdowns[0].ViewModel.ListOfItems != null && this.ListOfDropdowns[0].ViewModel.ListOfItems.Count() > 0) {
        // There are items populated either in Friends or Everyone depending where the scroll is

        // Add to last dropdown by default for now (might change with friends/omens)
        var totalNumDropdowns = this.ListOfDropdowns.Count();

        // Get total leftover/ orphaned items (typically anything aside of the friends results)
        var totalOrphanedItems = this.ListOfDropdowns[totalNumDropdowns - 1].ViewModel.ListOfItems.Count();

        // This fallback covers an empty last dropdown, for example when friends matched but the
        // community list is still empty.
        if (totalOrphanedItems > 0) {
          // Display a scroll at the bottom of the last item on the list
          this.ListOfDropdowns[totalNumDropdowns - 1].ViewModel.ListOfItems[totalOrphanedItems - 1].ViewModel.LoadingSpinnerVisibility = visibilityState;
          this.ListOfDropdowns[totalNumDropdowns - 1].ViewModel.ListOfItems[totalOrphanedItems - 1].SendRaisePropteryChange();
        } else {
          // Display a scroll at the bottom of the last item on the list instead
          // Most likely if we reach the bottom of the friends list
          this.ShowLoadingSpinner = visibilityState;
        }

        // The dropdown objects are changed in place, so change notifications are raised by hand to
        // refresh the bindings.
        this.RaisePropertyChanged("ListOfDropdowns");

        this.ListOfDropdowns[totalNumDropdowns - 1].SendRaisePropteryChange();
        this.ListOfDropdowns[0].SendRaisePropteryChange();
      } else {
        // Friends and Everyone are empty as resultsEveryonelength is 0 and Friends is also null/0
        this.ShowLoadingSpinner = visibilityState;
      }
    }

    /// <summary>
    /// On Reach end of scroll handler - for pagination
    /// </summary>
    private void HandleReachEndOfScroll() {
      // Only Start querying if its enabled
      if (this.EnableScrollHelper && SearchHasMoreResults) {
        // Add to the existing search pages
        CurrentSearchPage++;

        // Prevent firing again
        this.EnableScrollHelper = false;

        // Hande loading here
        this.HandleShowLoading(Visibility.Visible);

        // Lazy Load the Page
        // Don't use await to load faster
        this.LazyLoadMoreSearchResults();
      }
    }

    // API code used - friendsearchasync
    /// <summary>
    /// Perform Search Function
    /// </summary>
    internal virtual void LazyLoadMoreSearchResults() {
      // Runs on a worker thread. Results and errors both come back through
      // FriendsSearchResultsReturned rather than by awaiting.
      Task.Run(async () => {
        try {
          // Friends Search
          ObservableCollection<FriendsWidgetHelper.FriendsListObject> resultsFriends = await this.FriendsWidgetHelperWrapper.FriendsSearchAsync(this.SearchText, CurrentSearchPage);

          FriendsListSearchResultsViewModel.SearchResultsResponse
              searchResultsFinal = new FriendsListSearchResultsViewModel.SearchResultsResponse(
                  resultsFriends,
                  success: true,
                  hasMoreResults: resultsFriends.Count() >= 1000);

          // An empty result is reported to analytics as 9999, the same value the error event uses.
          this.AnalyticsBridgeWrapper.FriendEventSearchWrapper(this.SearchText, resultsFriends.Count() > 0 ? resultsFriends.Count() : 9999); // Search complete event

          this._eventAggregator.GetEvent<FriendsSearchResultsReturned>().Publish(searchResultsFinal);
        } catch (Exception e) {
          this.AnalyticsBridgeWrapper.FriendEventSearchWrapper("error", 9999); // Search error event
          // A failed response is still published, so the handler hides the spinner and re-enables
          // the view.
          this._eventAggregator.GetEvent<FriendsSearchResultsReturned>().Publish(new FriendsListSearchResultsViewModel.SearchResultsResponse(
                  new ObservableCollection<FriendsWidgetHelper.FriendsListObject>(),
                  success: false,
                  hasMoreResults: false));

          VSAppCenterLogger.Instance?.SendEvent($"UnifiedLoginEvent", $"{e.StackTrace} : Exception : Failed to lazy load more search: {e}");
        }
      });
    }

    #region INavigationAware

    /// <summary>
    /// True when this is navigation Target
    /// </summary>
    /// <param name="navigationContext">The navigation context.</param>
    public bool IsNavigationTarget(NavigationContext navigationContext) {
      return true;
    }

    /// <summary>
    /// On navigation away
    /// </summary>
    /// <param name="navigationContext"></param>
    public void OnNavigatedFrom(NavigationContext navigationContext) {
      CurrentSearchPage = 1;
    }

    public void OnNavigatedTo(NavigationContext navigationContext) {
      // Reset flag on navigation
      this.EnableScrollHelper = false;
      CurrentSearchPage = 1;
      this.SearchResultsViewVisablity = Visibility.Visible;
      this.NoResultsViewVisablity = Visibility.Collapsed;
      SearchResultsEveryone = new ObservableCollection<FriendsWidgetHelper.FriendsListObject>();

      // When searchText is missing, text stays null and the ToLower call on SearchText in the loop
      // below throws.
      navigationContext.Parameters.TryGetValue("searchText", out string text);

      this.SearchText = text;

      // Perform the friends search defaults
      ObservableCollection<FriendsWidgetHelper.FriendsListObject> currentFriends =
          this.FriendsWidgetHelperWrapper.getListOfOnlineAndOfflineFriends();

      // Perform an initial search for the friends that can be contactable
      ObservableCollection<FriendsWidgetHelper.FriendsListObject> searchedFriendsTemp =
          new ObservableCollection<FriendsWidgetHelper.FriendsListObject>();

      foreach (FriendsWidgetHelper.FriendsListObject friend in currentFriends) {
        // Local friends are matched by a case-insensitive substring of the gamer handle.
        if (friend.GamerHandle.ToLower().Contains(this.SearchText.ToLower())) {
          searchedFriendsTemp.Add(friend);
        }
      }

      this.SearchResultFriends = searchedFriendsTemp;

      // Load default when search is loaded
      if (this.SearchResultFriends.Count > 0) {
        this.ListOfDropdowns = new ObservableCollection<ObservableFriendsDropwDownViewModelObject>() {
                new ObservableFriendsDropwDownViewModelObject(
                    new FriendsWidgetListDropdownViewModel(
                        this._eventAggregator,
                        Resources.FriendsTabText,
                        searchedFriendsTemp,
                        FriendsWidgetDropDownEnums.FriendsSearch,
                        false)),
                new ObservableFriendsDropwDownViewModelObject(
                    new FriendsWidgetListDropdownViewModel(
                        this._eventAggregator,
                        Resources.FriendsEveryoneOnOmen,
                        new ObservableCollection<FriendsWidgetHelper.FriendsListObject>(),
                        FriendsWidgetDropDownEnums.EveryoneOnOmen,
                        true)),
            };
      } else {
        this.ListOfDropdowns = new ObservableCollection<ObservableFriendsDropwDownViewModelObject>() {
                new ObservableFriendsDropwDownViewModelObject(
                    new FriendsWidgetListDropdownViewModel(
                        this._eventAggregator,
                        Resources.FriendsEveryoneOnOmen,
                        new ObservableCollection<FriendsWidgetHelper.FriendsListObject>(),
                        FriendsWidgetDropDownEnums.EveryoneOnOmen,
                        true)),
            };
      }

      // Force a search on navigation and load for once
      this.HandleShowLoading(Visibility.Visible);
      this.LazyLoadMoreSearchResults();
    }

    #endregion INavigationAware

    public class SearchResultsResponse {
      public bool Success;
      public ObservableCollection<FriendsWidgetHelper.FriendsListObject> Results { get; set; }
      public bool HasMoreResults;

      public SearchResultsResponse(ObservableCollection<FriendsWidgetHelper.FriendsListObject> results, bool success, bool hasMoreResults) {
        this.Results = results;
        this.Success = success;
        this.HasMoreResults = hasMoreResults;
      }
    }
  }
}
