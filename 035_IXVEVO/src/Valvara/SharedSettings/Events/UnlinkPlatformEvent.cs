/*
 * Paired Prism events: the start event carries a string, the finish event a bool result.
 */
using Prism.Events;

namespace IXVEVO.Omen.SharedSettings.Events
{
    public class StartUnlinkPlatformProcessEvent : PubSubEvent<string>
    {
    }

    public class FinishUnlinkPlatformProcessEvent : PubSubEvent<bool>
    {
        
    }
}
