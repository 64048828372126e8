/*
 * Turns server notification data into local Notification records, stores them, and supplies the
 * request data, credentials and display paths the notification screens need. Broadcast (toast and
 * in-app) and user notifications follow different paths. Both are filtered by the category
 * settings and converted to Notification. User notifications are also paged from the server,
 * reduced to IDs not already stored, and given template text before NotificationsRepository.Add
 * saves them. Two kinds of CloudApi authentication are in use: OCCAuthProvider for user-specific
 * calls, and a ContentAuthProvider built from a secret cached per server stack for templates and
 * toasts. State shared across calls lives in static fields: one OCCCommonStore, two lazily created
 * repositories, and the cached stack and secret.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.CloudService;
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.JSON;
using IXVEVO.Omen.Core.Common.Models;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Core.Utilities.Notification;
using IXVEVO.Omen.Features.Services.Notifications.Module.Models;
using Newtonsoft.Json;
using NotificationCommonLib.Models;
using NotificationCommonLib.Repository;
using NotificationCommonLib.Utility;
using Prism.Events;
using static IXVEVO.Omen.Core.Utilities.Constants;
using static IXVEVO.Omen.Core.Utilities.FeatureToggle;
using System.Linq.Expressions;
using IXVEVO.UnifiedLogin.Utilities;
using System.Net.Http;
using IXVEVO.UnifiedLogin.Models;
using ServerStack = IXVEVO.Omen.Core.Utilities.ServerStack;

namespace NotificationCommonLib.Utilities
{
    public static class NotificationUtilities
    {
        /// <summary>
        /// Registry value name under which the notification sound flag is stored as the text form
        /// of a bool.
        /// </summary>
        public const string NOTIFICATION_SOUND_ENABLED = "NotificationSoundEnabled";
        /// <summary>
        /// Guards the rebuild of LastStack and ContentSecret in GetContentSecret so that two
        /// threads cannot both assign them at once.
        /// </summary>
        private static readonly object ContentSecretLock = new object();
        /// <summary>
        /// One store shared by most methods here; it supplies the current server stack, the access
        /// token, the avatar and image base paths, and the overall launch count.
        /// </summary>
        private static readonly OCCCommonStore _commonStore = new OCCCommonStore();
        /// <summary>
        /// Holds the last value read or written by IsNotificationSoundEnabled; the getter
        /// overwrites it from the registry on every read.
        /// </summary>
        static bool _isNotificationSoundEnabled;
        private static NotificationsRepository _notificationsRepository = null;
        static NotificationTemplateRepository _notificationsTemplateRepository = null;

        /// <summary>
        /// Applies two filters in order: the category must pass the user's settings, then the
        /// notification type must include the InApp flag. Toast-only items are left out even when
        /// their category is enabled. Output order follows the input collection.
        /// </summary>
        public static List<Notification> CreateNotificationObject(ObservableCollection<OmenNotification> omenNotificationList)
        {
            List<Notification> notificationList = new List<Notification>();
            NotificationSettingsUtility notificationSettingsUtility = new NotificationSettingsUtility();
            foreach (OmenNotification omenNotification in omenNotificationList)
            {
                // Filter the notification based on user preference from registry.
                if (notificationSettingsUtility.IsNotificationEligibleToShow(omenNotification.Category))
                {
                    // The notificationtype flag has just bit, the user can accept either in-app only or toast only notification
                    // hence we need to filter only matching notifications.
                    if (omenNotification.NotificationType.HasFlag(NotificationType.InApp))
                    {
                        // HasFlag passes any value that has the InApp bit set, including one that
                        // has other bits as well.
                        Notification notification = GetNotificationObject(omenNotification);
                        notificationList.Add(notification);
                    }
                }
            }
            return notificationList;
        }

        public static Notification GetNotificationObject(OmenNotification omenNotification)
        {
            // Copies the broadcast fields one to one. Both command flags start as false, and
            // MainCategory is Broadcast, which is how these rows are told apart from user rows
            // built in CreateNotificationFromUserNotification.
            return new Notification
            {
                ExpiryTimeStamp = omenNotification.ExpiryTimeStamp,
                ActiveFromTimestamp = omenNotification.ActiveFromTimestamp,
                FriendlyId = omenNotification.FriendlyId, // guid
                ID = omenNotification.Id,
                IsWarning = omenNotification.IsWarning,
                Level = omenNotification.Type,
                Message = omenNotification.Message,
                PromotedPage = omenNotification.PromotedPage,
                PromotedPageSecondLevel = omenNotification.PromotedPageSecondLevel,
                ScheduleAt = omenNotification.ScheduleAt,
                Title = omenNotification.Title,
                ToastTag = omenNotification.ToastTag,
                Url = omenNotification.DownloadUrl,
                UrlDisplay = omenNotification.DownloadText,
                NotificationType = omenNotification.NotificationType.ToString(),
                UrlCommand = false,
                RemoveCommand = false,
                Category = omenNotification.Category,
                SubCategory = omenNotification.SubCategory,
                NotificationSubType = omenNotification.NotificationSubType,
                ShowAfterDays = omenNotification.ShowAfterDays,
                RepeatCount = omenNotification.RepeatCount,
                Priority = omenNotification.Priority,
                ForceReshow = omenNotification.ForceReshow,
                DontAskAgain = omenNotification.DontAskAgain,
                MainCategory = (int)NotificationMainCategories.Broadcast
            };
        }

        /// <summary>
        /// Keeps only items whose category passes the settings filter and whose ClientVisibility is
        /// true. Each is mapped to a Notification marked with the User main category. Title and
        /// message are set only when the server sent MessageDetails; otherwise the item is flagged
        /// so that LoadNotificationDetails fills them from a template.
        /// </summary>
        public static List<Notification> CreateNotificationFromUserNotification(ObservableCollection<UserNotification> userNotificationList)
        {
            List<Notification> notificationList = new List<Notification>();
            NotificationSettingsUtility notificationSettingsUtility = new NotificationSettingsUtility();
            foreach (UserNotification userNotification in userNotificationList)
            {
                // Filter the notification based on user preference from registry.
                if (notificationSettingsUtility.IsNotificationEligibleToShow(userNotification.Category))
                {
                    //Check whether notification is "service to service" type

                    if (userNotification.ClientVisibility)
                    {
                        // AdditionalProps is stored as a JSON string; Json.NET serializes a null
                        // object to the text "null", not to an empty string.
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
                            // Only Push time of toast as we do not have any other time for Toast notifications.
                            ActiveFromTimestamp = userNotification.CreatedAt,
                            ShownState = GetNotificationState(userNotification.State),
                            PromotedPage = userNotification.Action?.PromotedPage,
                            PromotedPageSecondLevel = userNotification.Action?.PromotedPageSecondLevel,
                            AdditionalProps = JsonConvert.SerializeObject(userNotification.AdditionalProps),
                            UseMessageTemplate = userNotification?.MessageDetails == null,
                            MainCategory = (int)NotificationMainCategories.User
                        };

                        // When MessageDetails is present, UseMessageTemplate above is false, so
                        // the server text set here is kept and no template replaces it.
                        if (userNotification.MessageDetails != null)
                        {
                            notification.Title = userNotification.MessageDetails?.Title;
                            notification.RequesterAvatarName = userNotification.MessageDetails?.IconUrl;
                            notification.Message = userNotification.MessageDetails?.Description;
                        }

                        // Runs after the fields are set because AdjustRequesterId works on the
                        // finished notification object.
                        NotificationMessageHelper notificationMsg = new NotificationMessageHelper();
                        notificationMsg.AdjustRequesterId(notification);
                        notificationList.Add(notification);
                    }
                }
            }
            return notificationList;
        }

        /// <summary>
        /// Maps the server state string to a local process status. The match is exact and
        /// case-sensitive: "shown" or null falls through to Unseen, as does any unknown
        /// value.
        /// </summary>
        public static int GetNotificationState(string state)
        {
            if (state == "SHOWN")
            {
                return (int)NotificationSeenState.Shown;
            }
            else if (state == "READ")
            {
                return (int)NotificationSeenState.Read;
            }
            else
            {
                return (int)NotificationSeenState.Unseen;
            }
        }

        /// <summary>
        /// The registry is the source of truth: each get reads it again, and each set writes it
        /// before updating the cached field.
        /// </summary>
        public static bool IsNotificationSoundEnabled {
            get {
                // TryParse sets the out value to false when it fails, so a missing or unparsable
                // registry value reads as disabled. Parsing ignores case, so "True" and "true"
                // both give true.
                bool.TryParse(NotificationStore.ReadValueFromRegistry(NotificationUtilities.NOTIFICATION_SOUND_ENABLED), out _isNotificationSoundEnabled );
                return _isNotificationSoundEnabled;
            } 
            set{
                // The interpolation writes "True" or "False", which the getter's TryParse reads
                // back.
                NotificationStore.WriteStringValueToRegistry(NotificationUtilities.NOTIFICATION_SOUND_ENABLED, $"{value}");
                _isNotificationSoundEnabled = value;
            } 
       }
        /// <summary>
        /// Hashes the stream from its current position to the end and returns the SHA-256 digest as
        /// 64 lowercase hex characters.
        /// </summary>
        public static string GetHash(Stream stream)
        {
            using (SHA256 sha256 = SHA256.Create())
            {
                byte[] result = sha256.ComputeHash(stream);
                StringBuilder builder = new StringBuilder();
                for (int i = 0; i < result.Length; i++)
                {
                    // "x2" gives two lowercase hex digits per byte, so a byte of 10 becomes "0a"
                    // and not "a". This keeps every hash the same length.
                    builder.Append(result[i].ToString("x2"));
                }
                return builder.ToString();
            }
        }


        /// <summary>
        /// Created on first read with the constructor argument false. Assigning replaces the shared
        /// instance, and assigning null makes the next read create a new one.
        /// </summary>
        internal static NotificationsRepository NotificationsRepository
        {
            get
            {
                if (_notificationsRepository == null)
                {
                    _notificationsRepository = new NotificationsRepository(false);
                }
                return _notificationsRepository;
            }
            set
            {
                _notificationsRepository = value;
            }
        }

        /// <summary>
        /// Same lazy pattern as NotificationsRepository. LoadNotificationDetails and
        /// PopulateNotificationsTemplateDataToDB both go through this property, so they read and
        /// write the same template store.
        /// </summary>
        internal static NotificationTemplateRepository NotificationsTemplateRepository
        {
            get
            {
                if (_notificationsTemplateRepository == null)
                {
                    _notificationsTemplateRepository = new NotificationTemplateRepository(false);
                }
                return _notificationsTemplateRepository;
            }
            set
            {
                _notificationsTemplateRepository = value;
            }
        }

        /// <summary>
        /// Get user avatar and game handle details from the server.
        /// </summary>
        /// <param name="clientIds">List of Requester clientIds.</param>
        /// <returns>NotificationResult</returns>
        public static Task<(UserInfoResponse, int)> GetUserAvatarGameHandle(UserInfoRequest clientIds)
        {
            // Returns the server response together with an int status code. A new CloudApi with
            // user authentication is built for each call.
            OMENEventSource.Log.Info("GetUserAvatarGameHandle: Download Requester Client Ids Game Handle and Avatar Name");
            //For getting username and displayname (avatar name)
            CloudApi cloudApi = new CloudApi(new OCCAuthProvider(), _commonStore);
            return cloudApi.GetRequesterUserInfo(clientIds);
        }

        /// <summary>
        /// Download all user notifications from server
        /// </summary>
        /// <returns>NotificationResult</returns>
        private static Task<UserNotificationResult> DownloadUserNotifications()
        {
            // Used by the paging loop in HandleUserNotificationsAsync. Each call fetches one page,
            // and the result's HasNextPage says whether to call again.
            OMENEventSource.Log.Info("DownloadUserNotifications(): downloads user notifications from server.");
            CloudApi cloudApi = new CloudApi(new OCCAuthProvider(), _commonStore);
            return cloudApi.GetUserNotifications();
        }

        /// <summary>
        /// Compares by ID only. Example: latest IDs {1, 2, 3} against local IDs {2} gives {1, 3}.
        /// If the latest list holds the same new ID twice, both copies are returned. Each item
        /// scans the whole local list, so the cost grows with the product of the two list sizes.
        /// </summary>
        public static List<Notification> CheckNewNotifications(List<Notification> latestNotificationsList, List<Notification> localNotifications)
        {
            // Filter unseen notifications so that we can download images and show it.
            // Unseen notification is notification not in local database.
            List<Notification> unseenNotificationsList = new List<Notification>();
            foreach (Notification latestNotificationsItr in latestNotificationsList)
            {
                // if any of local notification satisfies condition ignore
                if (localNotifications.Any(x => (x.ID == latestNotificationsItr.ID)) == false)
                {
                    unseenNotificationsList.Add(latestNotificationsItr);
                }
            }
            return unseenNotificationsList;
        }

        /// <summary>
        /// Populate Notifications to database if it is not present, otherwise it will update.
        /// </summary>
        /// <param name="notificationsList">Notification list from server and converted into our model.</param>
        /// <seealso cref="Notification"/>
        public static void LoadNotificationDetails(List<Notification> notificationsList)
        {
            ///Added below code to enable user notification Feature.
            if(ShouldEnableUserNotification())
            {
                // Templates are read from the local store first; the server is asked only when
                // that store is empty.
                List<NotificationTemplate> notificationTemplates = NotificationsTemplateRepository.Get();
                if (notificationTemplates.Count <= 0)
                {
                    try
                    {
                        // Blocks the caller until the download and store finish. A failure is
                        // logged and not rethrown, so the method carries on with whatever
                        // templates the store then holds, possibly none.
                        Task.Run(() => GetNotificationTemplate()).GetAwaiter().GetResult();
                    }
                    catch (Exception ex)
                    {
                        OMENEventSource.Log.Error("LoadNotificationDetails: Error in getting notification template: " + ex.Message);
                    }
                    // Read again because GetNotificationTemplate only writes to the store and
                    // returns nothing. If the download failed, this is still empty, and the next
                    // call to this method tries again.
                    notificationTemplates = NotificationsTemplateRepository.Get();
                }
                // Each (category, subCategory) pair must be unique among the stored templates:
                // Dictionary.Add throws on a repeated key, and nothing here catches it.
                Dictionary<(string category, string subCategory), NotificationTemplate> dictionaryValue = new Dictionary<(string category, string subCategory), NotificationTemplate>();
                foreach (NotificationTemplate value in notificationTemplates)
                {
                    dictionaryValue.Add((value.Category, value.SubCategory), value);
                }
                foreach (Notification item in notificationsList)
                {
                    // Only notifications flagged UseMessageTemplate are changed. Example: an item
                    // with no MessageDetails and a matching template pair takes that template's
                    // Title and Description, while one with server text keeps its own.
                    if (dictionaryValue.ContainsKey((item.Category, item.SubCategory)) && item.UseMessageTemplate)
                    {
                        item.Title = dictionaryValue[(item.Category, item.SubCategory)].Title;
                        item.Message = dictionaryValue[(item.Category, item.SubCategory)].Description;
                    }
                }
            }
            // Runs whether or not the feature is on. With the feature off, the items are stored
            // without template text.
            NotificationsRepository.Add(notificationsList);
        }

        /// <summary>
        /// Check whether to enable User Notification feature.
        /// </summary>
        /// <returns>true if the feature toggle is on or cannot be read</returns>
        internal static bool ShouldEnableUserNotification()
        {
            // Any exception from the toggle lookup is logged and treated as enabled, so the
            // feature stays on when the toggle cannot be read.
            try
            {                
                return FeatureToggle.Instance.ShouldEnableUserNotification();
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("ShouldEnableUserNotification: Error: " + ex.Message);
                return true;
            }
        }

        /// <summary>
        /// Get notification template from server.
        /// </summary>
        /// <returns></returns>
        public static async Task GetNotificationTemplate()
        {
            // Nothing is stored for a status code of HTTPSTATUSCODE_400 or above, and the method
            // returns normally in that case.
            var (notificationsTemplate, statusCode) = await DownloadNotificationsTemplate();
            if (statusCode < Constants.HTTPSTATUSCODE_400)
            {
                PopulateNotificationsTemplateDataToDB(notificationsTemplate);
            }
        }

        /// <summary>
        /// Builds one local template per server template, copying the default actions into a new
        /// object. Every item must have a non-null DefaultActions, or the copy throws. The return
        /// value is whatever the repository's Add reports.
        /// </summary>
        public static bool PopulateNotificationsTemplateDataToDB(ObservableCollection<NotificationTemplates> omenNotificationsTemplate)
        {
            List<NotificationTemplate> notificationsNotificationTemplateList = new List<NotificationTemplate>();
            foreach (NotificationTemplates val in omenNotificationsTemplate)
            {
                NotificationTemplate NotificationTemplate = new NotificationTemplate
                {
                    Title = val.Title,
                    Description = val.Description,
                    Category = val.Category,
                    SubCategory = val.SubCategory,
                    DefaultActions = new NotificationTemplateDefaultActions
                    {
                        Type = val.DefaultActions.Type,
                        WidgetName = val.DefaultActions.WidgetName,
                        Url = val.DefaultActions.Url,
                        PromotedPage = val.DefaultActions.PromotedPage,
                        PromotedPageSecondLevel = val.DefaultActions.PromotedPageSecondLevel,
                        AppName = val.DefaultActions.AppName
                    }
                };
                notificationsNotificationTemplateList.Add(NotificationTemplate);
            }
            return NotificationsTemplateRepository.Add(notificationsNotificationTemplateList);
        }

        /// <summary>
        /// Download all Notifications Template from server
        /// </summary>
        /// <returns>NotificationResult</returns>
        public static Task<(ObservableCollection<NotificationTemplates>, int)> DownloadNotificationsTemplate()
        {
            OMENEventSource.Log.Info("DownloadNotificationsTemplate(): downloads  notifications template from server.");
            // Uses its own new store instance rather than the shared _commonStore, and
            // authenticates with the content secret for that store's current stack instead of the
            // user token.
            var provider = new OCCCommonStore();
            CloudApi cloudApi = new CloudApi(new ContentAuthProvider(GetContentSecret(provider.CurrentStack)), provider);
            return cloudApi.GetNotificationsTemplate();
        }

        /// <summary>
        /// process user notification load to local database.
        /// </summary>
        /// <param name="localNotifications">local database in app notifications.</param>
        /// <seealso cref="Notification"/>
        /// <returns>all new user notifications</returns>
        public static async Task<List<Notification>> HandleUserNotificationsAsync(List<Notification> localNotifications)
        {
            // Stays empty and is returned as is when the feature is off or no access token is
            // present.
            List<Notification> totalNotificationsList = new List<Notification>();

            // This calls the toggle directly, so unlike ShouldEnableUserNotification an exception
            // here is not caught and reaches the caller.
            if (FeatureToggle.Instance.ShouldEnableUserNotification() && IsUserLoggedIn())
            {
                // Runs before the first download, so any clearing of the stored key happens before
                // any page is requested.
                ResetLastEvaluatedKey(localNotifications);
                UserNotificationResult userNotificationResult;
                // Pages repeat while HasNextPage is true, and an empty page does not end the loop
                // on its own.
                do
                {
                    userNotificationResult = await DownloadUserNotifications();
                    if (userNotificationResult.NotificationList.Count() > 0)
                    {
                        List<Notification> latestNotificationsList = CreateNotificationFromUserNotification(userNotificationResult.NotificationList);
                        // Each page is checked only against the localNotifications passed in;
                        // items added from earlier pages in this loop are not put into that list.
                        List<Notification> unseenNotificationsList = CheckNewNotifications(latestNotificationsList, localNotifications);
                        // Stores this page's new items, with template text applied, before the
                        // next page is downloaded.
                        LoadNotificationDetails(unseenNotificationsList);
                        totalNotificationsList.AddRange(unseenNotificationsList);
                    }
                } while (userNotificationResult.HasNextPage);

                // Runs once after all pages are stored, so it sees the complete set saved in this
                // run.
                NotificationMessageHelper helper = new NotificationMessageHelper();
                await helper.UpdateGamerHandlerAndProfilePictureDetails();
            }
            return totalNotificationsList;
        }

        /// <summary>
        /// Clears the stored key named UserNotificationLastSeenKey when the local list has no item
        /// with a non-empty UserId. An empty list counts as having no such data. Example: three
        /// local broadcast rows with a null UserId also cause the key to be cleared.
        /// </summary>
        internal static void ResetLastEvaluatedKey(List<Notification> localNotifications)
        {
            bool isDataAvailable = false;
            if (localNotifications.Count > 0)
            {
                isDataAvailable = localNotifications.Any(x => !string.IsNullOrEmpty(x.UserId));
            }
            if (!isDataAvailable)
            {
                OMENEventSource.Log.Info("ResetLastEvaluatedKey: In App Data not available so reset LastEvaluatedKey");
                NotificationUtilities.DeleteUserNotificationLastEvaluatedKey();
            }
        }

        /// <summary>
        /// Creating notification request json with app launch statistics.
        /// </summary>
        /// <seealso cref="NotificationRequestJson"/>
        /// <returns>NotificationRequestJson</returns>
        public static NotificationRequestJson GetAppLaunchDetails()
        {
            // Adds one stats entry per value of the AppLaunchDays enum. Enum.GetValues orders them
            // by unsigned value, so a negative member such as -1 comes after all non-negative
            // ones.
            NotificationRequestJson omenNotificationJSON = new NotificationRequestJson();
            omenNotificationJSON.AppLaunchStats = new List<AppLaunchStats>();
            foreach (int i in Enum.GetValues(typeof(OmenNotificationConstants.AppLaunchDays)))
            {
                FillAppLaunchStats(Convert.ToInt32(i), omenNotificationJSON);
            }

            return omenNotificationJSON;
        }

        /// <summary>
        /// Fills launch count and first and last timestamps for the given day window from the
        /// launch repository through ref parameters, then adds the entry to the request. The zero
        /// values above remain if the repository leaves them unset.
        /// </summary>
        internal static void FillAppLaunchStats(int days, NotificationRequestJson omenNotificationJSON)
        {
            OmenLaunchTimeStampRepository omenLaunchTimeRepo = new OmenLaunchTimeStampRepository();
            AppLaunchStats appLaunchStats = new AppLaunchStats();
            int appLaunchCount = 0;
            long firstLaunchTimeStamp = 0;
            long lastLaunchTimeStamp = 0;

            omenLaunchTimeRepo.GetAppLaunchTimeStampDetails(days, ref appLaunchCount, ref firstLaunchTimeStamp, ref lastLaunchTimeStamp);
            // For -1, only the count comes from the common store's AppLaunchCount; the timestamps
            // still come from the repository call above.
            if(days == -1)
            {
                appLaunchStats.LaunchCount = _commonStore.AppLaunchCount;
            }
            else
            {
                appLaunchStats.LaunchCount = appLaunchCount;
            }
            appLaunchStats.Day = days;
            appLaunchStats.FirstLaunchTs = firstLaunchTimeStamp;
            appLaunchStats.LastLaunchTs = lastLaunchTimeStamp;
            omenNotificationJSON.AppLaunchStats.Add(appLaunchStats);
        }

        /// <summary>
        /// Starts from the launch statistics and adds device details. Example: isBackgroundCall
        /// true gives IsBackgroundAppCall true and NotificationType "TOAST"; the default false
        /// gives "IN_APP".
        /// </summary>
        public static NotificationRequestJson FillJsonPropperties(string productNumber, string deviceType, bool isBackgroundCall = false)
        {
            var omenNotificationJSON = GetAppLaunchDetails();
            omenNotificationJSON.ProductNumber = productNumber;
            omenNotificationJSON.DeviceType = deviceType;
            omenNotificationJSON.IsBackgroundAppCall = isBackgroundCall;
            omenNotificationJSON.NotificationType = isBackgroundCall ? "TOAST" : "IN_APP";
            return omenNotificationJSON;
        }

        /// <summary>
        /// The third of three parts combined in GetContentSecret; it returns the same value
        /// whatever stack is passed.
        /// </summary>
        internal static string ContentSecC(ServerStack stack)
        {
            return "<CONTENT_SECRET_PART_C>";
        }

        /// <summary>
        /// The stack for which ContentSecret was last built; null means no secret has been built
        /// yet.
        /// </summary>
        internal static ServerStack? LastStack;
        /// <summary>
        /// Secret last built by GetContentSecret. Holds the value for LastStack, and is shared by
        /// every caller.
        /// </summary>
        public static SecureString ContentSecret;

        /// <summary>
        /// Caches one secret for the most recent stack. Example: calls with stacks A, A, B build
        /// the secret on the first and third call only, and switching back to A later builds it
        /// again.
        /// </summary>
        public static SecureString GetContentSecret(ServerStack currentStack)
        {
            if (LastStack == null || LastStack != currentStack)
            {
                // The lock serializes the two assignments, so LastStack and ContentSecret are
                // updated together by one thread at a time.
                lock (ContentSecretLock)
                {
                    LastStack = currentStack;
                    // The secret is made from three parts, two taken from Constants for the given
                    // stack and one from ContentSecC, in this order.
                    ContentSecret = CryptUtil.GetSecret(new List<string> { Constants.ContentSecA(currentStack), Constants.ContentSecB(currentStack), ContentSecC(currentStack) });
                }
            }

            return ContentSecret;
        }

        /// <summary>
        /// To download Toast Notifications from server
        /// </summary>
        /// <param name="productNumber">client device product number.</param>
        /// <param name="deviceType">client device type.</param>
        /// <seealso cref="IXVEVO.Omen.Core.Common.CloudService.CloudApi"/>
        /// <seealso cref="NotificationRequestJson"/>
        /// <returns>Toast Notifications</returns>
        public static Task<(ObservableCollection<OmenNotification>, int)> DownloadToastNotificationAsync(string productNumber, string deviceType, bool isBackgroundCall=false)
        {
            // The request body is built by FillJsonPropperties, including the launch statistics,
            // and sent with content-secret authentication for the shared store's current stack.
            CloudApi cloudApi = new CloudApi(new ContentAuthProvider(GetContentSecret(_commonStore.CurrentStack)), _commonStore);
            return cloudApi.GetListOfToastNotifications(FillJsonPropperties(productNumber, deviceType, isBackgroundCall));
        }

        /// <summary>
        /// Notify background App for user notification updates
        /// </summary>
        /// <returns></returns>
        public static void NotifiyUserNotificationToBackground()
        {
            // Targets the pipe name given here. The constructor's false argument and the bare
            // object payload mean the message carries no notification data.
            var pipeClient = new PipeClient("IXVEVO.Omen.Background.SystemTray", false);
            // The send is not awaited, so this method returns before the message is delivered. The
            // PIPE_TIMEOUT (300000) is passed as the second argument to SendMsgAsync.
            pipeClient.SendMsgAsync(new object(), NotificationConstants.PIPE_TIMEOUT);
        }

        /// <summary>
        /// To update systemTray Shortcuts from background
        /// </summary>
        /// <returns></returns>
        public static void SystemTrayUpdate()
        {
            OMENEventSource.Log.Info("NotificationUtilities, SystemTrayUpdate");
            // Publishes SystemTrayUpdateEvent with no payload to whoever subscribes through the
            // shared event instance.
            OmenPubSubEventBase<SystemTrayUpdateEvent>.Instance.Publish();
        }

        /// <summary>
        /// Is User Logged In
        /// </summary>
        /// <returns></returns>
        public static bool IsUserLoggedIn()
        {
            OMENEventSource.Log.Info("IsUserLoggedIn(): Check user log-in status.");
            // Logged in here means only that the shared store holds a non-empty access token; the
            // token is not checked with the server.
            return !string.IsNullOrEmpty(_commonStore.AccessToken);
        }

        /// <summary>
        /// Update user notification settings at the server.
        /// </summary>
        /// <param name="OmenNotificationSettingsList">List of User selected Notification Settings</param>
        /// <returns>Returns True  or false based on result </returns>
        public static Task<bool> UpdateUserNotificationSettings(List<OmenNotificationSettings> OmenNotificationSettingsList)
        {
            OMENEventSource.Log.Info("UpdateUserNotificationSettings(): update user notifications settings at server.");

            CloudApi cloudApi = new CloudApi(new OCCAuthProvider(), _commonStore);
            // Settings are converted to the server model before the call, so the AlertStyle
            // upper-casing below applies to every request.
            List<UserNotificationSettings> userNotificationSettingsList = ConvertToUpdateUserNotificationSettings(OmenNotificationSettingsList);
            return cloudApi.UpdateUserNotificationSettings(userNotificationSettingsList);
        }

        /// <summary>
        /// Output keeps the input order. Each AlertStyle is upper-cased, for example "toast"
        /// becomes "TOAST", and a null AlertStyle throws.
        /// </summary>
        public static List<UserNotificationSettings> ConvertToUpdateUserNotificationSettings(List<OmenNotificationSettings> OmenNotificationSettingsList)
        {
            List<UserNotificationSettings> UserNotificationSettingsList = new List<UserNotificationSettings>();
            foreach (var notificationSettings in OmenNotificationSettingsList)
            {
                UserNotificationSettings userNotificationSettings = new UserNotificationSettings
                {
                    AlertStyle = notificationSettings.AlertStyle.ToUpper(),
                    Category = notificationSettings.Category,
                    EnableNotification = notificationSettings.EnableNotification
                };
                UserNotificationSettingsList.Add(userNotificationSettings);
            }
            return UserNotificationSettingsList;
        }

        /// <summary>
        /// Download Notification Settings from server
        /// </summary>
        /// <returns>NotificationResult</returns>
        public static Task<OmenNotificationSettingsResponse> DownloadNotificationsSettings()
        {
            OMENEventSource.Log.Info("DownloadNotificationsSettings(): downloads  notifications settings from server.");
            CloudApi cloudApi = new CloudApi(new OCCAuthProvider(), _commonStore);
            return cloudApi.GetNotificationSettings();
        }

        /// <summary>
        /// Retrieves a count of notification from repository which has not been shown once to client
        /// </summary>
        /// <returns></returns>
        public static int GetUnseenNotificationsCountFromDB()
        {
            // Counts entries still in Unseen. Entries that are shown or read are excluded.
            return NotificationsRepository.GetInAppNotifications("DESC").Where(x => x.ShownState == (int)NotificationSeenState.Unseen).Count();
        }

        /// <summary>
        /// Delete User Notification Last Evaluated Key from Registry
        /// </summary>
        public static void DeleteUserNotificationLastEvaluatedKey()
        {
            OMENEventSource.Log.Info("DeleteUserNotificationLastEvaluatedKey(): delete user notification last evaluated key from registry");
            // This is the key that ResetLastEvaluatedKey clears when no local user notifications
            // exist.
            NotificationStore.TryDeleteKeyFromSettings("UserNotificationLastSeenKey");
        }

        /// <summary>
        /// get device type
        /// </summary>
        public static string DeviceType
        {
            // Checks run in this fixed order and the first true one wins. A device that matches a
            // narrow check and the general IsHP check gets the narrow label, and IsEnvyAIO is
            // tested before IsEnvy. When nothing matches, the result is "OTHER".
            get
            {
                if (DeviceModel.IsOmen)
                    return "PC_OMEN";
                else if (DeviceModel.IsPavilion)
                    return "PAVILION";
                else if (DeviceModel.IsPavilionGaming)
                    return "VICTUS";
                else if (DeviceModel.IsEnvyAIO)
                    return "ENVY_AIO";
                else if (DeviceModel.IsEnvy)
                    return "ENVY";
                else if (DeviceModel.IsConsumerPremium)
                    return "CONSUMER_PREMIUM";
                else if (DeviceModel.IsEnterprisePremium)
                    return "ENTERPRISE_PREMIUM";
                else if (DeviceModel.IsWorkstationHPB)
                    return "WORKSTATION_HPB";
                else if (DeviceModel.IsSBSOHPB)
                    return "SBSO_HPB";
                else if (DeviceModel.IsHPC)
                    return "OPP_HPC";
                else if (DeviceModel.IsHP)
                    return "HP_OTHER";
                else
                    return "OTHER";
            }
        }
        public static string GetAvatarPath(string userAvatarPath)
        {
            // Stays empty if anything below throws, so callers get an empty string on failure.
            string notificationDisplayPicturePath = string.Empty;
            try
            {
                OMENEventSource.Log.Info("GetAvatarPath(): Base Avatar Path commonStore.AvatarBasePath: " + _commonStore.AvatarBasePath);
                // Built first but returned only when the embedded resource check below succeeds.
                // Path.Combine throws on a null part, which the catch turns into the empty result.
                string avatarPath = Path.Combine(_commonStore.AvatarBasePath, userAvatarPath);
                FileUtils fileUtils = new FileUtils();
                // The choice depends on whether the named assembly contains the embedded resource,
                // not on a File.Exists check of avatarPath.
                if (fileUtils.ResourceExists("images/avatar/" + userAvatarPath, "IXVEVO.UnifiedLogin"))
                {
                    //Avatar Path exits in the disk so update the notification
                    notificationDisplayPicturePath = avatarPath;
                }
                else
                {
                    //This is default Avatar Image, if Avatar Image does not exis in Disk update the 
                    //Notification with default Avatar Image
                    notificationDisplayPicturePath = Path.Combine(_commonStore.ImageBasePath, "img-avatar-default-medium.png");
                    // Falls back again to a logo file next to the executing assembly when the
                    // default avatar resource is also missing.
                    if (fileUtils.ResourceExists("images/img-avatar-default-medium.png", "IXVEVO.UnifiedLogin") == false)
                    {
                        notificationDisplayPicturePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\images\\OCC_Logo.png";
                    }
                }
                OMENEventSource.Log.Info("GetAvatarPath(): notificationDisplayPicturePath: " + notificationDisplayPicturePath);
            }
            catch (Exception)
            {
                // The exception is not logged or rethrown, and the method still returns normally.
                OMENEventSource.Log.Error("GetAvatarPath(): Error in getting Avatar Path");
            }
            return notificationDisplayPicturePath;
        }

        /// <summary>
        /// Save Avatar default png image resource to local folder
        /// </summary>
        /// <param name="avatarDefaultFilePath">avatar logo image file path.</param>
        /// <returns>Avatar logo file local path/returns>
        internal static string SaveDefaultImageToLocalFolder(string avatarDefaultFilePath)
        {
            //swallow the exception - replace the image in user sstting
            if (File.Exists(avatarDefaultFilePath) == false)
            {
                try
                {
                    OMENEventSource.Log.Info("SaveDefaultImageToLocalFolder(): Default Avatar file not exist at path: " + avatarDefaultFilePath);
                    // Copies the embedded default avatar into the path only when no file exists
                    // there yet. Any error during create or copy is logged and not rethrown.
                    using (var fileStream = File.Create(avatarDefaultFilePath))
                    {
                        Assembly.GetExecutingAssembly().GetManifestResourceStream("NotificationCommonLib.images.img-avatar-default-medium.png")
                            .CopyTo(fileStream);
                    }
                    OMENEventSource.Log.Info("SaveDefaultImageToLocalFolder(): Default Avatar file created at path: " + avatarDefaultFilePath);
                }
                catch (Exception ex)
                {
                    OMENEventSource.Log.Error("SaveDefaultImageToLocalFolder(): Error in creating default Avatar image: " + ex.Message);
                }
            }
            // Returns the input path whether or not the file was written, so callers cannot tell
            // from the result if it succeeded.
            return avatarDefaultFilePath;
        }

        ///<Summary>
        /// Get the imagepath for user notification category
        /// </Summary>
        public static string GetNotificationImagePath(Notification notification, bool test)
        {
            // Logs the fields that drive the icon choice before the lookup, so a failing lookup
            // still leaves them in the log.
            OMENEventSource.Log.Info("GetNotificationImagePath(): notification.Category : "+ notification.Category+ "notification.SubCategory : "+ notification.SubCategory+ "notification.NotificationSubType : "+ notification.NotificationSubType+ "notification.ShownState : "+ notification.ShownState.ToString());
            // SubCategory matching is exact and case-sensitive. Only Read selects the read icon,
            // so Shown and Unseen both get the unread one; for example GALLERY_REJECTED in Read
            // gives "Notification_Rejected_read". Unknown or null subcategories get the default
            // icon whatever the state.
            return notification.SubCategory switch
            {
                "GALLERY_PUBLISHED" => notification.ShownState == (int)NotificationSeenState.Read ? GetIconPath("Notification_Published_read", test) : GetIconPath("Notification_Published_unread", test),
                "GALLERY_REJECTED" => notification.ShownState == (int)NotificationSeenState.Read ? GetIconPath("Notification_Rejected_read", test) : GetIconPath("Notification_Rejected_unread", test),
                "GALLERY_DEACTIVATED" => notification.ShownState == (int)NotificationSeenState.Read ? GetIconPath("Notification_TakeDown_read", test) : GetIconPath("Notification_TakeDown_unread", test),
                "GALLERY_SUBMITTED" => notification.ShownState == (int)NotificationSeenState.Read ? GetIconPath("Notification_Submitted_read", test) : GetIconPath("Notification_Submitted_unread", test),
                "GALLERY_NEW_IMAGE_COUNT" => notification.ShownState == (int)NotificationSeenState.Read ? GetIconPath("Notification_New_Added_Wallpaper_read", test) : GetIconPath("Notification_New_Added_Wallpaper_unread", test),
                "GALLERY_ACTION_REQUIRED" => notification.ShownState == (int)NotificationSeenState.Read ? GetIconPath("Notification_Action_Required_read", test) : GetIconPath("Notification_Action_Required_unread", test),
                _ => GetIconPath("Notification_Default_icon", test)
            };
        }

        ///<Summary>
        /// Get the resource path of the icons
        /// </Summary>
        public static string GetIconPath(string subCategory, bool test)
        {
            // With test set, the key is ignored and a fixed image beside the assembly is returned.
            // Otherwise the key is looked up in the running WPF application's resources, which
            // needs Application.Current and throws if the key is missing.
            string imagePath = string.Empty;
            if (test)
                imagePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\images\\TestImage.png";
            else
                imagePath =  System.Windows.Application.Current.FindResource(subCategory).ToString();
            return imagePath;
        }

        /// <summary>
        /// Checked the check is in milliseconds
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public static bool IsTimeStampInMiliseconds(long time)
        {
            // Counts the decimal digits. Example: 1700000000 has 10 characters and gives false
            // (seconds), while 1700000000000 has 13 and gives true. A minus sign counts as a
            // character.
            if (Convert.ToString(time).Length <= 10){return false;}return true;
        }

        /// <summary>
        /// Checked the TimeStamp is 24hrs passed
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public static bool IsTwentyFourHoursPassed(long time)
        {
            // The epoch is marked UTC so that the subtraction below compares it with UtcNow on the
            // same basis.
            DateTime unixDateEpoch = DateTime.SpecifyKind(Constants.UNIX_DATE_EPOCH, DateTimeKind.Utc);
            // Expects seconds. A millisecond value such as 1700000000000 would land far past
            // DateTime.MaxValue, and AddSeconds would throw ArgumentOutOfRangeException, so
            // IsTimeStampInMiliseconds can be used first to tell the two apart.
            DateTime creationTime = unixDateEpoch.AddSeconds(time);

            // The comparison is strict, so a timestamp exactly ONEDAY_SEC seconds old gives false.
            // A future timestamp gives a negative span and also false.
            return NotificationConstants.ONEDAY_SEC < DateTime.UtcNow.Subtract(creationTime).TotalSeconds;
        }

    }
}
