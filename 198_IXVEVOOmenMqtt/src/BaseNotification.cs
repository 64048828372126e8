/*
 * Defines the common shape of a notification, with each property marked for Json.NET
 * serialization: an id, the owning user, the origin, a category and subcategory, a requester,
 * creation and expiry timestamps, and a client-visibility flag. Subclasses either fix the category
 * pair or add more fields. Requester pairs a user id with the requester interface. Timestamps are
 * kept as strings, so no parsing or range checks happen here.
 */
namespace IXVEVO.Omen.Mqtt
{
    using System;
    using IXVEVO.Omen.IMqtt;
    using Newtonsoft.Json;

    [Serializable]
    public class BaseNotification : INotification 
    { 
        /// <summary>
        /// Copies each argument straight into its property without validation, so null or empty
        /// strings are stored as given.
        /// </summary>
        public BaseNotification(string id, string userID, string origin, string category, string subcategory, Requester requester, string epoch, string expired, bool clientVisibility)
        {
            NotificationId = id;
            UserId = userID;
            OriginatedBy = origin;
            Category = category;
            SubCategory = subcategory;
            Requester = requester;
            CreatedAt = epoch;
            ExpirationTimestamp = expired;
            ClientVisibility = clientVisibility;
        }

        [JsonProperty]
        public string NotificationId { get; set; }

        [JsonProperty]
        public string UserId { get; set; }

        [JsonProperty]
        public string OriginatedBy { get; set; }

        [JsonProperty]
        public string Category { get; set; }

        [JsonProperty]
        public string SubCategory { get; set; }

        /// <summary>
        /// The property is typed as the interface, but the constructor takes Requester, so
        /// subclasses can pass derived requesters. Json.NET writes the properties of the runtime
        /// type, so a derived requester's extra AdditionalProps appear in the output.
        /// </summary>
        [JsonProperty]
        public IRequester Requester { get; set; }

        [JsonProperty]
        public string CreatedAt { get; set; }

        [JsonProperty]
        public string ExpirationTimestamp { get; set; }

        [JsonProperty]
        public bool ClientVisibility { get; set; }
    }

    [Serializable]
    public class Requester : IRequester
    {
        public Requester(string userId)
        {
            UserId = userId;
        }

        [JsonProperty]
        public string UserId { get; set; }
    }
}
