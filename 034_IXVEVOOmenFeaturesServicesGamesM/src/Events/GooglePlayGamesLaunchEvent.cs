/*
 * A Prism event with no payload; subscribers are invoked with no arguments.
 */
using Prism.Events;

namespace IXVEVO.Omen.Features.Services.Games.Module.Events
{
    public class GooglePlayGamesLaunchEvent : PubSubEvent
    {
    }
}
