/*
 * Drives the notification list and pop-up. It reads stored in-app notifications from the
 * repository into the static MyNotifications collection and gives each one an action menu: a
 * turn-off-alert toggle when user settings exist, and always a delete entry. It answers aggregator
 * events for delete, alert toggling, clicks, user-specific deletion and incoming user
 * notifications. When the pop-up opens, it hooks global input so a click outside the notification
 * UI closes it, and CloseExecute removes that hook again. Setting changes are written to the
 * settings repository and pushed to the user settings, analytics events are sent along the way,
 * and MyNotifications is mostly changed through Dispatcher.BeginInvoke.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.UI.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Behaviors;
using IXVEVO.UnifiedLogin.Events;
using IXVEVO.UnifiedLogin.Events.Internal;
using IXVEVO.Omen.Core.Utilities;
using Microsoft.Win32;
using NotificationCommonLib;
using NotificationCommonLib.Models;
using NotificationCommonLib.Repository;
using NotificationCommonLib.Utilities;
using NotificationCommonLib.Utility;
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Security.Policy;
using System.Windows;
using System.Windows.Input;
using IXVEVO.Omen.NotificationModule.Events;
using Prism.Events;
using IXVEVO.Omen.ReleaseNotes;
using IXVEVO.Omen.NotificationModule.Models;
using NotificationStateUpdate = IXVEVO.Omen.Features.Services.Notifications.Module.Models.NotificationStateUpdate;
using NotificationStateUpdateRequest = IXVEVO.Omen.Features.Services.Notifications.Module.Models.NotificationStateUpdateRequest;
using IXVEVO.Omen.NotificationModule.Utilities;
using System.Reflection;
using IXVEVO.Omen.NotificationModule.Properties;
using IXVEVO.Omen.Core.Model.DataRepository.Repository.Extensions;
using IXVEVO.Omen.ReleaseNotes.Constants;
using System.Diagnostics;
using System.Threading.Tasks;

namespace IXVEVO.Omen.NotificationModule.ViewModels
{
    /// <summary>
    /// View model shared by the notification pop-up and list; MyNotifications is static, so every
    /// instance reads and writes the same collection.
    /// </summary>
    public class NotificationsViewModel : BindableBase
    {
        /// <summary>
        /// Backing field for IsToggled; TurnOffAlerts and TurnONAlerts set it to true after a user
        /// changes an alert toggle.
        /// </summary>
        private bool _isInAppNotificationSettingChanged = false;
        public bool IsToggled
        {
            get { return _isInAppNotificationSettingChanged; }
            set
            {
                _isInAppNotificationSettingChanged = value;
                RaisePropertyChanged(nameof(IsToggled));
            }
        }

        /// <summary>
        /// Per-category settings snapshot rebuilt by CloseExecute and
        /// UpdateNotificationsByCategory, one entry per category.
        /// </summary>
        private List<OmenNotificationSettings> _omenNotificationSettingsList = new List<OmenNotificationSettings>();

        private NotificationsRepository _notificationsRepository;

        /// <summary>
        /// Created on first access and reused afterwards; virtual so a subclass can supply its own
        /// repository.
        /// </summary>
        public virtual NotificationsRepository NotificationsRepository
        {
            get
            {
                if (_notificationsRepository == null)
                {
                    _notificationsRepository = new NotificationsRepository(false);
                }
                return _notificationsRepository;
            }
        }

        private NotificationTemplateRepository _notificationsTemplateRepository;
        public virtual NotificationTemplateRepository NotificationsTemplateRepository
        {
            get
            {
                if (_notificationsTemplateRepository == null)
                {
                    _notificationsTemplateRepository = new NotificationTemplateRepository(false);

                }
                return _notificationsTemplateRepository;
            }
        }

        private NotificationSettingsRepository _notificationsSettingsRepository;
        public virtual NotificationSettingsRepository NotificationsSettingsRepository
        {
            get
            {
                if (_notificationsSettingsRepository == null)
                {
                    _notificationsSettingsRepository = new NotificationSettingsRepository(false);

                }
                return _notificationsSettingsRepository;
            }
        }

        /// <summary>
        /// Static, so the collection survives and is shared across view model instances; assigning
        /// MyNotifications replaces it for all of them.
        /// </summary>
        private static ObservableCollection<NotificationModel> _myNotifications = new ObservableCollection<NotificationModel>();

        public virtual ObservableCollection<NotificationModel> MyNotifications
        {
            get { return _myNotifications; }
            set { SetProperty(ref _myNotifications, value); }
        }
        public virtual List<OmenNotificationSettings> OmenNotificationSettingsList
        {
            get { return _omenNotificationSettingsList; }
            set
            {
                _omenNotificationSettingsList = value;
                RaisePropertyChanged(nameof(OmenNotificationSettingsList));
            }
        }

        /// <summary>
        /// Shown when the list is empty and hidden otherwise, always the opposite of
        /// ClearVisibility once EmptyCheck has run.
        /// </summary>
        private Visibility _emptyVisibility = Visibility.Hidden;
        public Visibility EmptyVisibility
        {
            get { return _emptyVisibility; }
            set { SetProperty(ref _emptyVisibility, value); }
        }

        private Visibility _clearVisibility = Visibility.Hidden;
        public Visibility ClearVisibility
        {
            get { return _clearVisibility; }
            set { SetProperty(ref _clearVisibility, value); }
        }

        /// <summary>
        /// Starts true and is set back to true each time CloseExecute runs.
        /// </summary>
        private bool _isDone = true;
        public bool IsDone
        {
            get { return _isDone; }
            set { SetProperty(ref _isDone, value); }
        }

        public DelegateCommand ClearAllNotificationCommand { get; set; }
        public DelegateCommand NotificationSoundCommand { get; set; }
        public DelegateCommand NotificationSettingsCommand { get; set; }
        public DelegateCommand LoadedCommand { get; set; }
        /// <summary>
        /// Shared helper for eligibility checks and removing toasts from the action center.
        /// </summary>
        private readonly NotificationSettingsUtility _notificationSettingsUtility = new NotificationSettingsUtility();
        /// <summary>
        /// The release notes object is built only when the release-notes notification is first
        /// clicked, and then reused.
        /// </summary>
        private readonly Lazy<IXVEVO.Omen.ReleaseNotes.ReleaseNotes> _releaseNotes = new Lazy<IXVEVO.Omen.ReleaseNotes.ReleaseNotes>(() => new IXVEVO.Omen.ReleaseNotes.ReleaseNotes(IXVEVO.Omen.ReleaseNotes.Constants.ReleaseNotesEnvironment.Production, "OGH"));
        /// <summary>
        /// A notification whose ID equals this value, ignoring case, opens the release notes dialog
        /// instead of navigating.
        /// </summary>
        private static readonly string _releaseNoteNotificationId = "ReleaseNotesUpdateId";
        /// <summary>
        /// Wires the four commands and subscribes the handlers to the shared event aggregator.
        /// </summary>
        public NotificationsViewModel()
        {
            _eventAggregator = Mediator.EventAggregator;
            ClearAllNotificationCommand = new DelegateCommand(ClearAllNotificationCommandExecute);
            NotificationSoundCommand = new DelegateCommand(NotificationSoundCommandExecute);
            NotificationSettingsCommand = new DelegateCommand(NotificationSettingsCommandExecute);
            LoadedCommand = new DelegateCommand(LoadedExecute);

            // Each handler is unsubscribed before it is subscribed, so registering the same
            // delegate again still leaves a single subscription.
            _eventAggregator.GetEvent<DeleteNotificationEvent>().Unsubscribe(DeleteNotification);
            _eventAggregator.GetEvent<DeleteNotificationEvent>().Subscribe(DeleteNotification);

            _eventAggregator.GetEvent<TurnONAlertsEvent>().Unsubscribe(TurnONAlerts);
            _eventAggregator.GetEvent<TurnONAlertsEvent>().Subscribe(TurnONAlerts);

            _eventAggregator.GetEvent<TurnOffAlertsEvent>().Unsubscribe(TurnOffAlerts);
            _eventAggregator.GetEvent<TurnOffAlertsEvent>().Subscribe(TurnOffAlerts);

            _eventAggregator.GetEvent<NotificationClickEvent>().Unsubscribe(NotificationClickEventExecute);
            _eventAggregator.GetEvent<NotificationClickEvent>().Subscribe(NotificationClickEventExecute);

            _eventAggregator.GetEvent<DeleteUserSpecificNotificationEvent>().Unsubscribe(DeleteUserSpecificNotifications);
            _eventAggregator.GetEvent<DeleteUserSpecificNotificationEvent>().Subscribe(DeleteUserSpecificNotifications);

            _eventAggregator.GetEvent<NotificationHandlerEvent>().Unsubscribe(HandleUserNotifications);
            _eventAggregator.GetEvent<NotificationHandlerEvent>().Subscribe(HandleUserNotifications);

            _eventAggregator = Mediator.EventAggregator;
        }

        /// <summary>
        /// Toggles the empty message against the clear-all button; for example, 0 notifications
        /// shows the empty text and hides clear, while 3 does the reverse.
        /// </summary>
        internal void EmptyCheck()
        {
            if (MyNotifications.Count < 1)
            {
                EmptyVisibility = Visibility.Visible;
                ClearVisibility = Visibility.Hidden;
                return;
            }
            EmptyVisibility = Visibility.Hidden;
            ClearVisibility = Visibility.Visible;
        }

        /// <summary>
        /// Runs on the view's Loaded command, which can fire more than once, so the icon-click
        /// subscription is removed before it is added to avoid duplicate handlers.
        /// </summary>
        internal void LoadedExecute()
        {
            OmenPubSubEventBase<NotificationsEvent>.Instance.Unsubscribe(HandleNotificationIconClickRequest);
            OmenPubSubEventBase<NotificationsEvent>.Instance.Subscribe(HandleNotificationIconClickRequest);
            // Not awaited, so the steps below run without waiting for the main window to finish
            // rendering.
            AwaitMainWindowContentRendered();
            // Opening the view sets the newly-added wallpaper counter back to zero before the list
            // is shown.
            ResetNewlyAddedWallpaperCount();
            ShowNotifications();
            InitializeImageSourceNotificationSound();
        }

        private async Task AwaitMainWindowContentRendered()
        {
            await MainWindowContentRenderedEventHandler.AwaitMainWindowContentRendered();
        }

        /// <summary>
        /// Called when the notification icon is clicked; it switches to pop-up mode and starts
        /// watching every input event for clicks outside the pop-up.
        /// </summary>
        internal void HandleNotificationIconClickRequest()
        {
            try
            {
                // Lets bindings re-read NotificationSettingInULFlag, which depends on the feature
                // toggle and the current login state.
                RaisePropertyChanged("NotificationSettingInULFlag");
                // Paired with the removal in CloseExecute; while attached, every processed input
                // passes through Current_PostProcessInput.
                InputManager.Current.PostProcessInput += Current_PostProcessInput;
                _runningAsPopUp = true;
                OmenPubSubEventBase<NotificationsViewedEvent>.Instance.Publish();
                // Refresh, view tracking and load analytics are queued to the UI thread because
                // they touch the bound collection.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    ShowNotifications();
                    AnalyticsLocator.AnalyticsService.SetCustomDimension(System.Guid.NewGuid().ToString(), 19, "Notifications", false);
                    AnalyticsLocator.AnalyticsService.AnaLibTrackEvent?.SetCurrentViewAndTrackView("Notifications", "Notifications").ConfigureAwait(false);
                    SendAnalyticsForLoadedNotification();
                }));
            }
            catch (Exception ex)
            {
                LoggingExtensions.LogError(this, "Exception in HandleNotificationIconClickRequest with error " + ex.Message,
                        nameof(HandleNotificationIconClickRequest));
            }
        }

        /// <summary>
        /// Keeps only entries with a valid category, copies Category, AlertStyle and
        /// EnableNotification into new objects, and writes them all in one InsertOrUpdate call; an
        /// empty input list writes an empty list.
        /// </summary>
        public virtual void PopulateNotificationsSettingsToDB(List<OmenNotificationSettings> omenNotificationsSettings)
        {
            List<OmenNotificationSettings> omenNotification = new List<OmenNotificationSettings>();

            foreach (var setting in omenNotificationsSettings)
            {
                if (NotificationsUtils.IsValidCatagory(setting.Category))
                {
                    omenNotification.Add(new OmenNotificationSettings()
                    {
                        Category = setting.Category,
                        AlertStyle = setting.AlertStyle,
                        EnableNotification = setting.EnableNotification
                    });
                }
            }
            NotificationsSettingsRepository.InsertOrUpdate(NotificationsSettingsRepository.Table, omenNotification);
        }

        #region Global Click Events

        /// <summary>
        /// True between the icon click and CloseExecute; outside clicks close the pop-up only while
        /// this is set.
        /// </summary>
        private bool _runningAsPopUp;
        /// <summary>
        /// Counts clicks seen since the pop-up opened; the first click only raises it, so the click
        /// that opened the pop-up does not close it straight away.
        /// </summary>
        private int _dialogOpenCount;
        private readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// Passes on only mouse button input; keyboard and other staging items are ignored.
        /// </summary>
        private void Current_PostProcessInput(object sender, ProcessInputEventArgs e)
        {
            var eventArgs = e.StagingItem.Input as MouseButtonEventArgs;
            if (eventArgs != null)
            {
                GlobalClickEventHandler(sender, eventArgs);
            }
        }

        /// <summary>
        /// Casts the clicked element to FrameworkElement; an element that is not one throws, and
        /// the exception is caught and logged below.
        /// </summary>
        private void GlobalClickEventHandler(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (((FrameworkElement)e.OriginalSource).DataContext != null)
                {
                    RoutedEvent routedEvent = e.RoutedEvent;
                    var contextName = ((FrameworkElement)e.OriginalSource).DataContext.ToString();
                    // After the first counted click, a click whose routing strategy matches the
                    // constant on the prime bar view model is marked handled, so it does not reach
                    // that control while the pop-up is open.
                    if (routedEvent.RoutingStrategy.ToString() == NotificationConstants.ROUTED_EVENT_ROUTING_STRATEGY
                        && contextName.Contains(NotificationConstants.PRIME_BAR_CONTROL_VIEWMODEL)
                        && _dialogOpenCount > 0)
                    {
                        e.Handled = true;
                    }
                    // A click whose data context type name is not notification-related closes the
                    // pop-up once at least one click has been counted; for example, opening gives
                    // count 0, a click on an item gives 1, and a later click elsewhere closes and
                    // resets to 0.
                    if (!contextName.Contains("NotificationModule") && !contextName.Contains("NotificationModel") && !contextName.Contains("DisconnectedItem")
                        && _runningAsPopUp && _dialogOpenCount > 0)
                    {
                        CloseExecute();
                    }
                    else
                    {
                        _dialogOpenCount++;
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingExtensions.LogError(this, "Exception in GlobalClickEventHandler with error " + ex.Message,
                    nameof(GlobalClickEventHandler));
            }
        }
        #endregion
        /// <summary>
        /// Rebuilds the settings snapshot, then ends pop-up mode: it clears the state, detaches the
        /// input hook and announces the close.
        /// </summary>
        internal void CloseExecute()
        {
            LoggingExtensions.LogInfo(this, "Closing Notification popup", nameof(CloseExecute));

            if (UserNotificationFlag)
            {
                if (IsUserLoggedInWrapper())
                {
                    // Takes one entry per category from the first notification of that category;
                    // later ones with the same category are skipped by the FirstOrDefault check.
                    OmenNotificationSettingsList.Clear();
                    foreach (var notification in MyNotifications)
                    {
                        OmenNotificationSettings notificationSettings = new OmenNotificationSettings();
                        if (!string.IsNullOrEmpty(notification.Category))
                        {
                            notificationSettings.Category = notification.Category;
                            // Index 0 is the turn-off-alert entry when LoadActionMenu added one,
                            // and the delete entry otherwise.
                            notificationSettings.EnableNotification = notification.ActionMenuCollection[0].IsEnabled;
                            if (OmenNotificationSettingsList.FirstOrDefault(x => x.Category == notification.Category) == null)
                            {
                                OmenNotificationSettingsList.Add(notificationSettings);
                            }
                        }
                    }
                }
            }
            _runningAsPopUp = false;
            _dialogOpenCount = 0;
            IsDone = true;
            // Removing the handler stops outside-click tracking until the next icon click attaches
            // it again.
            InputManager.Current.PostProcessInput -= Current_PostProcessInput;
            OmenPubSubEventBase<NotificationPopupCloseEvent>.Instance.Publish();
        }
        #region local notification section
        /// <summary>
        /// Order matters: the collection must be loaded before EmptyCheck reads its count.
        /// </summary>
        internal void ShowNotifications()
        {
            LoadSavedNotifications();
            EmptyCheck();
        }

        /// <summary>
        /// Sends one NotificationLoaded event per listed notification, or a single
        /// NotificationEmpty event when the list has none.
        /// </summary>
        internal void SendAnalyticsForLoadedNotification()
        {
            if (MyNotifications.Any())
            {
                foreach (var notification in MyNotifications)
                {
                    ToastOrFloatingNotification notificationType;
                    var notificationSettingsUtility = new NotificationSettingsUtility();
                    // Floating is chosen when the category's floating setting is enabled,
                    // otherwise Toast; the enum value is sent as the event's numeric value.
                    if (notificationSettingsUtility.IsNotificationSettingsEnabled(notification.Category, "floating"))
                    {
                        notificationType = ToastOrFloatingNotification.Floating;
                    }
                    else
                    {
                        notificationType = ToastOrFloatingNotification.Toast;
                    }
                    AnalyticsLocator.AnalyticsService.AnaLibTrackEvent?.SetEventAnalytics(
                        category: AnalyticsEventCategoryNames.Notifications.ToString(),
                        action: AnalyticsEventActionNames.NotificationLoaded.ToString(),
                        label: notification.Title,
                        value: (long)notificationType).SendAsync().ConfigureAwait(false);
                }
            }
            else
            {
                AnalyticsLocator.AnalyticsService.AnaLibTrackEvent?.SetEventAnalytics(
                    category: AnalyticsEventCategoryNames.Notifications.ToString(),
                    action: AnalyticsEventActionNames.NotificationEmpty.ToString(),
                    label: "NA").SendAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Reads stored in-app notifications newest first; when none are stored, MyNotifications is
        /// left as it was rather than cleared.
        /// </summary>
        internal void LoadSavedNotifications()
        {
            LoggingExtensions.LogInfo(this, "Executing LoadSavedNotifications()", nameof(LoadSavedNotifications));
            var allNotifications = NotificationsRepository.GetInAppNotifications("DESC");
            if (allNotifications.Count > 0)
            {
                LoadNotificationCollection(allNotifications);
            }
        }

        /// <summary>
        /// Clears and refills the collection; notifications in categories that are no longer
        /// eligible are removed from the action center instead of being listed.
        /// </summary>
        internal void LoadNotificationCollection(List<Notification> allNotifications)
        {
            MyNotifications.Clear();

            foreach (var model in allNotifications)
            {
                if (IsNotificationEligibleToShow(model.Category))
                {
                    var notification = NotificationsUtils.CreateNotificationModelObject(model);
                    LoggingExtensions.LogInfo(this, $"{nameof(LoadNotificationCollection)}: Updated Notification Category: {notification.Category} Title {notification.Title} Message: {notification.Message.Length} AvatarImage: {notification.NotificationDisplayPicture}",
                        nameof(LoadNotificationCollection));
                    // Messages longer than 140 characters get the expand arrow, so a 141-character
                    // message shows it and a 140-character one does not.
                    if (notification.Message.Length > 140)
                    {
                        notification.IsExpandedArrow = true;
                    }
                    // Unlike InformNotificationDetailsToUser, the turn-off entry here depends on
                    // the category being valid rather than on a stored settings row.
                    bool isCategoryAvailable = NotificationsUtils.IsValidCatagory(model.Category);
                    notification.ActionMenuCollection = LoadActionMenu(isCategoryAvailable, model.Category);
                    MyNotifications.Add(notification);
                }
                else
                {
                    _notificationSettingsUtility.RemoveToastFromActionCenter(model);
                }
            }
        }

        /// <summary>
        /// Virtual so the eligibility rule can be replaced in a subclass; it delegates to the
        /// shared settings utility.
        /// </summary>
        internal virtual bool IsNotificationEligibleToShow(string category)
        {
            return _notificationSettingsUtility.IsNotificationEligibleToShow(category);
        }

        internal virtual void NotifiyUserNotificationToBackground()
        {
            NotificationUtilities.NotifiyUserNotificationToBackground();
        }

        /// <summary>
        /// Counts only DeviceReceived notifications in eligible categories for the badge. For
        /// example, 5 stored with 2 unseen and eligible publishes 2 and wakes the background
        /// handler. The later dispatcher step rebuilds the collection from the eligible stored
        /// rows.
        /// </summary>
        internal void InformNotificationDetailsToUser()
        {
            // The unseen count is worked out on the calling thread, while the list rebuild below
            // is queued to the dispatcher because MyNotifications is bound to the UI.
            var localNotifications = GetInAppNotifications();
            LoggingExtensions.LogInfo(this, $"{nameof(InformNotificationDetailsToUser)} In-App notifications: {localNotifications.Count}", nameof(InformNotificationDetailsToUser));
            var unseenNotificationCount = 0;
            foreach (var localNotification in localNotifications)
            {
                if (localNotification.ShownState == (int)NotificationSeenState.Unseen && IsNotificationEligibleToShow(localNotification.Category))
                {
                    unseenNotificationCount++;
                }
            }

            LoggingExtensions.LogInfo(this, $"{nameof(InformNotificationDetailsToUser)} Eligible unseenNotificationCount after updated from DB: {unseenNotificationCount}", nameof(InformNotificationDetailsToUser));

            // The badge is published even when the count is zero, which clears a badge left from
            // earlier.
            OmenPubSubEventBase<NotificationBadgeUpdateEvent, int>.Instance.Publish(unseenNotificationCount);

            if (unseenNotificationCount > 0)
            {
                NotifiyUserNotificationToBackground();
            }

            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                MyNotifications.Clear();
                foreach (var localNotification in localNotifications)
                {
                    if (!IsNotificationEligibleToShow(localNotification.Category))
                    {
                        continue;
                    }
                    var notification = NotificationsUtils.CreateNotificationModelObject(localNotification);
                    LoggingExtensions.LogInfo(this, "InformNotificationDetailsToUser: Updated Notification Category: " + notification.Category + " Title " + notification.Title + " Message: " + notification.Message + " AvatarImage: " + notification.NotificationDisplayPicture,
                        nameof(InformNotificationDetailsToUser));
                    bool isCategoryAvailable = true;
                    // The turn-off entry is offered only if a settings row is stored for the
                    // category.
                    if (NotificationsSettingsRepository.GetNotificationSettings(localNotification.Category) == null)
                    {
                        isCategoryAvailable = false;
                    }
                    notification.ActionMenuCollection = LoadActionMenu(isCategoryAvailable, localNotification.Category);
                    MyNotifications.Add(notification);
                }
            }));
        }

        internal virtual List<Notification> GetInAppNotifications()
        {
            return NotificationsRepository.GetInAppNotifications("DESC");
        }

        /// <summary>
        /// Set image for visible menu
        /// </summary>
        /// <param name="actionMenuList"></param>
        internal static void SetIconForActionMenuCollection(ObservableCollection<ActionMenu> actionMenuList)
        {
            foreach (var actionMenu in actionMenuList)
            {
                switch (actionMenu.MenuType)
                {
                    case ActionMenuType.Delete:
                        actionMenu.MenuImage = Application.Current.FindResource("Notification_DeleteActionMenuIcon").ToString();
                        actionMenu.MenuImageHover = Application.Current.FindResource("Notification_DeleteActionMenuIcon_Hover").ToString();
                        break;
                    case ActionMenuType.TurnOffAlert:
                        actionMenu.MenuImage = Application.Current.FindResource("Notification_TurnOffActionMenuIcon").ToString();
                        actionMenu.MenuImageHover = Application.Current.FindResource("Notification_TurnOffActionMenuIcon_Hover").ToString();
                        break;
                }
            }
        }

        /// <summary>
        /// Queues the clear to the UI thread; the clear-all analytics event below is sent before
        /// that queued work runs.
        /// </summary>
        internal void ClearAllNotificationCommandExecute()
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (IsUserLoggedInWrapper() && UserNotificationFlag)
                {
                    // Server deletion runs before the local clear because it reads the IDs from
                    // MyNotifications, which would be empty afterwards.
                    ClearAllUserNotificationsFromServer();
                }
                // Removes every stored notification row, then empties the bound list and shows the
                // empty state.
                NotificationsRepository.Delete();
                MyNotifications.Clear();
                EmptyCheck();
            }));
            AnalyticsLocator.AnalyticsService.AnaLibTrackEvent?.SetEventAnalytics(
                category: AnalyticsEventCategoryNames.Notifications.ToString(),
                action: AnalyticsEventActionNames.NotificationClearAll.ToString(),
                label: "NA").SendAsync().ConfigureAwait(false);
        }

        #endregion

        #region Notification Settings

        internal void NotificationSettingsCommandExecute()
        {
            _eventAggregator.GetEvent<NavigateToNotificationSettings>().Publish();
        }

        /// <summary>
        /// Does nothing unless user notifications are enabled; the analytics label reports the new
        /// state after the flip.
        /// </summary>
        internal void NotificationSoundCommandExecute()
        {
            if (UserNotificationFlag)
            {
                NotificationSoundEnabled = !NotificationSoundEnabled;
                AnalyticsLocator.AnalyticsService.AnaLibTrackEvent?.SetEventAnalytics(
                    category: AnalyticsEventCategoryNames.Notifications.ToString(),
                    action: AnalyticsEventActionNames.ToneForAllNotifications.ToString(), label: NotificationSoundEnabled ? AnalyticsEventLabelNames.Yes.ToString() : AnalyticsEventLabelNames.No.ToString(), value: 0).SendAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Turns sound on by default only when no NotificationSoundEnabled setting exists yet, so a
        /// user's earlier choice is kept.
        /// </summary>
        internal void InitializeImageSourceNotificationSound()
        {
            if (UserNotificationFlag && NotificationSettingInULFlag)
            {
                if (!CheckNotificationSoundEnabledExist())
                {
                    NotificationSoundEnabled = true;
                }
            }
        }

        public virtual bool UserNotificationFlag
        {
            get
            {
                return FeatureToggle.Instance.ShouldEnableUserNotification();
            }
        }

        /// <summary>
        /// Reads and writes the sound flag held in NotificationUtilities, so every view model sees
        /// the same value.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public virtual bool NotificationSoundEnabled
        {
            get
            {
                return NotificationUtilities.IsNotificationSoundEnabled;
            }
            set
            {
                NotificationUtilities.IsNotificationSoundEnabled = value;
                RaisePropertyChanged(nameof(NotificationSoundEnabled));
            }
        }

        /// <summary>
        /// Checks whether the NotificationSoundEnabled key is present in the stored settings,
        /// whatever its value.
        /// </summary>
        internal virtual bool CheckNotificationSoundEnabledExist()
        {
            return OmenCommandCenterRegistry.TryCheckKeyExistInSettings("NotificationSoundEnabled");
        }

        /// <summary>
        /// True only when the feature toggle for settings in the user login is on and a user is
        /// logged in.
        /// </summary>
        public virtual bool NotificationSettingInULFlag
        {
            get
            {
                return FeatureToggle.Instance.ShouldEnableNotificationSettingsInUL() && IsUserLoggedInWrapper();
            }
        }
        #endregion

        #region User Notification

        /// <summary>
        /// Only notifications with a UserId are sent for server deletion; local-only ones are
        /// skipped.
        /// </summary>
        internal void ClearAllUserNotificationsFromServer()
        {
            if (UserNotificationFlag)
            {
                List<string> notificationIds = MyNotifications.Where(x => !string.IsNullOrEmpty(x.UserId)).Select(y => y.ID).ToList();
                NotificationsUtils.DeleteUserNotifications(notificationIds);
            }
        }
        /// <summary>
        /// Builds a menu of the turn-off-alert entry, when all four conditions hold and a stored
        /// settings row exists, followed by delete; for example, a logged-in user with stored
        /// settings gets [TurnOffAlert, Delete], and anyone else gets [Delete].
        /// </summary>
        private ObservableCollection<ActionMenu> LoadActionMenu(bool isCategoryAvailable, string notificationCategory)
        {
            ObservableCollection<ActionMenu> actionMenuCollection = new ObservableCollection<ActionMenu>();
            if (UserNotificationFlag && IsUserLoggedInWrapper() && NotificationSettingInULFlag && isCategoryAvailable)
            {
                OmenNotificationSettings notificationSettings = NotificationsSettingsRepository.GetNotificationSettings(notificationCategory);
                if (notificationSettings != null)
                {
                    var turnOff = new ActionMenu()
                    {
                        MenuType = ActionMenuType.TurnOffAlert,
                        MenuName = Resources.TurnOffAlert,
                        IsEnabled = notificationSettings.EnableNotification,
                        IsVisible = true,
                        IsToggleOn = true
                    };
                    actionMenuCollection.Add(turnOff);
                }
                else
                {
                    LoggingExtensions.LogInfo(this, "LoadActionMenu: Settings not available for selected Category : " + notificationCategory, nameof(LoadActionMenu));

                }
            }
            // Delete is always added and always comes last, so ActionMenuCollection is never
            // empty.
            var delete = new ActionMenu()
            {
                MenuType = ActionMenuType.Delete,
                MenuName = Resources.Delete,
                IsVisible = true
            };
            actionMenuCollection.Add(delete);
            SetIconForActionMenuCollection(actionMenuCollection);
            return actionMenuCollection;
        }
        #endregion

        #region Commands
        /// <summary>
        /// Handles the delete event: the server copy goes first, then the stored row, then the
        /// listed item and the empty check on the UI thread.
        /// </summary>
        internal void DeleteNotification(string notificationId)
        {
            if (UserNotificationFlag && NotificationUtilities.IsUserLoggedIn())
            {
                // Runs before the list is changed because DeleteUserNotificationsFromServer finds
                // the item's UserId in MyNotifications.
                DeleteUserNotificationsFromServer(notificationId);
            }
            if (DeleteNotificationById(notificationId))
            {
                // The item is removed from the list only when the repository reports the stored
                // row was deleted; the analytics label has the form "Category - FriendlyId".
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    NotificationModel notification = MyNotifications.FirstOrDefault(x => x.ID == notificationId);
                    string analyticsLabel = notification.Category + " - " + notification.FriendlyId;
                    MyNotifications.Remove(notification);
                    AnalyticsLocator.AnalyticsService.AnaLibTrackEvent?.SetEventAnalytics(
                        category: AnalyticsEventCategoryNames.Notifications.ToString(),
                        action: AnalyticsEventActionNames.DeleteNotification.ToString(),
                        label: analyticsLabel).SendAsync().ConfigureAwait(false);
                }));
            }
            // Queued after the removal, so it runs once the removal has been applied and sees the
            // updated count.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (MyNotifications.Count == 0)
                {
                    EmptyCheck();
                }
            }));
        }

        internal virtual bool DeleteNotificationById(string notificationId)
        {
            return NotificationsRepository.DeleteByIds(new List<string>() { notificationId });
        }

        internal void DeleteUserNotificationsFromServer(string notificationId)
        {
            // Sends the delete to the server only if the listed notification with this ID has a
            // UserId.
            if (MyNotifications.FirstOrDefault(x => x.ID == notificationId && !string.IsNullOrEmpty(x.UserId)) != null)
            {
                DeleteUserNotifications(notificationId);
            }
        }

        /// <summary>
        /// Wraps the single ID in a list for the shared delete call; virtual so it can be replaced
        /// in a subclass.
        /// </summary>
        internal virtual async Task<bool> DeleteUserNotifications(string notificationID)
        {
            return await NotificationsUtils.DeleteUserNotifications(new List<string> { notificationID });
        }

        /// <summary>
        /// Item1 is the notification ID and Item2 the new enabled value; the category update is
        /// applied only to a valid category.
        /// </summary>
        internal void TurnOffAlerts(Tuple<string, bool> tuple)
        {
            NotificationModel toastItem = MyNotifications.FirstOrDefault(x => x.ID == tuple.Item1);
            if (NotificationsUtils.IsValidCatagory(toastItem.Category))
                UpdateNotificationsByCategory(toastItem.Category, tuple.Item2);
            SetIconForActionMenuCollection(toastItem.ActionMenuCollection);
            // The field is set directly, then IsToggled raises the change notification.
            _isInAppNotificationSettingChanged = true;
            IsToggled = true;
            AnalyticsLocator.AnalyticsService.AnaLibTrackEvent?.SetEventAnalytics(
                category: AnalyticsEventCategoryNames.Notifications.ToString(),
                action: AnalyticsEventActionNames.NotificationToggleNo.ToString(),
                label: toastItem.NotificationType).SendAsync().ConfigureAwait(false);
        }
        /// <summary>
        /// Same flow as TurnOffAlerts, except there is no category validity check and a toggle-yes
        /// event is sent.
        /// </summary>
        internal void TurnONAlerts(Tuple<string, bool> tuple)
        {
            NotificationModel toastItem = MyNotifications.FirstOrDefault(x => x.ID == tuple.Item1);
            UpdateNotificationsByCategory(toastItem.Category, tuple.Item2);
            SetIconForActionMenuCollection(toastItem.ActionMenuCollection);
            _isInAppNotificationSettingChanged = true;
            IsToggled = true;
            AnalyticsLocator.AnalyticsService.AnaLibTrackEvent?.SetEventAnalytics(
                category: AnalyticsEventCategoryNames.Notifications.ToString(),
                action: AnalyticsEventActionNames.NotificationToggleYes.ToString(),
                label: toastItem.NotificationType).SendAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// Sets the toggle on every listed notification in the category, then writes one settings
        /// row per valid category and pushes the whole list to the user settings. AlertStyle for
        /// each row is copied from that row's own category settings when a settings row exists.
        /// </summary>
        internal void UpdateNotificationsByCategory(string category, bool isEnabled)
        {
            foreach (var notification in MyNotifications.Where(x => x.Category == category).ToList())
            {
                // Updates the toggle on every listed notification of the category, so sibling
                // notifications show the same state.
                notification.ActionMenuCollection[0].IsEnabled = isEnabled;
            }
            OmenNotificationSettingsList.Clear();
            OmenNotificationSettings omenNotificationSettings = NotificationsSettingsRepository.GetNotificationSettings(category);
            foreach (var notification in MyNotifications.Distinct())
            {
                OmenNotificationSettings notificationSettings = new OmenNotificationSettings();
                if (!string.IsNullOrEmpty(notification.Category) && NotificationsUtils.IsValidCatagory(notification.Category))
                {
                    notificationSettings.Category = notification.Category;
                    notificationSettings.EnableNotification = notification.ActionMenuCollection[0].IsEnabled;
                    OmenNotificationSettings storedSettings = NotificationsSettingsRepository.GetNotificationSettings(notification.Category);
                    if (storedSettings != null)
                    {
                        notificationSettings.AlertStyle = storedSettings.AlertStyle;
                    }
                    if (OmenNotificationSettingsList.FirstOrDefault(x => x.Category == notification.Category) == null)
                    {
                        OmenNotificationSettingsList.Add(notificationSettings);
                    }
                    NotificationsSettingsRepository.InsertOrUpdate(NotificationsSettingsRepository.Table, notificationSettings);
                }
            }
            // Pushes the rebuilt per-category list to the user notification settings after the
            // local rows are written.
            NotificationUtilities.UpdateUserNotificationSettings(OmenNotificationSettingsList);
        }

        #endregion

        #region OnClick NotificationSection
        /// <summary>
        /// Sets NotificationClickHandled on the model first, so a repeated click event for the same
        /// model instance does nothing.
        /// </summary>
        private void NotificationClickEventExecute(NotificationModel obj)
        {
            if (!obj.NotificationClickHandled)
            {
                obj.NotificationClickHandled = true;
                // An unread notification is marked read and the list is reloaded from storage, so
                // the item shows its new state before navigation.
                if (obj.ShownState != (int)NotificationSeenState.Read)
                {
                    UpdateNotificationAsRead(obj.ID);
                    LoadSavedNotifications();
                }
                NavigateToWidgetOrPage(obj);

                string analyticsLabel = obj.Category + " - " + obj.FriendlyId;

                ToastOrFloatingNotification notificationType;
                var notificationSettingsUtility = new NotificationSettingsUtility();
                if (notificationSettingsUtility.IsNotificationSettingsEnabled(obj.Category, "floating"))
                {
                    notificationType = ToastOrFloatingNotification.Floating;
                }
                else
                {
                    notificationType = ToastOrFloatingNotification.Toast;
                }
                AnalyticsLocator.AnalyticsService.AnaLibTrackEvent?.SetEventAnalytics(
                    category: AnalyticsEventCategoryNames.Notifications.ToString(),
                    action: AnalyticsEventActionNames.NotificationClicked.ToString(),
                    label: analyticsLabel,
                    value: (long)notificationType).SendAsync().ConfigureAwait(false);
            }
            
        }
        /// <summary>
        /// Picks one of three actions: the Friends page closes the pop-up and navigates, the
        /// release-notes ID opens the dialog, and anything else goes through the action-required
        /// step and then page or URL navigation.
        /// </summary>
        internal void NavigateToWidgetOrPage(NotificationModel obj)
        {
            LoggingExtensions.LogInfo(this, "Navigating to PromotedPage " + obj.PromotedPage + " and PromotedPageSecondLevel" + obj.PromotedPageSecondLevel, nameof(NavigateToWidgetOrPage));
            var promotedPages = new PromotedPageMapper();
            // Compared after lowercasing both sides, so "FRIENDS" and "friends" both match.
            if (obj.PromotedPage.ToLower() == "Friends".ToLower())
            {
                OmenPubSubEventBase<NotificationPopupCloseEvent>.Instance.Publish();
                FeatureInitiatedNavigationEvent.Instance.Publish(new FeatureInitiatedNavigationEventArgs(promotedPages.GetClientSidePromotedPage(obj.PromotedPage), promotedPages.GetClientSidePromotedPageSecondLevel(obj.PromotedPageSecondLevel)));
            }
            else if (string.Equals(obj.ID, _releaseNoteNotificationId, StringComparison.OrdinalIgnoreCase))
            {
                _releaseNotes.Value.ShowReleaseNotesDialog(string.Empty);
            }
            else
            {
                SetObjectForActionRequiredNotification(obj);
                InAppNotificationNavigate(obj.Url, promotedPages.GetClientSidePromotedPage(obj.PromotedPage), promotedPages.GetClientSidePromotedPageSecondLevel(obj.PromotedPageSecondLevel)); 
            }
        }

        /// <summary>
        /// Only GALLERY_ACTION_REQUIRED notifications are handled: the stored row with the same ID
        /// is looked up and passed with the model to GetActionRequiredImageId.
        /// </summary>
        internal void SetObjectForActionRequiredNotification(NotificationModel obj)
        {
            if (obj != null)
            {
                if(obj.SubCategory == "GALLERY_ACTION_REQUIRED")
                {
                    List<Notification> DBNotifications = GetInAppNotifications();
                    if (DBNotifications != null && DBNotifications.Any())
                    {
                        Notification notification = DBNotifications.FirstOrDefault(x => x.ID == obj.ID);
                        NotificationsUtils.GetActionRequiredImageId(notification, obj);
                    }
                }
            }
        }

        /// <summary>
        /// Resets the newly added image counter in the notification configuration to zero each time
        /// the view loads.
        /// </summary>
        internal void ResetNewlyAddedWallpaperCount()
        {
            NotificationConfigAccess.NewlyAddedImageCountKey = 0;
            LoggingExtensions.LogInfo(this, "New wallpaper count registry set to zero: GALLERY and subcategory: GALLERY_NEW_IMAGE_COUNT.", nameof(ResetNewlyAddedWallpaperCount));
        }

        /// <summary>
        /// A promoted page takes priority over the URL; either page level being non-empty is
        /// enough, so an empty first level with a second level of "X" still publishes navigation.
        /// </summary>
        private void InAppNotificationNavigate(string externalUrl, string promotedPage, string promotedPageSecondLevel)
        {
            try
            {
                if (!string.IsNullOrEmpty(promotedPage) || !string.IsNullOrEmpty(promotedPageSecondLevel))
                {
                    LoggingExtensions.LogInfo(this, "Navigating to PromotedPage " + promotedPage + " and PromotedPageSecondLevelException " + promotedPageSecondLevel, nameof(InAppNotificationNavigate));
                    FeatureInitiatedNavigationEvent.Instance.Publish(new FeatureInitiatedNavigationEventArgs(promotedPage, promotedPageSecondLevel));
                }
                else if (ValidateExternalUrl(externalUrl))
                {
                    LoggingExtensions.LogInfo(this, "Navigating to ExternalUrl " + externalUrl, nameof(InAppNotificationNavigate));
                    Process.Start(new ProcessStartInfo(externalUrl) { UseShellExecute = true });
                }
                else
                {
                    LoggingExtensions.LogInfo(this, "No click action performed", nameof(InAppNotificationNavigate));
                }
            }
            catch (Exception ex)
            {
                LoggingExtensions.LogError(this, "Exception in InAppNotificationNavigate with error " + ex.Message,
                        nameof(InAppNotificationNavigate));
            }
        }

        public bool ValidateExternalUrl(string externalUrl)
        {
            return externalUrl.StartsWith("https://", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Writes the Read state locally first, then reports READ to the server when user
        /// notifications are enabled.
        /// </summary>
        internal virtual void UpdateNotificationAsRead(string notificationId)
        {
            LoggingExtensions.LogInfo(this, "Updating Notification as Read", nameof(UpdateNotificationAsRead));
            NotificationsRepository.Update(notificationId, (int)NotificationSeenState.Read);
            if (UserNotificationFlag)
            {
                UpdateUserNotificationState(notificationId);
            }
        }

        internal virtual void UpdateUserNotificationState(string notificationId)
        {
            // Builds a request for this one notification with state "READ" and hands it to the
            // shared update call.
            NotificationStateUpdateRequest notificationState = new NotificationStateUpdateRequest();
            var notificationStateUpdate = new NotificationStateUpdate()
            {
                NotificationId = notificationId,
                State = "READ"
            };
            notificationState.NotificationList.Add(notificationStateUpdate);
            NotificationsUtils.UpdateUserNotificationsState(notificationState);
        }
        /// <summary>
        /// Removes user-specific rows from storage, then drops listed items that carry a UserId.
        /// </summary>
        internal void DeleteUserSpecificNotifications()
        {
            // Delete records from cache and database
            NotificationsRepository.DeleteUserSpecificNotifications();
            // Delete the records from cache
            var userNotifications = MyNotifications.ToList();
            foreach (var userNotification in userNotifications)
            {
                if (!string.IsNullOrEmpty(userNotification.UserId))
                {
                    MyNotifications.Remove(userNotification);
                }
            }
        }

        /// <summary>
        /// Waits synchronously for the user notification task, publishes any new notifications for
        /// floating display, then refreshes the badge and list.
        /// </summary>
        internal void HandleUserNotifications()
        {
            var newNotifications = NotificationUtilities.HandleUserNotificationsAsync(NotificationsRepository.GetInAppNotifications("DESC")).Result;

            if(newNotifications.Count > 0)
            {
                OmenPubSubEventBase<NewFloatingNotificationUpdateEvent, List<Notification>>.Instance.Publish(newNotifications);
            }

            InformNotificationDetailsToUser();
        }

        /// <summary>
        /// Virtual wrapper around the shared login check, so a subclass can change how login is
        /// decided.
        /// </summary>
        public virtual bool IsUserLoggedInWrapper()
        {
            return NotificationUtilities.IsUserLoggedIn();
        }
        #endregion
    }
}
