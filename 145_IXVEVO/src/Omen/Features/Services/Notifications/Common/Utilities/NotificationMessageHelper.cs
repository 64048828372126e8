/*
 * Fills stored and incoming notifications with requester gamer handles, avatar names and template
 * text, and routes incoming notifications to storage, background pipes and toasts. The bulk path
 * is UpdateGamerHandlerAndProfilePictureDetails. It collects the distinct requester ids from the
 * notifications repository and prefixes each with "Users/". It then queries user info in batches
 * and rewrites the matching notifications from a template dictionary before saving them back. The
 * per-message path is ParseNotificationAndOptionallySendToast, which fills in handle or template
 * text, saves the notification when its category settings allow it, signals background pipes,
 * optionally fires a toast and records gallery uploads. Both paths log and swallow exceptions
 * instead of passing them to callers.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.DataRepository.Repository.Extensions;
using IXVEVO.Omen.Features.Services.Gallery.Common.Models;
using IXVEVO.Omen.Features.Services.Gallery.Common.Repository;
using IXVEVO.Omen.Features.Services.Notifications.Common.Models;
using IXVEVO.Omen.Features.Services.Notifications.Common.Repository;
using IXVEVO.Omen.Features.Services.Notifications.Module.Models;
using IXVEVO.Omen.SharedSettings.Models;
using Newtonsoft.Json;
using Prism.Common;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Features.Services.Notifications.Common.Utilities
{
    /// <summary>
    /// Holds three lazily created repositories that every method on an instance shares, so one
    /// helper instance reuses the same repository objects across calls.
    /// </summary>
    public class NotificationMessageHelper
    {
        /// <summary>
        /// Backing fields stay null until the matching property is first read; the code reads them
        /// only through those properties.
        /// </summary>
        private NotificationsRepository _notificationsRepository = null;
        private NotificationTemplateRepository _notificationsTemplateRepository = null;

        private WallpaperUploadsLiteRepository _wallpaperUploadsRepository = null;

        /// <summary>
        /// Created on first access and cached afterwards; virtual, so a derived class can return a
        /// different repository.
        /// </summary>
        public virtual NotificationsRepository NotificationsRepository
        {
            get
            {
                _notificationsRepository ??= new NotificationsRepository(false);
                return _notificationsRepository;
            }
        }

        /// <summary>
        /// Reached both by the bulk template load and by the per-notification template lookup,
        /// which can refresh it from the server.
        /// </summary>
        public virtual NotificationTemplateRepository NotificationsTemplateRepository
        {
            get
            {
                _notificationsTemplateRepository ??= new NotificationTemplateRepository(false);
                return _notificationsTemplateRepository;
            }
        }

        /// <summary>
        /// Used only by UpdateWallpaperUpload, for notifications in the gallery category.
        /// </summary>
        public virtual WallpaperUploadsLiteRepository WallpaperUploadaLiteRepository
        {
            get
            {
                _wallpaperUploadsRepository ??= new WallpaperUploadsLiteRepository();
                return _wallpaperUploadsRepository;
            }
        }
        /// <summary>
        /// Refreshes every stored notification that has a requester id. Each batch of prefixed ids
        /// goes to the user-info call, and only OK responses with at least one entry lead to
        /// rewriting and saving that batch's notifications. Non-OK or empty batches are skipped and
        /// do not stop the later batches.
        /// </summary>
        public async Task UpdateGamerHandlerAndProfilePictureDetails()
        {
            try
            {
                // The ids already carry the "Users/" prefix, because the user-info service keys
                // its results that way; they are trimmed again before the notifications are
                // queried.
                List<string> requesterIds = GetRequesterIds();
                var userInfoRequests = new UserInfoRequest();

                // Loaded once for all batches, so a template added during the run is not seen
                // until the next run.
                Dictionary<(string, string), NotificationTemplate> notificationsTemplate = GetNotificationsTemplate();

                // The quotient counts the full batches and the remainder is the size of the last
                // partial one. For example, with a batch size of 100 and 250 ids, DivRem yields 2
                // with remainder 50, so batches becomes 3. With 0 ids, batches stays 0 and the
                // loop does not run.
                var batches = Math.DivRem(requesterIds.Count, NotificationConstants.BATCH_SIZE, out var actualBatchSize);
                if (actualBatchSize > 0 && actualBatchSize < NotificationConstants.BATCH_SIZE)
                {
                    batches += 1;
                }

                this.LogInfo(string.Format("{0}: Divide requester client ids in {1} batches", nameof(UpdateGamerHandlerAndProfilePictureDetails), batches), nameof(UpdateGamerHandlerAndProfilePictureDetails));
                for (int batch = 0; batch < batches; batch++)
                {
                    // Full-size slices are taken for every batch when the count divides evenly,
                    // and for all but the last batch otherwise. In the 250-id example, batches 0
                    // and 1 take GetRange(0, 100) and GetRange(100, 100), and batch 2 takes
                    // GetRange(200, 50).
                    if (actualBatchSize == 0 || batch < (batches - 1))
                    {
                        userInfoRequests.RequesterClientIds = requesterIds.GetRange(batch * NotificationConstants.BATCH_SIZE, NotificationConstants.BATCH_SIZE);
                    }
                    else if (batch == batches - 1)
                    {
                        userInfoRequests.RequesterClientIds = requesterIds.GetRange(batch * NotificationConstants.BATCH_SIZE, actualBatchSize);
                    }

                    (UserInfoResponse UserInfoResponse, int responseCode) = await GetUserInfoResponse(userInfoRequests);

                    if (responseCode == NotificationConstants.STATUS_CODE_OK)
                    {
                        if (UserInfoResponse.UserAvatarGameHandle.Count > 0)
                        {
                            // Fetches every stored notification whose requester is in this batch,
                            // so all notifications from one requester get the same handle.
                            List<Notification> notifications = GetNotificationsForRequesterClientIds(userInfoRequests.RequesterClientIds);
                            this.LogInfo(string.Format("{0}: Received {1} notifications for requester client ids", nameof(UpdateGamerHandlerAndProfilePictureDetails), notifications.Count), nameof(UpdateGamerHandlerAndProfilePictureDetails));
                            // Mutates the notification objects in place; the save below writes the
                            // changed titles, messages and avatar names.
                            UpdateRequesterClientGameHandleAvatar(UserInfoResponse, notificationsTemplate, notifications);

                            //Insert or Update
                            NotificationsRepository.InsertOrUpdate(NotificationsRepository.Table, notifications);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                this.LogError("UpdateGamerHandlerAndProfilePictureDetails: Error in updating Game Handle and Avatar Image: " + e.Message, nameof(UpdateGamerHandlerAndProfilePictureDetails));
            }

        }

        /// <summary>
        /// Virtual seam around the static user-info call; both the batch path and the
        /// single-notification path go through it, so overriding it replaces the network lookup for
        /// both.
        /// </summary>
        public virtual Task<(UserInfoResponse UserInfoResponse, int responseCode)> GetUserInfoResponse(UserInfoRequest clientIds)
        {
            return NotificationUtilities.GetUserAvatarGameHandle(clientIds);
        }
        /// <summary>
        /// Convenience entry that always requests a toast.
        /// </summary>
        public void ParseNotificationAndFireToast(Notification notification)
        {
            ParseNotificationAndOptionallySendToast(notification, true);
        }

        /// <summary>
        /// Declared async void, so it returns to its caller at the first incomplete await, and
        /// callers cannot wait for it or see its errors. Every failure outside the inner pipe block
        /// is logged by the outer catch. Nothing at all happens unless the notification is marked
        /// client-visible.
        /// </summary>
        public async void ParseNotificationAndOptionallySendToast(Notification notification, bool sendToast)
        {
            this.LogInfo($"Inside ParseNotificationAndOptionallySendToast , /n category = {notification.Category} /n  sub-category: {notification.SubCategory}, /n additional props: {notification.AdditionalProps}", nameof(ParseNotificationAndOptionallySendToast));
            try
            {
                if (notification.ClientVisibility)
                {
                    // A requester id takes priority over plain templating.
                    // ProcessGamlerHandleAvatarImage applies the template as well as the gamer
                    // handle, so the else-branch handles only notifications with no requester.
                    if (!string.IsNullOrEmpty(notification.RequesterClientId))
                    {
                        notification = await ProcessGamlerHandleAvatarImage(notification);
                    }
                    else if (notification.UseMessageTemplate)
                    {
                        // May trigger a server refresh of the templates when the pair is not
                        // cached; if the template is still missing, Title and Message are left as
                        // received.
                        var notificationTemplate = await GetNotificationsTemplate(notification.Category, notification.SubCategory);

                        if (notificationTemplate != null)
                        {
                            notification.Title = notificationTemplate.Title;
                            notification.Message = notificationTemplate.Description;
                        }
                    }

                    //Check setting switch for notification
                    if (NotificationUtilities.NotificationSettingsEnabled())
                    {
                        // Persistence depends on the category's settings: the notification is
                        // stored only when notifications are globally enabled, the category is
                        // enabled, and its alert style equals FLOATING or ALL, ignoring case. With
                        // any other style, it reaches the pipes and toast below without being
                        // saved here.
                        var categorySetting = new Utility.NotificationSettingsUtility().GetNotificationSettings(notification.Category);
                        if (categorySetting.EnableNotification)
                        {
                            if (string.Equals(categorySetting.AlertStyle, NotificationAlertType.FLOATING.ToString(), StringComparison.OrdinalIgnoreCase)
                                || string.Equals(categorySetting.AlertStyle, NotificationAlertType.ALL.ToString(), StringComparison.OrdinalIgnoreCase))
                            {
                                //UI Updates
                                NotificationsRepository.InsertOrUpdate(NotificationsRepository.Table, notification);
                            }
                        }

                    }


                    // Inner try, so that a failure in the tray update or the pipe sends is logged
                    // without preventing the toast and the gallery handling that follow.
                    try
                    {
                        NotificationUtilities.SystemTrayUpdate();
                        this.LogInfo("ParseNotificationAndOptionallySendToast: NotifiyUserNotificationToBackground complete ", nameof(ParseNotificationAndOptionallySendToast));

                        //Check setting switch for notification
                        if (NotificationUtilities.NotificationSettingsEnabled())
                        {
                            // Repeats the same settings check as above, so the badge-update pipe
                            // is signalled only for notifications that were also saved.
                            var categorySetting = new Utility.NotificationSettingsUtility().GetNotificationSettings(notification.Category);
                            if (categorySetting.EnableNotification)
                            {
                                if (string.Equals(categorySetting.AlertStyle, NotificationAlertType.FLOATING.ToString(), StringComparison.OrdinalIgnoreCase)
                                    || string.Equals(categorySetting.AlertStyle, NotificationAlertType.ALL.ToString(), StringComparison.OrdinalIgnoreCase))
                                {
                                    var newNotificationList = new List<Notification>() { notification };
                                    // Sends are not awaited; each pipe client is created per
                                    // message and handed 5 * 60 * 1000 = 300000 as its timeout
                                    // argument.
                                    var notificationPipeUpdate = new SecurePipeClient("IXVEVO.Omen.Background.NotificationBadgeUpdate");
                                    notificationPipeUpdate.SendMsgAsync(newNotificationList, 5 * 60 * 1000);
                                }
                            }

                        }

                        // Sent on every visible notification, whatever the settings; the payload
                        // is an empty object.
                        var pipeClient = new SecurePipeClient("IXVEVO.Omen.Background.UpdatePublisherCache");
                        pipeClient.SendMsgAsync(new object(), 5 * 60 * 1000);
                        this.LogInfo("ParseNotificationAndFireToast: unseenNotificationCount complete ", nameof(ParseNotificationAndOptionallySendToast));

                    }
                    catch (Exception ex)
                    {
                        this.LogError($"{nameof(ParseNotificationAndOptionallySendToast)}: error is: {ex}", nameof(ParseNotificationAndOptionallySendToast));
                    }

                    // Runs after the storage and pipe steps, so the toast carries the title and
                    // message already rewritten above.
                    if (sendToast)
                    {
                        FireToast(notification);
                    }

                    // Gallery notifications carry a wallpaper upload as JSON in AdditionalProps.
                    // It is stored locally first, then the raw JSON is forwarded to the MyUploads
                    // and Gallery pipes.
                    if (notification.Category == NotificationCategory.GALLERY.ToString())
                    {
                        UpdateWallpaperUpload(notification.AdditionalProps);
                        var pipeClient = new SecurePipeClient("IXVEVO.Omen.NoShow.MyUploads");
                        pipeClient.SendMsgAsync(notification.AdditionalProps, 5 * 60 * 1000);

                        var galleryPipeClient = new SecurePipeClient("IXVEVO.Omen.NoShow.Gallery");
                        galleryPipeClient.SendMsgAsync(notification.AdditionalProps, 5 * 60 * 1000);
                        this.LogInfo($"ParseNotification: Received notification with client visibility in true mode, notification id = {notification.ClientVisibility}", nameof(ParseNotificationAndOptionallySendToast));
                    }
                }
            }
            catch (Exception e)
            {
                this.LogError($"ParseNotificationAndOptionallySendToast: Error in updating Requester client: {e.Message} Stacktrace = {e.StackTrace}", nameof(ParseNotificationAndOptionallySendToast));
            }
        }
        /// <summary>
        /// Malformed JSON throws out of this method. When it is called from
        /// ParseNotificationAndOptionallySendToast, that exception is caught by the outer catch,
        /// and the two gallery pipe sends are skipped.
        /// </summary>
        internal void UpdateWallpaperUpload(string additionalProps)
        {
            var wallpaperUpload = JsonConvert.DeserializeObject<WallpaperUploads>(additionalProps);
            if (wallpaperUpload != null)
            {
                WallpaperUploadaLiteRepository.AddWallpaperUploads(wallpaperUpload);
            }
        }
        /// <summary>
        /// Builds "{host}/{thumbnailKey}" from two AdditionalProps keys. It returns an empty string
        /// only when the JSON deserializes to null. The TryGetValue results are ignored, so a URL
        /// is still built when either key is absent.
        /// </summary>
        public string GetRequesterAvatarNameURL(Notification notification)
        {
            var additionalPropsDict = JsonConvert.DeserializeObject<Dictionary<string, object>>(notification.AdditionalProps);
            string requesterAvatarURL = string.Empty;
            if (additionalPropsDict != null)
            {
                additionalPropsDict.TryGetValue(NotificationJsonConstants.GLOBAL_HOST, out string baseurl);
                additionalPropsDict.TryGetValue(NotificationJsonConstants.THUMBNAIL_KEY, out string thumbnailKey);
                requesterAvatarURL = $"{baseurl}/{thumbnailKey}";

                this.LogInfo($"RequesterAvatarName: {notification.RequesterAvatarName}", nameof(GetRequesterAvatarNameURL));
            }
            return requesterAvatarURL;
        }

        /// <summary>
        /// Hands the whole notification to the background notifications pipe, which shows the
        /// toast; the send is not awaited, so the log line below records the request, not its
        /// delivery.
        /// </summary>
        public void FireToast(Notification notification)
        {
            var notificationBG = new SecurePipeClient("IXVEVO.Omen.Features.Services.Notifications.Background");
            notificationBG.SendMsgAsync(notification, 5 * 60 * 1000);
            this.LogInfo("FireToast: Sent request to NotificationBg", nameof(FireToast));
        }
        /// <summary>
        /// Handles the friend-request acknowledgement, where the requester id equals the receiving
        /// user's own id. In that case the requester id is replaced with the USER_ID value from
        /// AdditionalProps, so later handle and avatar lookups use that other user. A null
        /// requester id, or a missing or malformed AdditionalProps, is caught and logged, and the
        /// notification is left unchanged.
        /// </summary>
        public void AdjustRequesterId(Notification notificationObj)
        {
            try
            {
                OMENEventSource.Log.Info($"AdjustRequesterId: Adjust Requester Id");

                if (notificationObj.AdditionalProps != null)
                {
                    //Friend & Social Category
                    if (NotificationCategory.FRIEND_SOCIAL.ToString().Equals(notificationObj.Category))
                    {
                        //Player 1 user receive REQUEST_ACCEPTED_ACK & Player 2 receive REQUEST_ACCEPTED_NTF
                        if (NotificationSubCategory.REQUEST_ACCEPTED_ACK.ToString().Equals(notificationObj.SubCategory))
                        {
                            // Equals is called on RequesterClientId, so a null requester id throws
                            // here and ends in the catch below.
                            if (notificationObj.RequesterClientId.Equals(notificationObj.UserId))
                            {
                                var additionalProps = JsonConvert.DeserializeObject<Dictionary<string, object>>(notificationObj.AdditionalProps);
                                if (additionalProps.TryGetValue(NotificationJsonConstants.USER_ID, out string userId))
                                {
                                    notificationObj.RequesterClientId = userId;
                                }
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"AdjustRequesterId: Error in AdjustRequesterId : {ex.Message}");
            }
        }
        /// <summary>
        /// Returns the same notification instance, either changed in place or untouched, including
        /// after an error. It exits early when the notification neither uses a template nor
        /// contains the placeholder. Because of short-circuit evaluation, IsGamerHandleNeeded runs
        /// only for notifications that do not use a template.
        /// </summary>
        internal async Task<Notification> ProcessGamlerHandleAvatarImage(Notification notification)
        {

            try
            {

                if (!notification.UseMessageTemplate && !IsGamerHandleNeeded(notification))
                {
                    return notification;
                }

                var notificationTemplate = await GetNotificationsTemplate(notification.Category, notification.SubCategory);

                string Users = "Users/";

                this.LogInfo("ParseNotificationAndFireToast: Call API to get GamerHandle and Avatar", nameof(ProcessGamlerHandleAvatarImage));
                // Builds a one-element request with the "Users/" prefix, the same form the batch
                // path uses, because the response dictionary is keyed by prefixed ids.
                var userInfoRequest = new UserInfoRequest() { RequesterClientIds = new List<string>() { Users + notification.RequesterClientId } };

                (UserInfoResponse UserInfoResponse, int responseCode) = GetUserInfoResponse(userInfoRequest).Result;
                this.LogInfo($"{nameof(ProcessGamlerHandleAvatarImage)}: Extract gamler handler API response code = {responseCode} ", nameof(ProcessGamlerHandleAvatarImage));
                if (responseCode == NotificationConstants.STATUS_CODE_OK)
                {
                    if (UserInfoResponse.UserAvatarGameHandle.Count > 0)
                    {
                        // If the response has no entry for this requester, the out value is null
                        // and UpdateNotification leaves the notification unchanged.
                        UserInfoResponse.UserAvatarGameHandle.TryGetValue(Users + notification.RequesterClientId, out UserInfoAvatarGameHandle userInfoAvatarGameHandleResponse);
                        UpdateNotification(notification, notificationTemplate, userInfoAvatarGameHandleResponse);
                        this.LogInfo("ProcessGamlerHandleAvatarImage: Parsing Complete ", nameof(ProcessGamlerHandleAvatarImage));
                    }
                }
            }
            catch (Exception e)
            {
                this.LogError($"ProcessGamlerHandleAvatarImage: Error in updating gamer handler and avatar image in IoT message: " + e.Message + " Stacktrace = " + e.StackTrace, nameof(ProcessGamlerHandleAvatarImage));
            }

            return notification;
        }

        /// <summary>
        /// Looks up the local template cache first. On a miss with a non-empty category, it
        /// refreshes all templates from the server once and retries. It returns null if the pair is
        /// still unknown, or if the category is empty and the cache has no match.
        /// </summary>
        private async Task<NotificationTemplate> GetNotificationsTemplate(string category, string subCategory)
        {
            NotificationTemplate notificationTemplate = NotificationsTemplateRepository.GetNotificationTemplate(category, subCategory);

            if (notificationTemplate == null && !string.IsNullOrEmpty(category))
            {
                await NotificationUtilities.GetNotificationTemplateFromServer();
                notificationTemplate = NotificationsTemplateRepository.GetNotificationTemplate(category, subCategory);
            }
            return notificationTemplate;
        }

        /// <summary>
        /// In template mode, the title comes from the template with the placeholder replaced, the
        /// message is the template description unchanged, and the avatar name is set. Otherwise the
        /// placeholder is replaced in the existing title and message, and the avatar name is not
        /// touched. For example, the title "{{ReqGamerHandle}} sent a request" with handle "Ace"
        /// becomes "Ace sent a request".
        /// </summary>
        internal void UpdateNotification(Notification notification, NotificationTemplate notificationTemplate, UserInfoAvatarGameHandle userInfoAvatarGameHandleResponse)
        {
            if (userInfoAvatarGameHandleResponse == null)
            {
                return;
            }

            if (notification.UseMessageTemplate)
            {
                if (notificationTemplate != null)
                {
                    notification.Title = notificationTemplate.Title.Replace("{{ReqGamerHandle}}", userInfoAvatarGameHandleResponse.GameHandle);
                    notification.RequesterAvatarName = userInfoAvatarGameHandleResponse.RequesterAvatarName;
                    notification.Message = notificationTemplate.Description;
                }
            }
            else
            {
                notification.Title = notification.Title.Replace("{{ReqGamerHandle}}", userInfoAvatarGameHandleResponse.GameHandle);
                notification.Message = notification.Message.Replace("{{ReqGamerHandle}}", userInfoAvatarGameHandleResponse.GameHandle);
            }
        }
        /// <summary>
        /// Uses a case-sensitive ordinal Contains check on both fields; a null Title or Message
        /// throws, and ProcessGamlerHandleAvatarImage catches and logs that exception.
        /// </summary>
        internal bool IsGamerHandleNeeded(Notification notification)
        {
            if (notification.Title.Contains("{{ReqGamerHandle}}") || notification.Message.Contains("{{ReqGamerHandle}}"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// For each user in the response, strips the six-character "Users/" prefix from its key and
        /// updates that user's notifications. Template-mode notifications whose (category,
        /// subCategory) pair has a template get the full rewrite. Template-mode notifications
        /// without a template are skipped. Non-template notifications get only their title
        /// placeholder replaced. A failure is caught per user, so the remaining users are still
        /// processed.
        /// </summary>
        internal void UpdateRequesterClientGameHandleAvatar(UserInfoResponse userInfoResponse, Dictionary<(string, string), NotificationTemplate> notificationsTemplate, List<Notification> notifications)
        {
            foreach (var userClient in userInfoResponse.UserAvatarGameHandle)
            {
                try
                {
                    string Users = "Users/";
                    UserInfoAvatarGameHandle userInfoAvatarGameHandleResponse = userClient.Value;
                    // Assumes every response key starts with the prefix; a key shorter than six
                    // characters makes Remove throw, and only that user's updates are lost.
                    string clientId = userClient.Key.Remove(0, Users.Length);

                    foreach (var notification in notifications)
                    {
                        if (notificationsTemplate.ContainsKey((notification.Category, notification.SubCategory))
                            && (clientId.Equals(notification.RequesterClientId))
                            && notification.UseMessageTemplate)
                        {
                            this.LogInfo("UpdateRequesterClientGameHandleAvatar: Updated Notification for Category " + notification.Category + " and SubCategory " + notification.SubCategory, nameof(UpdateRequesterClientGameHandleAvatar));
                            notification.Title = notificationsTemplate[(notification.Category, notification.SubCategory)].Title.Replace("{{ReqGamerHandle}}", userInfoAvatarGameHandleResponse.GameHandle);
                            notification.Message = notificationsTemplate[(notification.Category, notification.SubCategory)].Description;
                            notification.RequesterAvatarName = userInfoAvatarGameHandleResponse.RequesterAvatarName;
                            this.LogInfo("UpdateRequesterClientGameHandleAvatar: Updated Notification Title " + notification.Title + " Message: " + notification.Message + " AvatarImage: " + notification.RequesterAvatarName, nameof(UpdateRequesterClientGameHandleAvatar));
                        }
                        else if (!notification.UseMessageTemplate && clientId.Equals(notification.RequesterClientId))
                        {
                            notification.Title = notification.Title.Replace("{{ReqGamerHandle}}", userInfoAvatarGameHandleResponse.GameHandle);
                        }
                    }
                }
                catch (Exception e)
                {
                    this.LogError("UpdateRequesterClientGameHandleAvatar: Error in updating Requester Client Info for Client " + userClient.Key, nameof(UpdateRequesterClientGameHandleAvatar));
                    this.LogError($"UpdateRequesterClientGameHandleAvatar: Error in updating Requester Client: {e.Message}", nameof(UpdateRequesterClientGameHandleAvatar));
                }
            }
        }
        /// <summary>
        /// Builds the (category, subCategory) lookup used by the batch path. Dictionary.Add throws
        /// on a duplicate pair, and the caller's catch then ends the whole refresh before any batch
        /// runs.
        /// </summary>
        private Dictionary<(string category, string subCategory), NotificationTemplate> GetNotificationsTemplate()
        {
            this.LogInfo("UpdateGamerHandlerAndProfilePictureDetails: Get Notification Templates", nameof(GetNotificationsTemplate));
            List<NotificationTemplate> notificationsTemplates = NotificationsTemplateRepository.Get();

            Dictionary<(string category, string subCategory), NotificationTemplate> notificationsTemplateDict = new Dictionary<(string category, string subCategory), NotificationTemplate>();
            foreach (var notificationsTemplate in notificationsTemplates)
            {
                notificationsTemplateDict.Add((notificationsTemplate.Category, notificationsTemplate.SubCategory), notificationsTemplate);
            }
            return notificationsTemplateDict;
        }
        /// <summary>
        /// The inverse of GetRequesterIds: it removes the "Users/" prefix again, because stored
        /// notifications keep the bare id, and matches every notification whose RequesterClientId
        /// is in the trimmed list.
        /// </summary>
        internal List<Notification> GetNotificationsForRequesterClientIds(List<string> requesterClientIds)
        {
            this.LogInfo($"{nameof(GetNotificationsForRequesterClientIds)}: Get Notifications for RequesterClientIds: {requesterClientIds.Count}", nameof(GetNotificationsForRequesterClientIds));
            string Users = "Users/";
            List<string> requesterClientIdTrimmed = new List<string>();
            foreach (string requesterClientId in requesterClientIds)
            {
                requesterClientIdTrimmed.Add(requesterClientId.Remove(0, Users.Length));
            }
            return NotificationsRepository.GetAllByFieldName(nameof(Notification.RequesterClientId), requesterClientIdTrimmed);
        }
        /// <summary>
        /// The repository returns one notification per distinct requester id. Null or empty ids are
        /// dropped, and the rest are prefixed with "Users/" for the user-info service.
        /// </summary>
        private List<string> GetRequesterIds()
        {
            this.LogInfo("UpdateGamerHandlerAndProfilePictureDetails: Get distinct Requester Client Ids", nameof(GetRequesterIds));
            List<Notification> distinctRequesteClientIdsInDB = NotificationsRepository.GetDistinctFieldName(nameof(Notification.RequesterClientId));
            this.LogInfo($"{nameof(UpdateGamerHandlerAndProfilePictureDetails)}: Found {distinctRequesteClientIdsInDB.Count} DISTINCT Requester Client Ids", nameof(GetRequesterIds));

            List<string> requesterIds = new List<string>();

            foreach (Notification distinctRequesteClientId in distinctRequesteClientIdsInDB)
            {
                if (!string.IsNullOrEmpty(distinctRequesteClientId.RequesterClientId))
                {
                    requesterIds.Add("Users/" + distinctRequesteClientId.RequesterClientId);
                }
            }

            return requesterIds;
        }
    }
}
