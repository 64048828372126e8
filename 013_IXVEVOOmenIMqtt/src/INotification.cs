/*
 * Declares a notification message that extends IMessage with identity, origin, category,
 * requester, timing and visibility fields.
 */
namespace IXVEVO.Omen.IMqtt
{
    public interface INotification : IMessage
    {
        string NotificationId { get; set; }

        string UserId { get; set; }

        string OriginatedBy { get; set; }

        string Category { get; set; }

        string SubCategory { get; set; }

        IRequester Requester { get; set; }

        /// <summary>
        /// Both timestamps are plain strings, so no date format is enforced here.
        /// </summary>
        string CreatedAt { get; set; }

        string ExpirationTimestamp { get; set; }

        bool ClientVisibility { get; set; }
    }
}
