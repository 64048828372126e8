/*
 * Drives the friend-requests tab: it shows one of four panels (request lists, empty, failed load,
 * offline) by setting four Visibility properties so that each branch leaves exactly one Visible,
 * and for the list panel builds a received and a sent dropdown view model into ListOfDropdowns.
 * UpdateVisibilityExecute makes that choice from connectivity, the helper's static FailedLastCall
 * and the request counts; it runs on construction, on navigation and on UpdateFriendsList, while
 * HandleFriendsListLoad makes the choice from the load result instead. A separate pair of heights
 * feeds CalculatedHeight, and the too-many-requests command opens a dialog or launches a URI
 * depending on connectivity and the store's descriptor.
 */
using IXVEVO.UnifiedLogin.DialogAware;
using IXVEVO.UnifiedLogin.Events;
using IXVEVO.UnifiedLogin.Utilities;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;
using System;
using System.Collections.ObjectModel;
using System.Windows;

namespace IXVEVO.UnifiedLogin.ViewModels
{
    public class FriendsRequestTabControlViewModel : BindableBase, INavigationAware
    {
        #region constants
        /// <summary>
        /// Static, so every instance shares one store; only its Descriptor is read here.
        /// </summary>
        private static CommonStore store = new CommonStore();
        /// <summary>
        /// Per-instance helper behind FriendsWidgetHelperWrapper; all request lists are read
        /// through the wrapper.
        /// </summary>
        private FriendsWidgetHelper _friendsRequestTabHelper = new FriendsWidgetHelper(false);
        #endregion
        #region Private Members
        private IEventAggregator _eventAggregator;
        private readonly IDialogService _dialogService;
        private double _reviewRequestHeight;
        private double _containerGridHeight;
        private double _calculatedHeight;
        private ObservableCollection<ObservableViewModelObject> _listOfDropdowns;
        /// <summary>
        /// Visibility defaults to Visible, so before any branch assigns them all four panels would
        /// read Visible; the constructor's UpdateVisibilityExecute call sets them.
        /// </summary>
        private Visibility _showEmptyListsView;
        private Visibility _showListsView;
        private Visibility _showFailedLoadView;
        private Visibility _showOfflineLoadView;

        #endregion

        #region Commands
        public Prism.Commands.DelegateCommand ShowFriendsWidgetCommand { get; set; }
        public Prism.Commands.DelegateCommand FriendsIconMouseEnter { get; set; }
        public Prism.Commands.DelegateCommand FriendsIconMouseLeave { get; set; }
        public Prism.Commands.DelegateCommand TooManyRequestsCommand { get; set; }
        #endregion

        #region Properties
        public Visibility ShowOfflineLoadView
        {
            get => _showOfflineLoadView;
            set => SetProperty(ref _showOfflineLoadView, value);
        }
        public Visibility ShowFailedLoadView
        {
            get => _showFailedLoadView;
            set => SetProperty(ref _showFailedLoadView, value);
        }
        public Visibility ShowEmptyListsView
        {
            get => _showEmptyListsView;
            set => SetProperty(ref _showEmptyListsView, value);
        }

        public Visibility ShowListsView
        {
            get => _showListsView;
            set => SetProperty(ref _showListsView, value);
        }

        public ObservableCollection<ObservableViewModelObject> ListOfDropdowns
        {
            get => _listOfDropdowns;
            set => SetProperty(ref _listOfDropdowns, value);
        }
        internal FriendsWidgetHelper FriendsWidgetHelperWrapper
        {
            get => _friendsRequestTabHelper;
            set => _friendsRequestTabHelper = value;
        }
        #endregion

        #region Ctor
        /// <summary>
        /// UpdateFriendsList is handled on the UI thread, while FriendsListLoaded uses Prism's
        /// default publisher thread and its handler sets bound properties directly. The final
        /// UpdateVisibilityExecute call gives every panel a defined state at construction.
        /// </summary>
        public FriendsRequestTabControlViewModel(IEventAggregator eventAggregator, IDialogService dialogService)
        {
            _eventAggregator = eventAggregator;
            _eventAggregator.GetEvent<UpdateFriendsList>().Unsubscribe(UpdateListVisibility);
            _eventAggregator.GetEvent<UpdateFriendsList>().Subscribe(UpdateListVisibility, ThreadOption.UIThread);
            _eventAggregator.GetEvent<FriendsListLoaded>().Unsubscribe(HandleFriendsListLoad);
            _eventAggregator.GetEvent<FriendsListLoaded>().Subscribe(HandleFriendsListLoad);
            _dialogService = dialogService;
            TooManyRequestsCommand = new DelegateCommand(TooManyRequestsCommandExecute);
            UpdateVisibilityExecute();
        }

        /// <summary>
        /// Virtual wrapper around the static connectivity flag so a subclass can supply its own
        /// value.
        /// </summary>
        internal virtual bool IsInternetAvailableWrapper()
        {
            return Networking.IsInternetAvailable;
        }
        /// <summary>
        /// Online with the store's Descriptor equal to the checked AppDescriptor value, it shows
        /// PrivacySettingsModal with no callback; online with any other descriptor, it launches the
        /// account URI through Windows.System.Launcher without awaiting the result; offline, it
        /// shows BaseModal with the network-unavailable message and the UnavailableNetworkModal
        /// view enum.
        /// </summary>
        private void TooManyRequestsCommandExecute()
        {
            if (IsInternetAvailableWrapper())
            {
                if (store.Descriptor == ConstantsUnifiedLogin.AppDescriptor.OMEN)
                {
                    _dialogService.ShowDialog("PrivacySettingsModal", new DialogParameters(), null);
                    return;
                }

                string url = "omencommandcenter://account";
                Windows.System.Launcher.LaunchUriAsync(new Uri(url));
            }
            else
            {
                DialogParameters parameters = new DialogParameters
                {
                    { "ErrorMessage", Properties.Resources.Network_Unavailable },
                    { "ViewEnum", CommonModalViewEnum.UnavailableNetworkModal }
                };
                _dialogService.ShowDialog("BaseModal", parameters, null);
            }
        }

        #endregion

        #region public properties
        /// <summary>
        /// Both height setters recompute CalculatedHeight as container minus review-request height,
        /// even when the value did not change; for example 400 and 120 give 280, and a review
        /// height above the container height gives a negative result such as 100 - 150 = -50.
        /// </summary>
        public double ContainerGridHeight
        {
            get => _containerGridHeight;
            set
            {
                SetProperty(ref _containerGridHeight, value);
                CalculatedHeight = ContainerGridHeight - ReviewRequestHeight;
            }
        }

        public double ReviewRequestHeight
        {
            get => _reviewRequestHeight;
            set { 
                SetProperty(ref _reviewRequestHeight, value);
                CalculatedHeight = ContainerGridHeight - ReviewRequestHeight;
            }
        }

        public double CalculatedHeight
        {
            get => _calculatedHeight; 
            set => SetProperty(ref _calculatedHeight, value);
        }

        #endregion

        #region Handlers

        /// <summary>
        /// The update payload is ignored; the panel is re-chosen from current state.
        /// </summary>
        private void UpdateListVisibility(FriendsWidgetHelper.UpdateFriendsListObject notUsed)
        {
            UpdateVisibilityExecute();
        }

        /// <summary>
        /// Unlike UpdateVisibilityExecute, this relies on the success flag instead of
        /// FailedLastCall and checks connectivity only on failure, so a successful load shows the
        /// lists or the empty panel even when offline. With 2 received and 0 sent requests it still
        /// builds both dropdowns, the sent one over an empty collection, and shows the list panel.
        /// </summary>
        private void HandleFriendsListLoad(bool success)
        {
            bool isInternetAvailable = IsInternetAvailableWrapper();
            if (success == true)
            {
                ObservableCollection<ObservableViewModelObject> tempList = new ObservableCollection<ObservableViewModelObject>();

                ObservableCollection<FriendsWidgetHelper.FriendsListObject> ReceivedObj = FriendsWidgetHelperWrapper.getListOfReceivedRequests();
                ObservableCollection<FriendsWidgetHelper.FriendsListObject> SentObj = FriendsWidgetHelperWrapper.getListOfSentRequests();
                if (( SentObj.Count > 0 ) || ( ReceivedObj.Count > 0 ) )
                {
                    tempList.Add(new ObservableViewModelObject(new FriendsWidgetListDropdownViewModel(_eventAggregator, Properties.Resources.FriendsReceived, ReceivedObj, FriendsWidgetDropDownEnums.Received)));
                    tempList.Add(new ObservableViewModelObject(new FriendsWidgetListDropdownViewModel(_eventAggregator, Properties.Resources.FriendsSent, SentObj, FriendsWidgetDropDownEnums.Sent)));
                    ListOfDropdowns = new ObservableCollection<ObservableViewModelObject>();
                    ListOfDropdowns = tempList;
                    ShowListsView = Visibility.Visible;
                    ShowEmptyListsView = Visibility.Collapsed;
                    ShowFailedLoadView = Visibility.Collapsed;
                    ShowOfflineLoadView = Visibility.Collapsed;
                } else
                {
                    ShowListsView = Visibility.Collapsed;
                    ShowEmptyListsView = Visibility.Visible;
                    ShowFailedLoadView = Visibility.Collapsed;
                    ShowOfflineLoadView = Visibility.Collapsed;
                }           
            }
            else
            {
                if (isInternetAvailable == false) //Check flag to see if any internet issues
                {
                    ShowListsView = Visibility.Collapsed;
                    ShowEmptyListsView = Visibility.Collapsed;
                    ShowFailedLoadView = Visibility.Collapsed;
                    ShowOfflineLoadView = Visibility.Visible;

                } else
                {
                    ShowListsView = Visibility.Collapsed;
                    ShowEmptyListsView = Visibility.Collapsed;
                    ShowFailedLoadView = Visibility.Visible;
                    ShowOfflineLoadView = Visibility.Collapsed;
                }
            }
        }

        #endregion

        #region Interface Implementation

        /// <summary>
        /// Re-runs the panel choice each time the tab is navigated to.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            UpdateVisibilityExecute();
        }

        /// <summary>
        /// Request lists are fetched first, then the checks run in priority order: offline, then
        /// the static FailedLastCall, then any received or sent request, then empty. For example,
        /// online with no failed call, 0 received and 1 sent shows the list panel with both
        /// dropdowns, received first.
        /// </summary>
        private void UpdateVisibilityExecute()
        {
            ObservableCollection<FriendsWidgetHelper.FriendsListObject> ReceivedObj = FriendsWidgetHelperWrapper.getListOfReceivedRequests();
            ObservableCollection<FriendsWidgetHelper.FriendsListObject> SentObj = FriendsWidgetHelperWrapper.getListOfSentRequests();
            if (IsInternetAvailableWrapper() == false)
            {
                ShowOfflineLoadView = Visibility.Visible;
                ShowListsView = Visibility.Collapsed;
                ShowEmptyListsView = Visibility.Collapsed;
                ShowFailedLoadView = Visibility.Collapsed;
            }
            else if (FriendsWidgetHelper.FailedLastCall == true)
            {
                ShowOfflineLoadView = Visibility.Collapsed;
                ShowListsView = Visibility.Collapsed;
                ShowEmptyListsView = Visibility.Collapsed;
                ShowFailedLoadView = Visibility.Visible;
            }
            else if (ReceivedObj.Count > 0 || SentObj.Count > 0)
            {
                ObservableCollection<ObservableViewModelObject> tempList = new ObservableCollection<ObservableViewModelObject>();
                tempList.Add(new ObservableViewModelObject(new FriendsWidgetListDropdownViewModel(_eventAggregator, Properties.Resources.FriendsReceived, ReceivedObj, FriendsWidgetDropDownEnums.Received)));
                tempList.Add(new ObservableViewModelObject(new FriendsWidgetListDropdownViewModel(_eventAggregator, Properties.Resources.FriendsSent, SentObj, FriendsWidgetDropDownEnums.Sent)));
                ListOfDropdowns = new ObservableCollection<ObservableViewModelObject>();
                ListOfDropdowns = tempList;
                ShowListsView = Visibility.Visible;
                ShowEmptyListsView = Visibility.Collapsed;
                ShowOfflineLoadView = Visibility.Collapsed;
                ShowFailedLoadView = Visibility.Collapsed;
            }
            else
            {
                ShowListsView = Visibility.Collapsed;
                ShowEmptyListsView = Visibility.Visible;
                ShowOfflineLoadView = Visibility.Collapsed;
                ShowFailedLoadView = Visibility.Collapsed;
            }
        }
        /// <summary>
        /// Returning true lets Prism reuse this instance for every navigation to the view.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        #endregion
    }
}
