/*
 * Static helpers for the notification module that call the cloud API, fetch the content secret
 * once, and map server data into view models. CreateNotificationFromUserNotification turns user
 * notifications into Notification objects. CreateNotificationModelObject turns a Notification into
 * a NotificationModel, picking an icon by category and read state, an opacity, and a relative age
 * text from GetElapsedDuration. For gallery uploads, an image id is read from AdditionalProps JSON
 * and looked up in the local uploads repository. The upload's state then decides which page key
 * the notification leads to.
 */
using IXVEVO.Omen.Core.Common.CloudService;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Features.Services.Gallery.Common.Models;
using IXVEVO.Omen.Features.Services.Gallery.Common.Repository;
using IXVEVO.Omen.Features.Services.Gallery.Common.Utility;
using IXVEVO.Omen.Features.Services.Gallery.Common.Utils;
using IXVEVO.Omen.Features.Services.Notifications.Common.Models;
using IXVEVO.Omen.Features.Services.Notifications.Common.Utilities;
using IXVEVO.Omen.Features.Services.Notifications.Module.Models;
using IXVEVO.Omen.Features.Services.Notifications.Module.Properties;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using static IXVEVO.Omen.Features.Services.Notifications.Common.Utilities.NotificationConstants;

namespace IXVEVO.Omen.Features.Services.Notifications.Module.Utilities
{
    public static class NotificationsUtils
    {
        /// <summary>
        /// One store shared by every call here; it is passed to each CloudApi and supplies
        /// CurrentStack for the secret fetch.
        /// </summary>
        private static readonly OCCCommonStore _commonStore = new OCCCommonStore();
        /// <summary>
        /// Category strings are matched with string ==, which is ordinal and case-sensitive, so any
        /// other spelling or casing counts as unknown.
        /// </summary>
        private const string ALERTS_AND_EVENTS = "ALERTS_AND_EVENTS";
        private const string APP_UPDATES = "APP_UPDATES";
        private const string FEATURE_UPDATES = "FEATURE_UPDATES";
        private const string EVENT_BASED = "EVENT_BASED";

        /// <summary>
        /// Deletes UserNotifications from the server
        /// </summary>
        /// <param name="userNotifications">userNotifications</param>
        /// <returns>true/false</returns>
        public static Task<bool> DeleteUserNotifications(List<string> userNotifications)
        {
            OMENEventSource.Log.Info("DeleteUserNotifications(): Delete user notifications from server.");
            // Builds a new CloudApi and auth provider per call and hands back the API's task
            // unchanged, so the caller awaits the server's true/false result.
            return new CloudApi(new OCCAuthProvider(), _commonStore).DeleteNotifications(userNotifications);
        }

        /// <summary>
        /// Update User Notifications State.
        /// </summary>
        /// <param name="notificationStateUpdateRequest">Mark own state</param>
        public static void UpdateUserNotificationsState(NotificationStateUpdateRequest notificationStateUpdateRequest)
        {
            OMENEventSource.Log.Info("UpdateUserNotificationsState(): Update user notifications state from server.");
            // Nothing from this call is returned to the caller, so callers get no result of the
            // state update.
            new CloudApi(new OCCAuthProvider(), _commonStore).UpdateUserNotificationsState(notificationStateUpdateRequest);
        }

        /// <summary>
        /// Invoke content auth token when launch the app.
        /// </summary>
        public static void InitializeContentAuthToken()
        {
            // The secret is fetched only while ContentSecret is still null; once set, later calls
            // return at once.
            if (NotificationUtilities.ContentSecret != null)
            {
                return;
            }
            NotificationUtilities.GetContentSecret(_commonStore.CurrentStack);
        }

        public static bool ShouldEnableInAppNotification()
        {
            return FeatureToggle.Instance.ShouldEnableInAppNotification();
        }

        /// <summary>
        /// Extension method; timestamps and text fields are copied as they are, NotificationType
        /// becomes its string form, and ElapsedDuration is fixed text computed at the moment the
        /// model is built.
        /// </summary>
        public static NotificationModel CreateNotificationModelObject(this Notification notification)
        {
            NotificationModel notificationModel = new NotificationModel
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
                UrlCommand = notification.IsUrlCommand,
                RemoveCommand = notification.IsRemoveCommand,
                Category = notification.Category,
                SubCategory = notification.SubCategory,
                ShownState = notification.ShownState,
                UserId = notification.UserId,
                NotificationDisplayPicture = GetNotificationDisplayPicture(notification),
                DisplayPictureOpacity = GetDisplayPictureOpacity(notification)
            };
            return notificationModel;
        }

        private static string GetNotificationDisplayPicture(Notification notification)
        {
            // App and feature updates share one icon pair and alerts another, each with a read and
            // unread variant; GALLERY takes its image from NotificationUtilities, and every other
            // category, including EVENT_BASED or a null Category, gets the default icon.
            // FindResource throws if a key is missing from the application resources.
            switch (notification.Category)
            {
                case APP_UPDATES:
                case FEATURE_UPDATES:
                    return notification.ShownState == ShownState.READ ? Application.Current.FindResource("Notification_new_feature-announcement_read").ToString() : Application.Current.FindResource("Notification_new_feature-announcement").ToString();
                case ALERTS_AND_EVENTS:
                    return notification.ShownState == ShownState.READ ? Application.Current.FindResource("Notification_marketing_campaign_read").ToString() : Application.Current.FindResource("Notification_marketing_campaign").ToString();
                case "GALLERY":
                    return NotificationUtilities.GetNotificationImagePath(notification);
                default:
                    return Application.Current.FindResource("Notification_Default_icon").ToString();
            }
        }

        /// <summary>
        /// Returns true only for the four category constants above; GALLERY, which the icon and
        /// opacity methods handle, is not accepted here.
        /// </summary>
        public static bool IsValidCatagory(string category)
        {
            if (category == ALERTS_AND_EVENTS ||
                category == APP_UPDATES ||
                category == FEATURE_UPDATES ||
                category == EVENT_BASED)
            {
                return true;
            }
            return false;
        }

        internal static double GetDisplayPictureOpacity(Notification notification)
        {
            // Only a read GALLERY notification is dimmed to OPACITY_0_7; unread gallery items and
            // every other category use OPACITY_1_0.
            return notification.Category == "GALLERY" ? (notification.ShownState == ShownState.READ ? NotificationConstants.OPACITY_0_7 : NotificationConstants.OPACITY_1_0) : NotificationConstants.OPACITY_1_0;
        }

        /// <summary>
        /// Create Notification object from userNotification
        /// </summary>
        /// <param name="userNotificationList"></param>
        public static List<Notification> CreateNotificationFromUserNotification(ObservableCollection<UserNotification> userNotificationList)
        {
            // Produces one Notification per input, in the same order; an empty collection gives an
            // empty list.
            List<Notification> obj = new List<Notification>();
            foreach (var userNotification in userNotificationList)
            {
                Notification notification = new Notification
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
                    ActiveFromTimestamp = userNotification.CreatedAt
                };
                obj.Add(notification);
            }

            return obj;
        }

        /// <summary>
        /// Turns a Unix timestamp in seconds into localized relative text, using bands checked in
        /// order: first ranges measured in seconds up to a day, then ranges measured in days up to
        /// years.
        /// </summary>
        public static string GetElapsedDuration(long activationTimeStamp)
        {
            string elapsedDuration = string.Empty;
            DateTimeOffset utcOffset = DateTime.UtcNow;
            // Current UTC Unix seconds minus the activation time; the TimeSpan then supplies both
            // the seconds count and the day count used below.
            TimeSpan timeSpan = TimeSpan.FromSeconds(utcOffset.ToUnixTimeSeconds() - activationTimeStamp);
            var elapsedSeconds = timeSpan.TotalSeconds;
            if (elapsedSeconds < NotificationConstants.ONEMINUTE_SEC)
            {
                elapsedDuration = Resources.JustNow;
            }
            else if (elapsedSeconds >= NotificationConstants.ONEMINUTE_SEC &&
                elapsedSeconds < NotificationConstants.TWOMINUTE_SEC)
            {
                elapsedDuration = Resources.OneMinuteAgo;
            }
            else if (elapsedSeconds >= NotificationConstants.TWOMINUTE_SEC &&
                elapsedSeconds < NotificationConstants.ONEHOUR_SEC)
            {
                // Floor drops partial minutes, for example a span of 5 minutes 59 seconds gives
                // TotalMinutes of about 5.98 and prints 5.
                int elapsedMinutes = (int)Math.Floor(timeSpan.TotalMinutes);
                elapsedDuration = string.Format(Resources.MinutesAgo, elapsedMinutes);
            }
            else if (elapsedSeconds >= NotificationConstants.ONEHOUR_SEC &&
                elapsedSeconds < NotificationConstants.TWOHOUR_SEC)
            {
                elapsedDuration = Resources.OneHourAgo;
            }
            else if (elapsedSeconds >= NotificationConstants.TWOHOUR_SEC &&
                elapsedSeconds < NotificationConstants.ONEDAY_SEC)
            {
                int elapsedHours = (int)Math.Floor(timeSpan.TotalHours);
                elapsedDuration = string.Format(Resources.HoursAgo, elapsedHours);
            }
            // An empty string here means no seconds band matched, so the span is judged again in
            // days.
            if (string.IsNullOrEmpty(elapsedDuration))
            {
                var elapsedDays = timeSpan.TotalDays;
                if (elapsedDays >= NotificationConstants.ONE_DAY &&
                 elapsedDays < NotificationConstants.TWO_DAYS)
                {
                    elapsedDuration = Resources.OneDayAgo;
                }
                else if (elapsedDays >= NotificationConstants.TWO_DAYS &&
                 elapsedDays < NotificationConstants.ONEWEEK_DAYS)
                {
                    // Whole days elapsed, for example 3.6 days prints 3.
                    int weeksInDecimal = (int)Math.Floor(elapsedDays);
                    elapsedDuration = string.Format(Resources.DaysAgo, weeksInDecimal);
                }
                else if (elapsedDays >= NotificationConstants.ONEWEEK_DAYS &&
                 elapsedDays < NotificationConstants.TWOWEEKS_DAYS)
                {
                    elapsedDuration = Resources.OneWeekAgo;
                }
                else if (elapsedDays >= NotificationConstants.TWOWEEKS_DAYS &&
                 elapsedDays < NotificationConstants.ONEMONTH_DAYS)
                {
                    // Whole weeks are found by taking the day count modulo ONEYEAR_DAYS, dividing
                    // by ONEWEEK_DAYS and flooring the result.
                    int weeksRoundedTo52 = (int)Math.Floor(((elapsedDays % NotificationConstants.ONEYEAR_DAYS) / NotificationConstants.ONEWEEK_DAYS));
                    elapsedDuration = string.Format(Resources.WeeksAgo, weeksRoundedTo52);
                }
                else if (elapsedDays >= NotificationConstants.ONEMONTH_DAYS && elapsedDays < NotificationConstants.TWOMONTH_DAYS)
                {
                    elapsedDuration = Resources.OneMonthAgo;
                }
                else if (elapsedDays >= NotificationConstants.TWOMONTH_DAYS && elapsedDays < NotificationConstants.ONEYEAR_DAYS)
                {
                    // Whole months are found by dividing days by ONEMONTH_DAYS and flooring, so a
                    // partial month is dropped.
                    int months = (int)Math.Floor(elapsedDays / NotificationConstants.ONEMONTH_DAYS);
                    elapsedDuration = string.Format(Resources.MonthsAgo, months);
                }
                else if (elapsedDays >= NotificationConstants.ONEYEAR_DAYS && elapsedDays < NotificationConstants.TWOYEAR_DAYS)
                {
                    elapsedDuration = Resources.OneYearAgo;
                }
                else if (elapsedDays >= NotificationConstants.TWOYEAR_DAYS)
                {
                    // Whole years are found the same way, by dividing days by ONEYEAR_DAYS and
                    // flooring.
                    int years = (int)Math.Floor(elapsedDays / NotificationConstants.ONEYEAR_DAYS);
                    elapsedDuration = string.Format(Resources.YearsAgo, years);
                }
            }
            // Stays string.Empty if no band matched.
            return elapsedDuration;
        }

        /// <summary>
        /// Get Action Required ImageID from Notification's Additional Prop.
        /// </summary>
        /// <param name="notification">Notification</param>
        /// <param name="obj">NotificationModel</param>
        public static void GetActionRequiredImageId(Notification notification, NotificationModel obj)
        {
            // Overwrites PromotedPageSecondLevel on the passed model with the in-app page key. A
            // null id still goes through the upload lookup and ends up on the upload page branch.
            string imageId = GetImageIdFromAdditionalPropOfNotification(notification);
            obj.PromotedPageSecondLevel = SetActionRequiredImageId(imageId, false);
        }

        /// <summary>
        /// From notification's additionalProps get image id.
        /// </summary>
        /// <param name="notification">Notification</param>
        /// <returns>id of the image</returns>
        public static string GetImageIdFromAdditionalPropOfNotification(Notification notification)
        {
            // The id is looked for first in the AdditionalProps string, and, only when that is
            // blank, in an AdditionalProps entry inside the Content JSON.
            Dictionary<string, object> additionalPropDictionary = new Dictionary<string, object>();

            if (notification != null)
            {
                OMENEventSource.Log.Info("notification additionalprops : " + notification.AdditionalProps + ".");
                if (string.IsNullOrWhiteSpace(notification.AdditionalProps))
                {
                    OMENEventSource.Log.Info("notification content : " + notification.Content + ".");
                    // Malformed JSON in Content or AdditionalProps makes JsonConvert throw out of
                    // this method, because nothing here catches it.
                    Dictionary<string, object> data = string.IsNullOrWhiteSpace(notification.Content) ? null : JsonConvert.DeserializeObject<Dictionary<string, object>>(notification.Content);
                    // A nested JSON object comes back from Json.NET as a token, so
                    // Convert.ToString yields its JSON text, which is then parsed a second time
                    // into a dictionary.
                    String additionalProps = data != null && data.ContainsKey("AdditionalProps") ? Convert.ToString(data["AdditionalProps"]) : null;
                    OMENEventSource.Log.Info("notification additional prop in content : " + additionalProps + ".");
                    additionalPropDictionary = additionalProps == null ? null : JsonConvert.DeserializeObject<Dictionary<string, object>>(additionalProps);
                }
                else
                {
                    additionalPropDictionary = JsonConvert.DeserializeObject<Dictionary<string, object>>(notification.AdditionalProps);
                }
                // A missing dictionary or a missing "id" key both give null; the key is matched
                // case-sensitively.
                if (additionalPropDictionary == null || !additionalPropDictionary.ContainsKey("id"))
                {
                    return null;
                }
                // Convert.ToString turns a numeric id into its string form as well.
                return Convert.ToString(additionalPropDictionary["id"]);
            }
            OMENEventSource.Log.Info("notification is null.");
            return null;
        }

        /// <summary>
        /// Chooses the destination page for a gallery upload notification. isFromToast only
        /// switches between the toast key set and the in-app key set, while the upload state
        /// decides edit versus upload page.
        /// </summary>
        public static string SetActionRequiredImageId(string imageId, bool isFromToast)
        {
            WallpaperUploads wallpaperUploadsObj = GetImageUploadById(imageId);
            if (wallpaperUploadsObj != null && wallpaperUploadsObj.State == "ACTION_REQUIRED")
            {
                // Stores the id in the static ImageGalleryConstants.ActionRequiredImageId before
                // returning the edit key, so the value outlives this call.
                ImageGalleryConstants.ActionRequiredImageId = imageId;
                return isFromToast ? "EditUpload" : "EDIT_UPLOAD";
            }
            OMENEventSource.Log.Info("wallpaperUploadsObj is empty.");
            // Reached both when no upload is found and when its State is anything other than
            // ACTION_REQUIRED.
            return isFromToast ? "ImageUploadControl" : "GALLERY_UPLOAD";
        }

        internal static WallpaperUploads GetImageUploadById(string imageId)
        {
            // A new repository is created for every lookup.
            WallpaperUploadsLiteRepository redundantImageRepo = new WallpaperUploadsLiteRepository();
            return redundantImageRepo.GetUserWallpaperByid(imageId);
        }

        public static void GetWallpapersFromAPI()
        {
            // Forwards to ImageGalleryUploadUtil in the global namespace.
            global::ImageGalleryCommonLib.Utils.ImageGalleryUploadUtil.GetWallpapersFromAPI();
        }
    }
}
