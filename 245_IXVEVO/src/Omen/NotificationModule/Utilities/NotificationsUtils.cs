/*
 * Static helpers that the notification module uses to reach the cloud notification service, to
 * turn stored notification records into display models, and to work out which gallery page an
 * image notification opens. Each cloud helper builds a fresh auth provider and CloudApi on every
 * call, but all of them share one OCCCommonStore, which also supplies the current stack for the
 * content secret. CreateNotificationModelObject is the main conversion path: it copies the
 * record's fields and derives the elapsed-time text, display picture and opacity from the
 * timestamp, category string and shown state. The image-id helpers read an "id" out of a
 * notification's additional properties and check it against the local wallpaper upload repository.
 */
namespace IXVEVO.Omen.NotificationModule.Utilities
{
    using IXVEVO.Omen.Core.Analytics;
    using IXVEVO.Omen.Core.Common.CloudService;
    using IXVEVO.Omen.Core.Common.JSON;
    using IXVEVO.Omen.Core.Common.Utilities;
    using IXVEVO.Omen.Core.Model;
    using IXVEVO.Omen.Core.Utilities;
    using IXVEVO.Omen.Core.Utilities.Notification;
    using IXVEVO.Omen.ImageGalleryCommonLib.Models;
    using IXVEVO.Omen.ImageGalleryCommonLib.Repository;
    using IXVEVO.Omen.ImageGalleryCommonLib.Utility;
    using IXVEVO.Omen.NotificationModule.Models;
    using NotificationStateUpdateRequest = IXVEVO.Omen.Features.Services.Notifications.Module.Models.NotificationStateUpdateRequest;
    using IXVEVO.Omen.NotificationModule.Properties;
    using Newtonsoft.Json;
    using NotificationCommonLib.Models;
    using NotificationCommonLib.Utilities;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Threading.Tasks;
    using System.Windows;

    /// <summary>
    /// Notifications Utility Class
    /// </summary>
    public static class NotificationsUtils
    {
        /// <summary>
        /// Constant string ALERTS_AND_EVENTS.
        /// </summary>
        private const string ALERTS_AND_EVENTS = "ALERTS_AND_EVENTS";

        /// <summary>
        /// Constant string FRIEND_REQUEST.
        /// </summary>
        private const string FRIEND_REQUEST = "FRIEND_SOCIAL";

        /// <summary>
        /// Constant string REWARDS.
        /// </summary>
        private const string REWARDS = "REWARDS";

        /// <summary>
        /// Constant string APP_UPDATES.
        /// </summary>
        private const string APP_UPDATES = "APP_UPDATES";

        /// <summary>
        /// Constant string FEATURE_UPDATES.
        /// </summary>
        private const string FEATURE_UPDATES = "FEATURE_UPDATES";

        /// <summary>
        /// Constant string MISSED_CALL.
        /// </summary>
        private const string MISSED_CALL = "DIRECT_CALLING";

        /// <summary>
        /// Constant string EVENT_BASED.
        /// </summary>
        private const string EVENT_BASED = "EVENT_BASED";

        /// <summary>
        /// Common store used for the cloud calls.
        /// </summary>
        private static readonly OCCCommonStore _commonStore = new OCCCommonStore();

        /// <summary>
        /// Download toast notification asynchronously from the server.
        /// </summary>
        /// <param name="notificationIdList">List of Ids for notification download.</param>
        /// <returns>Task to wait for response from server.</returns>
        public static Task<(ObservableCollection<OmenNotification>, int)> DownloadToastNotificationByIdAsync(NotificationRequest notificationIdList)
        {
            // The toast download is the only call here authorised with a content auth provider; it
            // is keyed by the secret for the store's current stack, while delete and state-update
            // calls use OCCAuthProvider.
            ContentAuthProvider authProvider = new ContentAuthProvider(NotificationUtilities.GetContentSecret(_commonStore.CurrentStack));
            CloudApi cloudApi = new CloudApi(authProvider, _commonStore);
            // The task is handed back without awaiting, so the caller gets both the downloaded
            // collection and the integer from the tuple once the request finishes.
            return cloudApi.GetToastNotificationById(notificationIdList);
        }

        /// <summary>
        /// Delete notifications from server
        /// </summary>
        /// <param name="userNotifications">Notification list to be deleted.</param>
        /// <returns>Task to wait for response from server.</returns>
        public static Task<bool> DeleteUserNotifications(List<string> userNotifications)
        {
            // The log line is written before the request is sent, so it appears even if the delete
            // later fails.
            OMENEventSource.Log.Info("DeleteUserNotifications(): Delete user notifications from server.");
            OCCAuthProvider authProvider = new OCCAuthProvider();
            CloudApi cloudApi = new CloudApi(authProvider, _commonStore);
            // The returned task carries the server's success flag for the whole list, so the
            // caller cannot tell from it which ids were removed.
            return cloudApi.DeleteNotifications(userNotifications);
        }

        /// <summary>
        /// Update user notification shown state.
        /// </summary>
        /// <param name="notificationStateUpdateRequest">Request details which needs to be updated.</param>
        public static void UpdateUserNotificationsState(NotificationStateUpdateRequest notificationStateUpdateRequest)
        {
            OMENEventSource.Log.Info("UpdateUserNotificationsState(): Update user notifications state from server.");
            OCCAuthProvider authProvider = new OCCAuthProvider();
            CloudApi cloudApi = new CloudApi(authProvider, _commonStore);
            // Nothing is returned, so callers get no result back from this state update.
            cloudApi.UpdateUserNotificationsState(notificationStateUpdateRequest);
        }

        /// <summary>
        /// Required to call this method to populate content secret and assign it for notification banner
        /// </summary>
        public static void InitializeContentAuthToken()
        {
            // A non-null secret means no further work is done, so repeated calls after the first
            // successful fetch are cheap.
            if (NotificationUtilities.ContentSecret != null)
            {
                return;
            }

            // The returned secret is discarded here; later calls only skip this line if
            // NotificationUtilities.ContentSecret is non-null by then.
            NotificationUtilities.GetContentSecret(_commonStore.CurrentStack);
        }

        /// <summary>
        /// Checks whether the Notification feature is present in offline file and block all the related operation if not present.
        /// </summary>
        /// <returns>returns enable toggle flag bool value</returns>
        public static bool ShouldEnableInAppNotification()
        {
            // Delegates to the FeatureToggle singleton, so the answer is whatever that shared
            // instance reports at the moment of the call.
            return FeatureToggle.Instance.ShouldEnableInAppNotification();
        }

        /// <summary>
        /// Copy values from notification common lib to notification model
        /// </summary>
        /// <param name="notification">Notification from Db</param>
        /// <returns>Notification Model object</returns>
        public static NotificationModel CreateNotificationModelObject(Notification notification)
        {
            // The notification must not be null, since every field is read from it.
            // ElapsedDuration is computed once from the current clock here, so the text stays
            // fixed on the model until a new model is built. Display picture and opacity both
            // depend on Category and ShownState, so a model built before the notification is
            // marked shown keeps the unread picture.
            return new NotificationModel
            {
                ExpiryTimeStamp = notification.ExpiryTimeStamp,
                ActivationTimeStamp = notification.ActiveFromTimestamp,
                ElapsedDuration = GetElapsedDuration(notification.ActiveFromTimestamp),
                FriendlyId = notification.FriendlyId,
                ID = notification.ID,
                IsWarning = notification.IsWarning,
                Level = notification.Level,
                Message = notification.Message,
                PromotedPage = notification.PromotedPage,
                PromotedPageSecondLevel = notification.PromotedPageSecondLevel,
                ScheduleAt = notification.ScheduleAt,
                Title = notification.Title,
                ToastTag = notification.ToastTag,
                Url = notification.Url,
                UrlDisplay = notification.UrlDisplay,
                NotificationType = notification.NotificationType.ToString(),
                UrlCommand = notification.UrlCommand,
                RemoveCommand = notification.RemoveCommand,
                Category = notification.Category,
                SubCategory = notification.SubCategory,
                ShownState = notification.ShownState,
                UserId = notification.UserId,
                NotificationDisplayPicture = GetNotificationDisplayPicture(notification),
                DisplayPictureOpacity = GetDisplayPictureOpacity(notification),
            };
        }

        /// <summary>
        /// Get Notification display pic
        /// </summary>
        /// <param name="notification">Notification from Db.</param>
        private static string GetNotificationDisplayPicture(Notification notification)
        {
            // The picture is either a WPF resource value turned into a string or a path from
            // NotificationUtilities, chosen purely by the category string.
            string notificationDisplayPicture;

            // Categories match by exact, case-sensitive string value, so "FRIEND_SOCIAL" and
            // "DIRECT_CALLING" are the raw values behind the FRIEND_REQUEST and MISSED_CALL names.
            switch (notification.Category)
            {
                case APP_UPDATES:
                case FEATURE_UPDATES:
                    // Only a ShownState equal to (int)NotificationSeenState.Shown picks the read
                    // image; any other integer falls to the unread image.
                    notificationDisplayPicture = (notification.ShownState == (int)NotificationSeenState.Shown) ?
                        Application.Current.FindResource("Notification_new_feature-announcement_read").ToString() :
                        Application.Current.FindResource("Notification_new_feature-announcement").ToString();
                    break;
                case ALERTS_AND_EVENTS:
                    // FindResource throws in WPF if the key is missing, and Application.Current
                    // must exist, so this needs a running application with these resources loaded.
                    notificationDisplayPicture = (notification.ShownState == (int)NotificationSeenState.Shown) ?
                        Application.Current.FindResource("Notification_marketing_campaign_read").ToString() :
                        Application.Current.FindResource("Notification_marketing_campaign").ToString();
                    break;
                case REWARDS:
                    // Same read and unread pattern as the two cases above, using the reward
                    // picture pair.
                    notificationDisplayPicture = (notification.ShownState == (int)NotificationSeenState.Shown) ?
                        Application.Current.FindResource("Notification_DisplayPic_Reward_Read").ToString() :
                        Application.Current.FindResource("Notification_DisplayPic_Reward").ToString();
                    break;
                case MISSED_CALL:
                case FRIEND_REQUEST:
                    // Call and friend notifications show the requester's avatar, so
                    // RequesterAvatarName on the stored notification decides the picture.
                    notificationDisplayPicture = NotificationUtilities.GetAvatarPath(notification.RequesterAvatarName);
                    break;
                case "GALLERY":
                    // Gallery notifications get a path from the notification's own image; the
                    // false argument is passed through unchanged to NotificationUtilities.
                    notificationDisplayPicture = NotificationUtilities.GetNotificationImagePath(notification, false);
                    break;
                default:
                    // Any other category, including EVENT_BASED and a null category, gets the
                    // default icon.
                    notificationDisplayPicture = Application.Current.FindResource("Notification_Default_icon").ToString();
                    break;
            }

            return notificationDisplayPicture;
        }

        /// <summary>
        /// Function which validates for Notification Category
        /// </summary>
        /// <param name="category">Notification Category to get binded to Model</param>
        public static bool IsValidCatagory(string category)
        {
            // A null category falls to the default branch and returns false.
            switch (category)
            {
                // "GALLERY" is not listed here, so it returns false even though the picture and
                // opacity helpers handle it.
                case ALERTS_AND_EVENTS:
                case REWARDS:
                case FRIEND_REQUEST:
                case FEATURE_UPDATES:
                case MISSED_CALL:
                case EVENT_BASED:
                case APP_UPDATES:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Calculate opacity for notification display
        /// </summary>
        /// <param name="notification">Notification from Db.</param>
        /// <returns>Opacity.</returns>
        internal static double GetDisplayPictureOpacity(Notification notification)
        {
            // Only the avatar and gallery categories, which use per-notification pictures, are
            // dimmed once shown; the other categories signal read state by swapping to a separate
            // read image instead.
            double opacity;

            switch (notification.Category)
            {
                case MISSED_CALL:
                case FRIEND_REQUEST:
                case "GALLERY":
                    // For example a FRIEND_SOCIAL notification with ShownState equal to Shown gets
                    // OPACITY_0_7, and the same notification unshown gets OPACITY_1_0.
                    opacity = notification.ShownState == (int)NotificationSeenState.Shown ?
                        NotificationConstants.OPACITY_0_7 : NotificationConstants.OPACITY_1_0;
                    break;
                default:
                    opacity = NotificationConstants.OPACITY_1_0;
                    break;
            }

            return opacity;
        }

        /// <summary>
        /// Creates notification object from usernotification object to send as parameter in API call
        /// </summary>
        /// <param name="userNotificationList">List of user notification to be deleted</param>
        public static List<Notification> CreateNotificationFromUserNotification(ObservableCollection<UserNotification> userNotificationList)
        {
            // An empty collection yields an empty list; a null collection throws when the foreach
            // starts.
            var notificationList = new List<Notification>();
            foreach (var userNotification in userNotificationList)
            {
                // Only the fields the API call needs are copied, so content, title and message
                // stay unset on these objects.
                var deletedNotification = new Notification
                {
                    ID = userNotification.NotificationId,
                    Category = userNotification.Category,
                    SubCategory = userNotification.SubCategory,
                    CreatedAt = userNotification.CreatedAt,
                    UpdatedAt = userNotification.UpdatedAt,
                    ExpiryTimeStamp = userNotification.ExpiryTimeStamp,
                    EventId = userNotification.EventId,
                    EventType = userNotification.EventType,
                    OriginatedBy = userNotification.OriginatedBy,
                    UserId = userNotification.UserId,
                    ClientVisibility = userNotification.ClientVisibility,
                    RequesterClientId = userNotification.Requester?.UserId,
                    ReceiverClientId = userNotification.Receiver?.UserId,
                    ActiveFromTimestamp = userNotification.CreatedAt,
                };
                // ActiveFromTimestamp above reuses CreatedAt, and a missing Requester or Receiver
                // leaves its client id null through the ?. operator.
                notificationList.Add(deletedNotification);
            }

            return notificationList;
        }

        /// <summary>
        /// Calculates time from the timestamp passed
        /// </summary>
        /// <param name="activationTimeStamp">Time stamp of sent notification.</param>
        /// <returns> String for elapsed time</returns>
        public static string GetElapsedDuration(long activationTimeStamp)
        {
            // Stays empty when no band below matches, and an empty string is then the result.
            var elapsedTime = string.Empty;
            // The difference is in whole seconds, because the activation timestamp is compared
            // with the current Unix time in seconds.
            var senderTimeStamp = TimeSpan.FromSeconds(DateTimeOffset.UtcNow.ToUnixTimeSeconds() - activationTimeStamp);

            // The bands are checked in increasing order, so each lower bound repeats the previous
            // upper bound and only one branch runs.
            var timeDifferenceInSec = senderTimeStamp.TotalSeconds;
            if (timeDifferenceInSec < NotificationConstants.ONEMINUTE_SEC)
            {
                elapsedTime = Resources.JustNow;
            }
            else if (timeDifferenceInSec >= NotificationConstants.ONEMINUTE_SEC && timeDifferenceInSec < NotificationConstants.TWOMINUTE_SEC)
            {
                elapsedTime = Resources.OneMinuteAgo;
            }
            else if (timeDifferenceInSec >= NotificationConstants.TWOMINUTE_SEC && timeDifferenceInSec < NotificationConstants.ONEHOUR_SEC)
            {
                // Minutes are floored, for example a difference of 1000 seconds gives TotalMinutes
                // of about 16.67 and prints 16 through the MinutesAgo format.
                int diffInMinutes = (int)Math.Floor(senderTimeStamp.TotalMinutes);
                elapsedTime = string.Format(Resources.MinutesAgo, diffInMinutes);
            }
            else if (timeDifferenceInSec >= NotificationConstants.ONEHOUR_SEC && timeDifferenceInSec < NotificationConstants.TWOHOUR_SEC)
            {
                elapsedTime = Resources.OneHourAgo;
            }
            else if (timeDifferenceInSec >= NotificationConstants.TWOHOUR_SEC && timeDifferenceInSec < NotificationConstants.ONEDAY_SEC)
            {
                // Hours are floored the same way, so 7500 seconds gives TotalHours of about 2.08
                // and prints 2.
                int diffInHours = (int)Math.Floor(senderTimeStamp.TotalHours);
                elapsedTime = string.Format(Resources.HoursAgo, diffInHours);
            }
            else if (string.IsNullOrEmpty(elapsedTime))
            {
                var timeDifferenceInDays = senderTimeStamp.TotalDays;
                if (timeDifferenceInDays >= NotificationConstants.ONE_DAY && timeDifferenceInDays < NotificationConstants.TWO_DAYS)
                {
                    elapsedTime = Resources.OneDayAgo;
                }
                else if (timeDifferenceInDays >= NotificationConstants.TWO_DAYS && timeDifferenceInDays < NotificationConstants.ONEWEEK_DAYS)
                {
                    // Days are floored, so 3.9 days prints 3 through the DaysAgo format.
                    int diffInDays = (int)Math.Floor(timeDifferenceInDays);
                    elapsedTime = string.Format(Resources.DaysAgo, diffInDays);
                }
                else if (timeDifferenceInDays >= NotificationConstants.ONEWEEK_DAYS && timeDifferenceInDays < NotificationConstants.TWOWEEKS_DAYS)
                {
                    elapsedTime = Resources.OneWeekAgo;
                }
                else if (timeDifferenceInDays >= NotificationConstants.TWOWEEKS_DAYS && timeDifferenceInDays < NotificationConstants.ONEMONTH_DAYS)
                {
                    // The day count is reduced modulo ONEYEAR_DAYS before it is divided by
                    // ONEWEEK_DAYS and floored.
                    int diffInWeeks = (int)Math.Floor((timeDifferenceInDays % NotificationConstants.ONEYEAR_DAYS) / NotificationConstants.ONEWEEK_DAYS);
                    elapsedTime = string.Format(Resources.WeeksAgo, diffInWeeks);
                }
                else if (timeDifferenceInDays >= NotificationConstants.ONEMONTH_DAYS && timeDifferenceInDays < NotificationConstants.TWOMONTH_DAYS)
                {
                    elapsedTime = Resources.OneMonthAgo;
                }
                else if (timeDifferenceInDays >= NotificationConstants.TWOMONTH_DAYS && timeDifferenceInDays < NotificationConstants.ONEYEAR_DAYS)
                {
                    // Months are counted as whole multiples of ONEMONTH_DAYS rather than calendar
                    // months, rounded down.
                    int diffInMonths = (int)Math.Floor(timeDifferenceInDays / NotificationConstants.ONEMONTH_DAYS);
                    elapsedTime = string.Format(Resources.MonthsAgo, diffInMonths);
                }
                else if (timeDifferenceInDays >= NotificationConstants.ONEYEAR_DAYS && timeDifferenceInDays < NotificationConstants.TWOYEAR_DAYS)
                {
                    elapsedTime = Resources.OneYearAgo;
                }
                else if (timeDifferenceInDays >= NotificationConstants.TWOYEAR_DAYS)
                {
                    // Years are counted as whole multiples of ONEYEAR_DAYS, rounded down, with no
                    // upper bound.
                    int diffInYears = (int)Math.Floor(timeDifferenceInDays / NotificationConstants.ONEYEAR_DAYS);
                    elapsedTime = string.Format(Resources.YearsAgo, diffInYears);
                }
            }

            return elapsedTime;
        }

        /// <summary>
        /// Generate Action required image Id.
        /// </summary>
        /// <param name="notification">Notification for which Action required image Id is required.</param>
        /// <param name="obj">Notification model to update.</param>
        public static void GetActionRequiredImageId(Notification notification, NotificationModel obj)
        {
            // The image id can be null, and it is passed on to the upload lookup in that case as
            // well.
            var imageId = GetImageIdFromAdditionalPropOfNotification(notification);
            // Passing false selects the page-name form ("EDIT_UPLOAD" or "GALLERY_UPLOAD"), which
            // overwrites the model's PromotedPageSecondLevel.
            obj.PromotedPageSecondLevel = SetActionRequiredImageId(imageId, false);
        }

        /// <summary>
        /// Generate Additional prop Data.
        /// </summary>
        /// <param name="notification">Notification from Notification table.</param>
        public static string GetImageIdFromAdditionalPropOfNotification(Notification notification)
        {
            // Starts empty so that a Content without an "AdditionalProps" entry ends in the "no
            // id" return below.
            var additionalProData = new Dictionary<string, object>();
            if (notification is not null)
            {
                OMENEventSource.Log.Info($"notification additionalprops : {notification.AdditionalProps}.");
                // AdditionalProps on the record takes priority; only when it is null or whitespace
                // is the JSON in Content parsed to look for the same data.
                if (string.IsNullOrWhiteSpace(notification.AdditionalProps))
                {
                    OMENEventSource.Log.Info($"notification content : {notification.Content}.");

                    var data = JsonConvert.DeserializeObject<Dictionary<string, object>>(notification.Content);
                    // The nested value can be a JSON string or an object, since Convert.ToString
                    // turns either into JSON text for the second parse, e.g. Content
                    // {"AdditionalProps":"{\"id\":\"abc\"}"} yields "abc".
                    var additionalProValue = data.ContainsKey("AdditionalProps") ?
                        Convert.ToString(data["AdditionalProps"]) : null;

                    OMENEventSource.Log.Info($"notification additional prop in content : {additionalProValue}.");

                    // When Content has no "AdditionalProps" key, the empty dictionary from above
                    // is kept instead of parsing null.
                    additionalProData = additionalProValue is null ? additionalProData :
                        JsonConvert.DeserializeObject<Dictionary<string, object>>(additionalProValue);
                }
                else
                {
                    additionalProData = JsonConvert.DeserializeObject<Dictionary<string, object>>(notification.AdditionalProps);
                }

                // The key lookup is case-sensitive, so only an exact "id" key counts.
                if (!additionalProData.ContainsKey("id"))
                {
                    return null;
                }

                // The id value is returned as text, whatever JSON type it had.
                return Convert.ToString(additionalProData["id"]);
            }

            // A null notification is logged and treated the same as a notification with no id.
            OMENEventSource.Log.Info($"notification is null.");
            return null;
        }

        /// <summary>
        /// Set image Action required image Id.
        /// </summary>
        /// <param name="imageId">Image Id.</param>
        /// <param name="isFromToast">From toast notification.</param>
        public static string SetActionRequiredImageId(string imageId, bool isFromToast)
        {
            // The local upload record is the only thing deciding whether the user must act on the
            // image.
            WallpaperUploads wallpaperUploadsObj = GetImageUploadById(imageId);
            // The state comparison is exact and case-sensitive; a missing record or any other
            // state takes the fallback route below.
            if (wallpaperUploadsObj != null && wallpaperUploadsObj.State == "ACTION_REQUIRED")
            {
                // Side effect on a shared static: the gallery module reads this id to know which
                // upload to edit, so it is set only on the action-required path and left as it was
                // otherwise.
                IXVEVO.Omen.Features.Services.Gallery.Common.Utility.ImageGalleryConstants.ActionRequiredImageId = imageId;
                // Toast callers get the control-style name, while list callers get the uppercase
                // page key; both name the upload editing page.
                return isFromToast ? "EditUpload" : "EDIT_UPLOAD";
            }

            OMENEventSource.Log.Info($"wallpaperUploadsObj is empty.");
            // Without an action-required upload, the notification opens the general upload page in
            // the matching naming form.
            return isFromToast ? "ImageUploadControl" : "GALLERY_UPLOAD";
        }

        /// <summary>
        /// Returns the uploaded image by id
        /// </summary>
        /// <param name="imageId">The imageId to get user wallpaper</param> 
        /// <returns>The user uploaded wallpapers by id.</returns>
        internal static WallpaperUploads GetImageUploadById(string imageId)
        {
            // A new repository is created per lookup, so nothing is cached between calls.
            WallpaperUploadsLiteRepository wallpaperUploadsLiteRepository = new WallpaperUploadsLiteRepository();
            return wallpaperUploadsLiteRepository.GetUserWallpaperByid(imageId);
        }

        /// <summary>
        /// Get the published wallpapers from the API.
        /// </summary>
        public static void GetWallpapersFromAPI()
        {
            // Thin pass-through to the image gallery library, letting notification code trigger
            // the wallpaper fetch without referencing that library directly.
            global::ImageGalleryCommonLib.Utils.ImageGalleryUploadUtil.GetWallpapersFromAPI();
        }
    }
}
