/*
 * Runs the background notification check and the time rules that control toast display.
 * CheckNotificationsAsyncV1 combines user notifications (when logged in) with downloaded toast
 * notifications. It sends the result over named pipes to the floating-notification, badge and
 * publisher-cache listeners, and loads details when new items appear.
 * CheckEligibilityAsPerDuration and GetDurationBetweenTwoNotification are the gates PriorityEngine
 * uses. The second gate also records the last toast time in NotificationStore whenever it lets a
 * non-user notification through. The launch-count, block-duration and welcome-timestamp readers
 * are virtual, so the duration logic can be driven with substituted values.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Utilities;
using NotificationCommonLib.Models;
using NotificationCommonLib.Repository;
using NotificationCommonLib.Utilities;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.JSON;
using System.Collections.ObjectModel;
using IXVEVO.Omen;
using NotificationCommonLib;

namespace IXVEVO.Omen.Background.NotificationBg
{
    internal class NotificationsBgUtility
    {
        private readonly OCCCommonStore _oCCCommonStore = new OCCCommonStore();
        private NotificationsRepository _notificationsRepository;
        public NotificationsRepository NotificationsRepository
        {
            get
            {
                // Built lazily and reused; the constructor argument matches the one the settings
                // repository uses.
                _notificationsRepository = _notificationsRepository ?? new NotificationsRepository(false);
                return _notificationsRepository;
            }
        }

        /// <summary>
        /// Declared async void. Any exception in the body is caught below and only logged, so the
        /// caller learns nothing of a failure.
        /// </summary>
        public virtual async void CheckNotificationsAsyncV1()
        {
            try
            {
            // Local notifications are read first so that CheckNewNotifications can later tell
            // which downloaded ones are new.
            List<Notification> localNotifications = NotificationsRepository.GetInAppNotifications("DESC");
            List<Notification> notificationsList = new List<Notification>();
            // When no user is logged in, the list starts empty and only downloaded toast
            // notifications can fill it.
            if (NotificationUtilities.IsUserLoggedIn())
            {
                notificationsList = await NotificationUtilities.HandleUserNotificationsAsync(localNotifications);
            }

            var fetchResult = await DownloadToastNotificationAsync();

            // Only the collection from the tuple is used; the integer returned alongside it is
            // ignored here.
            ObservableCollection<OmenNotification> processedNotifications = fetchResult.Item1;
            if (processedNotifications.Count > 0)
            {
                notificationsList.AddRange(NotificationUtilities.CreateNotificationObject(processedNotifications));
            }

            if (notificationsList.Count > 0)
            {
                //Messages from background process to present notification to User.
                PipeClient PresentInAppServerPipe = new SecurePipeClient("IXVEVO.Omen.Background.FloatingNotificationBg");
                // The send is discarded and not awaited, so the detail loading below runs without
                // waiting for delivery.
                _ = PresentInAppServerPipe.SendMsgAsync(notificationsList);

                // Details and profile updates run only when the check reports notifications not
                // present in the locally stored set.
                List<Notification> updatedNotificationList = NotificationUtilities.CheckNewNotifications(notificationsList, localNotifications);
                if (updatedNotificationList.Count > 0)
                {
                    NotificationUtilities.LoadNotificationDetails(notificationsList);
                    await new NotificationMessageHelper().UpdateGamerHandlerAndProfilePictureDetails();
                    NotificationUtilities.NotifiyUserNotificationToBackground();
                }
            }

            //Update Badge Messages from background process to present notification to User.
            PipeClient badgeNotificationClientPipe = new SecurePipeClient("IXVEVO.Omen.Background.NotificationBadgeUpdate");
            // Sent even when the list is empty, so the badge listener also receives empty updates.
            _ = badgeNotificationClientPipe.SendMsgAsync(notificationsList);

            //Message from background to In-app sever to update publisher cache
            PipeClient publisherCachePipe = new SecurePipeClient("IXVEVO.Omen.Background.UpdatePublisherCache");
            // Sends an empty object, which serves purely as a signal to refresh the publisher
            // cache.
            _ = publisherCachePipe.SendMsgAsync(new object());

            // This profile update runs on every check where the feature toggle is on and a user is
            // logged in, independent of whether anything new arrived.
            if (FeatureToggle.Instance.ShouldEnableUserNotification() && NotificationUtilities.IsUserLoggedIn())
            {
                await new NotificationMessageHelper().UpdateGamerHandlerAndProfilePictureDetails();
            }
            }
            catch (Exception ex)
            {
                // Failures are written through LogInfo rather than an error level.
                this.LogInfo($"{nameof(CheckNotificationsAsyncV1)} - notification check failed: {ex}", nameof(CheckNotificationsAsyncV1));
            }

        }

        public virtual async Task<(ObservableCollection<OmenNotification>, int)> DownloadToastNotificationAsync()
        {
            // Always downloads for this system's ID and the shared device type, with false as the
            // last argument.
            return await NotificationUtilities.DownloadToastNotificationAsync(DeviceModel.ThisSystemID, NotificationUtilities.DeviceType,false);
        }

        internal virtual long GetAppLaunchCount()
        {
            (this).LogInfo($"AppLaunchCount: {_oCCCommonStore?.AppLaunchCount}", $"{nameof(GetAppLaunchCount)}");
            // Falls back to 0 when the stored count is null.
            return _oCCCommonStore?.AppLaunchCount ?? 0;
        }

        internal virtual long GetBlockDurationPostWelcomeNotification()
        {
            return NotificationConfigAccess.GetBlockDurationPostWelcomeNotification();
        }

        internal virtual long GetWelcomeTimestamp()
        {
            return NotificationStore.WelcomeShownTimestamp;
        }

        /// <summary>
        /// Returns true only after more seconds than the configured block duration have passed
        /// since a start point chosen from the launch count and welcome state.
        /// </summary>
        public virtual bool CheckEligibilityAsPerDuration()
        {
            DateTime startUtcTime;
            if (GetAppLaunchCount() > 0 && GetWelcomeTimestamp() <= 0)
            {
                this.LogInfo($"{nameof(CheckEligibilityAsPerDuration)} - Welcome notification is yet not shown to user.", nameof(CheckEligibilityAsPerDuration));
                long firstLaunchTS = new OmenLaunchTimeStampRepository().GetFirstLaunchTS();
                // With launches recorded but no welcome shown, timing starts at the first launch,
                // stored as seconds since the Unix epoch.
                startUtcTime = DateTime.SpecifyKind(Constants.UNIX_DATE_EPOCH, DateTimeKind.Utc).AddSeconds(firstLaunchTS);
            }
            else if (GetAppLaunchCount() <= 0 && GetWelcomeTimestamp() <= 0)
            {
                this.LogInfo($"{nameof(CheckEligibilityAsPerDuration)} - Launch Count = 0 and Welcome notification is not shown to user.", nameof(CheckEligibilityAsPerDuration));
                // Starting from now makes the elapsed time about zero, so with a positive block
                // duration this branch returns false.
                startUtcTime = DateTime.UtcNow;
            }
            else
            {
                this.LogInfo($"{nameof(CheckEligibilityAsPerDuration)} - Welcome notification is already shown to user.", nameof(CheckEligibilityAsPerDuration));
                // Here the stored welcome timestamp is passed to the DateTime constructor, which
                // reads it as a tick count, not as Unix seconds.
                startUtcTime = new System.DateTime(GetWelcomeTimestamp());
            }
            
            var elapsedSeconds = System.DateTime.UtcNow.Subtract(startUtcTime).TotalSeconds;
            
            var blockDurationFromConfig = GetBlockDurationPostWelcomeNotification();
            this.LogInfo($"{nameof(CheckEligibilityAsPerDuration)} - elapsedSeconds: {elapsedSeconds} and block duration from config: {blockDurationFromConfig}.", nameof(CheckEligibilityAsPerDuration));

            // Strictly greater. For example, with a block of 3600 and exactly 3600 seconds
            // elapsed, the result is false.
            return elapsedSeconds > blockDurationFromConfig;
        }

        /// <summary>
        /// Turns Unix-epoch seconds into a UTC DateTime; 86400 gives one day after the epoch
        /// constant.
        /// </summary>
        internal DateTime ConvertSecondsToDateTime(long seconds)
        {
            return DateTime.SpecifyKind(Constants.UNIX_DATE_EPOCH, DateTimeKind.Utc).AddSeconds(seconds);
        }

        /// <summary>
        /// Despite its name, this method returns a pass/fail decision and, for non-user
        /// notifications, updates state.
        /// </summary>
        public virtual bool GetDurationBetweenTwoNotification(bool isUserNotification)
        {
            OMENEventSource.Log.Info("Calling GetDurationBetweenTwoNotification.");
            long currentTimeStamp = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            long lastNotificationTimeStamp = NotificationStore.NotificationToastLastShownTimeStamp;
            long deltaSinceLastNotification = currentTimeStamp - lastNotificationTimeStamp;
            long notificationDurationConfig = NotificationConfigAccess.GetDurationBetweenTwoNotification();
            // Example: last toast at 1000, now 1500, config 600 gives delta 500 < 600, so a
            // non-user check fails; user notifications ignore the interval.
            if (deltaSinceLastNotification < notificationDurationConfig)
            {
                if (!isUserNotification)
                {
                    OMENEventSource.Log.Info($"{notificationDurationConfig} duration is not crossed since last toast notification sent.");
                    return false;
                }
            }
            // The last-shown time is stamped when the gate passes, before anything is published,
            // so the next check measures from this moment.
            if (!isUserNotification)
            {
                //Update the last notification timestamp to Utcnow
                NotificationStore.NotificationToastLastShownTimeStamp = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            }
            return true;
        }

    }
}
