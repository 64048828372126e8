using IXVEVO.Omen.Core.Model.DataRepository.Repository;
using IXVEVO.Omen.Features.Services.Notifications.Common.Enums;
using System;
using System.Collections.Generic;

namespace IXVEVO.Omen.Features.Services.Notifications.Common.Models
{
    /// <summary>
    /// A stored notification: pushed content or a user notification. Property names are the
    /// Notifications table's column names; flags and enums are stored as ints.
    /// </summary>
    [Serializable]
    public class Notification : IEntry
    {
        public string ID { get; set; } = string.Empty;
        public string FriendlyId { get; set; } = string.Empty;
        public string ToastTag { get; set; } = string.Empty;
        public long ExpiryTimeStamp { get; set; }
        public int State { get; set; }
        public string Content { get; set; } = string.Empty;
        public long ContentRefreshTimeStamp { get; set; }
        public long ToastTimeStamp { get; set; }
        public string ScheduleAt { get; set; } = string.Empty;
        public int ReshowCount { get; set; }
        public long ReShowTimeDuration { get; set; }
        public string Title { get; set; } = string.Empty;
        public string Category { get; set; } = string.Empty;
        public string SubCategory { get; set; } = string.Empty;
        public string UrlDisplay { get; set; } = string.Empty;
        public string PromotedPage { get; set; } = string.Empty;
        public string PromotedPageSecondLevel { get; set; } = string.Empty;
        public string Url { get; set; } = string.Empty;
        public string Level { get; set; } = string.Empty;
        public string Message { get; set; } = string.Empty;
        public bool IsWarning { get; set; }
        public string NotificationType { get; set; } = string.Empty;
        public bool IsUrlCommand { get; set; }
        public bool IsRemoveCommand { get; set; }
        public int ShownState { get; set; }
        public long ActiveFromTimestamp { get; set; }
        public string EventId { get; set; } = string.Empty;
        public string EventType { get; set; } = string.Empty;
        public string OriginatedBy { get; set; } = string.Empty;
        public string UserId { get; set; } = string.Empty;
        public long CreatedAt { get; set; }
        public long UpdatedAt { get; set; }
        public string RequesterClientId { get; set; } = string.Empty;
        public string ReceiverClientId { get; set; } = string.Empty;
        public bool ClientVisibility { get; set; }
        public string RequesterAvatarName { get; set; } = string.Empty;
        public string AdditionalProps { get; set; } = string.Empty;
        public string NotificationSubType { get; set; } = string.Empty;
        public int ShowAfterDays { get; set; }
        public int RepeatCount { get; set; }
        public int Priority { get; set; }
        public bool UseMessageTemplate { get; set; }
        public bool ForceReshow { get; set; }
        public bool DontAskAgain { get; set; }
        public NotificationMainCategory MainCategory { get; set; }
        public NotificationActionType NotificationAction { get; set; }

        /// <summary>
        /// Keys must match the NotificationTable column names.
        /// </summary>
        public Dictionary<string, object> GetProperties()
        {
            return new Dictionary<string, object>
            {
                { nameof(ID), ID },
                { nameof(FriendlyId), FriendlyId },
                { nameof(ToastTag), ToastTag },
                { nameof(ExpiryTimeStamp), ExpiryTimeStamp },
                { nameof(State), State },
                { nameof(Content), Content },
                { nameof(ContentRefreshTimeStamp), ContentRefreshTimeStamp },
                { nameof(ToastTimeStamp), ToastTimeStamp },
                { nameof(ScheduleAt), ScheduleAt },
                { nameof(ReshowCount), ReshowCount },
                { nameof(ReShowTimeDuration), ReShowTimeDuration },
                { nameof(Title), Title },
                { nameof(Category), Category },
                { nameof(SubCategory), SubCategory },
                { nameof(UrlDisplay), UrlDisplay },
                { nameof(PromotedPage), PromotedPage },
                { nameof(PromotedPageSecondLevel), PromotedPageSecondLevel },
                { nameof(Url), Url },
                { nameof(Level), Level },
                { nameof(Message), Message },
                { nameof(IsWarning), IsWarning ? 1 : 0 },
                { nameof(NotificationType), NotificationType },
                { nameof(IsUrlCommand), IsUrlCommand ? 1 : 0 },
                { nameof(IsRemoveCommand), IsRemoveCommand ? 1 : 0 },
                { nameof(ShownState), ShownState },
                { nameof(ActiveFromTimestamp), ActiveFromTimestamp },
                { nameof(EventId), EventId },
                { nameof(EventType), EventType },
                { nameof(OriginatedBy), OriginatedBy },
                { nameof(UserId), UserId },
                { nameof(CreatedAt), CreatedAt },
                { nameof(UpdatedAt), UpdatedAt },
                { nameof(RequesterClientId), RequesterClientId },
                { nameof(ReceiverClientId), ReceiverClientId },
                { nameof(ClientVisibility), ClientVisibility ? 1 : 0 },
                { nameof(RequesterAvatarName), RequesterAvatarName },
                { nameof(AdditionalProps), AdditionalProps },
                { nameof(NotificationSubType), NotificationSubType },
                { nameof(ShowAfterDays), ShowAfterDays },
                { nameof(RepeatCount), RepeatCount },
                { nameof(Priority), Priority },
                { nameof(UseMessageTemplate), UseMessageTemplate ? 1 : 0 },
                { nameof(ForceReshow), ForceReshow ? 1 : 0 },
                { nameof(DontAskAgain), DontAskAgain ? 1 : 0 },
                { nameof(MainCategory), (int)MainCategory },
                { nameof(NotificationAction), (int)NotificationAction },
            };
        }

        public void SetProperty(string propertyName, string value)
        {
            switch (propertyName)
            {
                case nameof(ID): ID = value; break;
                case nameof(FriendlyId): FriendlyId = value; break;
                case nameof(ToastTag): ToastTag = value; break;
                case nameof(Content): Content = value; break;
                case nameof(ScheduleAt): ScheduleAt = value; break;
                case nameof(Title): Title = value; break;
                case nameof(Category): Category = value; break;
                case nameof(SubCategory): SubCategory = value; break;
                case nameof(UrlDisplay): UrlDisplay = value; break;
                case nameof(PromotedPage): PromotedPage = value; break;
                case nameof(PromotedPageSecondLevel): PromotedPageSecondLevel = value; break;
                case nameof(Url): Url = value; break;
                case nameof(Level): Level = value; break;
                case nameof(Message): Message = value; break;
                case nameof(NotificationType): NotificationType = value; break;
                case nameof(EventId): EventId = value; break;
                case nameof(EventType): EventType = value; break;
                case nameof(OriginatedBy): OriginatedBy = value; break;
                case nameof(UserId): UserId = value; break;
                case nameof(RequesterClientId): RequesterClientId = value; break;
                case nameof(ReceiverClientId): ReceiverClientId = value; break;
                case nameof(RequesterAvatarName): RequesterAvatarName = value; break;
                case nameof(AdditionalProps): AdditionalProps = value; break;
                case nameof(NotificationSubType): NotificationSubType = value; break;
            }
        }

        /// <summary>
        /// Any nonzero value of a flag column reads as true.
        /// </summary>
        public void SetProperty(string propertyName, int value)
        {
            switch (propertyName)
            {
                case nameof(ExpiryTimeStamp): ExpiryTimeStamp = value; break;
                case nameof(State): State = value; break;
                case nameof(ContentRefreshTimeStamp): ContentRefreshTimeStamp = value; break;
                case nameof(ToastTimeStamp): ToastTimeStamp = value; break;
                case nameof(ReshowCount): ReshowCount = value; break;
                case nameof(ReShowTimeDuration): ReShowTimeDuration = value; break;
                case nameof(IsWarning): IsWarning = value != 0; break;
                case nameof(IsUrlCommand): IsUrlCommand = value != 0; break;
                case nameof(IsRemoveCommand): IsRemoveCommand = value != 0; break;
                case nameof(ShownState): ShownState = value; break;
                case nameof(ActiveFromTimestamp): ActiveFromTimestamp = value; break;
                case nameof(CreatedAt): CreatedAt = value; break;
                case nameof(UpdatedAt): UpdatedAt = value; break;
                case nameof(ClientVisibility): ClientVisibility = value != 0; break;
                case nameof(ShowAfterDays): ShowAfterDays = value; break;
                case nameof(RepeatCount): RepeatCount = value; break;
                case nameof(Priority): Priority = value; break;
                case nameof(UseMessageTemplate): UseMessageTemplate = value != 0; break;
                case nameof(ForceReshow): ForceReshow = value != 0; break;
                case nameof(DontAskAgain): DontAskAgain = value != 0; break;
                case nameof(MainCategory): MainCategory = (NotificationMainCategory)value; break;
                case nameof(NotificationAction): NotificationAction = (NotificationActionType)value; break;
            }
        }

        public void SetProperty(string propertyName, long value)
        {
            switch (propertyName)
            {
                case nameof(ExpiryTimeStamp): ExpiryTimeStamp = value; break;
                case nameof(State): State = (int)value; break;
                case nameof(ContentRefreshTimeStamp): ContentRefreshTimeStamp = value; break;
                case nameof(ToastTimeStamp): ToastTimeStamp = value; break;
                case nameof(ReshowCount): ReshowCount = (int)value; break;
                case nameof(ReShowTimeDuration): ReShowTimeDuration = value; break;
                case nameof(IsWarning): IsWarning = value != 0; break;
                case nameof(IsUrlCommand): IsUrlCommand = value != 0; break;
                case nameof(IsRemoveCommand): IsRemoveCommand = value != 0; break;
                case nameof(ShownState): ShownState = (int)value; break;
                case nameof(ActiveFromTimestamp): ActiveFromTimestamp = value; break;
                case nameof(CreatedAt): CreatedAt = value; break;
                case nameof(UpdatedAt): UpdatedAt = value; break;
                case nameof(ClientVisibility): ClientVisibility = value != 0; break;
                case nameof(ShowAfterDays): ShowAfterDays = (int)value; break;
                case nameof(RepeatCount): RepeatCount = (int)value; break;
                case nameof(Priority): Priority = (int)value; break;
                case nameof(UseMessageTemplate): UseMessageTemplate = value != 0; break;
                case nameof(ForceReshow): ForceReshow = value != 0; break;
                case nameof(DontAskAgain): DontAskAgain = value != 0; break;
                case nameof(MainCategory): MainCategory = (NotificationMainCategory)value; break;
                case nameof(NotificationAction): NotificationAction = (NotificationActionType)value; break;
            }
        }

        public void SetProperty(string propertyName, byte[] value)
        {
            throw new NotSupportedException();
        }
    }
}
