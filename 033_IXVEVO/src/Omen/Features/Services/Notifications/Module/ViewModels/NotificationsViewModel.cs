/*
 * Backs the notifications popup: it reads in-app notifications from a local repository, keeps only
 * those whose category is eligible, and exposes them through MyNotifications. Each item gets a
 * one-entry action menu whose enabled flag mirrors the stored setting for its category. Prism
 * event aggregator events drive delete, alert toggling, click handling, removal of user-specific
 * items and processing of server-side user notifications, and NotificationsEvent signals an icon
 * click. Opening the popup hooks global input so a click outside it closes it, and moving,
 * resizing or deactivating the main window also closes it. Clicks mark items read, locally and on
 * the server for user notifications, then navigate, and most actions send analytics events.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO.Abstractions;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Ixvevo.Omen.AnalyticsLibrary.APIs;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.DataRepository.Repository;
using IXVEVO.Omen.Core.Model.DataRepository.Repository.Extensions;
using IXVEVO.Omen.Core.UI.Common.Events;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Core.Utilities.RegistryProvider;
using IXVEVO.Omen.Features.Services.Notifications.Common;
using IXVEVO.Omen.Features.Services.Notifications.Common.Models;
using IXVEVO.Omen.Features.Services.Notifications.Common.Repository;
using IXVEVO.Omen.Features.Services.Notifications.Common.Utilities;
using IXVEVO.Omen.Features.Services.Notifications.Common.Utility;
using IXVEVO.Omen.Features.Services.Notifications.Module.Events;
using IXVEVO.Omen.Features.Services.Notifications.Module.Models;
using IXVEVO.Omen.Features.Services.Notifications.Module.Properties;
using IXVEVO.Omen.Features.Services.Notifications.Module.Utilities;
using IXVEVO.Omen.Features.Services.Notifications.Module.Views;
using ActionMenu = IXVEVO.Omen.Features.Services.Notifications.Module.Models.ActionMenu;
using CD = IXVEVO.Omen.Core.Analytics.Infrastructure.SharedAnalyticsEnums.CustomDimensionNames;
using IXVEVO.UnifiedLogin.Events;
using IXVEVO.UnifiedLogin.Events.Internal;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;

namespace IXVEVO.Omen.Features.Services.Notifications.Module.ViewModels
{
    public class NotificationsViewModel : BindableBase
    {
        private NotificationsRepository _notificationsRepository;
        private NotificationTemplateRepository _notificationsTemplateRepository;
        private NotificationSettingsRepository _notificationsSettingsRepository;
        /// <summary>
        /// The field is static, so every instance of this view model shares one collection. The
        /// load methods clear and refill it in place, so bindings to the same object keep seeing
        /// changes. The setter replaces it for all instances.
        /// </summary>
        private static ObservableCollection<NotificationModel> _myNotifications = new ObservableCollection<NotificationModel>();
        private readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Rebuilt from the visible notifications by CloseExecute and
        /// UpdateNotificationsByCategory. It holds one entry per category, and the first
        /// notification seen in a category decides the values.
        /// </summary>
        private List<OmenNotificationSettings> _omenNotificationSettingsList = new List<OmenNotificationSettings>();

        /// <summary>
        /// Backing flag for IsToggled. TurnOffAlerts and TurnONAlerts set it to true, and nothing
        /// in this class sets it back to false.
        /// </summary>
        private bool _isInAppNotificationSettingChanged = false;
        private Visibility _emptyVisibility = Visibility.Hidden;
        private Visibility _clearVisibility = Visibility.Hidden;
        /// <summary>
        /// Starts true, and CloseExecute sets it to true again when the popup closes. No method in
        /// this class sets it to false.
        /// </summary>
        private bool _isDone = true;

        /// <summary>
        /// Shared instance used for eligibility checks and for removing toasts of ineligible
        /// notifications. The analytics paths create their own NotificationSettingsUtility instead.
        /// </summary>
        private readonly NotificationSettingsUtility _notificationSettingsUtility = new NotificationSettingsUtility();

        private IDialogService _dialogService;
        private IFeatureToggle _featureToggle;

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
        /// Lazily creates the repository on first access through ??=. Being virtual, a subclass can
        /// supply a different instance.
        /// </summary>
        public virtual NotificationsRepository NotificationsRepository => _notificationsRepository ??= new NotificationsRepository();
        public virtual NotificationTemplateRepository NotificationsTemplateRepository => _notificationsTemplateRepository ??= new NotificationTemplateRepository();

        /// <summary>
        /// Field initializers run before the constructor body, so _registryService is already set
        /// when this getter first runs.
        /// </summary>
        public virtual NotificationSettingsRepository NotificationsSettingsRepository => _notificationsSettingsRepository ??= new NotificationSettingsRepository(_registryService);

        public virtual ObservableCollection<NotificationModel> MyNotifications
        {
            get { return _myNotifications; }
            set
            {
                SetProperty(ref _myNotifications, value);
            }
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

        public Visibility EmptyVisibility
        {
            get { return _emptyVisibility; }
            set { SetProperty(ref _emptyVisibility, value); }
        }
        public Visibility ClearVisibility
        {
            get { return _clearVisibility; }
            set { SetProperty(ref _clearVisibility, value); }
        }

        public bool IsDone
        {
            get { return _isDone; }
            set { SetProperty(ref _isDone, value); }
        }

        public DelegateCommand ClearAllNotificationCommand { get; set; }
        public DelegateCommand NotificationSettingsCommand { get; set; }

        /// <summary>
        /// These flags are read from FeatureToggle.Instance on every access, not from the injected
        /// _featureToggle. The view sees new values only when PropertyChanged is raised for them,
        /// as HandleNotificationIconClickRequest does for two of them.
        /// </summary>
        public virtual bool UserNotificationFlag => FeatureToggle.Instance.ShouldEnableUserNotification();

        /// <summary>
        /// True only when the feature toggle is on and a user is logged in at the moment of the
        /// read.
        /// </summary>
        public virtual bool NotificationSettingInULFlag => FeatureToggle.Instance.ShouldEnableNotificationSettingsInUL() && IsUserLoggedInWrapper();

        public virtual bool NotificationSettingInSharedSettingsFlag => FeatureToggle.Instance.ShouldEnableNotificationsInSharedSettings();
        public DelegateCommand LoadedCommand { get; set; }

        private readonly IRegistryService _registryService = new WindowsRegistryService();

        /// <summary>
        /// NavigateToWidgetOrPage compares notification IDs to this value without regard to case,
        /// and a match opens the release notes instead of navigating.
        /// </summary>
        private static readonly string _releaseNoteNotificationId = @"ReleaseNotesUpdateId";

        /// <summary>
        /// Each Unsubscribe placed before the matching Subscribe uses the same handler. This keeps
        /// this instance to a single subscription per event, however often the pattern runs.
        /// </summary>
        public NotificationsViewModel(IDialogService dialogService, IFeatureToggle featureToggle)
        {
            _dialogService = dialogService;
            _featureToggle = featureToggle;
            _eventAggregator = Mediator.EventAggregator;
            ClearAllNotificationCommand = new DelegateCommand(ClearAllNotificationCommandExecute);
            NotificationSettingsCommand = new DelegateCommand(NotificationSettingsCommandExecute);
            LoadedCommand = new DelegateCommand(LoadedExecute);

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
            
            // The window handlers are attached only if a main window exists when the view model is
            // built. Any later move, resize or loss of focus then closes the popup through
            // CloseExecute.
            if (Application.Current.MainWindow != null)
            {
                Application.Current.MainWindow.LocationChanged += (sender, args) => { CloseExecute(); };
                Application.Current.MainWindow.SizeChanged += (sender, args) => { CloseExecute(); };
                Application.Current.MainWindow.Deactivated += (sender, args) => { CloseExecute(); };
            }
        }

        /// <summary>
        /// Switches between the empty-state message and the Clear button. For example, 0 items
        /// shows Empty and hides Clear, while 3 items hides Empty and shows Clear.
        /// </summary>
        internal void EmptyCheck()
        {
            if (MyNotifications.Count < 1)
            {
                EmptyVisibility = Visibility.Visible;
                ClearVisibility = Visibility.Hidden;
            }
            else
            {
                EmptyVisibility = Visibility.Hidden;
                ClearVisibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Runs through LoadedCommand. The icon-click handler is removed and added again so that it
        /// is never registered twice. The task from AwaitMainWindowContentRendered is not awaited,
        /// so the wallpaper count reset and the reload run at once.
        /// </summary>
        internal void LoadedExecute()
        {
            NotificationsEvent.Instance.Unsubscribe(HandleNotificationIconClickRequest);
            NotificationsEvent.Instance.Subscribe(HandleNotificationIconClickRequest);
            AwaitMainWindowContentRendered();
            ResetNewlyAddedWallpaperCount();
            ShowNotifications();
        }

        private async Task AwaitMainWindowContentRendered()
        {
            await MainWindowContentRenderedEventHandler.AwaitMainWindowContentRendered();
        }

        /// <summary>
        /// Runs when the notification icon is clicked. The two settings flags are raised first so
        /// the view re-reads the toggle and login state. The try covers only the scheduling: the
        /// queued action runs later on the dispatcher, outside it.
        /// </summary>
        internal void HandleNotificationIconClickRequest()
        {
            try
            {
                RaisePropertyChanged("NotificationSettingInSharedSettingsFlag");
                RaisePropertyChanged("NotificationSettingInULFlag");
                NotificationsViewedEvent.Instance.Publish();
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        ShowNotifications();
                        // Adds the global input hook each time the popup opens, and CloseExecute
                        // removes one registration each time it runs.
                        InputManager.Current.PostProcessInput += Current_PostProcessInput;
                        // A new GUID is passed on every call, together with the module-name
                        // dimension value "Notifications".
                        AnalyticsLocator.AnalyticsService.SetCustomDimension(Guid.NewGuid().ToString(), (int)CD.ModuleName, "Notifications");
                        AnalyticsLocator.AnalyticsService.AnaLibTrackEvent?.SetCurrentViewAndTrackView("Notifications", "Notifications").ConfigureAwait(false);
                        SendAnalyticsForLoadedNotification();
                    }));

            }
            catch (Exception ex)
            {
                this.LogError($"Exception in HandleNotificationIconClickRequest with error {ex.Message}");
            }
        }

        /// <summary>
        /// Copies only Category, AlertStyle and EnableNotification into new objects, and only for
        /// categories that NotificationsUtils accepts. Others are dropped without notice. All kept
        /// entries go to the repository in one InsertOrUpdate call, which gets an empty list when
        /// nothing qualifies.
        /// </summary>
        public virtual void PopulateNotificationsSettingsToDB(List<OmenNotificationSettings> omenNotificationsSettings)
        {
            List<OmenNotificationSettings> notificationsSettingList = new List<OmenNotificationSettings>();
            foreach (OmenNotificationSettings omenNotificationSettings in omenNotificationsSettings)
            {
                if (NotificationsUtils.IsValidCatagory(omenNotificationSettings.Category))
                {
                    notificationsSettingList.Add(
                        new OmenNotificationSettings
                        {
                            Category = omenNotificationSettings.Category,
                            AlertStyle = omenNotificationSettings.AlertStyle,
                            EnableNotification = omenNotificationSettings.EnableNotification
                        });
                }
            }

            NotificationsSettingsRepository.InsertOrUpdate(NotificationsSettingsRepository.Table, notificationsSettingList);
        }

        /// <summary>
        /// Only mouse button input is passed on. Keyboard and other input do not affect the popup.
        /// </summary>
        private void Current_PostProcessInput(object sender, ProcessInputEventArgs e)
        {
            if (e.StagingItem.Input is MouseButtonEventArgs mouseButtonEventArgs)
            {
                GlobalClickEventHandler(sender, mouseButtonEventArgs);
            }
        }

        /// <summary>
        /// Treats the original source as a FrameworkElement. A source of any other type throws on
        /// the cast, which the catch logs, and the popup then stays open.
        /// </summary>
        private void GlobalClickEventHandler(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (((FrameworkElement)e.OriginalSource).DataContext != null)
                {
                    RoutedEvent routedevent = e.RoutedEvent;
                    string dataContext = ((FrameworkElement)e.OriginalSource).DataContext.ToString();
                    // A click of that routing strategy on an element whose DataContext names the
                    // prime bar view model is marked handled, so that element does not process it
                    // further.
                    if (routedevent.RoutingStrategy.ToString() == NotificationConstants.ROUTED_EVENT_ROUTING_STRATEGY && dataContext.Contains(NotificationConstants.PRIME_BAR_CONTROL_VIEWMODEL))
                    {
                        e.Handled = true;
                    }

                    // The check matches substrings of DataContext.ToString(), which for a type
                    // that does not override ToString is its full type name. Clicks whose data
                    // context is an action menu, this view model or a notification keep the popup
                    // open, and any other data context closes it.
                    if (!(dataContext.Contains("ActionMenu") || dataContext.Contains("NotificationsViewModel") || dataContext.Contains("NotificationModel")))
                    {
                        CloseExecute();
                    }
                }
            }
            catch (Exception ex)
            {
                this.LogError($"Exception in GlobalClickEventHandler with error {ex.Message}");
            }
        }

        /// <summary>
        /// When user notifications are enabled, this rebuilds OmenNotificationSettingsList from the
        /// visible items, one entry per non-empty category. For example, items in categories A, A
        /// and B give two entries, with A taken from the first A item. The list is not written to
        /// the repository here. Closing then sets IsDone, removes the input hook and publishes the
        /// close event.
        /// </summary>
        internal void CloseExecute()
        {
            this.LogInfo("Closing Notification popup");

            if (UserNotificationFlag)
            {
                OmenNotificationSettingsList.Clear();
                foreach (NotificationModel notification in MyNotifications)
                {
                    OmenNotificationSettings omenNotificationSettings = new OmenNotificationSettings();
                    if (!string.IsNullOrEmpty(notification.Category))
                    {
                        omenNotificationSettings.Category = notification.Category;
                        // Index 0 is the Delete entry that LoadActionMenu creates. Its IsEnabled
                        // flag carries the category's notification setting.
                        omenNotificationSettings.EnableNotification = notification.ActionMenuCollection[0].IsEnabled;

                        if (OmenNotificationSettingsList.FirstOrDefault(x => x.Category == notification.Category) == null)
                        {
                            OmenNotificationSettingsList.Add(omenNotificationSettings);
                        }
                    }
                }
            }

            IsDone = true;
            InputManager.Current.PostProcessInput -= Current_PostProcessInput;
            NotificationPopupCloseEvent.Instance.Publish();
        }

        internal void ShowNotifications()
        {
            // LoadSavedNotifications returns here at its first await. EmptyCheck therefore
            // evaluates MyNotifications as it stands at that moment, before the reload has filled
            // it.
            LoadSavedNotifications();
            EmptyCheck();
        }

        /// <summary>
        /// Sends one NotificationLoaded event per visible item, labeled with its title. The value
        /// is Floating when floating notifications are enabled for its category and Toast
        /// otherwise. An empty list sends a single NotificationEmpty event labeled "NA". None of
        /// the sends are awaited.
        /// </summary>
        internal void SendAnalyticsForLoadedNotification()
        {
            if (MyNotifications.Any())
            {
                foreach (var notif in MyNotifications)
                {
                    ToastOrFloatingNotification toastOrFloatingNotification = new NotificationSettingsUtility().IsNotificationSettingsEnabled(notif.Category, NotificationEventTypes.Floating) ? ToastOrFloatingNotification.Floating : ToastOrFloatingNotification.Toast;
                    AnalyticsLocator.AnalyticsService.AnaLibTrackEvent?.SetEventAnalytics(
                        AnalyticsEventCategoryNames.Notifications.ToString(),
                        AnalyticsEventActionNames.NotificationLoaded.ToString(),
                        notif.Title,
                        (long)toastOrFloatingNotification
                    ).SendAsync().ConfigureAwait(false);
                }
            }
            else
            {
                AnalyticsLocator.AnalyticsService.AnaLibTrackEvent?.SetEventAnalytics(
                        AnalyticsEventCategoryNames.Notifications.ToString(),
                        AnalyticsEventActionNames.NotificationEmpty.ToString(),
                        "NA"
                    ).SendAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// The repository query runs on the thread pool, newest first. The rest of the method
        /// continues on the caller's synchronization context. An empty result returns early, so
        /// items already in MyNotifications stay on screen.
        /// </summary>
        internal async void LoadSavedNotifications()
        {
            this.LogInfo("Executing LoadSavedNotifications()");

            List<Notification> allNotifications = await Task.Run(() =>
            {
                return NotificationsRepository.GetInAppNotifications(DataAccess.SortOrderBy.DESC);
            });
            if (allNotifications.Count > 0)
            {
                LoadNotificationCollection(allNotifications);
            }
        }

        /// <summary>
        /// Clears the collection, then adds eligible notifications in the order given. Ineligible
        /// ones are not shown, and their toast is removed from the action center. The enabled flag
        /// in the action menu is read from stored settings only for categories that
        /// NotificationsUtils accepts.
        /// </summary>
        internal void LoadNotificationCollection(List<Notification> allNotifications)
        {
            MyNotifications.Clear();
            foreach (Notification localNotification in allNotifications)
            {
                if (IsNotificationEligibleToShow(localNotification.Category))
                {
                    NotificationModel notification = localNotification.CreateNotificationModelObject();

                    // Logs the length of the message rather than its text.
                    this.LogInfo($"{nameof(LoadNotificationCollection)}: Updated Notification Category: {notification.Category} Title {notification.Title} Message: {notification.Message.Length} AvatarImage: {notification.NotificationDisplayPicture}");

                    int msgLen = notification.Message.Length;
                    bool isCategoryAvailable = NotificationsUtils.IsValidCatagory(localNotification.Category);
                    notification.ActionMenuCollection = LoadActionMenu(isCategoryAvailable, localNotification.Category);
                    MyNotifications.Add(notification);
                }
                else
                {
                    _notificationSettingsUtility.RemoveToastFromActionCenter(localNotification);
                }
            }
        }

        internal virtual bool IsNotificationEligibleToShow(string category)
        {
            return _notificationSettingsUtility.IsNotificationEligibleToShow(category);
        }

        internal virtual void NotifiyUserNotificationToBackground()
        {
            NotificationUtilities.NotifiyUserNotificationToBackground();
        }

        /// <summary>
        /// Counts notifications that are both unread and eligible. For example, 5 notifications
        /// with 2 unread, one of which is ineligible, publish a badge of 1. The badge count is
        /// published even when it is 0, while the background is notified only for a positive count.
        /// </summary>
        internal void InformNotificationDetailsToUser()
        {
            List<Notification> localNotifications = GetInAppNotifications();

            this.LogInfo($"{nameof(InformNotificationDetailsToUser)} In-App notifications: {localNotifications.Count}");

            int unseenNotificationCount = 0;
            foreach (Notification localNotification in localNotifications)
            {
                if (localNotification.ShownState == (int)NotificationState.UNREAD && IsNotificationEligibleToShow(localNotification.Category))
                {
                    unseenNotificationCount++;
                }
            }
            this.LogInfo($"{nameof(InformNotificationDetailsToUser)} Eligible unseenNotificationCount after updated from DB: {unseenNotificationCount}");

            NotificationBadgeUpdateEvent.Instance.Publish(unseenNotificationCount);

            if (unseenNotificationCount > 0)
            {
                NotifiyUserNotificationToBackground();
            }

            // The collection is rebuilt on the dispatcher. Unlike LoadSavedNotifications, this
            // clears the list even when the repository returns nothing.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                MyNotifications.Clear();
                foreach (Notification localNotification in localNotifications)
                {
                    if (!IsNotificationEligibleToShow(localNotification.Category))
                    {
                        continue;
                    }
                    NotificationModel notification = localNotification.CreateNotificationModelObject();

                    this.LogInfo($"{nameof(InformNotificationDetailsToUser)}: Updated Notification Category: {notification.Category} Title {notification.Title} Message: {notification.Message} AvatarImage: {notification.NotificationDisplayPicture}");

                    // Here a category counts as available when the settings repository holds a
                    // record for it. LoadNotificationCollection instead asks
                    // NotificationsUtils.IsValidCatagory.
                    bool isCategoryAvailable = true;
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
            return NotificationsRepository.GetInAppNotifications(DataAccess.SortOrderBy.DESC);

        }

        /// <summary>
        /// Only Delete entries receive icons, taken as the string form of the two named application
        /// resources. FindResource throws if a key cannot be found.
        /// </summary>
        internal static void SetIconForActionMenuCollection(ObservableCollection<ActionMenu> actionMenuList)
        {
            foreach (ActionMenu am in actionMenuList)
            {
                if (am.MenuType == ActionMenuType.Delete)
                {
                    am.MenuImage = ((ImageSource)Application.Current.FindResource("Notification_DeleteActionMenuIcon")).ToString();
                    am.MenuImageHover = ((ImageSource)Application.Current.FindResource("Notification_DeleteActionMenuIcon_Hover")).ToString();
                }
            }
        }

        /// <summary>
        /// The queued action must contact the server before MyNotifications is cleared, because
        /// ClearAllUserNotificationsFromServer reads the IDs from that collection. After that it
        /// deletes every local record and updates the visibility. The ClearAll analytics event is
        /// sent at once, before the queued action runs.
        /// </summary>
        internal void ClearAllNotificationCommandExecute()
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (IsUserLoggedInWrapper())
                {
                    ClearAllUserNotificationsFromServer();
                }
                NotificationsRepository.Delete();
                MyNotifications.Clear();
                EmptyCheck();
            }));

            AnalyticsLocator.AnalyticsService.AnaLibTrackEvent?.SetEventAnalytics(
                    AnalyticsEventCategoryNames.Notifications.ToString(),
                    AnalyticsEventActionNames.NotificationClearAll.ToString(),
                    "NA"
                ).SendAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// With shared settings enabled, the settings dialog opens on the notification settings
        /// section with no result callback. Otherwise a navigation event is published for the
        /// notification settings page.
        /// </summary>
        internal void NotificationSettingsCommandExecute()
        {
            if (NotificationSettingInSharedSettingsFlag)
            {
                SharedSettingsDialogParametersProvider sharedSettingsDialogParameters = new SharedSettingsDialogParametersProvider(_featureToggle);
                _dialogService.ShowDialog("SettingsDialog", sharedSettingsDialogParameters.GetSharedSettingsDialogParameters(SharedSettingsConstants.NotificationSettings), null);
            }
            else
            {
                _eventAggregator.GetEvent<NavigateToNotificationSettings>().Publish();
            }
        }
        /// <summary>
        /// Sends only the IDs of items that carry a UserId, and only when user notifications are
        /// enabled. The returned task is not awaited.
        /// </summary>
        internal void ClearAllUserNotificationsFromServer()
        {
            if (UserNotificationFlag)
            {
                NotificationsUtils.DeleteUserNotifications((from x in MyNotifications where !String.IsNullOrEmpty(x.UserId) select x.ID).ToList());
            }
        }

        /// <summary>
        /// Builds a menu with a single Delete entry and sets its icons. IsEnabled is taken from
        /// stored settings only when the category is available and a record exists. Otherwise it
        /// keeps the ActionMenu default.
        /// </summary>
        private ObservableCollection<ActionMenu> LoadActionMenu(bool isCategoryAvailable, string notificationCategory)
        {
            ObservableCollection<ActionMenu> actionMenuCollection = new ObservableCollection<ActionMenu>()
            {
                new ActionMenu(){MenuType = ActionMenuType.Delete, MenuName = Resources.Delete, IsVisible = true},
            };
            SetIconForActionMenuCollection(actionMenuCollection);
            OmenNotificationSettings storedSettings = isCategoryAvailable ? NotificationsSettingsRepository.GetNotificationSettings(notificationCategory) : null;
            if (storedSettings != null)
            {
                actionMenuCollection[0].IsEnabled = storedSettings.EnableNotification == true;
            }

            return actionMenuCollection;
        }

        /// <summary>
        /// The server deletion runs first, while the item is still in MyNotifications, because
        /// DeleteUserNotificationsFromServer looks up its UserId there. The item is removed from
        /// the screen and reported to analytics only if the local delete succeeds.
        /// </summary>
        internal void DeleteNotification(string parameter)
        {
            var notificationId = parameter;

            if (UserNotificationFlag && NotificationUtilities.IsUserLoggedIn())
            {
                DeleteUserNotificationsFromServer(notificationId);
            }

            if (DeleteNotificationById(notificationId))
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    var notification = MyNotifications.FirstOrDefault(x => x.ID == notificationId);
                    // The analytics label joins the category and the friendly ID from
                    // FriendlyIdExtractor with the hyphen separator.
                    string analyticsPayload = $"{notification.Category}{MultiLanguageCommonConstants.HYPHEN_SEPARATOR}{FriendlyIdExtractor.GetFriendlyIdFromJson(notification.FriendlyId, notification.ID)}";
                    MyNotifications.Remove(notification);

                    AnalyticsLocator.AnalyticsService.AnaLibTrackEvent?.SetEventAnalytics(
                        AnalyticsEventCategoryNames.Notifications.ToString(),
                        AnalyticsEventActionNames.DeleteNotification.ToString(),
                        analyticsPayload
                    ).SendAsync().ConfigureAwait(false);
                }));
            }
            // Queued after the removal above, so at equal priority the dispatcher runs it
            // afterwards. EmptyCheck runs only when the list has become empty, and otherwise the
            // current visibility stays.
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
            return NotificationsRepository.DeleteByIds(new List<string> { notificationId });
        }

        /// <summary>
        /// An ID that is not in the list, or belongs to an item without a UserId, causes no server
        /// call.
        /// </summary>
        internal void DeleteUserNotificationsFromServer(string notificationId)
        {
            if (MyNotifications.FirstOrDefault(x => x.ID == notificationId && !string.IsNullOrEmpty(x.UserId)) != null)
            {
                DeleteUserNotifications(notificationId);
            }
        }

        internal virtual Task<bool> DeleteUserNotifications(string notificationID)
        {
            return NotificationsUtils.DeleteUserNotifications((new List<string> { notificationID }));
        }

        /// <summary>
        /// Item1 is the notification ID and Item2 the new enabled flag. Settings change only for a
        /// category that NotificationsUtils accepts, but icons, IsToggled and the
        /// NotificationToggleNo event apply in every case.
        /// </summary>
        internal void TurnOffAlerts(Tuple<string, bool> tuple)
        {
            var notificationModel = MyNotifications.FirstOrDefault(x => x.ID == tuple.Item1);
            if (NotificationsUtils.IsValidCatagory(notificationModel.Category))
            {
                UpdateNotificationsByCategory(notificationModel.Category, tuple.Item2);
            }
            SetIconForActionMenuCollection(notificationModel.ActionMenuCollection);
            _isInAppNotificationSettingChanged = true;
            IsToggled = true;
            AnalyticsLocator.AnalyticsService.AnaLibTrackEvent?.SetEventAnalytics(
                    AnalyticsEventCategoryNames.Notifications.ToString(),
                    AnalyticsEventActionNames.NotificationToggleNo.ToString(),
                    notificationModel.NotificationType
                ).SendAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// Unlike TurnOffAlerts, the category is passed on without a validity check.
        /// UpdateNotificationsByCategory then changes the in-memory flags for any category but
        /// stores only valid ones.
        /// </summary>
        internal void TurnONAlerts(Tuple<string, bool> tuple)
        {
            var notificationModel = MyNotifications.FirstOrDefault(x => x.ID == tuple.Item1);
            UpdateNotificationsByCategory(notificationModel.Category, tuple.Item2);
            SetIconForActionMenuCollection(notificationModel.ActionMenuCollection);
            _isInAppNotificationSettingChanged = true;
            IsToggled = true;
            AnalyticsLocator.AnalyticsService.AnaLibTrackEvent?.SetEventAnalytics(
                    AnalyticsEventCategoryNames.Notifications.ToString(),
                    AnalyticsEventActionNames.NotificationToggleYes.ToString(),
                    notificationModel.NotificationType
                ).SendAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// First sets the flag on every visible item of the category. It then rebuilds
        /// OmenNotificationSettingsList from all valid categories and stores each one, and finally
        /// sends the whole list to the user settings. For example, toggling A off with items A, A
        /// and B disables both A items, gives the list [A:false, B:current], and makes three
        /// InsertOrUpdate calls.
        /// </summary>
        internal void UpdateNotificationsByCategory(string category, bool isEnabled)
        {
            foreach (NotificationModel notification in MyNotifications.Where(x => x.Category == category).ToList())
            {
                notification.ActionMenuCollection[0].IsEnabled = isEnabled;
            }
            OmenNotificationSettingsList.Clear();
            OmenNotificationSettings localOmenNotificationSettings = NotificationsSettingsRepository.GetNotificationSettings(category);
            // Distinct relies on the equality of NotificationModel. The per-category check below
            // is what keeps the list to one entry per category.
            foreach (NotificationModel notification in MyNotifications.Distinct())
            {
                OmenNotificationSettings omenNotificationSettings = new OmenNotificationSettings();
                if (!string.IsNullOrEmpty(notification.Category) && NotificationsUtils.IsValidCatagory(notification.Category))
                {
                    omenNotificationSettings.Category = notification.Category;
                    omenNotificationSettings.EnableNotification = notification.ActionMenuCollection[0].IsEnabled;
                    // The alert style comes from the stored settings of the notification's own category.
                    OmenNotificationSettings storedSettings = NotificationsSettingsRepository.GetNotificationSettings(notification.Category);
                    if (storedSettings != null)
                    {
                        omenNotificationSettings.AlertStyle = storedSettings.AlertStyle;
                    }
                    if (OmenNotificationSettingsList.FirstOrDefault(x => x.Category == notification.Category) == null)
                    {
                        OmenNotificationSettingsList.Add(omenNotificationSettings);
                    }
                    // This write happens for each qualifying item, not once per category. A
                    // category with two items is therefore stored twice with the same values.
                    NotificationsSettingsRepository.InsertOrUpdate(NotificationsSettingsRepository.Table, omenNotificationSettings);
                }
            }

            NotificationUtilities.UpdateUserNotificationSettings(OmenNotificationSettingsList);
        }

        private void NotificationClickEventExecute(NotificationModel obj)
        {
            //in Omen in-app notifications we were iterating notification click actions twice.that is why added this filter so that next time click event does not occur again.
            if (!obj.NotificationClickHandled)
            {
                // Setting the flag before any other step means a second delivery of the same model
                // object does nothing.
                obj.NotificationClickHandled = true;
                if (!obj.ShownState.Equals((int)NotificationState.READ))
                {
                    UpdateNotificationAsRead(obj.ID, obj.UserId);
                    // The reload runs asynchronously, so navigation and analytics below proceed
                    // without waiting for it.
                    LoadSavedNotifications();
                }

                NavigateToWidgetOrPage(obj);
                string analyticsPayload = $"{obj.Category}{MultiLanguageCommonConstants.HYPHEN_SEPARATOR}{FriendlyIdExtractor.GetFriendlyIdFromJson(obj.FriendlyId, obj.ID)}";
                ToastOrFloatingNotification toastOrFloatingNotification = new NotificationSettingsUtility().IsNotificationSettingsEnabled(obj.Category, NotificationEventTypes.Floating) ? ToastOrFloatingNotification.Floating : ToastOrFloatingNotification.Toast;

                AnalyticsLocator.AnalyticsService.AnaLibTrackEvent?.SetEventAnalytics(
                        AnalyticsEventCategoryNames.Notifications.ToString(),
                        AnalyticsEventActionNames.NotificationClicked.ToString(),
                        analyticsPayload,
                        (long)toastOrFloatingNotification
                    ).SendAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Three routes are possible. "Friends", compared without regard to case, closes the popup
        /// and publishes navigation with the mapped page names. The release-notes ID opens the
        /// release notes. Any other notification first resolves the action-required image, then
        /// goes through InAppNotificationNavigate.
        /// </summary>
        internal void NavigateToWidgetOrPage(NotificationModel obj)
        {
            this.LogInfo($"Navigating to PromotedPage {obj.PromotedPage} and PromotedPageSecondLevel{obj.PromotedPageSecondLevel}");
            PromotedPageMapper promotedPageMapper = new PromotedPageMapper();

            if (obj.PromotedPage.ToLower() == "Friends".ToLower())
            {
                NotificationPopupCloseEvent.Instance.Publish();
                FeatureInitiatedNavigationEvent.Instance.Publish(new FeatureInitiatedNavigationEventArgs(
                    promotedPageMapper.GetClientSidePromotedPage(obj.PromotedPage), promotedPageMapper.GetClientSidePromotedPageSecondLevel(obj.PromotedPageSecondLevel))
                );
            }
            else if (string.Equals(obj.ID, _releaseNoteNotificationId, StringComparison.OrdinalIgnoreCase))
            {
                ReleaseNotesUtils.ShowReleaseNotes(string.Empty);
            }
            else
            {
                SetObjectForActionRequiredNotification(obj);
                InAppNotificationNavigate(obj.Url, promotedPageMapper.GetClientSidePromotedPage(obj.PromotedPage), promotedPageMapper.GetClientSidePromotedPageSecondLevel(obj.PromotedPageSecondLevel));
            }
        }

        /// <summary>
        /// Acts only for the GALLERY_ACTION_REQUIRED subcategory. It reads the repository again to
        /// find the stored record with the same ID and passes it, with the model, to
        /// NotificationsUtils.GetActionRequiredImageId.
        /// </summary>
        internal void SetObjectForActionRequiredNotification(NotificationModel obj)
        {
            if (obj is not null && obj.SubCategory == "GALLERY_ACTION_REQUIRED")
            {
                var notifications = GetInAppNotifications();
                if (notifications != null && notifications.Any())
                {
                    NotificationsUtils.GetActionRequiredImageId(notifications.FirstOrDefault(x => x.ID == obj.ID), obj);
                }
            }
        }

        /// <summary>
        /// Runs each time the popup is loaded, so the newly-added wallpaper count goes back to 0
        /// once the user has opened it.
        /// </summary>
        internal void ResetNewlyAddedWallpaperCount()
        {
            NotificationConfigAccess.NewlyAddedImageCountKey = 0;
            this.LogInfo("New wallpaper count registry set to zero: GALLERY and subcategory: GALLERY_NEW_IMAGE_COUNT.");
        }

        private void InAppNotificationNavigate(string externalUrl, string promotedPage, string promotedPageSecondLevel)
        {
            try
            {
                if (!string.IsNullOrEmpty(promotedPage) || !string.IsNullOrEmpty(promotedPageSecondLevel))
                {
                    this.LogInfo($"Navigating to PromotedPage {promotedPage} and PromotedPageSecondLevelException {promotedPageSecondLevel}");
                    FeatureInitiatedNavigationEvent.Instance.Publish(new FeatureInitiatedNavigationEventArgs(promotedPage, promotedPageSecondLevel));
                }
                else if (ValidateExternalUrl(externalUrl))
                {
                    this.LogInfo($"Navigating to ExternalUrl {externalUrl}");
                    Process.Start(new ProcessStartInfo(externalUrl) { UseShellExecute = true });
                }
                else if (ValidateExternalUrlIsMSStore(externalUrl))
                {
                    this.LogInfo($"Navigating to ExternalUrl {externalUrl}");
                    Process.Start(new ProcessStartInfo { FileName = externalUrl, UseShellExecute = true });
                }
                else
                {
                    this.LogInfo("No click action performed");
                }
            }
            catch (Exception ex)
            {
                this.LogError($"Exception in InAppNotificationNavigate with error {ex.Message}");
            }
        }

        public bool ValidateExternalUrl(string externalUrl)
        {
            return externalUrl.StartsWith("https://", StringComparison.OrdinalIgnoreCase);
        }

        public bool ValidateExternalUrlIsMSStore(string externalUrl)
        {
            return externalUrl.StartsWith("ms-windows-store://", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The local record is always marked read. The server is told only when user notifications
        /// are enabled and the item has a UserId.
        /// </summary>
        internal virtual void UpdateNotificationAsRead(string notificationId, string userId)
        {
            this.LogInfo("Updating Notification as Read");
            NotificationsRepository.Update(notificationId, (int)NotificationState.READ);

            if (UserNotificationFlag && !string.IsNullOrEmpty(userId))
            {
                UpdateUserNotificationState(notificationId);
            }
        }
        /// <summary>
        /// Sends a request holding one entry that sets this ID to the state "READ".
        /// </summary>
        internal virtual void UpdateUserNotificationState(string notificationId)
        {
            NotificationStateUpdateRequest stateUpdateRequest = new NotificationStateUpdateRequest();

            NotificationStateUpdate notificationStateUpdate = new NotificationStateUpdate
            {
                NotificationId = notificationId,
                State = "READ"
            };
            stateUpdateRequest.NotificationList.Add(notificationStateUpdate);
            NotificationsUtils.UpdateUserNotificationsState(stateUpdateRequest);
        }

        /// <summary>
        /// Clears user-specific records from the repository, then removes items with a UserId from
        /// the list. ToList takes a snapshot so that removing items does not disturb the loop.
        /// </summary>
        internal void DeleteUserSpecificNotifications()
        {
            NotificationsRepository.DeleteUserSpecificNotifications();

            foreach (NotificationModel notificationModel in MyNotifications.ToList())
            {
                if (!string.IsNullOrEmpty(notificationModel.UserId))
                {
                    MyNotifications.Remove(notificationModel);
                }
            }
        }

        internal void HandleUserNotifications()
        {
            // Result blocks the calling thread until the async handling of the repository list
            // finishes.
            var notifications = NotificationUtilities.HandleUserNotificationsAsync(NotificationsRepository.GetInAppNotifications(DataAccess.SortOrderBy.DESC)).Result;
            if (notifications.Count > 0)
            {
                // Floating notifications are published only when there are results, but the badge
                // and list refresh below always run.
                NewFloatingNotificationUpdateEvent.Instance.Publish(notifications);
            }
            InformNotificationDetailsToUser();
        }

        public virtual bool IsUserLoggedInWrapper()
        {
            return NotificationUtilities.IsUserLoggedIn();
        }
    }
}
