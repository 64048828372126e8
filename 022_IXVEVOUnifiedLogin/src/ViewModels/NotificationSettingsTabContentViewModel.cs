/*
 * Keeps the list of notification categories with their on/off and alert style choices. The list is
 * loaded from the registry service at construction, missing defaults and display text are filled
 * in, and categories in the shared store's blocked list are dropped. Clicking a category in the
 * menu puts a copy of that entry in NotificationSettings for the details view, and any change to
 * that copy marks the view model dirty. Going back, or the settings handler event, copies the
 * edits into the matching list entry, records analytics for what changed, writes the whole list to
 * the registry and publishes it. The friends toggle in the static store decides whether
 * FRIEND_SOCIAL counts as a category.
 */
using IXVEVO.UnifiedLogin.Events;
using IXVEVO.UnifiedLogin.Properties;
using IXVEVO.UnifiedLogin.Services;
using IXVEVO.UnifiedLogin.Storage;
using IXVEVO.UnifiedLogin.Utilities;
using IXVEVO.UnifiedLogin.Services.Registry;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace IXVEVO.UnifiedLogin.ViewModels
{
    public class NotificationSettingsTabContentViewModel : BindableBase
    {
        private readonly IEventAggregator _eventAggregator;
        private ObservableCollection<NotificationSettings> _notificationSettingList;
        private NotificationSettings _notificationSettings;
        /// <summary>
        /// Set true by a menu click and false by the back command.
        /// </summary>
        private bool _loadDetailsView = false;
        /// <summary>
        /// Set only by PropertyChanged on the edited copy. It gates saving in the back command,
        /// which clears it, and in the handler event, which leaves it as it is.
        /// </summary>
        internal bool _isDirty = false;
        /// <summary>
        /// Static, so every instance shares one store, and each constructor overwrites
        /// IsFriendsToggleEnabled for all of them.
        /// </summary>
        private static readonly CommonStore _store = new CommonStore();
        private AnalyticsBridge _analyticsBridge;
        private readonly IRegistryService _registryService;

        /// <summary>
        /// Virtual, so a subclass can supply settings instead of reading storage; it is called from
        /// the constructor, so an override runs before the derived constructor body.
        /// </summary>
        internal virtual CommonSettings GetCommonSettings()
        {
            var commonSettings = CommonSettingsPublisherStorage.Instance.ReadCommonSettings();
            return commonSettings;
        }

        /// <summary>
        ///     Defines NotificationSettingsList As A ObservableCollection
        /// </summary>
        public ObservableCollection<NotificationSettings> NotificationSettingsList
        {
            get
            {
                // Created lazily, so readers never get null even before the constructor assigns a
                // collection.
                if (_notificationSettingList == null)
                {
                    _notificationSettingList = new ObservableCollection<NotificationSettings>();
                }
                return _notificationSettingList;
            }
            set
            {
                // SetProperty already raises PropertyChanged when the value differs; the extra
                // call raises it again every time, even when nothing changed.
                SetProperty(ref _notificationSettingList, value);
                RaisePropertyChanged(nameof(NotificationSettingsList));
            }
        }

        public bool LoadDetailsView
        {
            get { return _loadDetailsView; }
            set
            {
                SetProperty(ref _loadDetailsView, value);
                RaisePropertyChanged(nameof(LoadDetailsView));
            }

        }

        /// <summary>
        ///    Defines the selected NotificationSettings
        /// </summary>
        public virtual NotificationSettings NotificationSettings
        {
            get { return _notificationSettings; }
            set
            {
                SetProperty(ref _notificationSettings, value);
                RaisePropertyChanged(nameof(NotificationSettings));
            }
        }

        public DelegateCommand BackToNotificationSettingsCommand { get; set; }
        public DelegateCommand LoadedCommand { get; set; }
        public DelegateCommand UnloadedCommand { get; set; }

        /// <summary>
        /// Gets and sets the AnalyticsBridge
        /// </summary>
        internal AnalyticsBridge AnalyticsBridgeWrapper
        {
            get { return _analyticsBridge; }
            // Replacing the bridge here changes every later analytics call, because this property
            // and _analyticsBridge read the same field.
            set { _analyticsBridge = value; }
        }
        /// <summary>
        /// Filled by LoadDefaultNotificationCategory, which only appends and never clears, so each
        /// SetDefaultOptions call adds the names again.
        /// </summary>
        readonly List<string> _defaultNotificationCategory = new List<string>();

        /// <summary>
        ///  NotificationSettingsTabContentViewModel Constructor.
        /// </summary>
        public NotificationSettingsTabContentViewModel(IEventAggregator eventAggregator,
            IRegistryService registryService)
        {

            this._eventAggregator = eventAggregator;
            this._analyticsBridge = new AnalyticsBridge();
            this._registryService = registryService;
            BackToNotificationSettingsCommand = new DelegateCommand(BackToNotificationSettingsCommandExecute);
            NotificationSettingsList = new ObservableCollection<NotificationSettings>();
            LoadedCommand = new DelegateCommand(LoadedCommandExecute);
            UnloadedCommand = new DelegateCommand(UnloadedCommandExecute);
            // Settings are read before any category work because the friends toggle decides how
            // many defaults exist and whether FRIEND_SOCIAL is valid.
            var commonSettings = GetCommonSettings();
            _store.IsFriendsToggleEnabled = commonSettings.FriendsToggle;
            Log.Info($"NotificationSettingsTabContentViewModel: Friend Feature Status: {_store.IsFriendsToggleEnabled}");
            _eventAggregator.GetEvent<NotificationSettingsHandlerEvent>().Unsubscribe(
                NotificationSettingsHandlerEventExecute);
            _eventAggregator.GetEvent<NotificationSettingsHandlerEvent>().Subscribe(NotificationSettingsHandlerEventExecute);
            // Loading comes last because the list, the defaults and the display text all depend on
            // the toggle stored just above.
            LoadNotificationSettingsFromRegistry();
        }

        /// <summary>
        ///    This method gets the default notification list.
        /// </summary>
        internal void LoadDefaultNotificationCategory(List<string> notificationCategories)
        {
            // Appends to the caller's list without clearing it. With the friends toggle on, the
            // four fixed names plus FRIEND_SOCIAL give five; otherwise there are four, matching
            // the threshold in LoadNotificationSettingsFromRegistry.
            Log.Info($"LoadDefaultNotificationCategory: Friend Feature Status: {_store.IsFriendsToggleEnabled}");
            notificationCategories.Add("ALERTS_AND_EVENTS");
            notificationCategories.Add("APP_UPDATES");
            notificationCategories.Add("FEATURE_UPDATES");
            notificationCategories.Add("EVENT_BASED");
            if (_store.IsFriendsToggleEnabled)
            {
                notificationCategories.Add("FRIEND_SOCIAL");
            }
            Log.Info($"LoadDefaultNotificationCategory, notificationCategoriesCount: {notificationCategories.Count}");
        }

        /// <summary>
        /// This Method publish the NotificationSettingsEvent to Settings & NotificaitonEvents settings views.
        /// </summary>
        private void NotificationSettingsHandlerEventExecute()
        {
            // Unsubscribes itself first, so this instance acts on at most one publish of the
            // event; only the constructor subscribes it.
            _eventAggregator.GetEvent<NotificationSettingsHandlerEvent>().Unsubscribe(NotificationSettingsHandlerEventExecute);
            // Nothing is saved unless the edited copy changed and a copy exists.
            if (_isDirty && NotificationSettings != null)
            {
                // The alert style is forced to the upper-case TOAST name before it is copied into
                // the list.
                NotificationSettings.AlertStyle = NotificationAlertType.TOAST.ToString().ToUpper();
                var notificationSettingObj = NotificationSettingsList.FirstOrDefault(x => x.Category == NotificationSettings.Category);
                if (notificationSettingObj == null)
                {
                    /* to add new nofitification settings which are not present in default list */
                    CreateNewNotificationIfNoneExistsInSettingsList();
                }
                else
                {
                    /* to loads notificationn settings present in  default list*/
                    ProcessNotificationFromList(notificationSettingObj);
                }
                Log.Info($"{nameof(NotificationSettingsHandlerEventExecute)} Category {NotificationSettings.Category} _isDirty is {_isDirty}");
                // The whole list, not just the changed entry, is written and then published, so
                // listeners receive the same state that was saved.
                _registryService.UpdateNotificationsSettingsInRegistry(NotificationSettingsList);
                _eventAggregator.GetEvent<NotificationSettingsEvent>().Publish(NotificationSettingsList);
            }
        }

        /// <summary>
        /// Copies the edited copy's choices into the list entry and sends analytics only where a
        /// value changes. An enable change sends "Yes" or "No"; a floating change sends TOAST, but
        /// only while notifications are enabled.
        /// </summary>
        internal void ProcessNotificationFromList(NotificationSettings notificationSettingObj)
        {
            string categoryAlertStyle;
            categoryAlertStyle = NotificationAlertType.TOAST.ToString();
            var enableNotification = NotificationSettings.EnableNotification ? "Yes" : "No";

            // The comparison must come before the assignment below; copying first would hide every
            // change from analytics.
            if (notificationSettingObj.EnableNotification != NotificationSettings.EnableNotification)
            {
                NotificationSettingsAnalytics(NotificationSettings.Category, enableNotification, true);
            }
            notificationSettingObj.EnableNotification = NotificationSettings.EnableNotification;
            if (NotificationSettings.EnableNotification)
            {
                if (notificationSettingObj.IsFloatNotificationSelected !=
                    NotificationSettings.IsFloatNotificationSelected)
                {
                    NotificationSettingsAnalytics(NotificationSettings.Category, categoryAlertStyle, true);
                }
            }


            /* Mutliple Alert Settings property Added */
            notificationSettingObj.AlertStyle = NotificationSettings.AlertStyle;
            notificationSettingObj.IsFloatNotificationSelected = NotificationSettings.IsFloatNotificationSelected;

            /* Alert Settings Property Added */
            notificationSettingObj.IsToastNotificationSelected = NotificationSettings.IsToastNotificationSelected;

            /* On and off by Category Alert */
            if (NotificationSettings.Category == "ALERTS_AND_EVENTS")
            {
                /* Add on and off by Category in AE */
                CreateAssociatedNotificationSettings();
                // Runs after CreateAssociatedNotificationSettings, so both the newly added and any
                // earlier WELCOME, GALLERY and REWARDS entries take the new enable value.
                SetAssociatedNotificationList();
            }
        }

        /// <summary>
        /// Adds a copy of the edited settings, but CategoryToDisplay and NotificationDetailsText
        /// are not copied into it.
        /// </summary>
        internal void CreateNewNotificationIfNoneExistsInSettingsList()
        {
            NotificationSettingsList.Add(new NotificationSettings()
            {
                Category = NotificationSettings.Category,
                EnableNotification = NotificationSettings.EnableNotification,
                AlertStyle = NotificationSettings.AlertStyle,
                IsFloatNotificationSelected = NotificationSettings.IsFloatNotificationSelected,
                IsToastNotificationSelected = NotificationSettings.IsToastNotificationSelected
            });
            // Only adds the associated entries; no SetAssociatedNotificationList pass follows,
            // since the new entries already copy the enable value.
            if (NotificationSettings.Category == "ALERTS_AND_EVENTS")
            {
                CreateAssociatedNotificationSettings();
            }
        }

        /// <summary>
        /// To set default notification settings
        /// </summary>
        private void SetDefaultOptions()
        {
            LoadDefaultNotificationCategory(_defaultNotificationCategory);
            Log.Info($"SetDefaultOptions: defaultNotificationCategoryCount: {_defaultNotificationCategory.Count}");
            // Only categories missing from the list are added, so saved choices win over defaults.
            // For example, with saved APP_UPDATES and EVENT_BASED and the toggle off,
            // ALERTS_AND_EVENTS and FEATURE_UPDATES are appended.
            for (var index = 0; index < _defaultNotificationCategory.Count; index++)
            {
                NotificationSettings isCategoryPresent = null;
                if (NotificationSettingsList.Count > 0)
                {
                    isCategoryPresent =
                       NotificationSettingsList.FirstOrDefault(x => x.Category == _defaultNotificationCategory[index]);
                }

                if (isCategoryPresent == null)
                {
                    NotificationSettings ns = SetNotificationSettings(_defaultNotificationCategory[index]);
                    // SetNotificationSettings returns null for a category that IsValidCatagory
                    // rejects, and such a category is skipped.
                    if (ns != null)
                    {
                        /// Adding the default setting in NotificationSettingsList
                        NotificationSettingsList.Add(ns);
                    }
                }
            }
            if (NotificationSettingsList.Count > 0)
            {
                // The first entry itself, not a copy, becomes NotificationSettings; no
                // PropertyChanged handler is attached here, so edits to it do not set _isDirty.
                NotificationSettings = NotificationSettingsList.FirstOrDefault();
            }
        }

        /// <summary>
        ///  This Method Loads Notification Settigns View from Selected item.
        /// </summary>
        private void NotificationMenuClickHandlerEventExecute(string subMenuName)
        {
            Log.Info("NotificationMenuClickHandlerEventExecute subMenuName is " + subMenuName);
            LoadDetailsView = true;
            // The category's copy must be built before the handler is attached, because the
            // handler goes on the new object.
            LoadNotificaitonSettignsAsPerCategory(subMenuName);
            // Removing before adding leaves one handler if the same object is reused; each click
            // normally produces a new copy.
            NotificationSettings.PropertyChanged -= NotificationSettings_PropertyChanged;
            NotificationSettings.PropertyChanged += NotificationSettings_PropertyChanged;
            // Not an alert, so this tracks the settings screen view and returns the category with
            // a screen suffix, which is published as the label.
            var analyticsEventLabel = NotificationSettingsAnalytics(subMenuName, AnalyticsLibraryEnums.EventLabelNames.fromSettingsView.ToString());
            _eventAggregator.GetEvent<UnifiedNotificationSettingsEventAnalytics>().Publish(analyticsEventLabel);
        }
        /// <summary>
        /// This Method Recieves Changes in properties of NotificationSettings Object
        /// </summary>
        private void NotificationSettings_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Any property change marks the copy dirty, even one that restores the old value.
            _isDirty = true;
        }

        /// <summary>
        /// This Method  gets the proper notification category based on internal category
        /// </summary>
        internal string NotificationUIcategoryConversion(string category)
        {
            Log.Info($"NotificationUIcategoryConversion: Friend Feature Status: {_store.IsFriendsToggleEnabled}");
            // The ifs are independent and the names are distinct, so at most one sets the text. An
            // unknown name, or FRIEND_SOCIAL with the toggle off, returns the empty string.
            String convertedCategory = "";
            if (category == "ALERTS_AND_EVENTS")
            {
                convertedCategory = Resources.AlertsEvents_Text;
            }
            if (category == "FEATURE_UPDATES")
            {
                convertedCategory = Resources.FeatureAnnouncement_Text;
            }
            if (category == "APP_UPDATES")
            {
                convertedCategory = Resources.SystemUpdates_Text;
            }
            if (_store.IsFriendsToggleEnabled)
            {
                if (category == "FRIEND_SOCIAL")
                {
                    convertedCategory = Resources.FriendRequest_Text;
                }
            }
            if (category == "EVENT_BASED")
            {
                convertedCategory = Resources.Event_Based_Text;
            }
            Log.Info("NotificationUIcategoryConversion, category:" + convertedCategory);
            return convertedCategory;
        }

        /// <summary>
        /// This Method  load detail text for notification  category
        /// </summary>
        internal string LoadNotificationDetailsText(string category)
        {
            // Same mapping as NotificationUIcategoryConversion but to the detail text resources,
            // with the same empty-string cases.
            String description = "";
            Log.Info($"LoadNotificationDetailsText: Friend Feature Status: {_store.IsFriendsToggleEnabled}");
            if (category == "ALERTS_AND_EVENTS")
            {
                description = Resources.AlertsEventsDetails_Text;
            }
            if (category == "FEATURE_UPDATES")
            {
                description = Resources.FeatureAnnouncementDetails_Text;
            }
            if (category == "APP_UPDATES")
            {
                description = Resources.SystemUpdatesDetails_Text;
            }
            if (_store.IsFriendsToggleEnabled)
            {
                if (category == "FRIEND_SOCIAL")
                {
                    description = Resources.FriendRequestDetails_Text;
                }
            }
            if (category == "EVENT_BASED")
            {
                description = Resources.Event_Based_Details_Text;
            }
            Log.Info("LoadNotificationDetailsText, description:" + description);
            return description;
        }

        /// <summary>
        /// This method sets the notification details page.
        /// </summary>
        internal void LoadNotificaitonSettignsAsPerCategory(string category)
        {
            bool isNotificationSettingsPresent = false;
            if (NotificationSettingsList != null)
            {
                // Cleared first so that a missing category never leaves the previous category's
                // copy selected.
                NotificationSettings = null;
                var catagoryPresent = NotificationSettingsList.FirstOrDefault(x => x.Category == category);

                if (catagoryPresent != null)
                {
                    // The stored entry's flags are rebuilt from AlertStyle, so a style other than
                    // TOAST or FLOATING turns both flags off.
                    catagoryPresent.IsToastNotificationSelected = catagoryPresent.AlertStyle ==
                                                                  NotificationAlertType.TOAST.ToString();
                    catagoryPresent.IsFloatNotificationSelected = catagoryPresent.AlertStyle ==
                                                                  NotificationAlertType.FLOATING.ToString();
                    // A fresh object is built so edits in the details view stay off the list entry
                    // until back or the handler event copies them.
                    NotificationSettings = new NotificationSettings()
                    {
                        Category = catagoryPresent.Category,
                        CategoryToDisplay = NotificationUIcategoryConversion(category),
                        NotificationDetailsText = LoadNotificationDetailsText(category),
                        AlertStyle = catagoryPresent.AlertStyle,
                        IsToastNotificationSelected = catagoryPresent.IsToastNotificationSelected,
                        IsFloatNotificationSelected = catagoryPresent.IsFloatNotificationSelected,
                        EnableNotification = catagoryPresent.EnableNotification
                    };

                    isNotificationSettingsPresent = true;
                }
            }
            if (!isNotificationSettingsPresent)
            {
                // Reached when the category is absent; the result is the default enabled TOAST
                // settings, or null for an invalid category.
                NotificationSettings = SetNotificationSettings(category);
            }
        }
        internal bool IsValidCatagory(string category)
        {
            Log.Info($"IsValidCatagory: Friend Feature Status: {_store.IsFriendsToggleEnabled}, category:{category}");
            // With the toggle off, FRIEND_SOCIAL breaks out of the switch to the final return
            // false; WELCOME, GALLERY, REWARDS and any other name hit the default case.
            switch (category)
            {
                case "FRIEND_SOCIAL":
                    if (_store.IsFriendsToggleEnabled)
                    {
                        return true;
                    }
                    break;
                case "ALERTS_AND_EVENTS":
                case "APP_UPDATES":
                case "FEATURE_UPDATES":
                case "EVENT_BASED":
                    return true;
                default:
                    return false;
            }
            return false;
        }
        /// <summary>
        /// This method retrieves notification settings from registry
        /// </summary>
        internal void LoadNotificationSettingsFromRegistry()
        {
            try
            {
                // Cleared first so a repeated load replaces the list rather than appending to it.
                NotificationSettingsList.Clear();                
                var registrySettingsList = _registryService.GetNotificationSettingsFromRegistry();
                foreach (var setting in registrySettingsList)
                {
                    // Entries that fail IsValidCatagory are dropped here, including any saved
                    // WELCOME, GALLERY and REWARDS entries.
                    if (IsValidCatagory(setting.Category))
                    {
                        NotificationSettingsList.Add(setting);
                    }
                }
                Log.Info($"LoadNotificationSettingsFromRegistry, categoryCount: {NotificationSettingsList.Count}");
                // With fewer valid saved entries than default categories the defaults are filled
                // in, then the display text of all entries is filled. Otherwise only the display
                // text of the saved entries is filled.
                if (NotificationSettingsList.Count < (_store.IsFriendsToggleEnabled ? 5 : 4))
                {
                    SetDefaultOptions();
                    SetCategoryToDisplay();
                }
                else
                {
                    SetCategoryToDisplay();
                }
                // Iterates a ToList copy, because removing from the ObservableCollection while
                // enumerating it would throw.
                foreach (var item in NotificationSettingsList.ToList())
                {
                    // Blocked categories are removed after the defaults are filled, so a blocked
                    // default category is dropped too.
                    if (_store.BlockedNotificationCategoryList.Contains(item.Category))
                    {
                        Log.Info(item.Category + " category is blocked to show.");
                        NotificationSettingsList.Remove(item);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error("Exception in LoadNotificationSettingsFromServer with error " + ex.Message + ex.StackTrace);
                // On failure the list keeps whatever was added before the exception, and missing
                // defaults are appended; this path does not run SetCategoryToDisplay or the
                // blocked-category filter.
                SetDefaultOptions();
            }

        }
        private void SetCategoryToDisplay()
        {
            foreach (var item in NotificationSettingsList)
            {
                // Only entries that pass IsValidCatagory get display and detail text; other
                // entries keep their existing values.
                if (IsValidCatagory(item.Category))
                {
                    item.CategoryToDisplay = NotificationUIcategoryConversion(item.Category);
                    item.NotificationDetailsText = LoadNotificationDetailsText(item.Category);
                }
            }
        }

        /// <summary>
        /// This method sets notification settings.
        /// </summary>
        internal NotificationSettings SetNotificationSettings(string category)
        {
            // no settings are created for deprecated categories
            if (IsValidCatagory(category))
            {
                // Defaults are enabled with toast style, and the two selection flags agree with
                // AlertStyle TOAST.
                return new NotificationSettings()
                {
                    IsToastNotificationSelected = true,
                    IsFloatNotificationSelected = false,
                    EnableNotification = true,
                    Category = category,
                    CategoryToDisplay = NotificationUIcategoryConversion(category),
                    NotificationDetailsText = LoadNotificationDetailsText(category),
                    AlertStyle = NotificationAlertType.TOAST.ToString()
                };
            }
            return null;
        }

        /// <summary>
        /// This method is responsible for input in notification category
        /// </summary>
        internal void BackToNotificationSettingsCommandExecute()
        {
            // The details view is left first, even when nothing is saved.
            LoadDetailsView = false;
            if (!_isDirty)
            { return;
            }

            // An empty list has nothing to update, so only the dirty flag is cleared.
            if (NotificationSettingsList.Count <= 0)
            {
                _isDirty = false;
                return;
            }

            // From here the flow matches ProcessNotificationFromList, except that no associated
            // entries are created. If the edited category is not in the list, no entry changes,
            // but the list is still saved and published.
            NotificationSettings.AlertStyle = NotificationAlertType.TOAST.ToString().ToUpper();
            var categoryAlertStyle = NotificationSettings.AlertStyle;
            var enableNotification = NotificationSettings.EnableNotification ? "Yes" : "No";
            var notificationSettingObj =
                NotificationSettingsList.FirstOrDefault(x => x.Category == NotificationSettings.Category);
            if (notificationSettingObj != null)
            {
                notificationSettingObj.Category = NotificationSettings.Category;
                if (notificationSettingObj.EnableNotification != NotificationSettings.EnableNotification)
                {
                    NotificationSettingsAnalytics(NotificationSettings.Category, enableNotification,
                    true);
                }
                notificationSettingObj.EnableNotification = NotificationSettings.EnableNotification;
                if (NotificationSettings.EnableNotification)
                {
                    if (notificationSettingObj.IsFloatNotificationSelected !=
                        NotificationSettings.IsFloatNotificationSelected)
                    {
                        // The label is the upper-case TOAST style, sent only when the floating
                        // choice changed while notifications are enabled.
                        NotificationSettingsAnalytics(NotificationSettings.Category, categoryAlertStyle,
                        true);
                    }
                }
                notificationSettingObj.IsFloatNotificationSelected =
                    NotificationSettings.IsFloatNotificationSelected;
                notificationSettingObj.IsToastNotificationSelected =
                    NotificationSettings.IsToastNotificationSelected;
                notificationSettingObj.AlertStyle = NotificationSettings.AlertStyle;
                /* Turning on or off Welcome/Gallery/Rewards List*/
                if (notificationSettingObj.Category == "ALERTS_AND_EVENTS")
                {
                    // Only existing WELCOME, GALLERY and REWARDS entries are updated; none are
                    // added here.
                    SetAssociatedNotificationList();
                }
            }
            Log.Info($"{nameof(BackToNotificationSettingsCommandExecute)} Category {NotificationSettings.Category} _isDirty is {_isDirty}");
            _registryService.UpdateNotificationsSettingsInRegistry(NotificationSettingsList);
            _eventAggregator.GetEvent<NotificationSettingsEvent>().Publish(NotificationSettingsList);
            // Cleared after saving, so the next back press without edits returns early.
            _isDirty = false;
        }

        /// <summary>
        /// On And Off By Category ,//Creates Notification Object For All On And Off By Category.
        /// </summary>
        private void CreateAssociatedNotificationSettings()
        {
            // All three entries take every choice from the edited copy, not just the enable value,
            // and receive no display text.
            NotificationSettingsList.Add(new NotificationSettings()
            {
                Category = "WELCOME",
                EnableNotification = NotificationSettings.EnableNotification,
                AlertStyle = NotificationSettings.AlertStyle,
                IsFloatNotificationSelected = NotificationSettings.IsFloatNotificationSelected,
                IsToastNotificationSelected = NotificationSettings.IsToastNotificationSelected
            });

            NotificationSettingsList.Add(new NotificationSettings()
            {
                Category = "GALLERY",
                EnableNotification = NotificationSettings.EnableNotification,
                AlertStyle = NotificationSettings.AlertStyle,
                IsFloatNotificationSelected = NotificationSettings.IsFloatNotificationSelected,
                IsToastNotificationSelected = NotificationSettings.IsToastNotificationSelected
            });

            NotificationSettingsList.Add(new NotificationSettings()
            {
                Category = "REWARDS",
                EnableNotification = NotificationSettings.EnableNotification,
                AlertStyle = NotificationSettings.AlertStyle,
                IsFloatNotificationSelected = NotificationSettings.IsFloatNotificationSelected,
                IsToastNotificationSelected = NotificationSettings.IsToastNotificationSelected
            });
        }

        /// <summary>
        /// Turning On And Off of Notifications for welcome/gallery/rewards.
        /// </summary>
        private void SetAssociatedNotificationList()
        {
            // ToList takes a snapshot of the matches. Only EnableNotification changes; alert style
            // and selection flags are left alone.
            foreach (var nso in NotificationSettingsList.Where(x => (x.Category == "WELCOME" || x.Category == "GALLERY" || x.Category == "REWARDS")).ToList())
            {
                Log.Info("BackToNotificationSettingsCommandExecute setting Category " + nso.Category);
                nso.EnableNotification = NotificationSettings.EnableNotification;
            }
        }

        private void LoadedCommandExecute()
        {
            // Menu clicks reach this instance only between Loaded and Unloaded; the handler event
            // subscribed in the constructor is independent of this.
            _eventAggregator.GetEvent<NotificationMenuClickHandlerEvent>().Subscribe(
                NotificationMenuClickHandlerEventExecute);
        }

        private void UnloadedCommandExecute()
        {
            _eventAggregator.GetEvent<NotificationMenuClickHandlerEvent>().Unsubscribe(
               NotificationMenuClickHandlerEventExecute);
        }

        /// <summary>
        /// Send Notification settings viewCategory to Aggregator
        /// </summary>
        /// <param name="baseScreenName"></param>
        /// <param name="analyticsEventLabel"></param>
        /// <param name="isAlert"></param>
        /// <returns></returns>
        public string NotificationSettingsAnalytics(string baseScreenName, string analyticsEventLabel, bool isAlert = false)
        {
            // The tracking calls return tasks that are not awaited, so this method returns without
            // waiting for tracking to finish.
            if (isAlert)
            {
                // Alert mode tracks the category's alert action and returns baseScreenName
                // unchanged.
                switch (baseScreenName)
                {
                    case "ALERTS_AND_EVENTS":
                        AnalyticsBridgeWrapper.TrackNotificationEventWrapper(
                            AnalyticsLibraryEnums.EventActionNames.EventsNotificationAlert,
                            analyticsEventLabel).ConfigureAwait(false);
                        break;
                    case "APP_UPDATES":
                        AnalyticsBridgeWrapper.TrackNotificationEventWrapper(
                            AnalyticsLibraryEnums.EventActionNames.AppUpdatesNotificationAlert,
                            analyticsEventLabel).ConfigureAwait(false);
                        break;
                    case "FEATURE_UPDATES":
                        // Uses the field directly, which is the same bridge the wrapper property
                        // returns.
                        _analyticsBridge.TrackNotificationEventWrapper(
                            AnalyticsLibraryEnums.EventActionNames.FeatureUpdatesNotificationAlert, analyticsEventLabel)
                            .ConfigureAwait(false);
                        break;
                    case "FRIEND_SOCIAL":
                        AnalyticsBridgeWrapper.TrackNotificationEventWrapper(
                            AnalyticsLibraryEnums.EventActionNames.FriendRequestsNotificationAlert,
                            analyticsEventLabel).ConfigureAwait(false);
                        break;
                    case "EVENT_BASED":
                        AnalyticsBridgeWrapper.TrackNotificationEventWrapper(
                            AnalyticsLibraryEnums.EventActionNames.PersonalizedRecommendationsNotificationAlert,
                            analyticsEventLabel).ConfigureAwait(false);
                        break;
                }
            }
            else
            {
                // Settings mode also tracks a screen view and appends its path. For example,
                // APP_UPDATES returns APP_UPDATES/app_announcement_notification_settings.
                switch (baseScreenName)
                {
                    case "ALERTS_AND_EVENTS":
                        AnalyticsBridgeWrapper.TrackNotificationEventWrapper(
                            AnalyticsLibraryEnums.EventActionNames.EventsNotificationSettings,
                            analyticsEventLabel).ConfigureAwait(false);
                        baseScreenName += "/events_notification_settings";
                        AnalyticsBridgeWrapper.SetCurrentViewAndTrackViewWrapper(
                            "/events_notification_settings").ConfigureAwait(false);

                        break;
                    case "APP_UPDATES":
                        AnalyticsBridgeWrapper.TrackNotificationEventWrapper(
                            AnalyticsLibraryEnums.EventActionNames.AppUpdatesNotificationSettings,
                            analyticsEventLabel).ConfigureAwait(false);
                        baseScreenName += "/app_announcement_notification_settings";
                        AnalyticsBridgeWrapper.SetCurrentViewAndTrackViewWrapper("/app_announcement_notification_settings")
                            .ConfigureAwait(false);
                        break;

                    case "FEATURE_UPDATES":
                        AnalyticsBridgeWrapper.TrackNotificationEventWrapper(
                            AnalyticsLibraryEnums.EventActionNames.FeatureUpdatesNotificationSettings,
                            analyticsEventLabel).ConfigureAwait(false);
                        baseScreenName += "/feature_updates_notification_settings";
                        AnalyticsBridgeWrapper.SetCurrentViewAndTrackViewWrapper(
                            "/feature_updates_notification_settings").ConfigureAwait(false);
                        break;
                    case "FRIEND_SOCIAL":
                        AnalyticsBridgeWrapper.TrackNotificationEventWrapper(
                            AnalyticsLibraryEnums.EventActionNames.FriendRequestsNotificationSettings,
                            analyticsEventLabel).ConfigureAwait(false);
                        baseScreenName += "/friend_requests_notification_settings";
                        AnalyticsBridgeWrapper.SetCurrentViewAndTrackViewWrapper(
                            "/friend_requests_notification_settings").ConfigureAwait(false);
                        break;
                    case "EVENT_BASED":
                        AnalyticsBridgeWrapper.TrackNotificationEventWrapper(
                            AnalyticsLibraryEnums.EventActionNames.PersonalizedRecommendationsNotificationSettings,
                            analyticsEventLabel).ConfigureAwait(false);
                        baseScreenName += "/personalized_recommendations_notification_settings";
                        AnalyticsBridgeWrapper.SetCurrentViewAndTrackViewWrapper(
                                "/personalized_recommendations_notification_settings")
                            .ConfigureAwait(false);

                        break;
                }

            }

            // Any other category sends nothing and is returned unchanged.
            return baseScreenName;
        }
    }


}
