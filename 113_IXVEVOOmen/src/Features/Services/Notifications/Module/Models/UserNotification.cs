/*
 * Notification data as received in JSON. UserNotification carries ids, event and origin strings,
 * state and category, three long timestamps, a visibility flag, requester and receiver details, an
 * action, free-form extra properties and message text. UserNotificationResult wraps a collection
 * of them with a lastEvaluatedKey string and a hasNextPage flag. String fields start as "" and
 * numbers as 0, while Requester, Receiver, Action and MessageDetails stay null unless the JSON
 * supplies them. Each setter assigns only when the value differs and raises no change
 * notification, even though UserNotification derives from BindableBase.
 */
using System;
using System.Collections.Generic;
using Prism.Mvvm;
using Newtonsoft.Json;

namespace IXVEVO.Omen.Features.Services.Notifications.Module.Models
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
        private long _expiryTimeStamp = 0;
        private long _createdAt = 0;
        private long _updatedAt = 0;
        private bool _clientVisibility = false;
        private UserDetails _requester;
        private UserDetails _receiver;
        private NotificationAction _action;
        private Dictionary<string, object> _additionalProps = new Dictionary<string, object>();


        /// <summary>
        /// JSON names here are PascalCase and match the property names, unlike the lower-case names
        /// in UserNotificationResult.
        /// </summary>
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
        /// The JSON name "ExpirationTimestamp" differs from the property name ExpiryTimeStamp;
        /// renaming either side breaks the binding.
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

        /// <summary>
        /// Requester and Receiver reuse UserDetails, which has no JSON attributes, so their members
        /// bind by the names UserId and AdditionalProps.
        /// </summary>
        [JsonProperty("Requester")]
        public UserDetails Requester
        {
            get => _requester;
            set
            {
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

        /// <summary>
        /// Starts as an empty dictionary so extra properties can be read without a null check,
        /// though a null passed to the setter is still stored.
        /// </summary>
        [JsonProperty("AdditionalProps")]
        public Dictionary<string, object> AdditionalProps
        {
            get => _additionalProps;
            set
            {
                if (value != _additionalProps)
                {
                    _additionalProps = value;
                }
            }
        }

        [JsonProperty("MessageDetails")]
        public OmenMessageDetails MessageDetails { get; set; }
    }

    /// <summary>
    /// Has only a three-argument constructor, so creating one needs a title, description and icon
    /// URL. A JSON deserializer must supply them by matching parameter names.
    /// </summary>
    [Serializable]
    public class OmenMessageDetails
    {
        public OmenMessageDetails(string title, string description, string iconUrl)
        {
            Title = title;
            Description = description;
            IconUrl = iconUrl;
        }
        /// <summary>
        /// The bare JsonProperty attributes keep the property names "Title", "Description" and
        /// "IconUrl" as the JSON names.
        /// </summary>
        [JsonProperty]
        public string Title { get; set; }
        [JsonProperty]
        public string Description { get; set; }
        [JsonProperty]
        public string IconUrl { get; set; }
    }

    /// <summary>
    /// Wraps one batch of notifications. Both setters replace null with an empty value, so callers
    /// always get a non-null key and collection; for example, a JSON null for "lastEvaluatedKey" is
    /// stored as "".
    /// </summary>
    [Serializable]
    public sealed class UserNotificationResult
    {
        private string _lastEvaluatedKey = string.Empty;
        /// <summary>
        /// ObservableCollection raises collection change events, so a view bound to
        /// NotificationList updates when items are added or removed. Replacing the whole collection
        /// through the setter raises nothing, since this class has no change notification.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<UserNotification> _notifications = new System.Collections.ObjectModel.ObservableCollection<UserNotification>();

        [JsonProperty("lastEvaluatedKey")]
        public string LastEvaluatedKey
        {
            get => _lastEvaluatedKey;
            set => _lastEvaluatedKey = value ?? string.Empty;
        }

        [JsonProperty("hasNextPage")]
        public bool HasNextPage { get; set; }

        [JsonProperty("notificationList")]
        public System.Collections.ObjectModel.ObservableCollection<UserNotification> NotificationList
        {
            get => _notifications;
            set => _notifications = value ?? new System.Collections.ObjectModel.ObservableCollection<UserNotification>();
        }
    }
}
