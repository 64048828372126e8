using IXVEVO.UnifiedLogin.Events;
using IXVEVO.UnifiedLogin.Properties;
using IXVEVO.UnifiedLogin.Utilities;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;

namespace IXVEVO.UnifiedLogin.ViewModels
{
    /// <summary>
    /// Friends List View Model
    /// </summary>
    internal class FriendsListDefaultViewModel : BindableBase
    {
        private IEventAggregator _eventAggregator;
        private CommonStore _store = new CommonStore();

        private Thickness _firstContactMargin = new Thickness() { Top = 0, Right = 0, Bottom = 411, Left = 0 };
        private ObservableCollection<ObservableViewModelObject> _listOfDropdowns;
        private Visibility _firstContactVisibility = Visibility.Collapsed;

        private int _currentFriendsWidgetViewBoxHeight = 850;
        private int _friendsPanelHeight;
        private int _firstContactHeight;
        private int _firstContactSetHeight;

        /// <summary>
        /// Load Command
        /// </summary>
        public DelegateCommand LoadedCommand { get; set; }

        /// <summary>
        ///  UnLoad Command
        /// </summary>
        public DelegateCommand UnloadedCommand { get; set; }

        /// <summary>
        /// First Contact visibility
        /// </summary>
        public Visibility FirstContactVisibility
        {
            get
            {
                return _firstContactVisibility;
            }
            set
            {
                SetProperty(ref _firstContactVisibility, value);
            }
        }

        /// <summary>
        /// First Contact margin
        /// </summary>
        public Thickness FirstContactMargin
        {
            get
            {
                return _firstContactMargin;
            }
            set
            {
                SetProperty(ref _firstContactMargin, value);
            }
        }

        /// <summary>
        /// First contact set height
        /// </summary>
        public int FirstContactSetHeight
        {
            get
            {
                return _firstContactSetHeight;
            }
            set
            {
                SetProperty(ref _firstContactSetHeight, value);
            }
        }

        /// <summary>
        /// First contact height
        /// </summary>
        public int FirstContactHeight
        {
            get
            {
                return _firstContactHeight;
            }
            set
            {
                SetProperty(ref _firstContactHeight, value);
            }
        }

        /// <summary>
        /// Set the friends panel height
        /// </summary>
        public int FriendsPanelHeight
        {
            get
            {
                return _friendsPanelHeight;
            }
            set
            {
                SetProperty(ref _friendsPanelHeight, value);
                // The tip position depends on both the panel height and the viewbox height, so it
                // is redone whenever either one changes.
                HandleFriendsViewboxHeightChange(_currentFriendsWidgetViewBoxHeight);
            }
        }

        /// <summary>
        ///  List of dropdowns to display
        /// </summary>
        public ObservableCollection<ObservableViewModelObject> ListOfDropdowns
        {
            get
            {
                return _listOfDropdowns;
            }
            set
            {
                SetProperty(ref _listOfDropdowns, value);
            }
        }

        /// <summary>
        /// Account Info Helper
        /// </summary>
        internal AccountInfoHelper AccountInfoHelper { get => _accountInfoHelper; set => _accountInfoHelper = value; }

        /// <summary>
        /// Friends widget helper export
        /// </summary>
        internal FriendsWidgetHelper FriendsWidgetHelperWrapper { get => _friendsWidgetHelper; set => _friendsWidgetHelper = value; }

        private AccountInfoHelper _accountInfoHelper = new AccountInfoHelper();
        private FriendsWidgetHelper _friendsWidgetHelper = new FriendsWidgetHelper();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="eventAggregator"></param>
        public FriendsListDefaultViewModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            LoadedCommand = new DelegateCommand(LoadedExecute);
            UnloadedCommand = new DelegateCommand(UnloadedExecute);

            ObservableCollection<ObservableViewModelObject> newListOfDropdowns = new ObservableCollection<ObservableViewModelObject>();

            // Add online / Offline Widgets
            newListOfDropdowns.Add(
                new ObservableViewModelObject(new FriendsWidgetListDropdownViewModel(_eventAggregator, Resources.FriendsOnline.ToUpper(), FriendsWidgetHelperWrapper.getListOfOnlineFriends(), FriendsWidgetDropDownEnums.Online, false))
                );

            newListOfDropdowns.Add(
                new ObservableViewModelObject(new FriendsWidgetListDropdownViewModel(_eventAggregator, Resources.FriendsOffline.ToUpper(), FriendsWidgetHelperWrapper.getListOfOfflineFriends(), FriendsWidgetDropDownEnums.Offline, false))
                );

            ListOfDropdowns = new ObservableCollection<ObservableViewModelObject>();
            // The empty collection on the line before is replaced at once; only this assignment
            // lasts.
            ListOfDropdowns = newListOfDropdowns;

            /**
             * Setup Events for the FriendsWidget page
             **/

            // Friends Viewbox Height Changed (manual collapsed and expaded)
            // Remove existing event handlers
            _eventAggregator.GetEvent<FriendsWidgetViewBoxHeightChanged>().Unsubscribe(HandleFriendsViewboxHeightChange);
            // The unsubscribe before this makes it safe to build the view model again without
            // adding a second handler.
            _eventAggregator.GetEvent<FriendsWidgetViewBoxHeightChanged>().Subscribe(HandleFriendsViewboxHeightChange);

            // First friend animation shown and should not be showed again
            _eventAggregator.GetEvent<FirstFriendAnimationShown>().Unsubscribe(HandleFirstAnimationShown);
            _eventAggregator.GetEvent<FirstFriendAnimationShown>().Subscribe(HandleFirstAnimationShown);

            // handle first run of the Resize event (really should only be 850)
            HandleFriendsViewboxHeightChange(_currentFriendsWidgetViewBoxHeight);
        }

        /// <summary>
        /// Handle Load method
        /// </summary>
        private void LoadedExecute()
        {
            // Unsubscribe in case its double subscribed
            _eventAggregator.GetEvent<FriendsStateChange>().Unsubscribe(HandleIfShowAnimation);
            // Unsubscribing first means loading the view again leaves exactly one handler.
            _eventAggregator.GetEvent<FriendsStateChange>().Subscribe(HandleIfShowAnimation);

            // An empty stored flag means the tip has never been shown to this user.
            if (string.IsNullOrEmpty(_store.ShowFirstFriendAnimation))
            {
                ShowFirstContactAnimation();
            }
        }

        /// <summary>
        /// Handle Unload method
        /// </summary>
        private void UnloadedExecute()
        {
            // Unloading drops the state handler and hides any tip still on screen. Any pending
            // ten-second timer will still fire later and collapse the tip again.
            _eventAggregator.GetEvent<FriendsStateChange>().Unsubscribe(HandleIfShowAnimation);
            FirstContactVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Handles when the friends popup is actually visible but it will also double check if previously shown
        /// </summary>
        /// <param name="friendsWidgetVisibility">Wether the widget is visible or not</param>
        private void HandleIfShowAnimation(FriendsState friendsWidgetVisibility)
        {
            Log.Info("--> HandleIfShowAnimation");
            // If the UI has loaded, the first time is visible, and previously it hasnt been shown then show the contact
            if (friendsWidgetVisibility == FriendsState.Visible && _store.FriendsWidgetCurrentTab == FriendsTabEnums.Friends && string.IsNullOrEmpty(_store.ShowFirstFriendAnimation) && FirstContactVisibility != Visibility.Visible)
            {
                ShowFirstContactAnimation();
            }
            Log.Info("<-- HandleIfShowAnimation");
        }

        // **************  Event handlers ********************

        /// <summary>
        /// Used when the friends widget size changes to rejig the first contact message to ensure it is positioned to accomodate for dropdowns
        /// </summary>
        /// <param name="height">New Height of the friend widget</param>
        private void HandleFriendsViewboxHeightChange(int height)
        {
            // Kept so that a later change to FriendsPanelHeight can redo the layout with the last
            // known height.
            _currentFriendsWidgetViewBoxHeight = height;

            // (720px(PopUp Height, exclude tiptoe) - Widget Tabs 36px - MessagePopUp Button 32px) / 2 = Middle
            int calculatedHeight = ((_currentFriendsWidgetViewBoxHeight - 36 - 32) / 2);

            // 720 - 36 - 32 - 555 = 97
            int newFriendsContentHeight = _currentFriendsWidgetViewBoxHeight - 36 - 32 - FriendsPanelHeight;

            // Break Middle / 450 - larger friends panel
            int newTopMargin = calculatedHeight - Math.Max(0, FriendsPanelHeight - calculatedHeight);

            FirstContactSetHeight = newFriendsContentHeight;
            FirstContactMargin = new Thickness() { Top = 0, Right = 0, Bottom = newTopMargin, Left = 0 };
        }

        /// <summary>
        /// Shows the first contact tooltip
        /// </summary>
        private void ShowFirstContactAnimation()
        {
            // Immediatly store that it was shown
            // This stops occuring if the app is restarted and the animation would get shown every time
            _store.ShowFirstFriendAnimation = "False";

            FirstContactVisibility = Visibility.Visible;

            // Notify that it has been shown in case that a refresh event has occured
            _eventAggregator.GetEvent<FirstFriendAnimationShown>().Publish();

            //dismiss after 10 seconds
            Task.Run(async () =>
            {
                await Task.Delay(10 * 1000);
                Application.Current.Dispatcher.Invoke(() =>
                {
                    FirstContactVisibility = Visibility.Collapsed;
                });
            });
        }

        /// <summary>
        /// Handles setting the first annimation shown so if the settings reload it doesn't show
        /// </summary>
        private void HandleFirstAnimationShown()
        {
            AccountInfo originalAccInfo = AccountInfoHelper.GetAccountInfoFromLocalStorage();
            // Only the copy in local storage is changed here; the in-memory store was already set
            // when the tip was shown.
            originalAccInfo.ShowFirstFriendAnimation = "False";
            AccountInfo newAccInfo = new AccountInfo(originalAccInfo);
            // Saving is not awaited, so the handler returns before the write finishes and any
            // failure in it goes unobserved.
            AccountInfoHelper.SetAccountInfo(newAccInfo).ConfigureAwait(false);
        }
    }
}
