/*
 * Supplies the timing checks that gate notifications and a background routine that refreshes them.
 * CheckEligibilityAsPerDuration measures time since the welcome notification against a configured
 * block. GetDurationBetweenTwoNotification enforces a minimum gap between toasts and records each
 * passing toast. The welcome timestamp, last toast time and first login time are all read from
 * NotificationStore. CheckNotificationsAsyncV1 gathers user and downloaded toast notifications and
 * sends them to background listeners over named secure pipes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.JSON;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Features.Services.Notifications.Common;
using IXVEVO.Omen.Features.Services.Notifications.Common.Models;
using IXVEVO.Omen.Features.Services.Notifications.Common.Repository;
using IXVEVO.Omen.Features.Services.Notifications.Common.Utilities;

namespace IXVEVO.Omen.Features.Services.Notifications.Background
{
    internal class NotificationsBgUtility : INotificationsBgUtility
    {
        private NotificationsRepository _notificationsRepository;

        public NotificationsRepository NotificationsRepository =>
            _notificationsRepository ?? (_notificationsRepository = new NotificationsRepository());

        /// <summary>
        /// The three log branches only record state; the result depends only on the welcome
        /// timestamp. The stored value is read as DateTime ticks. If no welcome was shown,
        /// lastShownTime stays at tick 0, so the elapsed time is huge and the check passes.
        /// Example: with a block of 86400 and a welcome two hours ago, 7200 is not greater than
        /// 86400, so it returns false.
        /// </summary>
        public virtual bool CheckEligibilityAsPerDuration()
        {
            var lastShownTime = new DateTime(0L);
            if (GetAppLaunchCount() > 0 && GetWelcomeTimestamp() <= 0)
            {
                this.LogInfo("CheckEligibilityAsPerDuration - Welcome notification is yet not shown to user.");
                NotificationAnalytics.AppendDebugLabel("f71");
                NotificationAnalytics.SubmitNotificationStack();
            }
            else if (GetAppLaunchCount() <= 0 && GetWelcomeTimestamp() <= 0)
            {
                this.LogInfo("CheckEligibilityAsPerDuration - Launch Count = 0 and Welcome notification is not shown to user.");
                NotificationAnalytics.AppendDebugLabel("f72");
                NotificationAnalytics.SubmitNotificationStack();
            }
            else
            {
                this.LogInfo("CheckEligibilityAsPerDuration - Welcome notification is already shown to user.");
                NotificationAnalytics.AppendDebugLabel("f73");
                NotificationAnalytics.SubmitNotificationStack();
            }
            if (GetWelcomeTimestamp() > 0)
                lastShownTime = new DateTime(GetWelcomeTimestamp());

            var elapsedSeconds = DateTime.UtcNow.Subtract(lastShownTime).TotalSeconds;
            var blockDurationPostWelcomeNotification = GetBlockDurationPostWelcomeNotification();
            this.LogInfo($"CheckEligibilityAsPerDuration - elapsedSeconds: {elapsedSeconds} and block duration from config: {blockDurationPostWelcomeNotification}.");

            return elapsedSeconds > blockDurationPostWelcomeNotification;
        }

        /// <summary>
        /// Source of the app launch count read by GetAppLaunchCount.
        /// </summary>
        private readonly OCCCommonStore _oCCCommonStore = new OCCCommonStore();

        /// <summary>
        /// Declared async void, so callers cannot await it; the catch block keeps failures from
        /// escaping. Shared notifications start as user notifications when logged in, then
        /// downloaded toasts are appended. A non-empty list goes to the floating-notification pipe
        /// and has its details loaded only when it holds new entries compared with local ones.
        /// </summary>
        public virtual async void CheckNotificationsAsyncV1()
        {
            try
            {
            var localNotifications = NotificationsRepository.GetInAppNotifications();
            var sharedNotification = new List<Notification>();

            if (NotificationUtilities.IsUserLoggedIn())
            {
                sharedNotification = await NotificationUtilities.HandleUserNotificationsAsync(localNotifications);
            }

            var (toastNotificationsJson, updatedAppVersion) = await DownloadToastNotificationAsync();

            if (toastNotificationsJson.Count > 0)
            {
                sharedNotification.AddRange(NotificationUtilities.CreateNotificationObject(toastNotificationsJson));
            }

            if (sharedNotification.Count > 0)
            {
                new SecurePipeClient("IXVEVO.Omen.Background.FloatingNotificationBg").SendMsgAsync(sharedNotification);
                var newNotifications = NotificationUtilities.CheckNewNotifications(sharedNotification, localNotifications);

                if (newNotifications.Count > 0)
                {
                    NotificationUtilities.LoadNotificationDetails(sharedNotification);

                    await new NotificationMessageHelper().UpdateGamerHandlerAndProfilePictureDetails();
                    NotificationUtilities.NotifiyUserNotificationToBackground();
                }
            }

            // With settings enabled the badge is driven by the freshly gathered list; otherwise by
            // the locally stored notifications.
            if (NotificationUtilities.NotificationSettingsEnabled())
            {
                new SecurePipeClient("IXVEVO.Omen.Background.NotificationBadgeUpdate").SendMsgAsync(sharedNotification);
            }
            else
            {
                new SecurePipeClient("IXVEVO.Omen.Background.NotificationBadgeUpdate").SendMsgAsync(localNotifications);
            }

            new SecurePipeClient("IXVEVO.Omen.Background.UpdatePublisherCache").SendMsgAsync(new object());

            if (FeatureToggle.Instance.ShouldEnableUserNotification() && NotificationUtilities.IsUserLoggedIn())
            {
                await new NotificationMessageHelper().UpdateGamerHandlerAndProfilePictureDetails();
            }
            }
            catch (Exception ex)
            {
                this.LogError($"{nameof(CheckNotificationsAsyncV1)} - notification check failed: {ex}");
            }
        }

        /// <summary>
        /// Counts seconds from Constants.UNIX_DATE_EPOCH with the result marked UTC; for example,
        /// 86400 gives one day after the epoch.
        /// </summary>
        public DateTime ConvertSecondsToDateTime(long seconds)
        {
            DateTime epoch = Constants.UNIX_DATE_EPOCH;
            return DateTime.SpecifyKind(epoch, DateTimeKind.Utc).AddSeconds(seconds);
        }

        /// <summary>
        /// Requests toasts for this system's ID and device type. Returns the downloaded collection
        /// together with an int.
        /// </summary>
        public virtual async Task<(ObservableCollection<OmenNotification>, int)> DownloadToastNotificationAsync()
        {
            var result = await NotificationUtilities.DownloadToastNotificationAsync(DeviceModel.ThisSystemID, NotificationUtilities.DeviceType);
            return result;
        }


        /// <summary>
        /// Example: last toast at 1000, now 1500, gap 3600: 500 is less than 3600, so it returns
        /// false. User notifications (true) skip the check and never update the stored time. A
        /// passing non-user call stores now, which makes this call the point where a toast is
        /// counted as sent.
        /// </summary>
        public virtual bool GetDurationBetweenTwoNotification(bool isUserNotification)
        {
            OMENEventSource.Log.Info("Calling GetDurationBetweenTwoNotification.");
            var currentTimestamp = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            var lastNotificationShownTimeStamp = NotificationStore.NotificationToastLastShownTimeStamp;
            var durationBetweenTwoNotification = NotificationConfigAccess.GetDurationBetweenTwoNotification();
            if (currentTimestamp - lastNotificationShownTimeStamp < durationBetweenTwoNotification && !isUserNotification)
            {
                OMENEventSource.Log.Info(
                    $"{durationBetweenTwoNotification} duration is not crossed since last toast notification sent.");
                return false;
            }

            if (!isUserNotification)
            {
                NotificationStore.NotificationToastLastShownTimeStamp = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            }
            return true;
        }

        /// <summary>
        /// Whole-day values are taken from this span by callers such as the ShowAfterDays filter.
        /// </summary>
        public TimeSpan GetTimeSinceWindowsFirstLogin() => DateTime.UtcNow.Subtract(ConvertSecondsToDateTime(NotificationStore.WindowsFirstLoginDateTime));

        /// <summary>
        /// Returns 0 when the store is null; both welcome-related checks treat 0 or less as never
        /// launched.
        /// </summary>
        internal virtual long GetAppLaunchCount()
        {
            this.LogInfo($"AppLaunchCount: {_oCCCommonStore?.AppLaunchCount}");
            return _oCCCommonStore?.AppLaunchCount ?? 0;
        }

        internal virtual long GetBlockDurationPostWelcomeNotification() => NotificationConfigAccess.GetBlockDurationPostWelcomeNotification();

        /// <summary>
        /// A value of 0 or less means the welcome notification has not been shown.
        /// </summary>
        internal virtual long GetWelcomeTimestamp() => NotificationStore.WelcomeShownTimestamp;
    }
}
