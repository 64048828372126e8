using IXVEVO.Omen.Core.Model.DataRepository;
using IXVEVO.Omen.Core.Utilities;
using System;
using System.Collections.Generic;

namespace IXVEVO.Omen.Features.Services.Notifications.Common.Repository.Tables
{
    /// <summary>
    /// Notifications table. The columns grow with the stored schema version the same way the
    /// repository's upgrade steps add them, so a table created anew matches that version.
    /// </summary>
    internal class NotificationTable : ITable
    {
        public string Name => "Notifications";

        public List<string> UniqueContraints => new List<string>();

        internal virtual int NotificationTableSchemaVersion => NotificationStore.NotificationTableSchemaVersion;

        public Dictionary<string, Type> Columns
        {
            get
            {
                var columns = new Dictionary<string, Type>
                {
                    { "ID", typeof(string) },
                    { "FriendlyId", typeof(string) },
                    { "ToastTag", typeof(string) },
                    { "ExpiryTimeStamp", typeof(long) },
                    { "State", typeof(int) },
                    { "Content", typeof(string) },
                    { "ContentRefreshTimeStamp", typeof(long) },
                    { "ToastTimeStamp", typeof(long) }
                };

                int version = NotificationTableSchemaVersion;
                foreach (var step in VersionColumns)
                {
                    if (version >= step.Item1)
                    {
                        columns.TryAdd(step.Item2, step.Item3);
                    }
                }

                return columns;
            }
        }

        private static readonly List<Tuple<int, string, Type>> VersionColumns = new List<Tuple<int, string, Type>>
        {
            Tuple.Create(2, "ScheduleAt", typeof(string)),
            Tuple.Create(3, "ReshowCount", typeof(int)),
            Tuple.Create(4, "ReShowTimeDuration", typeof(long)),
            Tuple.Create(5, "Title", typeof(string)),
            Tuple.Create(5, "Category", typeof(string)),
            Tuple.Create(5, "SubCategory", typeof(string)),
            Tuple.Create(5, "UrlDisplay", typeof(string)),
            Tuple.Create(5, "PromotedPage", typeof(string)),
            Tuple.Create(5, "PromotedPageSecondLevel", typeof(string)),
            Tuple.Create(5, "Url", typeof(string)),
            Tuple.Create(5, "Level", typeof(string)),
            Tuple.Create(5, "Message", typeof(string)),
            Tuple.Create(5, "IsWarning", typeof(int)),
            Tuple.Create(5, "NotificationType", typeof(string)),
            Tuple.Create(5, "IsUrlCommand", typeof(int)),
            Tuple.Create(5, "IsRemoveCommand", typeof(int)),
            Tuple.Create(5, "ShownState", typeof(int)),
            Tuple.Create(5, "ActiveFromTimestamp", typeof(long)),
            Tuple.Create(5, "EventId", typeof(string)),
            Tuple.Create(5, "EventType", typeof(string)),
            Tuple.Create(5, "OriginatedBy", typeof(string)),
            Tuple.Create(5, "UserId", typeof(string)),
            Tuple.Create(5, "CreatedAt", typeof(long)),
            Tuple.Create(5, "UpdatedAt", typeof(long)),
            Tuple.Create(5, "RequesterClientId", typeof(string)),
            Tuple.Create(5, "ReceiverClientId", typeof(string)),
            Tuple.Create(5, "ClientVisibility", typeof(int)),
            Tuple.Create(5, "RequesterAvatarName", typeof(string)),
            Tuple.Create(6, "AdditionalProps", typeof(string)),
            Tuple.Create(7, "NotificationSubType", typeof(string)),
            Tuple.Create(7, "ShowAfterDays", typeof(int)),
            Tuple.Create(7, "RepeatCount", typeof(int)),
            Tuple.Create(7, "Priority", typeof(int)),
            Tuple.Create(7, "UseMessageTemplate", typeof(int)),
            Tuple.Create(8, "ForceReshow", typeof(int)),
            Tuple.Create(8, "DontAskAgain", typeof(int)),
            Tuple.Create(9, "MainCategory", typeof(int)),
            Tuple.Create(10, "NotificationAction", typeof(int))
        };

        public List<string> PrimaryKeyNames => new List<string>() { "ID" };
    }
}
