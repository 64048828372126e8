using IXVEVO.Omen.Mqtt;
using Prism.Events;
using System;

namespace IXVEVO.Omen.Core.Mqtt.Background.DirectCallingEvents
{
    /// <summary>
    /// Raised for an incoming invite, carrying the caller and party ids.
    /// </summary>
    public class IncomingCallEvent : PubSubEvent<IncomingCallEventArgs>
    {
    }

    public sealed class IncomingCallEventArgs
    {
        public string UserId { get; set; }
        public string PartyId { get; set; } = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="IncomingCallEventArgs"/> class.
        /// </summary>
        /// <param name="userId"> Gamer Id of the incoming call requester. </param>
        /// <param name="partyId">Party Id of the incoming call party.</param>
        public IncomingCallEventArgs(string userId, string partyId)
        {
            UserId = userId ?? throw new ArgumentNullException(nameof(userId));
            PartyId = partyId ?? throw new ArgumentNullException(nameof(partyId));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IncomingCallEventArgs"/> class.
        /// </summary>
        public IncomingCallEventArgs(InviteNotification notification)
        {
            if (notification == null)
                throw new ArgumentNullException(nameof(notification));

            var requester = notification.Requester as Requester;

            // A requester that is not a Requester makes this cast null and throws
            // NullReferenceException, not ArgumentNullException.
            UserId = requester.UserId ?? throw new ArgumentNullException(nameof(UserId));
            // The party id is taken from the action URL, so an invite with no action or no URL is
            // rejected.
            PartyId = notification.Action?.Url ?? throw new ArgumentNullException("Url");
        }
    }
}
