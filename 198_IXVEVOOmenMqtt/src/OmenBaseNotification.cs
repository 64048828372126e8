/*
 * Models a general notification that extends BaseNotification with an open-ended property bag, a
 * receiver, an action and message details. Instead of fixed detail classes, the notification,
 * requester and receiver each hold a Dictionary<string, object>, so any keys can be sent without
 * new types. The category and subcategory are taken from the caller unchecked. OmenAction mirrors
 * the Action class field for field but is a separate type. OmenMessageDetails adds title,
 * description and icon URL strings.
 */
namespace IXVEVO.Omen.Mqtt
{
    using System;
    using System.Collections.Generic;
    using Newtonsoft.Json;

    #region OMEN

    [Serializable]
    public class OmenBaseNotification : BaseNotification
    {
        /// <summary>
        /// The requester goes to the base constructor and ends up in the IRequester-typed Requester
        /// property. Json.NET then writes its runtime properties, including its dictionary.
        /// </summary>
        public OmenBaseNotification(
            string id,
            string userID,
            string origin,
            string category,
            string subcategory,
            OmenNotificationRequester requester,
            string epoch,
            string expired,
            bool clientVisibility,
            Dictionary<string, object> additionalProps,
            OmenNotificationReceiver receiver,
            OmenAction action,
            OmenMessageDetails messageDetails)
            : base(id, userID, origin, category, subcategory, requester, epoch, expired, clientVisibility)
        {
            AdditionalProps = additionalProps;
            Action = action;
            Receiver = receiver;
            MessageDetails = messageDetails;
        }

        /// <summary>
        /// Json.NET writes a dictionary as a JSON object: the keys become property names and each
        /// value is serialized by its runtime type. A null dictionary is stored as given.
        /// </summary>
        [JsonProperty]
        public Dictionary<string, object> AdditionalProps { get; set; }

        [JsonProperty]
        public OmenAction Action { get; set; }

        [JsonProperty]
        public OmenMessageDetails MessageDetails { get; set; }

        [JsonProperty]
        public OmenNotificationReceiver Receiver { get; set; }
    }

    #endregion

    [Serializable]
    public class OmenNotificationRequester : Requester
    {
        /// <summary>
        /// As with the social requester, the base call already sets UserId. The dictionary
        /// reference is kept, not copied, so later changes to that dictionary show up here.
        /// </summary>
        public OmenNotificationRequester(string userId, Dictionary<string, object> additionalProperties) : base(userId)
        {
            UserId = userId;
            AdditionalProps = additionalProperties;
        }

        [JsonProperty]
        public Dictionary<string, object> AdditionalProps { get; set; }
    }

    [Serializable]
    public class OmenNotificationReceiver : Requester
    {
        public OmenNotificationReceiver(string userId, Dictionary<string, object> additionalProperties) : base(userId)
        {
            UserId = userId;
            AdditionalProps = additionalProperties;
        }

        [JsonProperty]
        public Dictionary<string, object> AdditionalProps { get; set; }
    }

    /// <summary>
    /// This is kept separate from Action, so changing one type does not change the other.
    /// </summary>
    [Serializable]
    public class OmenAction
    {
        public OmenAction(string type, string promotedPage, string promotedPageSecondLevel, string url, string urlDisplay, string widgetName, string appName)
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

    [Serializable]
    public class OmenMessageDetails
    {
        public OmenMessageDetails(string title, string description, string iconUrl)
        {
            Title = title;
            Description = description;
            IconUrl = iconUrl;
        }

        [JsonProperty]
        public string Title { get; set; }

        [JsonProperty]
        public string Description { get; set; }

        [JsonProperty]
        public string IconUrl { get; set; }
    }

}
