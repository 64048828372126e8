using Prism.Events;

namespace IXVEVO.Valvara.SharedSettings.Events
{
    public class PlatformLinkingResyncEvent : PubSubEvent<string>
    {
    }
}
