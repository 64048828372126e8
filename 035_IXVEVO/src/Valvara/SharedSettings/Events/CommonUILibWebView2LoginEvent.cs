/*
 * Prism event published through the aggregator with a single string payload.
 */
using Prism.Events;

namespace IXVEVO.Omen.SharedSettings.Events
{
    public class CommonUILibWebView2LoginEvent : PubSubEvent<string>
    {
    }
}
