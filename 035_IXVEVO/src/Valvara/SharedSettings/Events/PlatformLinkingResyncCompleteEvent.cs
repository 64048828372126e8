/*
 * Prism event carrying a PlatformSuccessEventPayload, a platform string and a success flag.
 */
using IXVEVO.Omen.SharedSettings.Models;
using Prism.Events;

namespace IXVEVO.Omen.SharedSettings.Events
{
    public class PlatformLinkingResyncCompleteEvent : PubSubEvent<PlatformSuccessEventPayload>
    {
    }
}
