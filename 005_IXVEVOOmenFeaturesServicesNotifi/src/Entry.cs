/*
 * Runs the background side of notifications. Initial builds one NotificationBgHelper and applies
 * the last stored config. It then starts the poll timer and a set of named pipe servers, depending
 * on two feature toggles. Each pipe server hands its message to a callback here, which passes the
 * work on to the helper, NotificationsBgUtility, NotificationSettingsBgHelper or
 * NotificationSharedService. Live config events reach ProcessConfig on a thread-pool task.
 * ProcessConfig shares _pollDurationSeconds and _notificationBgHelper with startup. Initial must
 * run first, because every other entry point dereferences _notificationBgHelper.
 */
using IXVEVO.Omen.Core.Background.Basic;
using IXVEVO.Omen.Core.Common.Analytics;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Features.Services.Notifications.Background.PublisherCache;
using IXVEVO.Omen.Features.Services.Notifications.Common;
using IXVEVO.Omen.Features.Services.Notifications.Common.Event;
using IXVEVO.Omen.Features.Services.Notifications.Common.Models;
using IXVEVO.Omen.Features.Services.Notifications.Common.Utilities;
using IXVEVO.Omen.Features.Services.Notifications.Common.Utility;
using System;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Features.Services.Notifications.Background
{
    public class Entry : BaseEntry
    {
        #region Pipe Server

        /// <summary>
        /// Syncs once at once, using a null message, then starts a pipe server so that each later
        /// message triggers another sync.
        /// </summary>
        internal void SyncInAppNotificationsAndStartServer()
        {
            SyncInAppNotifications(null);
            new SecurePipeServerV2("IXVEVO.Omen.Background.SyncUserNotifications", SyncInAppNotifications).StartServer();
        }

        /// <summary>
        /// The message content is ignored, and a new utility is created for each call.
        /// </summary>
        private void SyncInAppNotifications(object msg)
        {
            new NotificationsBgUtility().CheckNotificationsAsyncV1();
        }

        /// <summary>
        /// The server starts only when the in-app toggle is on, and each message it receives
        /// re-syncs the user's notification settings.
        /// </summary>
        internal void StartUserNotificationSettingsPipeServer()
        {
            bool shouldEnableInAppNotification = ShouldEnableInAppNotification();
            if (shouldEnableInAppNotification)
            {
                new SecurePipeServerV2("IXVEVO.Omen.Background.UserNotificationSettings", SyncNotificationSettings).StartServer();
                LogInfo(this.ClassName + ": Started pipe server to receive event on successful login");
            }
        }

        /// <summary>
        /// Initial calls this without awaiting it, so the download runs on while startup continues.
        /// </summary>
        internal async Task DownloadNotificationConfig()
        {
            await NotificationConfigAccess.DownloadNotificationConfig();
        }

        #endregion Pipe Server

        /// <summary>
        /// Starts at the default. ProcessConfig replaces it and restarts the timer only when a
        /// config value differs exactly. For example, with an existing 300, a config of 300 does
        /// nothing and a config of 600 restarts the timer at 600.
        /// </summary>
        private double _pollDurationSeconds = NotificationConstants.POLL_FREQUENCY_DEFAULT_SEC;        
        /// <summary>
        /// Assigned in Initial. PowerEvent, UserUnlock, the pipe callbacks and ProcessConfig all
        /// use it without a null check.
        /// </summary>
        NotificationBgHelper _notificationBgHelper;

        /// <summary>
        /// Set only by QueryCustomNotificationHandler, and read and cleared only at the end of
        /// Initial.
        /// </summary>
        private bool NeedQueryCustomNotification { get; set; }

        private string ClassName
        {
            get
            {
                return typeof(Entry).Name;
            }
        }

        public override bool Initial()
        {
            // The same store instance is passed as both of the first two helper arguments, so both
            // roles share one object.
            OCCCommonStore obj = new OCCCommonStore();
            // The subscription comes first so that a query event published during the rest of
            // Initial sets the flag checked below.
            EventAggregator.GetEvent<QueryCustomNotificationEvent>().Subscribe(QueryCustomNotificationHandler);
            _notificationBgHelper = new NotificationBgHelper(obj, obj, new NotificationsBgUtility(), new NotificationUtilitiesWrapper(), new NotificationAnalyticsWrapper(), new NotificationRepositoryHelper(), new ToastNotificationAnalyticsRepositoryWrapper(false), new NotificationPriorityEngine.PriorityEngine());
            if (FeatureToggle.Instance.ShouldEnableUserNotification())
            {
                DownloadNotificationsTemplate();
            }
            // Set MS custom event enabled flag to true by default. This is to ensure notification analytics with MS custom event enabled works fine even if config event is not coming in as expected.
            SetCustomEventFlag(true);
            LogInfo($"{nameof(Initial)}: Microsoft custom event config value - {NotificationStore.NotificationMSCustomEventsEnabled}");
            // Process OSD Notification config if it was downloaded in the last publish
            ProcessConfig(NotificationStore.GetConfigEventFromRegistry);

            CustomEventHandler.EventHandler += ConfigLoaded_eventHandler;

            // The helper is started with the current interval, which ProcessConfig above may
            // already have changed from the default.
            _notificationBgHelper.StartTimer(_pollDurationSeconds);
            _notificationBgHelper.SendScheduledToastNotification("ins");
            _notificationBgHelper.ShowNotificationBasedOnFocusAssistState("ing");
            StartGalleryNotificationPipeServer();
            //Update notification count and priority on startup if there is change since last job run
            StartPublisherCachePipeServer();
            LogInfo("Initial: Show pending local Notifications BasedOnFocusAssistState");

            // Start Pipe server to receive event when features are enabled/disabled
            bool shouldEnableInAppNotification = ShouldEnableInAppNotification();
            if (shouldEnableInAppNotification)
            {
                StartNotificationPipeServer();
                LogInfo("Initial: StartNotificationPipeServer");
                if (FeatureToggle.Instance.ShouldEnableUserNotification())
                {
                    StartUserNotificationSettingsPipeServer();
                    LogInfo("Initial: StartUserNotificationSettingsPipeServer");
                    // Settings are synced once now, because the settings pipe server only reacts
                    // to later messages.
                    SyncNotificationSettings(null);
                    SyncInAppNotificationsAndStartServer();
                    DownloadNotificationConfig();
                }
            }

            // Only a query event received during Initial leads to this toast. Nothing else reads
            // the flag after this point.
            if (NeedQueryCustomNotification)
            {
                _notificationBgHelper.SendToastNotification(true);
                NeedQueryCustomNotification = false;
            }

            return base.Initial();
        }

        public override void PowerEvent(object arg)
        {
            // On every power event, the helper's SendToastNotification runs with false before the
            // base handling.
            _notificationBgHelper.SendToastNotification(false);
            base.PowerEvent(arg);
        }

        public override void UserUnlock()
        {
            _notificationBgHelper.ReshowNotification();
            base.UserUnlock();
        }

        /// <summary>
        /// This is virtual so that a subclass can replace the template download.
        /// </summary>
        internal virtual void DownloadNotificationsTemplate()
        {
            _notificationBgHelper.GetNotificationTemplate();
        }

        /// <summary>
        /// The message is ignored, and a new settings helper does each sync.
        /// </summary>
        private void SyncNotificationSettings(object msg)
        {
            var notificationSettingsBgHelper = new NotificationSettingsBgHelper();
            notificationSettingsBgHelper.SyncNotificationSettings();
        }

        internal void StartNotificationPipeServer()
        {
            new SecurePipeServerV2("IXVEVO.Omen.Features.Services.Notifications.Background", ReceiveMessage).StartServer();
            LogInfo(this.ClassName + ": Started pipe server to receive event from notification module foreground");
        }

        /// <summary>
        /// Passing new object() is enough here, because UpdatePublisherCache ignores its argument.
        /// </summary>
        internal void StartPublisherCachePipeServer()
        {
            // Sync Publisher priority from background and Start pipe server to receive event when unseen notification count is cleared
            UpdatePublisherCache(new object());

            new SecurePipeServerV2("IXVEVO.Omen.Background.UpdatePublisherCache", UpdatePublisherCache).StartServer();
            LogInfo(this.ClassName + ": Started pipe server to receive event for updating publisher cache for unseen notifications");
        }

        /// <summary>
        /// Counts the unseen notifications in the database and publishes that count, whatever the
        /// message holds.
        /// </summary>
        private void UpdatePublisherCache(object msg)
        {
            var notificationSharedModel = new NotificationSharedModel
            {
                NotificationCount = NotificationUtilities.GetUnseenNotificationsCountFromDB()
            };
            NotificationSharedService.UpdateNotificationPublisherCache(notificationSharedModel);
        }

        /// <summary>
        /// The message is passed on as the notification source, with null timer arguments.
        /// </summary>
        private void ReceiveMessage(object msg)
        {
            string message;
            message = this.ClassName + ": Received event from notificationmodule to update toast notification.";
            LogInfo(message);
            UpdateNotifications(msg, null);
        }

        internal void StartGalleryNotificationPipeServer()
        {
            new SecurePipeServerV2("IXVEVO.Omen.Background.NewWallpaperCount", ReceiveGalleryMessage).StartServer();
            LogInfo(this.ClassName + ": Started pipe server to receive event from Image gallery module foreground");
        }

        /// <summary>
        /// Only an int message is acted on. For example, 5 creates a count notification for 5 new
        /// images, shows it subject to focus-assist state and refreshes the publisher cache. Any
        /// other message is only logged.
        /// </summary>
        private void ReceiveGalleryMessage(object msg)
        {
            if (msg != null && msg is int receivedNewCount)
            {
                _notificationBgHelper.CreateNewlyAddedImageCountNotification(receivedNewCount);
                _notificationBgHelper.ShowNotificationBasedOnFocusAssistState("g");
                // when we receive wallpaper watcher event, update publisher
                UpdatePublisherCache(new object());
            }
            LogInfo("ReceiveGalleryMessage: Finished.");
        }

        /// <summary>
        /// Although it takes timer-style arguments, this runs from the notification pipe with e
        /// null. A non-Notification source throws at the cast, and a null source throws at
        /// FriendlyId.
        /// </summary>
        private void UpdateNotifications(object source, System.Timers.ElapsedEventArgs e)
        {
            Notification notification = (Notification)source;
            string message;
            message = "UpdateNotifications: Sending request to SendToast";
            LogInfo(message);

            // The label is cleared, any stacked toast analytics are submitted and then this
            // notification's id is appended, all before SendToast runs.
            CloudServiceAnalytics.ClearDebugLabel();
            NotificationAnalytics.SubmitToastNotificationStackAnalyticsForFile();
            NotificationAnalytics.AppendDebugLabel(notification.FriendlyId);

            _notificationBgHelper.SendToast(notification, true);
        }

        /// <summary>
        /// Both logging methods are virtual so that a subclass can redirect output.
        /// </summary>
        internal virtual void LogError(string msg)
        {
            OMENEventSource.Log.Error(msg);
        }

        internal virtual void LogInfo(string msg)
        {
            OMENEventSource.Log.Info(msg);
        }

        /// <summary>
        /// Writes the store flag and returns the value read back from the store.
        /// </summary>
        internal virtual bool SetCustomEventFlag(bool flag)
        {
            NotificationStore.NotificationMSCustomEventsEnabled = flag;
            return NotificationStore.NotificationMSCustomEventsEnabled;
        }

        /// <summary>
        /// Set Block in full screen mode flag
        /// </summary>
        /// <param name="flag">bool value</param>
        /// <returns>returns true if the value is set</returns>
        internal virtual bool SetBlockedInFullscreenModeFlag(bool flag)
        {
            NotificationStore.NotificationBlockInFullscreenModeEnabled = flag;
            return NotificationStore.NotificationBlockInFullscreenModeEnabled;
        }

        internal bool ShouldEnableInAppNotification()
        {
            return FeatureToggle.Instance.ShouldEnableInAppNotification();
        }

        #region configEvent

        /// <summary>
        /// Config is processed on a thread-pool task so the event raiser does not wait. An argument
        /// that is not a ConfigEventArg gives a null config, which ProcessConfig ignores.
        /// </summary>
        private void ConfigLoaded_eventHandler(object sender, EventArgs e)
        {
            Task.Run(() =>
            {
                if (e != null)
                {
                    Newtonsoft.Json.Linq.JObject config = (e as ConfigEventArg)?.EventArg;
                    // Process the config to reset required flags and timers
                    ProcessConfig(config);
                }
            });
        }

        /// <summary>
        /// Acts only when the toast-notification section key exists. Within it, the poll frequency
        /// and fullscreen-block settings are each applied only when present.
        /// </summary>
        internal void ProcessConfig(Newtonsoft.Json.Linq.JObject config)
        {
            if (config != null && config.ContainsKey(NotificationConstants.OMEN_TOAST_NOTIFICATION))
            {
                var pollPeriod = config[NotificationConstants.OMEN_TOAST_NOTIFICATION][NotificationConstants.POLL_FREQUENCY_SEC];
                if (pollPeriod != null)
                {
                    // Parsing uses the current culture. A non-numeric value throws here, which
                    // skips the remaining settings because this step has no try.
                    var pollDouble = Double.Parse(pollPeriod.ToString());
                    LogInfo($"{nameof(ConfigLoaded_eventHandler)}: PollDuration new {pollDouble}");
                    LogInfo($"{nameof(ConfigLoaded_eventHandler)}: PollDuration existing {_pollDurationSeconds}");
                    if (pollDouble != _pollDurationSeconds)
                    {
                        _pollDurationSeconds = pollDouble;
                        //Restart timer with new poll frequency
                        _notificationBgHelper.StartTimer(_pollDurationSeconds);
                    }
                }

                var blockInFullscreenMode = config[NotificationConstants.OMEN_TOAST_NOTIFICATION][NotificationConstants.BLOCK_IN_FULLSCREEN_MODE];
                if (blockInFullscreenMode != null)
                {
                    // The explicit bool conversion of the token throws if the value is not
                    // boolean-compatible.
                    SetBlockedInFullscreenModeFlag((bool)blockInFullscreenMode);
                    LogInfo($"{nameof(ConfigLoaded_eventHandler)}: BLOCK_IN_FULLSCREEN_MODE config value - {NotificationStore.NotificationBlockInFullscreenModeEnabled}");
                }

                // Only the custom-event step is wrapped, so its failure is logged without undoing
                // the settings applied above.
                try
                {
                    SetCustomEventFlagFromConfig(config);
                    LogInfo($"{nameof(ConfigLoaded_eventHandler)}: Microsoft custom event config value - {NotificationStore.NotificationMSCustomEventsEnabled}");
                }
                catch (Exception ex)
                {
                    LogError("ConfigLoaded_eventHandler: Microsoft custom event config error " + ex.Message);
                }
            }
        }

        /// <summary>
        /// A missing key counts as false. That overrides the true default set in Initial whenever
        /// any config with this section is processed.
        /// </summary>
        internal void SetCustomEventFlagFromConfig(Newtonsoft.Json.Linq.JObject config)
        {
            var mscustomEventsEnabled = config[NotificationConstants.OMEN_TOAST_NOTIFICATION][NotificationConstants.MICROSOFT_CUSTOM_EVENT_ENABLED];
            if (mscustomEventsEnabled == null)
            {
                mscustomEventsEnabled = false;
            }
            SetCustomEventFlag((bool)mscustomEventsEnabled);
        }

        /// <summary>
        /// Runs when QueryCustomNotificationEvent is published and only raises the flag for Initial
        /// to act on.
        /// </summary>
        private void QueryCustomNotificationHandler()
        {
            NeedQueryCustomNotification = true;
        }
        #endregion configEvent
    }
}
