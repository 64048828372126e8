using System;
using System.Windows;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using System.Windows.Navigation;
using IXVEVO.UnifiedLogin.Storage;
using IXVEVO.UnifiedLogin.Events;
using IXVEVO.UnifiedLogin.Models;
using IXVEVO.UnifiedLogin.OAuth;
using IXVEVO.UnifiedLogin.Utilities;
using IXVEVO.UnifiedLogin.Properties;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;

namespace IXVEVO.UnifiedLogin.ViewModels
{
    public class PrivacySettingsTabContentViewModel : BindableBase, INavigationAware
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly IDialogService _dialogService;
        private static readonly CommonStore _store = new CommonStore();

        internal bool isInitialSearchPrivacyCallFailed;
        internal bool searchPrivacySwapFromNotificationPublished;
        internal bool searchPrivacySelfToggle;

        internal bool isInitialGameInformationPrivacyCallFailed;
        internal bool gameInformationPrivacySwapFromNotificationPublished; 
        internal bool gameInformationPrivacySelfToggle;

        private ObservableCollection<ObservableViewModelObject> _listOfBlockedUsers;
        private Visibility _searchOption;
        private Visibility _gameInformation;
        private bool _isGameInformationToggleOn;
        private bool _isSearchPrivacyToggleOn;
        private int _privacySettingsUnblockWidth;

        /// <summary>
        /// Built from the server stack current when this view model is created. Tests can replace
        /// it through ClientConfigWrapper.
        /// </summary>
        private WELVAVELClientConfig _clientConfig = new WELVAVELClientConfig(_store.CurrentServerStack, "us", "en", false);

        public Visibility GameInformation
        {
            get => _gameInformation;
            set => SetProperty(ref _gameInformation, value);
        }

        public Visibility SearchOption
        {
            get => _searchOption;
            set => SetProperty(ref _searchOption, value);
        }

        public virtual bool IsGameInformationToggleOn
        {
            get => _isGameInformationToggleOn;
            set
            {
                // This also writes the shared CommonStore value and the app setting. Every
                // assignment, including the reverts and the loads, is therefore kept app-wide.
                SetProperty(ref _isGameInformationToggleOn, value);
                // Set the CommonStore static variable value
                CommonStore.IsSocialGameInformationToggleOn = value;
                AppSettingsHelper.SetIsGameActivityPrivacyOn(value);
            }
        }

        public virtual bool IsSearchPrivacyToggleOn
        {
            get => _isSearchPrivacyToggleOn;
            set 
            { 
                // This also writes the shared CommonStore value, so every assignment, including
                // reverts, is seen app-wide.
                SetProperty(ref _isSearchPrivacyToggleOn, value);
                // Set the CommonStore static variable value
                CommonStore.IsSocialSearchPrivacyToggleOn = value;
            }
        }

        public int PrivacySettingsUnblockWidth
        {
            get => _privacySettingsUnblockWidth;
            set => SetProperty(ref _privacySettingsUnblockWidth, value);
        }

        public ObservableCollection<ObservableViewModelObject> ListOfBlockedUsers
        {
            get => _listOfBlockedUsers;
            set => SetProperty(ref _listOfBlockedUsers, value);
        }

        public DelegateCommand<ToggleSwitchStateArgs> ToggleSocialSearchPrivacyCommand { get; set; }
        public DelegateCommand<ToggleSwitchStateArgs> ToggleGameInformationCommand { get; set; }
        public DelegateCommand<object> UnblockUserCommand { get; set; }
        public DelegateCommand UnloadedCommand { get; set; }
        /// <summary>
        /// Internal and settable so tests can replace these helpers.
        /// </summary>
        internal FriendsWidgetHelper FriendsWidgetHelperWrapper { get; set; } = new FriendsWidgetHelper(false);
        internal AppSettingsHelper AppSettingsHelperWrapper { get; set; } = new AppSettingsHelper();
        internal AnalyticsBridge AnalyticsBridgeWrapper { get; set; }

        internal virtual WELVAVELClientConfig ClientConfigWrapper
        {
            get => _clientConfig;
            set => _clientConfig = value;
        }

        public PrivacySettingsTabContentViewModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            _dialogService = CommonServiceLocator.ServiceLocator.Current.GetInstance<IDialogService>();

            //Create new Object since this we dont want to load the stale friends and user list from a previous session
            AppSettingsHelperWrapper = new AppSettingsHelper();
            AnalyticsBridgeWrapper = new AnalyticsBridge();

            //Command for toggling the social search privacy option
            ToggleSocialSearchPrivacyCommand = new DelegateCommand<ToggleSwitchStateArgs>(ToggleSocialSearchPrivacyExecute);
            ToggleGameInformationCommand = new DelegateCommand<ToggleSwitchStateArgs>(ToggleGameInformationExecute);

            // Command for the unblock button
            UnblockUserCommand = new DelegateCommand<object>(UnblockUserExecute);

            // Command for when the privacy settings tab content view is unloaded/closed
            UnloadedCommand = new DelegateCommand(UnloadedCommandExecute);

            SubscribeUpdateEvents();

            //This loads the user interface for the privacy settings
            LoadSettings();
        }

        private void SubscribeUpdateEvents()
        {
            // Unsubscribing first keeps a handler for this instance from being added twice. The UI
            // thread option is needed because the handlers replace bound properties.
            _eventAggregator.GetEvent<UpdateFriendsList>().Unsubscribe(UpdateBlockedListCommand);
            _eventAggregator.GetEvent<UpdateFriendsList>().Subscribe(UpdateBlockedListCommand, ThreadOption.UIThread);

            _eventAggregator.GetEvent<UpdatePrivacySettings>().Unsubscribe(UpdatePrivacySettingsCommand);
            _eventAggregator.GetEvent<UpdatePrivacySettings>().Subscribe(UpdatePrivacySettingsCommand, ThreadOption.UIThread);

            _eventAggregator.GetEvent<UpdateGameInformationPrivacySettings>().Unsubscribe(UpdateGameInformationPrivacySettingsCommand);
            _eventAggregator.GetEvent<UpdateGameInformationPrivacySettings>().Subscribe(UpdateGameInformationPrivacySettingsCommand, ThreadOption.UIThread);
        }

        /// <summary>
        /// Returns the localized text for the UnblockUser button on the Friends Tab
        /// </summary>
        /// <returns>String that represents the "Unblock" button string</returns>
        internal virtual string GetPrivacySettingsUnblockText()
        {
            return Resources.PrivacySettingsUnblock_Text;
        }

        /// <summary>
        /// Loads the Privacy Settings menu options.
        /// </summary>
        internal void LoadSettings()
        {
            if (_store.IsFriendsToggleEnabled)
            {
                FriendsWidgetHelperWrapper.InitializeSocialData();
            }

            // get Search Privacy and Game information toggle settingfields from CommonStore and assigning it to the controls
            IsSearchPrivacyToggleOn = GetIsSocialSearchPrivacyToggleOn() ?? false;
            IsGameInformationToggleOn = GetIsSocialGameInformationToggleOn() ?? false;

            // Set before the blocked list is read, so FriendsWidgetHelper knows this tab is open.
            // It is cleared again when the view unloads.
            FriendsWidgetHelper.PrivacyScreenOpen = true;
            ObservableCollection<FriendsWidgetHelper.FriendsListObject> list = FriendsWidgetHelperWrapper.getListOfBlockedUsers();

            ObservableCollection<ObservableViewModelObject> newList = new ObservableCollection<ObservableViewModelObject>();

            // Populates a new observable collection to be consumed by the UI
            foreach (var user in list)
            {
                newList.Add(new ObservableViewModelObject(new FriendsWidgetListItemViewModel(_eventAggregator, _dialogService,
                    user, FriendsWidgetDropDownEnums.Blocked)));
            }

            // Set the "ListOfBlockedUsers" to the new list
            ListOfBlockedUsers = newList;

            // The search option stays hidden for China users. Otherwise its visibility keeps its
            // current value.
            if (_store.IsChinaUser)
            {
                SearchOption = Visibility.Collapsed;
            }

            // Sizes the Unblock Button appropriately for the current language
            if (GetPrivacySettingsUnblockText().Length <= 7)
            {
                PrivacySettingsUnblockWidth = 92;
            }
            else if (GetPrivacySettingsUnblockText().Length <= 15)
            {
                PrivacySettingsUnblockWidth = 130;
            }
            else
            {
                PrivacySettingsUnblockWidth = 175;
            }

            // The game information option is shown only when the app setting allows it and the
            // user is not a China user.
            GameInformation = AppSettingsHelperWrapper.ReadGameInformationPrivacyToggleWrapper() && !_store.IsChinaUser ?
                Visibility.Visible : Visibility.Collapsed;
        }

        internal virtual bool? GetIsSocialSearchPrivacyToggleOn()
        {
            return CommonStore.IsSocialSearchPrivacyToggleOn;
        }

        internal virtual bool? GetIsSocialGameInformationToggleOn()
        {
            return CommonStore.IsSocialGameInformationToggleOn;
        }

        /// <summary>
        /// Updates the UI with the latest Game Information Privacy setting.
        /// </summary>
        private void UpdateGameInformationPrivacySettingsCommand()
        {
            // If the Privacy setting is changed by the UI, then no need to update UI
            if (gameInformationPrivacySelfToggle == true)
            {
                gameInformationPrivacySelfToggle = false;
                gameInformationPrivacySwapFromNotificationPublished = false;
            }
            else
            {
                // Global event when the Privacy setting is changed (by the tray likely).
                gameInformationPrivacySwapFromNotificationPublished = true;
                // Runs when the setting changed outside this tab, for example from the tray. The
                // swap flag makes the next toggle command, raised by the switch moving to this new
                // value, skip the server call. The value set is the negation of the stored
                // setting, and true when that setting is null.
                IsGameInformationToggleOn = !GetIsSocialGameInformationToggleOn() ?? true;
            }
        }

        /// <summary>
        /// Updates the UI and PrivacySetting when the UI Toggle has been changed.
        /// </summary>
        /// <param name="sa"></param>
        private void ToggleGameInformationExecute(ToggleSwitchStateArgs sa)
        {
            // Set before anything else so that an UpdateGameInformationPrivacySettings event
            // raised by this change is taken as our own and does not flip the switch back.
            gameInformationPrivacySelfToggle = true;

            // This command was raised by the switch following an outside change, so the value is
            // already saved. Both flags are cleared and only the widget state is refreshed.
            if (gameInformationPrivacySwapFromNotificationPublished)
            {
                gameInformationPrivacySwapFromNotificationPublished = false;
                gameInformationPrivacySelfToggle = false;

                // refresh widget here
                string thisUserState = UserStateStorage.GetUserState();
                ClientConfigWrapper.CalculateAndUpdateConsolidatedState(thisUserState);

                return;
            }

            IsGameInformationToggleOn = sa.On;

            //do not send init state to server. init state should only be read from server
            if (isInitialGameInformationPrivacyCallFailed == false)
            {
                var newSetting = sa.On ? "on" : "off";
                var oldSetting = sa.On ? "off" : "on";

                // Calling this as sync causes the UI to hang
                Task.Run(() =>
                {
                    if (ClientConfigWrapper.UpdatePrivacySetting("gameInformationPrivacy", newSetting) == false)
                    {
                        // Revert back if failed to set setting
                        isInitialGameInformationPrivacyCallFailed = true;

                        Log.Error("Failed to update Game Information Privacy setting to " + newSetting + ". Setting back to " + oldSetting + ".");
                        // The setter raises PropertyChanged and writes CommonStore, so it is
                        // marshalled back to the UI thread from the worker task.
                        Application.Current.Dispatcher.Invoke(() => IsGameInformationToggleOn = !sa.On);

                        #region OmniBannerEvent

                        _eventAggregator.GetEvent<SetFriendsErrorBannerTextAndOpen>().Publish(Resources.FriendsErrorSetPrivacySettingsFailed);

                        #endregion OmniBannerEvent
                    }
                    else
                    {
                        // refresh widget here
                        string thisUserState = UserStateStorage.GetUserState();
                        ClientConfigWrapper.CalculateAndUpdateConsolidatedState(thisUserState);
                    }
                });
            }
            else
            {
                // reset the flag. We don't care if it fails for init state since that is expected to fail
                isInitialGameInformationPrivacyCallFailed = false;
            }
        }


        /// <summary>
        /// Updates the UI with the latest Privacy setting
        /// </summary>
        private void UpdatePrivacySettingsCommand()
        {
            // If the Privacy setting is changed by the UI, then no need to update UI
            if (searchPrivacySelfToggle == true)
            {
                searchPrivacySelfToggle = false;
                searchPrivacySwapFromNotificationPublished = false;
            }
            else
            {
                // Global event when the Privacy setting is changed (by the tray likely).
                searchPrivacySwapFromNotificationPublished = true;
                // Runs when the setting changed outside this tab. The swap flag makes the next
                // toggle command, raised by the switch moving, return without saving. The value
                // set is the negation of the stored setting, and true when that setting is null.
                IsSearchPrivacyToggleOn = !GetIsSocialSearchPrivacyToggleOn() ?? true;
            }
        }

        /// <summary>
        /// Updates the UI and PrivacySetting when the UI Toggle has been changed
        /// </summary>
        /// <param name="sa"></param>
        private void ToggleSocialSearchPrivacyExecute(ToggleSwitchStateArgs sa)
        {
            // Set before anything else so that an UpdatePrivacySettings event raised by this
            // change is taken as our own and does not flip the switch back.
            searchPrivacySelfToggle = true;

            // This command was raised by the switch following an outside change, so nothing is
            // sent. Both flags are cleared so the next user toggle is saved as usual.
            if (searchPrivacySwapFromNotificationPublished == true)
            {
                searchPrivacySwapFromNotificationPublished = false;
                searchPrivacySelfToggle = false;
                return;
            }

            IsSearchPrivacyToggleOn = sa.On;

            //do not send init state to server. init state should only be read from server
            if (isInitialSearchPrivacyCallFailed == false)
            {
                var newSetting = sa.On ? "on" : "off";
                var oldSetting = sa.On ? "off" : "on";

                // Calling this as sync causes the UI to hang
                Task.Run(() =>
                {
                    if (ClientConfigWrapper.UpdatePrivacySetting("searchPrivacy", newSetting) == false)
                    {
                        // Revert back if failed to set setting
                        isInitialSearchPrivacyCallFailed = true;

                        Log.Error("Failed to update Search Privacy setting to " + newSetting + ". Setting back to " + oldSetting + ".");
                        // The setter raises PropertyChanged and writes CommonStore, so it is
                        // marshalled back to the UI thread from the worker task.
                        Application.Current.Dispatcher.Invoke(() => IsSearchPrivacyToggleOn = !sa.On);

                        #region OmniBannerEvent
                        
                        _eventAggregator.GetEvent<SetFriendsErrorBannerTextAndOpen>().Publish(Resources.FriendsErrorSetPrivacySettingsFailed);
                        
                        #endregion OmniBannerEvent
                    }
                });
            }
            else
            {
                // reset the flag. We don't care if it fails for init state since that is expected to fail
                isInitialSearchPrivacyCallFailed = false;
            }
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // The view unloads when the tab is left and this instance is reused, so the handlers
            // and the open flag cleared on unload are restored here.
            SubscribeUpdateEvents();
            FriendsWidgetHelper.PrivacyScreenOpen = true;
            // The task is not awaited, so the tracking runs without blocking navigation.
            AnalyticsBridgeWrapper.SetCurrentViewAndTrackViewWrapper("/socialprivacy").ConfigureAwait(false); 
            bool privacyRefreshRequired = false;
            // Null means the setting has not been read from the server yet. The switch shows on
            // until the asynchronous load below replaces it.
            if (GetIsSocialSearchPrivacyToggleOn() == null)
            {
                IsSearchPrivacyToggleOn = true;
                privacyRefreshRequired = true;
            }
            // Raised even when the value did not change, so a view that is navigated back to
            // rebinds to the current value.
            RaisePropertyChanged(nameof(IsSearchPrivacyToggleOn));
            if (GetIsSocialGameInformationToggleOn() == null)
            {
                IsGameInformationToggleOn = true;
                privacyRefreshRequired = true;
            }
            RaisePropertyChanged(nameof(IsGameInformationToggleOn));
            if (privacyRefreshRequired)
            {
                FriendsWidgetHelperWrapper.LoadPrivacySearchSettingAsync();
            }
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Always true, so Prism reuses this instance on every navigation to the view.
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        // Is the UnblockUser button pressed?
        private void UnblockUserExecute(object userObj)
        {
            // This cast throws if the command parameter is not a FriendsListObject.
            FriendsWidgetHelper.FriendsListObject user = (FriendsWidgetHelper.FriendsListObject)userObj;
            DialogParameters view = new DialogParameters
            {
                { "TargetUser", user },
                { "ViewEnum", CommonModalViewEnum.ActionConfirmationModal }
            };

            // The unblock itself happens in the confirmation modal. The resulting list change
            // comes back through the UpdateFriendsList event.
            _dialogService.ShowDialog("BaseModal", view, null);
        }

        // Has the FriendsWidgetHelper updated the list of blocked users?
        private void UpdateBlockedListCommand(FriendsWidgetHelper.UpdateFriendsListObject blockedUserObj)
        {
            // The same event carries every list type, so updates for lists other than the blocked
            // list are ignored.
            if (blockedUserObj.ListType != FriendsWidgetDropDownEnums.Blocked)
            {
                return;
            }

            ObservableCollection<ObservableViewModelObject> newList = new ObservableCollection<ObservableViewModelObject>();

            // Populates a new observable collection to be consumed by the UI
            foreach (var user in blockedUserObj.ListToUpdate)
            {
                newList.Add(new ObservableViewModelObject(new FriendsWidgetListItemViewModel(_eventAggregator, _dialogService,
                    user, blockedUserObj.ListType)));
            }

            // Set the "ListOfBlockedUsers" to the new list
            ListOfBlockedUsers = newList;
        }

        private void UnloadedCommandExecute()
        {
            // Necessary since this event is subscribed in a DispatcherObject
            _eventAggregator.GetEvent<UpdatePrivacySettings>().Unsubscribe(UpdatePrivacySettingsCommand);
            _eventAggregator.GetEvent<UpdateGameInformationPrivacySettings>().Unsubscribe(UpdateGameInformationPrivacySettingsCommand);
            _eventAggregator.GetEvent<UpdateFriendsList>().Unsubscribe(UpdateBlockedListCommand);

            // When the privacy screen is closed, register that we are no longer in that window
            // so that we do not update the user list on the privacy tab.
            FriendsWidgetHelper.PrivacyScreenOpen = false;
        }
    }
}
