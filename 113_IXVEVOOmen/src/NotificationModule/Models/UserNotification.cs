/*
 * Represents one user notification as received in JSON, plus the nested types it carries: the
 * requester and receiver, an action, free-form extra properties and optional message details.
 * UserNotification derives from BindableBase but every setter just writes its field when the value
 * differs, so no change events are raised. JSON keys match property names, except that
 * ExpiryTimeStamp reads "ExpirationTimestamp". OmenMessageDetails has only a three-argument
 * constructor, which Newtonsoft calls during deserialization by matching parameter names to JSON
 * keys.
 */
using Newtonsoft.Json;
using Prism.Mvvm;
using System;
using System.Collections.Generic;

namespace IXVEVO.Omen.NotificationModule.Models
{
    [Serializable]
    public class UserNotification : BindableBase
    {
        private string _notificationId = string.Empty;
        private string _userId = string.Empty;
        private string _eventId = string.Empty;
        private string _eventType = string.Empty;
        private string _originatedBy = string.Empty;
        private string _state = string.Empty;
        private string _category = string.Empty;
        private string _subCategory = string.Empty;
        /// <summary>
        /// The three timestamps default to 0 when their keys are missing, and all are stored as
        /// long without unit conversion.
        /// </summary>
        private long _expiryTimeStamp;
        private long _createdAt;
        private long _updatedAt;
        /// <summary>
        /// Defaults to false when "ClientVisibility" is absent.
        /// </summary>
        private bool _clientVisibility;
        /// <summary>
        /// Requester, receiver and action stay null until the JSON supplies them.
        /// </summary>
        private UserDetails _requester;
        private UserDetails _receiver;
        private NotificationAction _action;
        /// <summary>
        /// Starts as an empty dictionary, so reading it without a JSON value gives no entries
        /// rather than null. Newtonsoft fills object values with primitives or JObject/JArray
        /// instances.
        /// </summary>
        private Dictionary<string, object> _additionalProps = new Dictionary<string, object>();

        [JsonProperty("NotificationId")]
        public string NotificationId
        {
            get => _notificationId;
            set
            {
                if (value != _notificationId)
                {
                    _notificationId = value;
                }
            }
        }

        [JsonProperty("UserId")]
        public string UserId
        {
            get => _userId;
            set
            {
                if (value != _userId)
                {
                    _userId = value;
                }
            }
        }

        [JsonProperty("EventId")]
        public string EventId
        {
            get => _eventId;
            set
            {
                if (value != _eventId)
                {
                    _eventId = value;
                }
            }
        }

        [JsonProperty("EventType")]
        public string EventType
        {
            get => _eventType;
            set
            {
                if (value != _eventType)
                {
                    _eventType = value;
                }
            }
        }

        [JsonProperty("OriginatedBy")]
        public string OriginatedBy
        {
            get => _originatedBy;
            set
            {
                if (value != _originatedBy)
                {
                    _originatedBy = value;
                }
            }
        }

        [JsonProperty("State")]
        public string State
        {
            get => _state;
            set
            {
                if (value != _state)
                {
                    _state = value;
                }
            }
        }

        [JsonProperty("Category")]
        public string Category
        {
            get => _category;
            set
            {
                if (value != _category)
                {
                    _category = value;
                }
            }
        }

        [JsonProperty("SubCategory")]
        public string SubCategory
        {
            get => _subCategory;
            set
            {
                if (value != _subCategory)
                {
                    _subCategory = value;
                }
            }
        }

        /// <summary>
        /// The JSON key "ExpirationTimestamp" differs from the property name.
        /// </summary>
        [JsonProperty("ExpirationTimestamp")]
        public long ExpiryTimeStamp
        {
            get => _expiryTimeStamp;
            set
            {
                if (value != _expiryTimeStamp)
                {
                    _expiryTimeStamp = value;
                }
            }
        }

        [JsonProperty("CreatedAt")]
        public long CreatedAt
        {
            get => _createdAt;
            set
            {
                if (value != _createdAt)
                {
                    _createdAt = value;
                }
            }
        }

        [JsonProperty("UpdatedAt")]
        public long UpdatedAt
        {
            get => _updatedAt;
            set
            {
                if (value != _updatedAt)
                {
                    _updatedAt = value;
                }
            }
        }

        [JsonProperty("ClientVisibility")]
        public bool ClientVisibility
        {
            get => _clientVisibility;
            set
            {
                if (value != _clientVisibility)
                {
                    _clientVisibility = value;
                }
            }
        }

        [JsonProperty("Requester")]
        public UserDetails Requester
        {
            get => _requester;
            set
            {
                // UserDetails does not override equality, so this compares references.
                if (value != _requester)
                {
                    _requester = value;
                }
            }
        }

        [JsonProperty("Receiver")]
        public UserDetails Receiver
        {
            get => _receiver;
            set
            {
                if (value != _receiver)
                {
                    _receiver = value;
                }
            }
        }

        [JsonProperty("Action")]
        public NotificationAction Action
        {
            get => _action;
            set
            {
                if (value != _action)
                {
                    _action = value;
                }
            }
        }

        [JsonProperty("AdditionalProps")]
        public Dictionary<string, object> AdditionalProps
        {
            get => _additionalProps;
            set
            {
                // Reference comparison: a new dictionary with the same entries still replaces the
                // field.
                if (value != _additionalProps)
                {
                    _additionalProps = value;
                }
            }
        }

        /// <summary>
        /// Null when the JSON has no "MessageDetails" key.
        /// </summary>
        [JsonProperty("MessageDetails")]
        public OmenMessageDetails MessageDetails { get; set; }
    }

    [Serializable]
    public class OmenMessageDetails
    {
        /// <summary>
        /// The only constructor, so Newtonsoft calls it during deserialization, matching the title,
        /// description and iconUrl parameters to JSON keys case-insensitively.
        /// </summary>
        public OmenMessageDetails(string title, string description, string iconUrl)
        {
            Title = title;
            Description = description;
            IconUrl = iconUrl;
        }

        /// <summary>
        /// A JsonProperty with no name uses the property name as the key.
        /// </summary>
        [JsonProperty]
        public string Title { get; set; }

        [JsonProperty]
        public string Description { get; set; }

        [JsonProperty]
        public string IconUrl { get; set; }
    }
}
