/*
 * A separate Prism event with the same payload type, to which subscribers subscribe independently.
 */
using IXVEVO.Omen.SharedSettings.Models;
using Prism.Events;

namespace IXVEVO.Omen.SharedSettings.Events
{
    public class PlatformLinkingResyncCompleteGAEvent : PubSubEvent<PlatformSuccessEventPayload>
    {
    }
}
