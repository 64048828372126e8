/*
 * Prism pub/sub event that delivers a single string payload to its subscribers.
 */
using Prism.Events;

namespace IXVEVO.Omen.Features.Services.Homepage.Prime.Module.Events
{
    public class NavigateToHomeFromLogin : PubSubEvent<string>
    {
    }
}
