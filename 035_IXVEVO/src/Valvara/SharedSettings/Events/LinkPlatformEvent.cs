/*
 * Paired Prism events: the start event carries a string, the finish event a bool.
 */
using Prism.Events;

namespace IXVEVO.Omen.SharedSettings.Events
{
    public class StartLinkPlatformProcessEvent : PubSubEvent<string>
    {
    }

    public class FinishLinkPlatformProcessEvent : PubSubEvent<bool>
    {
    }
}
