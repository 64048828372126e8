/*
 * Declares the notification utility contract. It downloads toast notifications, templates and
 * settings, turns downloaded or user notifications into local Notification records, and reads
 * local state such as unseen counts. It also checks Focus Assist, lock and toast-block state, and
 * raises Windows toasts with activation, dismissal and failure callbacks. The Notification alias
 * binds that name to the model type, because the imported IXVEVO.Omen.Core.Utilities namespace
 * also contains a Notification namespace.
 */
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Common.JSON;
using IXVEVO.Omen.Core.Common.Models;
using static IXVEVO.Omen.Core.Common.Utilities.Utility;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Features.Services.Notifications.Common.Enums;
using IXVEVO.Omen.Features.Services.Notifications.Common.Models;
using IXVEVO.Omen.Features.Services.Notifications.Module.Models;
using Microsoft.Toolkit.Uwp.Notifications;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Security;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.UI.Notifications;
using Notification = IXVEVO.Omen.Features.Services.Notifications.Common.Models.Notification;
using NotificationRequestJson = IXVEVO.Omen.Core.Utilities.Notification.NotificationRequestJson;

namespace IXVEVO.Omen.Features.Services.Notifications.Common.Utility
{
    public interface INotificationUtilitiesWrapper
    {
        /// <summary>
        /// Exposes a content secret as a SecureString; GetContentSecret instead returns one for a
        /// given ServerStack.
        /// </summary>
        SecureString ContentSecret { get; }

        string DeviceType { get; }

        string ProductNumber { get; }

        List<Notification> CheckNewNotifications(List<Notification> latestNotificationsList, List<Notification> localNotifications);

        List<IXVEVO.UnifiedLogin.Models.UserNotificationSettings> ConvertToUpdateUserNotificationSettings(List<OmenNotificationSettings> valvaraNotificationSettingsList);

        List<Notification> CreateNotificationFromUserNotification(ObservableCollection<Module.Models.UserNotification> userNotificationList);

        List<Notification> CreateNotificationObject(ObservableCollection<OmenNotification> valvaraNotificationList);

        void DeleteUserNotificationLastEvaluatedKey();

        FocusAssistResult DetectFocusAssistState();

        bool DetectIfWindowIsLocked();

        List<OmenNotificationSettings> DownloadNotificationsSettings();

        /// <summary>
        /// Returns the downloaded templates paired with an int;
        /// PopulateNotificationsTemplateDataToDB accepts the same collection type.
        /// </summary>
        Task<(ObservableCollection<NotificationTemplates>, int)> DownloadNotificationsTemplate();

        /// <summary>
        /// isBackgroundCall and queryCustom both default to false, so a two-argument call passes
        /// false for both; the result pairs the list with an int.
        /// </summary>
        Task<(ObservableCollection<OmenNotification>, int)> DownloadToastNotificationAsync(string productNumber, string deviceType, bool isBackgroundCall = false, bool queryCustom = false);

        /// <summary>
        /// Takes the same productNumber, deviceType and isBackgroundCall arguments as
        /// DownloadToastNotificationAsync, with the same false default.
        /// </summary>
        NotificationRequestJson FillJsonPropperties(string productNumber, string deviceType, bool isBackgroundCall = false);

        NotificationRequestJson GetAppLaunchDetails();

        string GetAvatarPath(string userAvatarPath);

        SecureString GetContentSecret(ServerStack currentStack);

        string GetHash(Stream stream);

        /// <summary>
        /// Both image path methods take a test flag; GetNotificationImagePath works from a whole
        /// Notification rather than a subcategory string.
        /// </summary>
        string GetIconPath(string subCategory, bool test);

        string GetNotificationImagePath(Notification notification, bool test);

        Notification GetNotificationObject(OmenNotification valvaraNotification);

        int GetNotificationState(string state);

        Task GetNotificationTemplateFromServer();

        int GetUnseenNotificationsCountFromDB();

        Task<(UserInfoResponse userInfos, int statusCode)> GetUserAvatarGameHandle(UserInfoRequest clientIds);

        Task<List<Notification>> HandleUserNotificationsAsync(List<Notification> localNotifications);

        bool IsTimeStampInMiliseconds(long time);

        bool IsTwentyFourHoursPassed(long time);

        bool IsUserLoggedIn();

        void LoadNotificationDetails(List<Notification> notificationsList);

        void NotifiyUserNotificationToBackground();

        bool PopulateNotificationsTemplateDataToDB(ObservableCollection<NotificationTemplates> valvaraNotificationsTemplate);

        bool ShouldEnableWelcomeNotifcation();

        void SystemTrayUpdate();

        void UpdateUserNotificationSettings(List<OmenNotificationSettings> valvaraNotificationSettingsList);

        bool IsToastNotificationEnabled();

        NotificationSettingState DetectNotificationBlockedSetting();

        /// <summary>
        /// Takes one title and one content line plus heroImagePath. The callbacks match a Windows
        /// ToastNotification's Activated, Dismissed and Failed events, and many adjacent parameters
        /// are strings, so misordered arguments still compile.
        /// </summary>
        void SendToast(string title, string content1, string imagePath, ToastTag tag, ToastButton[] toastButtons, TypedEventHandler<ToastNotification, object> toastActivatedCallback, TypedEventHandler<ToastNotification, ToastDismissedEventArgs> toastDismissedCallback, TypedEventHandler<ToastNotification, ToastFailedEventArgs> toastFailedCallback, string heroImagePath, string toastTag, string remoteId, string launchString, ToastScenario toastScenario);

        /// <summary>
        /// Takes two titles, two content lines and a toastGroup in place of a hero image path; its
        /// string parameters are just as easy to misorder.
        /// </summary>
        void SendNewToast(string title1, string title2, string content1, string content2, string imagePath, ToastTag tag, ToastButton[] toastButtons, TypedEventHandler<ToastNotification, object> toastActivatedCallback, TypedEventHandler<ToastNotification, ToastDismissedEventArgs> toastDismissedCallback, TypedEventHandler<ToastNotification, ToastFailedEventArgs> toastFailedCallback, string toastTag, string toastGroup, string remoteId, string launchString, ToastScenario toastScenario);
    }
}
