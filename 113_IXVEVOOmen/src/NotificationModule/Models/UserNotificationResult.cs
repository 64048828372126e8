/*
 * One page of user notifications with a paging cursor: HasNextPage says whether more remain, and
 * LastEvaluatedKey holds the key sent with this page. It derives from BindableBase, yet its
 * setters raise no change notifications.
 */
using Newtonsoft.Json;
using Prism.Mvvm;
using System;
using System.Collections.ObjectModel;

namespace IXVEVO.Omen.NotificationModule.Models
{
    [Serializable]
    public class UserNotificationResult : BindableBase
    {
        /// <summary>
        /// Defaults to an empty string when "lastEvaluatedKey" is absent, and false for
        /// hasNextPage.
        /// </summary>
        private string _lastEvaluatedKey = string.Empty;
        private bool _hasNextPage = false;
        /// <summary>
        /// Null until "notificationList" is deserialized or set.
        /// </summary>
        private ObservableCollection<UserNotification> _notificationList;

        [JsonProperty("lastEvaluatedKey")]
        public string LastEvaluatedKey
        {
            get => _lastEvaluatedKey;
            set
            {
                if (value != _lastEvaluatedKey)
                {
                    _lastEvaluatedKey = value;
                }
            }
        }

        [JsonProperty("hasNextPage")]
        public bool HasNextPage
        {
            get => _hasNextPage;
            set
            {
                if (value != _hasNextPage)
                {
                    _hasNextPage = value;
                }
            }
        }

        [JsonProperty("notificationList")]
        public ObservableCollection<UserNotification> NotificationList
        {
            get => _notificationList;
            set
            {
                // A different collection instance replaces the field, and an equal reference is
                // ignored.
                if (value != _notificationList)
                {
                    _notificationList = value;
                }
            }
        }
    }
}
