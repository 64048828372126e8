/*
 * Builds the tab list for the privacy settings modal and swaps the content region to match the
 * selected tab. The constructor adds a privacy tab when the friends feature is on, unless the user
 * is a China user located in China; otherwise it preselects notification settings. It adds a
 * notification tab unless all notification categories are blocked. OnDialogOpened can force the
 * notification tab, and LoadedCommand applies _selectedTab through HandleTabClick, which marks the
 * matching tab and navigates the region. Closing publishes a notification settings event and then
 * raises RequestClose.
 */
using System;
using System.Collections.ObjectModel;
using IXVEVO.UnifiedLogin.DialogAware;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using Prism.Services.Dialogs;
using IXVEVO.UnifiedLogin.Utilities;
using IXVEVO.UnifiedLogin.Models;
using System.Windows;
using IXVEVO.UnifiedLogin.Events;
using IXVEVO.UnifiedLogin.Properties;
using IXVEVO.UnifiedLogin.Storage;

namespace IXVEVO.UnifiedLogin.ViewModels
{
    public class PrivacySettingsModalViewModel : DialogAwareBindableBase
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly IRegionManager _regionManager;
        private readonly IDialogService _dialogService;
        private PrivacySettingTabEnums _currentTabActive;
        private ObservableCollection<PrivacySettingTabs> _privacySettingTabsCollection;
        /// <summary>
        /// Holds either an enum value or its name as a string; HandleTabClick parses it through
        /// ToString, so both forms work.
        /// </summary>
        internal object _selectedTab = PrivacySettingTabEnums.PrivacySettings;
        private AnalyticsBridge _analyticsBridge = new AnalyticsBridge();
        public ObservableCollection<PrivacySettingTabs> PrivacySettingTabsCollection
        {
            get { return _privacySettingTabsCollection; }
            set
            {
                SetProperty(ref _privacySettingTabsCollection, value);
            }
        }

        public override event Action<IDialogResult> RequestClose;

        public PrivacySettingTabEnums CurrentTabActive
        {
            get { return _currentTabActive; }
            set
            {
                SetProperty(ref _currentTabActive, value);
            }
        }

        internal AnalyticsBridge AnalyticsBridgeWrapper
        {
            get
            {
                return _analyticsBridge;
            }
            set
            {
                SetProperty(ref _analyticsBridge, value);
            }
        }

        /// <summary>
        /// Each get creates a new command bound to HandleTabClick; CloseCommand does the same for
        /// closing.
        /// </summary>
        public DelegateCommand<object> HandlePrivacySettingsTabPressed
        {
            get
            {
                return new DelegateCommand<object>(HandleTabClick);
            }
        }

        public DelegateCommand CloseCommand
        {
            get
            {
                return new DelegateCommand(CloseCommonModalEventHandler);
            }
        }

        public DelegateCommand LoadedCommand { get; set; }

        public PrivacySettingsModalViewModel(IEventAggregator eventAggregator, IRegionManager regionManager, IDialogService dialogService)
        {
            _eventAggregator = eventAggregator;
            _regionManager = regionManager;
            _dialogService = dialogService;
            LoadedCommand = new DelegateCommand(LoadedExecute);
            // Replaces the bridge created by the field initializer, raising PropertyChanged
            // through the setter.
            AnalyticsBridgeWrapper = new AnalyticsBridge();
            PrivacySettingTabsCollection = new ObservableCollection<PrivacySettingTabs>();
            CommonStore store = new CommonStore();
            // The friends toggle is read through the overridable settings reader and written into
            // the store before the tab decisions below read it.
            CommonSettings commonSettings = GetCommonSettings();
            store.IsFriendsToggleEnabled = commonSettings.FriendsToggle;
            Log.Info(String.Format("PrivacySettingsModalViewModel: Friend Feature Status: {0}", store.IsFriendsToggleEnabled));
            if (store.IsFriendsToggleEnabled)
            {
                // Friends on and not a China user, or a China user outside China, adds the privacy
                // tab. Friends off, or a China user in China, leaves it out and preselects
                // notifications.
                if (store.IsChinaUser)
                {
                    if (!store.IsInChina)
                    {
                        PrivacySettingTabsCollection.Add(new PrivacySettingTabs(Properties.Resources.PrivacySettings_Text, Visibility.Visible, PrivacySettingTabEnums.PrivacySettings));
                    }
                    else
                    {
                        _selectedTab = PrivacySettingTabEnums.NotificationSettings;
                    }
                }
                else
                {
                    PrivacySettingTabsCollection.Add(new PrivacySettingTabs(Properties.Resources.PrivacySettings_Text, Visibility.Visible, PrivacySettingTabEnums.PrivacySettings));
                }
            }
            else
            {
                _selectedTab = PrivacySettingTabEnums.NotificationSettings;
            }
            if (store.IsNotificationSettingsEnabled)
            {
                // A blocked list containing ALL suppresses the notification tab; if the privacy
                // tab was also left out, the collection is empty.
                if (!store.BlockedNotificationCategoryList.Contains("ALL"))
                {
                    // Added Collapsed while the privacy tab starts Visible; HandleTabClick later
                    // sets every tab's visibility from the selection.
                    PrivacySettingTabsCollection.Add(new PrivacySettingTabs(Properties.Resources.NotificationSettings_Text, Visibility.Collapsed, PrivacySettingTabEnums.NotificationSettings));
                }
            }
        }

        public override void OnDialogOpened(IDialogParameters parameters)
        {
            if (parameters != null)
            {
                string navigateTo;
                // Null parameters or a missing key keep the constructor's choice; only the exact
                // value NotificationSettings overrides it, and any other value is ignored.
                string result = parameters.TryGetValue("NavigateTo", out navigateTo) ? navigateTo : string.Empty;
                if (!string.IsNullOrEmpty(result) && result.Equals("NotificationSettings"))
                {
                    _selectedTab = PrivacySettingTabEnums.NotificationSettings;
                }
            }
        }

        private void LoadedExecute()
        {
            HandleTabClick(_selectedTab);
        }

        internal virtual void HandleTabClick(object selectedTab)
        {
            _selectedTab = selectedTab;
            CommonStore store = new CommonStore();
            // selectedTab must be non-null because ToString is called on it, and its text must
            // name an enum member, such as the string NotificationSettings or the enum value
            // itself; otherwise Enum.Parse throws.
            CurrentTabActive = (PrivacySettingTabEnums)Enum.Parse(typeof(PrivacySettingTabEnums), selectedTab.ToString());
            for (int i = 0; i < PrivacySettingTabsCollection.Count; i++)
            {
                PrivacySettingTabs privacySetting = PrivacySettingTabsCollection[i];
                // Only the tab matching CurrentTabActive becomes selected and visible; if no tab
                // matches, all are collapsed but navigation below still runs.
                var isSelected = privacySetting.ParameterTabEnum == CurrentTabActive;
                privacySetting.IsSelected = isSelected;
                privacySetting.PrivacySettingsTabVisibility = isSelected ? Visibility.Visible : Visibility.Collapsed;
            }
            // Raised explicitly because the collection reference did not change, so SetProperty
            // would not notify the bindings.
            RaisePropertyChanged("PrivacySettingTabsCollection");
            switch (CurrentTabActive)
            {
                case PrivacySettingTabEnums.PrivacySettings:
                    _regionManager.RequestNavigate("PrivacySettingsContentRegion",
                        "PrivacySettingsTabContentView");
                    break;
                // Only the notification tab publishes the analytics event and tracks the view; the
                // tracking tasks are not awaited.
                case PrivacySettingTabEnums.NotificationSettings:
                    _regionManager.RequestNavigate("PrivacySettingsContentRegion",
                        "NotificationSettingsView");
                    _eventAggregator.GetEvent<UnifiedNotificationSettingsEventAnalytics>().Publish(CurrentTabActive.ToString());
                    AnalyticsBridgeWrapper.SetCurrentViewAndTrackViewWrapper("/notificationsettings").ConfigureAwait(false);
                    AnalyticsBridgeWrapper.TrackNotificationEventWrapper(AnalyticsLibraryEnums.EventActionNames.NotificationSettings, AnalyticsLibraryEnums.EventLabelNames.fromSettingsView.ToString()).ConfigureAwait(false);
                    break;
            }
        }

        /// <summary>
        /// Used for UTs to trap access to CommonSettingsPublisherStorage..
        /// </summary>
        /// <returns>CommonSettings</returns>
        internal virtual CommonSettings GetCommonSettings()
        {
            return CommonSettingsPublisherStorage.Instance.ReadCommonSettings();
        }

        private void CloseCommonModalEventHandler()
        {
            // The notification settings event is published before RequestClose is raised.
            _eventAggregator.GetEvent<NotificationSettingsHandlerEvent>().Publish();
            DialogResult r = new DialogResult(ButtonResult.None, new DialogParameters());
            RequestClose?.Invoke(r);
        }
    }
}
