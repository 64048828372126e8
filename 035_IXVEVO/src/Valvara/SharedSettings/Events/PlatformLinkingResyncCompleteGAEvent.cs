using IXVEVO.Valvara.SharedSettings.Models;
using Prism.Events;

namespace IXVEVO.Valvara.SharedSettings.Events
{
    public class PlatformLinkingResyncCompleteGAEvent : PubSubEvent<PlatformSuccessEventPayload>
    {
    }
}
