/*
 * Pub/sub event with no payload; subscribers receive only the notification.
 */
using IXVEVO.Omen.Core.Common.Events;

namespace IXVEVO.Omen.OmenBroadcastModule.Events
{
    public class TutorialButtonClickedEvent : OmenPubSubEventBase<TutorialButtonClickedEvent>
    {
    }
}
