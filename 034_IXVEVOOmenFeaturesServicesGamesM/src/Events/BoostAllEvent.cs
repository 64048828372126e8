/*
 * A Prism event that carries a single bool payload to its subscribers.
 */
using Prism.Events;

namespace IXVEVO.Omen.Features.Services.Games.Module.Events
{
    public class BoostAllEvent : PubSubEvent<bool>
    {
    }
}
