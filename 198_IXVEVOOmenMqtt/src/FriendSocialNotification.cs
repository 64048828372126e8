/*
 * Models friend and social notifications on top of BaseNotification, adding user details, a
 * privacy setting, a receiver and an action. Unlike the direct-call types, the category and
 * subcategory come from the caller, so nothing here checks that they match a
 * FriendSocialSubCategory value. The requester and receiver both derive from Requester and each
 * carry their own AdditionalProperties, next to the notification's own instance. That gives up to
 * three independent sets of user id, state, gamer handle, avatar name and relation state. Action
 * bundles a type with page, URL, widget and app name strings.
 */
namespace IXVEVO.Omen.Mqtt
{
    using System;
    using Newtonsoft.Json;

    [Serializable]
    public class FriendSocialNotification : BaseNotification
    {
        /// <summary>
        /// The requester is passed to the base constructor, which stores it in the IRequester-typed
        /// Requester property. The other four extra arguments are kept here unchecked.
        /// </summary>
        public FriendSocialNotification(
            string id, 
            string userID,
            string origin,
            string category,
            string subcategory,
            SocialNotificationRequester requester,
            string epoch,
            string expired,
            bool clientVisibility, 
            AdditionalProperties additionalProps,
            string privacySetting,
            SocialNotificationReceiver receiver,
            Action action)
            : base(id, userID, origin, category, subcategory, requester, epoch, expired, clientVisibility)

        {
            AdditionalProps = additionalProps;
            PrivacySetting = privacySetting;
            Action = action;
            Receiver = receiver;
        }

        [JsonProperty]
        public AdditionalProperties AdditionalProps { get; set; }

        [JsonProperty]
        public string PrivacySetting { get; set; }

        /// <summary>
        /// Inside this namespace the name Action resolves to the class declared below, not
        /// System.Action, because namespace members are looked up before the using directive.
        /// </summary>
        [JsonProperty]
        public Action Action { get; set; }

        [JsonProperty]
        public SocialNotificationReceiver Receiver { get; set; }
    }

    [Serializable]
    public class SocialNotificationRequester : Requester
    {
        /// <summary>
        /// base(userId) already stores the id, and the assignment below writes the same value
        /// again. The details object is then kept as given and may be null.
        /// </summary>
        public SocialNotificationRequester(string userId, AdditionalProperties additionalProperties) : base(userId)
        {
            UserId = userId;
            AdditionalProps = additionalProperties;
        }

        [JsonProperty]
        public AdditionalProperties AdditionalProps { get; set; }
    }

    [Serializable]
    public class SocialNotificationReceiver : Requester
    {
        public SocialNotificationReceiver(string userId, AdditionalProperties additionalProperties) : base(userId)
        {
            UserId = userId;
            AdditionalProps = additionalProperties;
        }

        [JsonProperty]
        public AdditionalProperties AdditionalProps { get; set; }
    }

    /// <summary>
    /// A plain holder of five strings with no defaults or validation; any of them may be null.
    /// </summary>
    [Serializable]
    public class AdditionalProperties
    {
        public AdditionalProperties(string userId, string state, string gamerHandle, string avatarName, string relationState)
        {
            UserId = userId;
            State = state;
            GamerHandle = gamerHandle;
            AvatarName = avatarName;
            RelationState = relationState;
        }

        [JsonProperty]
        public string UserId { get; set; }

        [JsonProperty]
        public string State { get; set; }

        [JsonProperty]
        public string GamerHandle { get; set; }

        [JsonProperty]
        public string AvatarName { get; set; }

        [JsonProperty]
        public string RelationState { get; set; }
    }

    [Serializable]
    public class Action
    {
        public Action(string type, string promotedPage, string promotedPageSecondLevel, string url, string urlDisplay, string widgetName, string appName)
        {
            Type = type;
            PromotedPage = promotedPage;
            PromotedPageSecondLevel = promotedPageSecondLevel;
            Url = url;
            UrlDisplay = urlDisplay;
            WidgetName = widgetName;
            AppName = appName; 
        }

        [JsonProperty]
        public string Type { get; set; }

        [JsonProperty]
        public string PromotedPage { get; set; }

        [JsonProperty]
        public string PromotedPageSecondLevel { get; set; }

        [JsonProperty]
        public string Url { get; set; }

        [JsonProperty]
        public string UrlDisplay { get; set; }

        [JsonProperty]
        public string WidgetName { get; set; }

        [JsonProperty]
        public string AppName { get; set; }
    }
}
