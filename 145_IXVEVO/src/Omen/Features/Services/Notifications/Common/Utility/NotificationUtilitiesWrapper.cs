/*
 * Exposes static notification helpers through an instance that implements
 * INotificationUtilitiesWrapper, so callers can depend on the interface and substitute it. Nearly
 * every member hands its arguments unchanged to NotificationUtilities and returns the result as it
 * is. Toast capability checks and toast sending go instead to the core Utility class, and
 * ProductNumber reads the device model's system ID. The wrapper holds no state of its own, so each
 * call reaches the static code directly and the order of calls matters only as much as it does for
 * the statics.
 */
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Common.JSON;
using IXVEVO.Omen.Core.Common.Models;
using IXVEVO.Omen.Features.Services.Notifications.Common.Enums;
using IXVEVO.Omen.Features.Services.Notifications.Common.Models;
using IXVEVO.Omen.Features.Services.Notifications.Common.Utilities;
using IXVEVO.Omen.Features.Services.Notifications.Module.Models;
using Microsoft.Toolkit.Uwp.Notifications;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Security;
using System.Threading.Tasks;
using Windows.Foundation;
using Notification = IXVEVO.Omen.Features.Services.Notifications.Common.Models.Notification;
using Windows.UI.Notifications;
using NotificationRequestJson = IXVEVO.Omen.Core.Utilities.Notification.NotificationRequestJson;
using ServerStack = IXVEVO.Omen.Core.Utilities.ServerStack;

namespace IXVEVO.Omen.Features.Services.Notifications.Common.Utility
{
    public class NotificationUtilitiesWrapper : INotificationUtilitiesWrapper
    {
        /// <summary>
        /// Expression-bodied, so the static value is read again on every access and nothing is
        /// cached in the wrapper.
        /// </summary>
        public SecureString ContentSecret => NotificationUtilities.ContentSecret;

        public string DeviceType => NotificationUtilities.DeviceType;

        /// <summary>
        /// Unlike the other two properties, this comes from DeviceModel.ThisSystemID rather than
        /// NotificationUtilities, and it is read on each access.
        /// </summary>
        public string ProductNumber => Core.Model.Device.Models.DeviceModel.ThisSystemID;

        /// <summary>
        /// Both lists are passed as the same references; what counts as new is decided entirely
        /// inside NotificationUtilities.
        /// </summary>
        public List<Notification> CheckNewNotifications(List<Notification> latestNotificationsList, List<Notification> localNotifications)
        {
            return NotificationUtilities.CheckNewNotifications(latestNotificationsList, localNotifications);
        }

        public List<IXVEVO.UnifiedLogin.Models.UserNotificationSettings> ConvertToUpdateUserNotificationSettings(List<OmenNotificationSettings> omenNotificationSettingsList)
        {
            return NotificationUtilities.ConvertToUpdateUserNotificationSettings(omenNotificationSettingsList);
        }

        public List<Notification> CreateNotificationFromUserNotification(ObservableCollection<Module.Models.UserNotification> userNotificationList)
        {
            return NotificationUtilities.CreateNotificationFromUserNotification(userNotificationList);
        }

        public List<Notification> CreateNotificationObject(ObservableCollection<OmenNotification> omenNotificationList)
        {
            return NotificationUtilities.CreateNotificationObject(omenNotificationList);
        }

        public void DeleteUserNotificationLastEvaluatedKey()
        {
            NotificationUtilities.DeleteUserNotificationLastEvaluatedKey();
        }

        public FocusAssistResult DetectFocusAssistState()
        {
            return NotificationUtilities.DetectFocusAssistState();
        }

        public bool DetectIfWindowIsLocked()
        {
            return NotificationUtilities.DetectIfWindowIsLocked();
        }

        public List<OmenNotificationSettings> DownloadNotificationsSettings()
        {
            return NotificationUtilities.DownloadNotificationsSettings();
        }

        /// <summary>
        /// The task is returned without awaiting, so the wrapper adds no async step. Its tuple
        /// pairs the downloaded collection with an int, both passed through untouched.
        /// </summary>
        public Task<(ObservableCollection<NotificationTemplates>, int)> DownloadNotificationsTemplate()
        {
            return NotificationUtilities.DownloadNotificationsTemplate();
        }

        /// <summary>
        /// The defaults declared here are the ones wrapper callers get. All four arguments are
        /// always passed explicitly, so any defaults on the static method never apply.
        /// </summary>
        public Task<(ObservableCollection<OmenNotification>, int)> DownloadToastNotificationAsync(string productNumber, string deviceType, bool isBackgroundCall = false, bool queryCustom = false)
        {
            return NotificationUtilities.DownloadToastNotificationAsync(productNumber, deviceType, isBackgroundCall, queryCustom);
        }

        /// <summary>
        /// As with the download call, this method's own default for isBackgroundCall is the one
        /// callers get, because the value is always forwarded explicitly.
        /// </summary>
        public NotificationRequestJson FillJsonPropperties(string productNumber, string deviceType, bool isBackgroundCall = false)
        {
            return NotificationUtilities.FillJsonPropperties(productNumber, deviceType, isBackgroundCall);
        }

        public NotificationRequestJson GetAppLaunchDetails()
        {
            return NotificationUtilities.GetAppLaunchDetails();
        }

        public string GetAvatarPath(string userAvatarPath)
        {
            return NotificationUtilities.GetAvatarPath(userAvatarPath);
        }

        /// <summary>
        /// Takes an explicit server stack, whereas ContentSecret returns whatever the static
        /// property currently holds.
        /// </summary>
        public SecureString GetContentSecret(ServerStack currentStack)
        {
            return NotificationUtilities.GetContentSecret(currentStack);
        }

        public string? GetHash(Stream stream)
        {
            return NotificationUtilities.GetHash(stream);
        }

        public string GetIconPath(string subCategory, bool test)
        {
            return NotificationUtilities.GetIconPath(subCategory, test);
        }

        public string GetNotificationImagePath(Notification notification, bool test)
        {
            return NotificationUtilities.GetNotificationImagePath(notification, test);
        }

        public Notification GetNotificationObject(OmenNotification omenNotification)
        {
            return NotificationUtilities.GetNotificationObject(omenNotification);
        }

        public int GetNotificationState(string state)
        {
            return NotificationUtilities.GetNotificationState(state);
        }

        public Task GetNotificationTemplateFromServer()
        {
            return NotificationUtilities.GetNotificationTemplateFromServer();
        }

        public int GetUnseenNotificationsCountFromDB()
        {
            return NotificationUtilities.GetUnseenNotificationsCountFromDB();
        }

        public Task<(UserInfoResponse, int)> GetUserAvatarGameHandle(UserInfoRequest clientIds)
        {
            return NotificationUtilities.GetUserAvatarGameHandle(clientIds);
        }

        /// <summary>
        /// Returns the static method's task directly. The caller's list is handed over as the same
        /// instance, and the result list comes back from NotificationUtilities unchanged.
        /// </summary>
        public Task<List<Notification>> HandleUserNotificationsAsync(List<Notification> localNotifications)
        {
            return NotificationUtilities.HandleUserNotificationsAsync(localNotifications);
        }

        public bool IsTimeStampInMiliseconds(long time)
        {
            return NotificationUtilities.IsTimeStampInMiliseconds(time);
        }

        public bool IsTwentyFourHoursPassed(long time)
        {
            return NotificationUtilities.IsTwentyFourHoursPassed(time);
        }

        public bool IsUserLoggedIn()
        {
            return NotificationUtilities.IsUserLoggedIn();
        }

        /// <summary>
        /// Returns nothing, so any effect lands on the notificationsList instance the caller passed
        /// in.
        /// </summary>
        public void LoadNotificationDetails(List<Notification> notificationsList)
        {
            NotificationUtilities.LoadNotificationDetails(notificationsList);
        }

        public void NotifiyUserNotificationToBackground()
        {
            NotificationUtilities.NotifiyUserNotificationToBackground();
        }

        /// <summary>
        /// Returns the static method's bool unchanged; the wrapper adds no checks on the
        /// collection.
        /// </summary>
        public bool PopulateNotificationsTemplateDataToDB(ObservableCollection<NotificationTemplates> omenNotificationsTemplate)
        {
            return NotificationUtilities.PopulateNotificationsTemplateDataToDB(omenNotificationsTemplate);
        }

        public bool ShouldEnableWelcomeNotifcation()
        {
            return NotificationUtilities.ShouldEnableWelcomeNotifcation();
        }

        public void SystemTrayUpdate()
        {
            NotificationUtilities.SystemTrayUpdate();
        }

        public void UpdateUserNotificationSettings(List<OmenNotificationSettings> omenNotificationSettingsList)
        {
            NotificationUtilities.UpdateUserNotificationSettings(omenNotificationSettingsList);
        }

        /// <summary>
        /// This check and DetectNotificationBlockedSetting go to the core Utility class rather than
        /// NotificationUtilities.
        /// </summary>
        public bool IsToastNotificationEnabled()
        {
            return Core.Common.Utilities.Utility.IsToastNotificationEnabled();
        }

        public Core.Common.Utilities.Utility.NotificationSettingState DetectNotificationBlockedSetting()
        {
            return Core.Common.Utilities.Utility.DetectNotificationBlockedSetting();
        }

        /// <summary>
        /// Forwards to Utility.SendToast with several arguments fixed: content2 and toastGroup are
        /// null, allowTimeOut is true and millisecondsTimeOffset is 0, so callers of this wrapper
        /// cannot set them. Named arguments tie each value to its parameter no matter how the core
        /// method orders them.
        /// </summary>
        public void SendToast(string title, string content1, string imagePath, ToastTag tag, ToastButton[] toastButtons, TypedEventHandler<ToastNotification, object> toastActivatedCallback, TypedEventHandler<ToastNotification, ToastDismissedEventArgs> toastDismissedCallback, TypedEventHandler<ToastNotification, ToastFailedEventArgs> toastFailedCallback, string heroImagePath, string toastTag, string remoteId, string launchString, ToastScenario toastScenario)
        {
            Core.Common.Utilities.Utility.SendToast(title: title, content1: content1, content2: null, imagePath: imagePath, tag: tag, allowTimeOut: true,
               toastButtons: toastButtons, toastScenario: toastScenario, toastActivatedCallback: toastActivatedCallback, toastDismissedCallback: toastDismissedCallback,
               toastFailedCallback: toastFailedCallback, heroImagePath: heroImagePath, toastTag: toastTag, toastGroup: null, remoteId: remoteId, launchString: launchString, millisecondsTimeOffset: 0);
        }

        /// <summary>
        /// Variant with two titles, two content lines and a caller-supplied toast group, but no
        /// hero image parameter. As in SendToast, allowTimeOut is fixed to true and
        /// millisecondsTimeOffset to 0, and the three callbacks are handed on unchanged.
        /// </summary>
        public void SendNewToast(string title1, string title2, string content1, string content2, string imagePath, ToastTag tag, ToastButton[] toastButtons, TypedEventHandler<ToastNotification, object> toastActivatedCallback, TypedEventHandler<ToastNotification, ToastDismissedEventArgs> toastDismissedCallback, TypedEventHandler<ToastNotification, ToastFailedEventArgs> toastFailedCallback, string toastTag, string toastGroup, string remoteId, string launchString, ToastScenario toastScenario)
        {
            Core.Common.Utilities.Utility.SendNewToast(title1: title1, title2: title2, content1: content1, content2: content2, imagePath: imagePath, tag: tag, allowTimeOut: true,
               toastButtons: toastButtons, toastScenario: toastScenario, remoteId: remoteId, toastTag: toastTag, toastGroup: toastGroup, launchString: launchString, millisecondsTimeOffset: 0,
               toastActivatedCallback: toastActivatedCallback, toastDismissedCallback: toastDismissedCallback, toastFailedCallback: toastFailedCallback);
        }
    }
}
