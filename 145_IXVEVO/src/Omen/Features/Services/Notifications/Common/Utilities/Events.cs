/*
 * Declares two pub/sub event types on the shared event base: one whose payload type is object, and
 * one declared with no payload type argument.
 */
#nullable disable
using IXVEVO.Omen.Core.Common.Events;

namespace IXVEVO.Omen.Features.Services.Notifications.Common.Utilities
{
    public class SendToForegroundEvent : OmenPubSubEventBase<SendToForegroundEvent, object>
    {
        public SendToForegroundEvent() { }
    }

    public class SystemTrayUpdateEvent : OmenPubSubEventBase<SystemTrayUpdateEvent> { }
}
