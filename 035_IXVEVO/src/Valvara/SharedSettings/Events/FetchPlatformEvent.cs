/*
 * Two Prism events: one carries no payload, the other carries a string-to-string dictionary.
 */
using System.Collections.Generic;
using Prism.Events;

namespace IXVEVO.Omen.SharedSettings.Events
{
    public class FetchPlatformEvent : PubSubEvent
    {
    }
    
    public class FetchPlatformPayloadEvent : PubSubEvent<Dictionary<string, string>>
    {
    }
}
