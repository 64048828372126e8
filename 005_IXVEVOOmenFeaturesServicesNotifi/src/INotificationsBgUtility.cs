/*
 * Declares the background notification helper contract: the notifications repository,
 * duration-based eligibility checks, time conversions and an asynchronous toast download, all left
 * to the implementing class.
 */
using IXVEVO.Omen.Core.Common.JSON;
using IXVEVO.Omen.Features.Services.Notifications.Common.Repository;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Features.Services.Notifications.Background
{
    internal interface INotificationsBgUtility
    {
        NotificationsRepository NotificationsRepository { get; }

        bool CheckEligibilityAsPerDuration();

        void CheckNotificationsAsyncV1();

        DateTime ConvertSecondsToDateTime(long seconds);

        /// <summary>
        /// The download result pairs the notification collection with an int value.
        /// </summary>
        Task<(ObservableCollection<OmenNotification>, int)> DownloadToastNotificationAsync();

        bool GetDurationBetweenTwoNotification(bool isUserNotification);

        TimeSpan GetTimeSinceWindowsFirstLogin();
    }
}
