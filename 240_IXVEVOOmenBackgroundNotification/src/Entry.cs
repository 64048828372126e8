/*
 * Runs the background notification module. Initial creates the shared NotificationBgHelper and
 * applies any stored config, then subscribes to live config events, starts the poll timer and
 * opens named pipe servers whose handlers pass incoming messages to helper or utility calls. Some
 * pipes start in every case, and others only when the in-app and user-notification toggles allow
 * them. Config handling changes the poll interval and two flags in NotificationStore. Every
 * handler, as well as PowerEvent and UserUnlock, uses the helper field, so Initial must run before
 * any of them.
 */
namespace IXVEVO.Omen.Background.NotificationBg
{
    using System;
    using System.Threading.Tasks;
    using global::NotificationCommonLib;
    using global::NotificationCommonLib.Models;
    using global::NotificationCommonLib.Utilities;
    using IXVEVO.Omen.Background.NotificationBg.PublisherCache;
    using IXVEVO.Omen.Core.Background.Basic;
    using IXVEVO.Omen.Core.Common;
    using IXVEVO.Omen.Core.Common.Extensions;
    using IXVEVO.Omen.Core.Common.PipeUtility;
    using IXVEVO.Omen.Core.Common.Utilities;
    using IXVEVO.Omen.Core.Utilities;
    using Newtonsoft.Json.Linq;

    public class Entry : BaseEntry
    {
        /// <summary>
        /// Type name used as the prefix of several log messages.
        /// </summary>
        private static readonly string ClassName = typeof(Entry).Name;

        /// <summary>
        /// Null until Initial assigns it, so a handler that fires before Initial has run would
        /// throw.
        /// </summary>
        private NotificationBgHelper _notificationBgHelper;

        /// <summary>
        /// Starts at the default and is replaced only by ProcessConfig, which restarts the timer
        /// only when the new value differs.
        /// </summary>
        private double _pollDurationSeconds = NotificationConstants.POLL_FREQUENCY_DEFAULT_SEC;

        public override bool Initial()
        {
            // Created first because the template download, the timer and the gallery handler all
            // go through it.
            this._notificationBgHelper = new NotificationBgHelper();
            if (FeatureToggle.Instance.ShouldEnableUserNotification())
            {
                this.DownloadNotificationsTemplate();
            }

            // Set this flag on module load. This can be overridden with config value later
            this.SetCustomEventFlag(true);
            this.LogInfo($"{nameof(this.Initial)}: Microsoft custom event config value - {NotificationStore.NotificationMSCustomEventsEnabled}");

            // Check for previously fetched config data. Might be useful on system restart
            this.ProcessConfig(NotificationStore.GetConfigEventFromRegistry);

            // Register event handler to listen for config event.
            // This will override existing config.
            CustomEventHandler.EventHandler += this.ConfigLoaded_eventHandler;

            // If the stored config already held a different interval, ProcessConfig restarted the
            // timer above, so StartTimer runs a second time here with that same value.
            this._notificationBgHelper.StartTimer(this._pollDurationSeconds);
            this._notificationBgHelper.SendScheduledToastNotification();
            this._notificationBgHelper.ShowNotificationBasedOnFocusAssistState();
            // The gallery and publisher-cache servers start whatever the toggles say, and the
            // publisher-cache start also pushes the current unseen count at once.
            this.StartGalleryNotificationPipeServer();
            this.StartPublisherCachePipeServer();
            this.LogInfo("Initial: Show pending local Notifications BasedOnFocusAssistState");
            // The in-app toggle gates the foreground pipe, and the user-notification toggle
            // further gates the settings pipe, the settings sync, the in-app sync and the audio
            // download.
            if (this.ShouldEnableInAppNotification())
            {
                this.StartNotificationPipeServer();
                this.LogInfo("Initial: StartNotificationPipeServer");
                if (FeatureToggle.Instance.ShouldEnableUserNotification())
                {
                    this.StartUserNotificationSettingsPipeServer();
                    this.LogInfo("Initial: StartUserNotificationSettingsPipeServer");

                    if (NotificationUtilities.IsUserLoggedIn())
                    {
                        // When no user is logged in, settings sync waits for a message on the
                        // UserNotificationSettings pipe.
                        this.SyncNotificationSettings(null);
                    }

                    this.SyncInAppNotificationsAndStartServer();
                    // The returned task is not awaited, so Initial goes on to base.Initial while
                    // the download runs.
                    this.DownloadNotificationConfigAudioFile();
                }
            }

            return base.Initial();
        }

        /// <summary>
        /// Syncs once right away, then again on each message sent to the SyncUserNotifications
        /// pipe; the message content is ignored.
        /// </summary>
        internal void SyncInAppNotificationsAndStartServer()
        {
            this.SyncInAppNotifications(null);
            var syncInAppNotificationPipeServer = new SecurePipeServerV2(
                "IXVEVO.Omen.Background.SyncUserNotifications",
                this.SyncInAppNotifications,
                false,
                3);
            syncInAppNotificationPipeServer.StartServer();
        }

        /// <summary>
        /// The message is unused, and each call builds a fresh NotificationsBgUtility.
        /// </summary>
        private void SyncInAppNotifications(object msg)
        {
            var notificationUtility = new NotificationsBgUtility();
            notificationUtility.CheckNotificationsAsyncV1();
        }

        internal void StartUserNotificationSettingsPipeServer()
        {
            // Repeats the in-app toggle check, so a direct call also follows the toggle, not just
            // the call from Initial.
            if (this.ShouldEnableInAppNotification())
            {
                var notificationSettingsPipeServer = new SecurePipeServerV2(
                    "IXVEVO.Omen.Background.UserNotificationSettings",
                    this.SyncNotificationSettings,
                    false,
                    3);
                notificationSettingsPipeServer.StartServer();
                this.LogInfo(ClassName + ": Started pipe server to receive event on successful login");
            }
        }

        internal async Task DownloadNotificationConfigAudioFile()
        {
            await NotificationConfigAccess.DownloadNotificationConfigAndAudioFile();
        }

        public override void PowerEvent(object arg)
        {
            // Sends the toast before the base class handles the power event.
            this._notificationBgHelper.SendToastNotification();
            base.PowerEvent(arg);
        }

        public override void UserUnlock()
        {
            // Shows notifications again before the base class handles the unlock.
            this._notificationBgHelper.ReshowNotification();
            base.UserUnlock();
        }

        internal virtual void DownloadNotificationsTemplate()
        {
            this._notificationBgHelper.GetNotificationTemplate();
        }

        /// <summary>
        /// The message is unused, and each call creates a new NotificationSettingsBgHelper to run
        /// the sync.
        /// </summary>
        private void SyncNotificationSettings(object msg)
        {
            var notificationBgHelper = new NotificationSettingsBgHelper();
            notificationBgHelper.SyncNotificationSettings();
        }

        internal void StartNotificationPipeServer()
        {
            // Messages on this pipe go to ReceiveMessage, which needs them to be Notification
            // objects.
            var notificationBgPipeServer =
                new SecurePipeServerV2("IXVEVO.Omen.Background.NotificationBg", this.ReceiveMessage, false, 3);
            notificationBgPipeServer.StartServer();

            this.LogInfo(ClassName + ": Started pipe server to receive event from notification module foreground");
        }

        internal void StartPublisherCachePipeServer()
        {
            // Runs once synchronously before the server starts so the count is published at load;
            // the new object is a placeholder because the handler ignores its argument.
            this.UpdatePublisherCache(new object());
            var updatePublisherCachePipeServer =
                new SecurePipeServerV2("IXVEVO.Omen.Background.UpdatePublisherCache", this.UpdatePublisherCache, false, 3);
            updatePublisherCachePipeServer.StartServer();

            this.LogInfo(ClassName
                         + ": Started pipe server to receive event for updating publisher cache for unseen notifications");
        }

        /// <summary>
        /// Reads the unseen count from the database, stores it in the publisher cache and then
        /// sends it over the UnseenNotificationCount pipe; the task from SendMsgAsync is not
        /// awaited.
        /// </summary>
        private void UpdatePublisherCache(object msg)
        {
            var eventModel = new NotificationSharedModel();
            eventModel.NotificationCount = NotificationUtilities.GetUnseenNotificationsCountFromDB();
            NotificationSharedService.UpdateNotificationPublisherCache(eventModel, null, null);
            var unseenNotificationCountPipeClient =
                new SecurePipeClient("NamePipe_UnseenNotificationCount", false, null);
            unseenNotificationCountPipeClient.SendMsgAsync(eventModel.NotificationCount, 300000);
        }

        private void ReceiveMessage(object msg)
        {
            this.LogInfo(ClassName + ": Received event from notificationmodule to update toast notification.");
            // Null stands in for the timer arguments, which UpdateNotifications does not read.
            this.UpdateNotifications(msg, null);
        }

        internal void StartGalleryNotificationPipeServer()
        {
            var notificationBgPipeServer =
                new SecurePipeServerV2("IXVEVO.Omen.Background.NewWallpaperCount", this.ReceiveGalleryMessage, false, 3);
            notificationBgPipeServer.StartServer();

            this.LogInfo(
                ClassName + ": Started pipe server to receive event from Image gallery module foreground");
        }

        private void ReceiveGalleryMessage(object msg)
        {
            // Only a boxed int is handled: msg = 5 creates a notification for 5 new images, shows
            // it subject to focus assist and refreshes the unseen count, while a string "5" or a
            // long does nothing except write the final log line.
            if (msg != null && msg is int)
            {
                int newlyAddedImageCount = Convert.ToInt32(msg);
                this._notificationBgHelper.CreateNewlyAddedImageCountNotification(newlyAddedImageCount);
                this._notificationBgHelper.ShowNotificationBasedOnFocusAssistState();
                this.UpdatePublisherCache(new object());
            }

            this.LogInfo("ReceiveGalleryMessage: Finished.");
        }

        private void UpdateNotifications(object source, System.Timers.ElapsedEventArgs e)
        {
            // Runs on the thread pool and the task is discarded, so an InvalidCastException from a
            // message that isn't a Notification stays inside the task and never reaches the pipe
            // handler; a null message casts to null and is passed to SendToast.
            Task.Run(() =>
                {
                    var notification = (Notification)source;
                    this.LogInfo("UpdateNotifications: Sending request to SendToast");
                    this._notificationBgHelper.SendToast(notification, true, null);
                    return;
                })
                .ConfigureAwait(false);
        }

        internal virtual void LogError(string msg)
        {
            // Virtual so a subclass can redirect error logging.
            OMENEventSource.Log.Error(msg);
        }

        internal virtual void LogInfo(string msg)
        {
            OMENEventSource.Log.Info(msg);
        }

        /// <summary>
        /// Returns the value read back from NotificationStore, not the argument.
        /// </summary>
        internal virtual bool SetCustomEventFlag(bool flag)
        {
            NotificationStore.NotificationMSCustomEventsEnabled = flag;
            return NotificationStore.NotificationMSCustomEventsEnabled;
        }

        /// <summary>
        /// Same pattern as SetCustomEventFlag, for the fullscreen-blocking flag.
        /// </summary>
        internal virtual bool SetBlockedInFullscreenModeFlag(bool flag)
        {
            NotificationStore.NotificationBlockInFullscreenModeEnabled = flag;
            return NotificationStore.NotificationBlockInFullscreenModeEnabled;
        }

        internal bool ShouldEnableInAppNotification()
        {
            return FeatureToggle.Instance.ShouldEnableInAppNotification();
        }

        private void ConfigLoaded_eventHandler(object sender, EventArgs e)
        {
            // Processing runs on a discarded thread-pool task, so the event raiser is not blocked
            // and exceptions from ProcessConfig are not passed back to it.
            Task.Run(() =>
                {
                    // Event arguments of any other type are ignored.
                    if (e is ConfigEventArg ce)
                    {
                        JObject config = ce.EventArg;
                        this.ProcessConfig(config);
                    }
                })
                .ConfigureAwait(false);
        }

        internal void ProcessConfig(JObject config)
        {
            // A null config, or one without the toast-notification section, leaves the interval
            // and both flags unchanged.
            if (config != null
                && config.ContainsKey(NotificationConstants.OMEN_TOAST_NOTIFICATION))
            {
                var updateInterval = config[NotificationConstants.OMEN_TOAST_NOTIFICATION]
                    [NotificationConstants.POLL_FREQUENCY_SEC];
                if (updateInterval != null)
                {
                    // Parsed with the current culture; a non-numeric value throws here, and since
                    // this step is outside the try, the fullscreen and custom-event steps are
                    // skipped. With an existing interval of 600, a config value of 600 leaves the
                    // timer alone, and 300 stores 300 and restarts the timer.
                    double newPollDurationSeconds = double.Parse(updateInterval.ToString());
                    this.LogInfo(
                        $"{nameof(this.ConfigLoaded_eventHandler)}: PollDuration new {newPollDurationSeconds}");
                    this.LogInfo(
                        $"{nameof(this.ConfigLoaded_eventHandler)}: PollDuration existing {this._pollDurationSeconds}");

                    // If value is not changed, do not reset the timer
                    if (newPollDurationSeconds != this._pollDurationSeconds)
                    {
                        this._pollDurationSeconds = newPollDurationSeconds;
                        this._notificationBgHelper.StartTimer(this._pollDurationSeconds);
                    }
                }

                var blockInFullscreenMode = config[NotificationConstants.OMEN_TOAST_NOTIFICATION]
                    [NotificationConstants.BLOCK_IN_FULLSCREEN_MODE];
                if (blockInFullscreenMode != null)
                {
                    // The explicit JToken cast throws if the value can't convert to bool, which
                    // also skips the custom-event step.
                    this.SetBlockedInFullscreenModeFlag((bool)blockInFullscreenMode);
                    this.LogInfo(
                        $"{nameof(this.ConfigLoaded_eventHandler)}: BLOCK_IN_FULLSCREEN_MODE config value - {NotificationStore.NotificationBlockInFullscreenModeEnabled}");
                }

                // Only the custom-event step is guarded; on an error it is logged and the flag
                // keeps its earlier value, because SetCustomEventFlag is never reached.
                try
                {
                    this.SetCustomEventFlagFromConfig(config);
                    this.LogInfo(
                        $"{nameof(this.ConfigLoaded_eventHandler)}: Microsoft custom event config value - {NotificationStore.NotificationMSCustomEventsEnabled}");
                }
                catch (Exception exception)
                {
                    this.LogError(
                        $"{nameof(this.ConfigLoaded_eventHandler)}: Microsoft custom event config error " + exception.Message);
                }
            }
        }

        /// <summary>
        /// Expects the toast-notification section to exist, as ProcessConfig checks before calling
        /// it.
        /// </summary>
        internal void SetCustomEventFlagFromConfig(JObject config)
        {
            var msCustomEventConfig = config[NotificationConstants.OMEN_TOAST_NOTIFICATION]
                [NotificationConstants.MICROSOFT_CUSTOM_EVENT_ENABLED];
            if (msCustomEventConfig == null)
            {
                // So a config section without the key turns off the flag that Initial set to true.
                msCustomEventConfig = false; // If the setting is not found default to false
            }

            this.SetCustomEventFlag((bool)msCustomEventConfig);
        }
    }
}
