/*
 * Adds a requester's gamer handle and avatar to stored and incoming notifications, saves them, and
 * passes them to background processes over named pipes. Incoming messages enter through
 * ParseNotificationAndOptionallySendToast. It fills the title and message from a template or from
 * a single user-info lookup, stores the record, then notifies the badge, publisher-cache and toast
 * pipes, plus two gallery pipes for GALLERY items. UpdateGamerHandlerAndProfilePictureDetails
 * instead reprocesses stored notifications in batches of requester ids, using a template map built
 * once per run. Requester ids carry a "Users/" prefix only while talking to the user-info service
 * and have it removed before matching stored notifications. The three virtual properties create
 * the repositories lazily, and all methods of one instance share them.
 */
using IXVEVO.Omen.ImageGalleryCommonLib.Repository;
using IXVEVO.Omen.ImageGalleryCommonLib.Models;
using NotificationCommonLib.Models;
using NotificationCommonLib.Repository;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.DataRepository.Repository.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Prism.Common;
using IXVEVO.Omen.Features.Services.Notifications.Module.Models;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Common.PipeUtility;

namespace NotificationCommonLib.Utilities
{
    public class NotificationMessageHelper
    {
        private NotificationsRepository _notificationsRepository;

        private NotificationTemplateRepository _notificationsTemplateRepository;

        private WallpaperUploadsLiteRepository _wallpaperUploadsRepository;
        /// <summary>
        /// Created on first access and reused for the life of this helper. Every method here reads
        /// the repository through this property rather than the field, so a subclass that overrides
        /// it changes the store for all of them.
        /// </summary>
        public virtual NotificationsRepository NotificationsRepository
        {
            get
            {
                if (_notificationsRepository == null)
                {
                    _notificationsRepository = new NotificationsRepository(false);
                }
                return _notificationsRepository;
            }
        }

        /// <summary>
        /// Same lazy pattern for templates. Both template lookups read it: the one for a single
        /// category pair and the map builder.
        /// </summary>
        public virtual NotificationTemplateRepository NotificationsTemplateRepository
        {
            get
            {
                if (_notificationsTemplateRepository == null)
                {
                    _notificationsTemplateRepository = new NotificationTemplateRepository(false);
                }
                return _notificationsTemplateRepository;
            }
        }

        /// <summary>
        /// Lazily created store for gallery uploads, used only when a GALLERY notification is
        /// parsed.
        /// </summary>
        public virtual WallpaperUploadsLiteRepository WallpaperUploadaLiteRepository {
            get
            {
                if (_wallpaperUploadsRepository == null)
                {
                    _wallpaperUploadsRepository = new WallpaperUploadsLiteRepository();
                }
                return _wallpaperUploadsRepository;
            }
        }

        /// <summary>
        /// Refreshes the gamer handle and avatar on stored notifications that have a requester id,
        /// with one service call per batch. Templates are loaded once, before the loop, and shared
        /// by all batches. Any exception is logged and ends the whole run, so the remaining batches
        /// are skipped.
        /// </summary>
        public async Task UpdateGamerHandlerAndProfilePictureDetails()
        {
            try
            {
                List<string> requesterIds = GetRequesterIds();
                UserInfoRequest userInfoRequests = new UserInfoRequest();
                Dictionary<(string, string), NotificationTemplate> notificationsTemplate = GetNotificationsTemplate();
                int actualBatchSize;
                // DivRem yields the number of full batches and a remainder, and a non-zero
                // remainder adds one short batch. With 25 ids and a batch size of 10, 25 / 10 = 2
                // remainder 5, so batches becomes 3. With 20 ids it is 2 remainder 0, and no batch
                // is added. With no ids, batches is 0 and the loop never runs.
                int batches = Math.DivRem(requesterIds.Count, NotificationConstants.BATCH_SIZE, out actualBatchSize);
                if (actualBatchSize > 0 && actualBatchSize < NotificationConstants.BATCH_SIZE)
                {
                    batches = batches + 1;
                }
                this.LogInfo(String.Format("{0}: Divide requester client ids in {1} batches", nameof(UpdateGamerHandlerAndProfilePictureDetails), batches), nameof(UpdateGamerHandlerAndProfilePictureDetails));
                for (int batch = 0; batch < batches; batch++)
                {
                    // Every batch but the last takes a full slice, and the last takes only the
                    // remainder when there is one. For 25 ids and size 10: batch 0 takes range
                    // (0,10), batch 1 takes (10,10) and batch 2 takes (20,5). When the remainder
                    // is 0, the first branch serves every batch.
                    if (actualBatchSize == 0 || (batch < (batches - 1)))
                    {
                        userInfoRequests.RequesterClientIds = requesterIds.GetRange((batch * NotificationConstants.BATCH_SIZE), NotificationConstants.BATCH_SIZE);
                    }
                    else if (batch == (batches - 1))
                    {
                        userInfoRequests.RequesterClientIds = requesterIds.GetRange((batch * NotificationConstants.BATCH_SIZE), actualBatchSize);
                    }
                    (UserInfoResponse, int) userInfoResponse = await GetUserInfoResponse(userInfoRequests);
                    // A batch with a non-OK status or no returned users is skipped, and nothing is
                    // saved for it.
                    if (userInfoResponse.Item2 == NotificationConstants.STATUS_CODE_OK && userInfoResponse.Item1.UserAvatarGameHandle.Count > 0)
                    {
                        // The ids still carry the "Users/" prefix here; the lookup removes it
                        // before querying.
                        List<Notification> notifications = GetNotificationsForRequesterClientIds(userInfoRequests.RequesterClientIds);
                        this.LogInfo($"{nameof(UpdateGamerHandlerAndProfilePictureDetails)}: Received {notifications.Count} notifications for requester client ids", nameof(UpdateGamerHandlerAndProfilePictureDetails));
                        UpdateRequesterClientGameHandleAvatar(userInfoResponse.Item1, notificationsTemplate, notifications);
                        // Every notification loaded for the batch is written back, whether or not
                        // any field changed.
                        NotificationsRepository.InsertOrUpdate(NotificationsRepository.Table, notifications);
                    }
                }
            }
            catch (Exception ex)
            {
                this.LogError("UpdateGamerHandlerAndProfilePictureDetails: Error in updating Game Handle and Avatar Image: " + ex.Message, nameof(UpdateGamerHandlerAndProfilePictureDetails));
            }
        }

        /// <summary>
        /// Both the batch path and the single-notification path reach the user-info service through
        /// this method. It returns the parsed response paired with the status code, so overriding
        /// it replaces that call for both paths.
        /// </summary>
        public virtual Task<(UserInfoResponse, int)> GetUserInfoResponse(UserInfoRequest clientIds)
        {
            return NotificationUtilities.GetUserAvatarGameHandle(clientIds);
        }

        // Method to parse notification message and fire toast if needed.
        public void ParseNotificationAndFireToast(Notification notification)
        {
           ParseNotificationAndOptionallySendToast(notification, true);
        }


        /// <summary>
        /// Only notifications marked visible to the client are processed. With a requester id, the
        /// handle lookup decides the title and message. Without one, a template-based notification
        /// gets the template's title and description copied as they are, with no placeholder
        /// substitution.
        /// </summary>
        public void ParseNotificationAndOptionallySendToast(Notification notification, bool sendToast)
        {
            this.LogInfo($"Inside ParseNotificationAndOptionallySendToast , /n " +
                   $"category = {notification.Category} /n " +
                   $" sub-category: {notification.SubCategory}, /n additional props: {notification.AdditionalProps}", $"{nameof(ParseNotificationAndOptionallySendToast)}");
            try
            {
                if (notification.ClientVisibility)
                {
                    if (!string.IsNullOrEmpty(notification.RequesterClientId))
                    {
                        // Returns the same instance, changed in place when the lookup succeeds and
                        // unchanged on any failure.
                        notification = ProcessGamlerHandleAvatarImage(notification);
                    }
                    else if (notification.UseMessageTemplate)
                    {
                        NotificationTemplate notificationTemplate = GetNotificationsTemplate(notification.Category, notification.SubCategory);
                        // A missing template leaves the notification's own title and message in
                        // place.
                        if (notificationTemplate != null)
                        {
                            notification.Title = notificationTemplate.Title;
                            notification.Message = notificationTemplate.Description;
                        }
                    }
                    // The notification is stored before any pipe is told about it and before the
                    // toast goes out.
                    NotificationsRepository.InsertOrUpdate<Notification>(NotificationsRepository.Table, notification);

                    // Notify backgound process about new Notification
                    try
                    {
                        NotificationUtilities.SystemTrayUpdate();
                        

                        this.LogInfo("ParseNotificationAndOptionallySendToast: NotifiyUserNotificationToBackground complete ", nameof(ParseNotificationAndOptionallySendToast));
                        List<Notification> notificationMessage = new List<Notification>()
                        {
                            notification
                        };
                        // These sends are not awaited, and PIPE_TIMEOUT (300000 ms) is passed as the timeout. The
                        // badge pipe receives the notification wrapped in a one-element list,
                        // while the publisher-cache pipe receives an empty object.
                        var clientBadge = new SecurePipeClient("IXVEVO.Omen.Background.NotificationBadgeUpdate", false, null);
                        clientBadge.SendMsgAsync(notificationMessage, NotificationConstants.PIPE_TIMEOUT);
                        var browser = new SecurePipeClient("IXVEVO.Omen.Background.UpdatePublisherCache", false, null);
                        browser.SendMsgAsync(new object(), NotificationConstants.PIPE_TIMEOUT);
                        this.LogInfo("ParseNotificationAndFireToast: unseenNotificationCount complete ", nameof(ParseNotificationAndOptionallySendToast));
                        
                    }
                    catch(Exception e)
                    {
                        this.LogError($"{nameof(ParseNotificationAndOptionallySendToast)}: error is: {e}", nameof(ParseNotificationAndOptionallySendToast));
                    }

                    // Passing false stores the notification and notifies the pipes but shows no
                    // toast.
                    if (sendToast)
                    {
                        // Notify user with toast
                        FireToast(notification);
                    }

                    // A gallery notification carries the upload record as JSON in AdditionalProps.
                    // The record is saved locally, and the same raw JSON is forwarded to two
                    // gallery pipes. If deserialization fails, the exception goes to the outer
                    // catch and neither pipe send happens, though the toast has already been sent.
                    if (notification.Category == "GALLERY")
                    {
                        UpdateWallpaperUpload(notification.AdditionalProps);
                        var noShowGallery = new SecurePipeClient("IXVEVO.Omen.NoShow.MyUploads", false, null);
                        noShowGallery.SendMsgAsync(notification.AdditionalProps, NotificationConstants.PIPE_TIMEOUT);
                        var noShowGallery2 = new SecurePipeClient("IXVEVO.Omen.NoShow.Gallery", false, null);
                        noShowGallery2.SendMsgAsync(notification.AdditionalProps, NotificationConstants.PIPE_TIMEOUT);
                        this.LogInfo($"ParseNotification: Received notification with client visibility in true mode, notification id = {notification.ClientVisibility}", nameof(ParseNotificationAndOptionallySendToast));
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure after the store, such as in gallery handling, leaves the saved record
                // in place.
                this.LogError("ParseNotificationAndOptionallySendToast: Error in updating Requester client: " + ex.Message + " Stacktrace = " + ex.StackTrace, nameof(ParseNotificationAndOptionallySendToast));
            }
        }

        /// <summary>
        /// A JSON null literal yields a null object and nothing is saved. Malformed JSON throws to
        /// the caller.
        /// </summary>
        internal void UpdateWallpaperUpload(string additionalProps)
        {
            IXVEVO.Omen.ImageGalleryCommonLib.Models.WallpaperUploads wallpaperUploads = JsonConvert.DeserializeObject<IXVEVO.Omen.ImageGalleryCommonLib.Models.WallpaperUploads>(additionalProps);
            if(wallpaperUploads != null)
            {
                WallpaperUploadaLiteRepository.AddWallpaperUploads(wallpaperUploads);
            }
        }

        /// <summary>
        /// Builds a string of the form host/imageName from two keys in AdditionalProps; host "h"
        /// and image "a.png" give "h/a.png". If AdditionalProps deserializes to null, the empty
        /// string is returned.
        /// </summary>
        public string GetRequesterAvatarNameURL(Notification notification)
        {
            string avatarNameURL = string.Empty;
            Dictionary<string, object> jsonObject = JsonConvert.DeserializeObject<Dictionary<string, object>>(notification.AdditionalProps);
            if (jsonObject != null)
            {
                jsonObject.TryGetValue(NotificationJsonConstants.GLOBAL_HOST, out string host);
                jsonObject.TryGetValue(NotificationJsonConstants.THUMBNAIL_KEY, out string imageName);
                avatarNameURL = host + "/" + imageName;
                this.LogInfo("RequesterAvatarName: " + notification.RequesterAvatarName, nameof(GetRequesterAvatarNameURL));
            }
            return avatarNameURL;
        }

        /// <summary>
        /// Hands the whole notification to the background toast pipe. The send is not awaited, so
        /// this method returns before the send completes.
        /// </summary>
        public void FireToast(Notification notification)
        {
            var client = new SecurePipeClient("IXVEVO.Omen.Background.NotificationBg", false, null);
            client.SendMsgAsync(notification, NotificationConstants.PIPE_TIMEOUT);
            this.LogInfo("FireToast: Sent request to NotificationBg", nameof(FireToast));
        }

        /// <summary>
        /// Only the id is rewritten, in place. If the USER_ID key is absent, the requester id stays
        /// as it is. Any exception, such as a null RequesterClientId or malformed JSON, is logged
        /// and swallowed.
        /// </summary>
        public void AdjustRequesterId(Notification notificationObj)
        {
            try
            {
                IXVEVO.Omen.Core.Common.Utilities.OMENEventSource.Log.Info("AdjustRequesterId: Adjust Requester Id");
                if(notificationObj.AdditionalProps != null)
                {
                    // For FRIEND_SOCIAL->REQUEST_ACCEPTED_ACK type of notification
                    // At other people, Requester Client id need to read from AdditionalProps.UserId field
                    // Instead of Requester ClientId
                    if(NotificationCategory.FRIEND_SOCIAL.ToString().Equals(notificationObj.Category) &&
                        NotificationSubCategory.REQUEST_ACCEPTED_ACK.ToString().Equals(notificationObj.SubCategory) &&
                        notificationObj.RequesterClientId.Equals(notificationObj.UserId))
                    {
                        Dictionary<string, object> jsonObject = JsonConvert.DeserializeObject<Dictionary<string, object>>(notificationObj.AdditionalProps);
                        string userId;
                        if(jsonObject.TryGetValue(NotificationJsonConstants.USER_ID, out userId))
                        {
                            notificationObj.RequesterClientId = userId;
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                IXVEVO.Omen.Core.Common.Utilities.OMENEventSource.Log.Error("AdjustRequesterId: Error in AdjustRequesterId : " + ex.Message);
            } 
        }

        /// <summary>
        /// Fills a notification's title, message and avatar from one user-info lookup. Template
        /// notifications always need the lookup; others need it only when the title or message
        /// contains the {{ReqGamerHandle}} placeholder.
        /// </summary>
        internal Notification ProcessGamlerHandleAvatarImage(Notification notification)
        {
            try
            {
                if (!notification.UseMessageTemplate && !IsGamerHandleNeeded(notification))
                {
                    return notification;
                }

                // Fetched before the lookup and may be null; in that case a template notification
                // ends up unchanged.
                NotificationTemplate notificationTemplate = GetNotificationsTemplate(notification.Category, notification.SubCategory);
                string userPrefix = "Users/";
                this.LogInfo($"ParseNotificationAndFireToast: Call API to get GamerHandle and Avatar", nameof(ProcessGamlerHandleAvatarImage));
                // The service is asked with the "Users/" prefix, and its response is then searched
                // by the same prefixed key.
                UserInfoRequest userInfoRequest = new UserInfoRequest() {RequesterClientIds = new List<string>() { userPrefix + notification.RequesterClientId }};
                (UserInfoResponse, int) userInfoResponse = GetUserInfoResponse(userInfoRequest).Result; // for single requestor client ids requests
                UserInfoResponse userInfoResponseResult = userInfoResponse.Item1;
                int userInfoResponseStatusCode = userInfoResponse.Item2;
                this.LogInfo($"{nameof(ProcessGamlerHandleAvatarImage)}: Extract gamler handler API response code = {userInfoResponseStatusCode} ", nameof(ProcessGamlerHandleAvatarImage));
                if (userInfoResponseStatusCode == NotificationConstants.STATUS_CODE_OK && userInfoResponseResult.UserAvatarGameHandle.Count > 0)
                {
                    // If the service omitted this id, result stays null and UpdateNotification
                    // makes no change.
                    userInfoResponseResult.UserAvatarGameHandle.TryGetValue(userPrefix + notification.RequesterClientId, out UserInfoAvatarGameHandle result);
                    UpdateNotification(notification, notificationTemplate, result);
                    this.LogInfo("ProcessGamlerHandleAvatarImage: Parsing Complete ", nameof(ProcessGamlerHandleAvatarImage));
                }
            }
            catch (Exception ex)
            {
                this.LogError($"ProcessGamlerHandleAvatarImage: Error in updating gamer handler and avatar image in IoT message: " + ex.Message + " Stacktrace = " + ex.StackTrace, nameof(ProcessGamlerHandleAvatarImage));
            }
            return notification;
        }

        /// <summary>
        /// Looks up the template for one category pair. On a miss with a non-empty category, it
        /// calls NotificationUtilities.GetNotificationTemplate, discards the return value and
        /// queries the repository once more. An empty or null category skips that second attempt,
        /// so a miss returns null.
        /// </summary>
        private NotificationTemplate GetNotificationsTemplate(string category, string subCategory)
        {
            NotificationTemplate template = NotificationsTemplateRepository.GetNotificationTemplate(category, subCategory);
            if (template == null)
            {
                if (!string.IsNullOrEmpty(category))
                {
                    NotificationUtilities.GetNotificationTemplate();
                    template = NotificationsTemplateRepository.GetNotificationTemplate(category, subCategory);
                }
            }
            return template;
        }

        /// <summary>
        /// Without a user-info entry nothing changes. In template mode, the title comes from the
        /// template with the placeholder replaced, the message is the template description
        /// unchanged, and the avatar name is set; a null template leaves every field alone.
        /// Otherwise the placeholder is replaced in the notification's own title and message, and
        /// the avatar is not touched. For example, "{{ReqGamerHandle}} sent a request" with handle
        /// "Ace" becomes "Ace sent a request".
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
        /// Reached only for non-template notifications. A null title or message throws here, and
        /// the caller's catch handles it.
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
        /// Applies each returned user entry to every notification with a matching requester id, so
        /// the work grows with the number of entries times the number of notifications. Unlike
        /// UpdateNotification, the non-template branch replaces the placeholder in the title only.
        /// </summary>
        internal void UpdateRequesterClientGameHandleAvatar(UserInfoResponse userInfoResponse, Dictionary<(string, string), NotificationTemplate> notificationsTemplate, List<Notification> notifications)
        {
            foreach (var userAvatarGameHandle in userInfoResponse.UserAvatarGameHandle)
            {
                // Each entry has its own try, so a bad entry is logged and the next entry still
                // runs.
                try
                {
                    string userPrefix = "Users/";
                    UserInfoAvatarGameHandle userInfoAvatarGameHandleResponse = userAvatarGameHandle.Value;
                    // Removes the six-character "Users/" prefix, so "Users/abc" becomes "abc". A
                    // key shorter than the prefix throws and is caught below.
                    string requesterClientId = userAvatarGameHandle.Key.Remove(0, userPrefix.Length);
                    foreach (Notification notification in notifications)
                    {
                        // A template notification whose category pair has no template is left
                        // unchanged.
                        if (notificationsTemplate.ContainsKey((notification.Category, notification.SubCategory)) && requesterClientId.Equals(notification.RequesterClientId) && notification.UseMessageTemplate)
                        {
                            this.LogInfo($"UpdateRequesterClientGameHandleAvatar: Updated Notification for Category {notification.Category} and SubCategory {notification.SubCategory}", nameof(UpdateRequesterClientGameHandleAvatar));
                            notification.Title = notificationsTemplate[(notification.Category, notification.SubCategory)].Title.Replace("{{ReqGamerHandle}}", userInfoAvatarGameHandleResponse.GameHandle);
                            notification.Message = notificationsTemplate[(notification.Category, notification.SubCategory)].Description;
                            notification.RequesterAvatarName = userInfoAvatarGameHandleResponse.RequesterAvatarName;
                            this.LogInfo($"UpdateRequesterClientGameHandleAvatar: Updated Notification Title {notification.Title} Message: {notification.Message} AvatarImage: {notification.RequesterAvatarName}", nameof(UpdateRequesterClientGameHandleAvatar));
                        }
                        else if(!notification.UseMessageTemplate && requesterClientId.Equals(notification.RequesterClientId))
                        {
                            notification.Title = notification.Title.Replace("{{ReqGamerHandle}}", userInfoAvatarGameHandleResponse.GameHandle);
                        }
                    }
                }
                catch (Exception ex)
                {
                    this.LogError("UpdateRequesterClientGameHandleAvatar: Error in updating Requester Client Info for Client " + userAvatarGameHandle.Key, nameof(UpdateRequesterClientGameHandleAvatar));
                    this.LogError("UpdateRequesterClientGameHandleAvatar: Error in updating Requester Client: " + ex.Message, nameof(UpdateRequesterClientGameHandleAvatar));
                }
            }
        }

        /// <summary>
        /// Keys templates by (Category, SubCategory). Dictionary.Add throws on a duplicate pair,
        /// which ends UpdateGamerHandlerAndProfilePictureDetails through its catch before any batch
        /// runs.
        /// </summary>
        private Dictionary<(string, string), NotificationTemplate> GetNotificationsTemplate()
        {
            this.LogInfo("UpdateGamerHandlerAndProfilePictureDetails: Get Notification Templates", nameof(GetNotificationsTemplate));
            List<NotificationTemplate> notificationsTemplate = NotificationsTemplateRepository.Get();
            Dictionary<(string, string), NotificationTemplate> notificationsTemplateMap = new Dictionary<(string, string), NotificationTemplate>();
            foreach (NotificationTemplate notificationTemplate in notificationsTemplate)
            {
                notificationsTemplateMap.Add((notificationTemplate.Category, notificationTemplate.SubCategory), notificationTemplate);
            }
            return notificationsTemplateMap;
        }

        /// <summary>
        /// Removes the "Users/" prefix from each id, undoing what GetRequesterIds added. It then
        /// loads every stored notification whose RequesterClientId is in that list.
        /// </summary>
        internal List<Notification> GetNotificationsForRequesterClientIds(List<string> requesterClientIds)
        {
            this.LogInfo($"{nameof(GetNotificationsForRequesterClientIds)}: Get Notifications for RequesterClientIds: {requesterClientIds.Count}", nameof(GetNotificationsForRequesterClientIds));
            
            string userPrefix = "Users/";
            List<string> IdList = new List<string>();
            foreach(string id in requesterClientIds)
            {
                IdList.Add(id.Remove(0, userPrefix.Length));
            }
            return NotificationsRepository.GetAllByFieldName("RequesterClientId", IdList);
        }

        /// <summary>
        /// Collects the distinct non-empty requester ids from stored notifications, each prefixed
        /// with "Users/" for the user-info service. Notifications with no requester are left out of
        /// the batch update.
        /// </summary>
        private List<string> GetRequesterIds()
        {
            this.LogInfo("UpdateGamerHandlerAndProfilePictureDetails: Get distinct Requester Client Ids", nameof(GetRequesterIds));
            List<Notification> notificationList = NotificationsRepository.GetDistinctFieldName("RequesterClientId");
            this.LogInfo($"{nameof(UpdateGamerHandlerAndProfilePictureDetails)}: Found {notificationList.Count} DISTINCT Requester Client Ids", nameof(GetRequesterIds));
            List<string> IdList = new List<string>();
            foreach(var id in notificationList)
            {
                if (!String.IsNullOrEmpty(id.RequesterClientId))
                {
                    IdList.Add("Users/" + id.RequesterClientId);
                }
            }
            return IdList;
        }
    }
}
