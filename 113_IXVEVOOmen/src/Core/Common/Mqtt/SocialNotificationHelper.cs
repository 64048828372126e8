/*
 * Turns one social MQTT message into two friend-list entries, one to remove and one to add, and
 * passes both to FriendsWidgetHelper.HandleMqttResponse. The payload is read as a
 * FriendSocialNotification. Whether the notification's own user is also the requester decides
 * whose name, state and avatar fill both entries. Each sub-category then sets flags on the two
 * entries before they are handed over. The two privacy sub-categories instead ask the helper to
 * refresh settings and return early. A gamer-handle or avatar change on the user's own account
 * also publishes AccountInfoChangedEvent through the event aggregator.
 */
namespace IXVEVO.Omen.Core.Common.Mqtt
{
    using System;
    using Extensions;
    using Events;
    using IXVEVO.Omen.Core.Common.PipeUtility;
    using IXVEVO.Omen.Mqtt;
    using IXVEVO.UnifiedLogin.Utilities;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using Prism.Events;

    public class SocialNotificationHelper : ISocialNotificationHelper
    {
        public FriendsWidgetHelper FriendsWidgetHelper { get; set; }
        /// <summary>
        /// Resolved from the global service locator once, when each instance is built; the publish
        /// below uses ?., so a null aggregator just skips the event.
        /// </summary>
        private readonly IEventAggregator _eventAggregator = CommonServiceLocator.ServiceLocator.Current.GetInstance<IEventAggregator>();
        public SocialNotificationHelper(bool isTest = false)
        {
           // Both branches pass the same value as isTest, so this is the same as new
           // FriendsWidgetHelper(isTest).
           this.FriendsWidgetHelper = isTest ? new FriendsWidgetHelper(true) : new FriendsWidgetHelper(false);
        }

        public virtual void ProcessSocialNotificationEvent(MqttBgRevMsg revMsg)
        {
            this.LogInfo($"---------Received Message enter try---------: {revMsg}");
            FriendSocialNotification socialNotification;

            // A JToken payload maps straight to the type; any other object is serialized to JSON
            // and read back, which maps its matching property names onto FriendSocialNotification.
            if (revMsg.SendParameter is JToken jtoken)
            {
                // Convert JToken to FriendSocialNotification
                socialNotification = jtoken.ToObject<FriendSocialNotification>();
            }
            else
            {
                // Fallback for other cases
                socialNotification = JsonConvert.DeserializeObject<FriendSocialNotification>(JsonConvert.SerializeObject(revMsg.SendParameter));
            }

            // Requester is converted with the same JSON round trip, so whatever type it arrives as
            // ends up as a SocialNotificationRequester.
            var requester = JsonConvert.DeserializeObject<SocialNotificationRequester>(JsonConvert.SerializeObject(socialNotification.Requester));
            this.LogInfo($"---------Deserialized social notificaton---------:");
            FriendsWidgetHelper.FriendsListObject friendAdd;
            FriendsWidgetHelper.FriendsListObject friendRemove;
            // When isMyEvent is true, both entries are built from the notification's
            // AdditionalProps; otherwise they are built from the requester's AdditionalProps and
            // UserId.
            bool isMyEvent = socialNotification.UserId == requester.UserId;
            if (isMyEvent)
            {
                // A missing state defaults to "Offline" before the entries copy it.
                socialNotification.AdditionalProps.State = socialNotification.AdditionalProps.State ?? "Offline";
                // Two separately constructed entries start with the same data and all four flags
                // false, so the flags each branch below sets apply to only one of them.
                friendRemove = new FriendsWidgetHelper.FriendsListObject(socialNotification.AdditionalProps.GamerHandle, socialNotification.AdditionalProps.State, socialNotification.AdditionalProps.AvatarName, socialNotification.AdditionalProps.UserId, false, false, false, false, "", "");
                friendAdd = new FriendsWidgetHelper.FriendsListObject(socialNotification.AdditionalProps.GamerHandle, socialNotification.AdditionalProps.State, socialNotification.AdditionalProps.AvatarName, socialNotification.AdditionalProps.UserId, false, false, false, false, "", "");

            }
            else
            {
                requester.AdditionalProps.State = requester.AdditionalProps.State ?? "Offline";
                friendRemove = new FriendsWidgetHelper.FriendsListObject(requester.AdditionalProps.GamerHandle, requester.AdditionalProps.State, requester.AdditionalProps.AvatarName, requester.UserId, false, false, false, false, "", "");
                friendAdd = new FriendsWidgetHelper.FriendsListObject(requester.AdditionalProps.GamerHandle, requester.AdditionalProps.State, requester.AdditionalProps.AvatarName, requester.UserId, false, false, false, false, "", "");
            }
            this.LogInfo($"---------Friend to Add---------: {friendAdd.UserId}");
            this.LogInfo($"---------Friend to Remove---------: {friendRemove.UserId}");
            this.LogInfo($"---------SubCategory---------: {socialNotification.SubCategory}");

            // Example: ACCEPTED with isMyEvent true ends with friendRemove.IsReceivedRequest and
            // friendAdd.IsFriend set. From the other side, it sets friendRemove.IsSentRequest
            // instead.
            if (socialNotification.SubCategory == FriendSocialSubCategory.ACCEPTED)
            {
                // Accepted -- My relationship is REMOVED on other users' lists
                // Accepted -- Other users relationship is FRIEND on My list
                if (isMyEvent)
                {
                    friendRemove.IsReceivedRequest = true;
                }
                else
                {
                    friendRemove.IsSentRequest = true;
                }

                friendAdd.IsFriend = true;
            }
            else if (socialNotification.SubCategory == FriendSocialSubCategory.REMOVED)
            {
                friendRemove.IsFriend = true;
            }
            else if (socialNotification.SubCategory == FriendSocialSubCategory.RECEIVED)
            {
                if (isMyEvent)
                {
                    friendAdd.IsSentRequest = true;
                }
                else
                {
                    friendAdd.IsReceivedRequest = true;
                }
            }
            else if (socialNotification.SubCategory == FriendSocialSubCategory.DECLINED)
            {
                // Declined -- My relationship is REMOVED on other users' lists
                // Declined -- Other users relationship is REMOVED on My list
                if (isMyEvent)
                {
                    friendRemove.IsReceivedRequest = true;
                }
                else
                {
                    friendRemove.IsSentRequest = true;
                }
            }
            else if (socialNotification.SubCategory == FriendSocialSubCategory.RECALL)
            {
                // Recalled -- My relationship is REMOVED on other users' lists
                // Recalled -- Other users relationship is REMOVED on My list
                if (isMyEvent)
                {
                    // RECALL sets the flags the opposite way to DECLINED: the sender side here
                    // gets IsSentRequest on the remove entry.
                    friendRemove.IsSentRequest = true;
                }
                else
                {
                    friendRemove.IsReceivedRequest = true;
                }
            }
            else if (socialNotification.SubCategory == FriendSocialSubCategory.BLOCK)
            {
                // Blocked -- My relationship is BLOCKED on other users' lists
                // Blocked -- Other users relationship is BLOCKED on my list
                if (isMyEvent)
                {
                    // Only the user's own block marks the add entry as blocked; otherwise the add
                    // entry goes on with all flags false.
                    friendAdd.IsBlocked = true;
                }
                // Whichever side blocked, the remove entry carries friend and both request flags.
                friendRemove.IsFriend = true;
                friendRemove.IsReceivedRequest = true;
                friendRemove.IsSentRequest = true;
            }
            else if (socialNotification.SubCategory == FriendSocialSubCategory.UNBLOCK)
            {
                // Unblocked -- Other users relationship is REMOVED on My list
                friendRemove.IsBlocked = true;
            }
            else if (socialNotification.SubCategory == FriendSocialSubCategory.STATE_CHANGE)
            {
                // A state change marks both entries as friends, so the same user appears in both
                // the remove and the add entry.
                friendRemove.IsFriend = true;
                friendAdd.IsFriend = true;
            }
            else if (socialNotification.SubCategory == FriendSocialSubCategory.USER_DELETED)
            {
                // Deleted -- Other users relationship is REMOVED on My list
                friendRemove.IsFriend = true;
                // A deleted user has all four flags set on the remove entry, while the add entry
                // keeps all four false.
                friendRemove.IsBlocked = true;
                friendRemove.IsReceivedRequest = true;
                friendRemove.IsSentRequest = true;

            }
            else if (socialNotification.SubCategory == FriendSocialSubCategory.GAMERHANDLE_AVATAR_CHANGE)
            {
                // Each pair gets the same value from an exact, case-sensitive match on the
                // receiver's RelationState. A value other than the four listed leaves every flag
                // false on both entries.
                friendAdd.IsFriend = friendRemove.IsFriend = socialNotification.Receiver.AdditionalProps.RelationState == "accepted";
                friendAdd.IsBlocked = friendRemove.IsBlocked = socialNotification.Receiver.AdditionalProps.RelationState == "blocked";
                friendAdd.IsReceivedRequest = friendRemove.IsReceivedRequest = socialNotification.Receiver.AdditionalProps.RelationState == "received";
                friendAdd.IsSentRequest = friendRemove.IsSentRequest = socialNotification.Receiver.AdditionalProps.RelationState == "sent";

                //send an event when user change their gamerehandle and avatar
                if (isMyEvent)
                {
                    // The new handle and avatar are taken from the requester's props.
                    var accountInfo = new AccountInfo
                    {
                        AvatarName = requester.AdditionalProps?.AvatarName,
                        GamerHandle = requester.AdditionalProps?.GamerHandle
                    };
                    _eventAggregator?.GetEvent<AccountInfoChangedEvent>().Publish(accountInfo);
                }
            }
            else if (socialNotification.SubCategory == FriendSocialSubCategory.SOCIAL_PRIVACY_CHANGE)
            {
                // Returns before HandleMqttResponse, so the entries built above are not used.
                this.FriendsWidgetHelper.UpdatePrivacySettings();
                return;
            }
            else if (socialNotification.SubCategory == FriendSocialSubCategory.GAME_INFORMATION_PRIVACY_CHANGE)
            {
                this.FriendsWidgetHelper.UpdateGameInformationPrivacySettings();
                return;
            }
            else
            {
                // An unknown sub-category is only logged; it still falls through to
                // HandleMqttResponse with both entries' flags all false.
                this.LogInfo($"Invalid Social Notification SubCategory: {socialNotification}");
            }
           // Passes the remove entry first, then the add entry.
           this.FriendsWidgetHelper.HandleMqttResponse(friendRemove, friendAdd);
        }
    }
}
