/*
 * An internal Prism event carrying one MyGame, visible only inside this assembly.
 */
using Prism.Events;
using IXVEVO.Omen.Features.Services.Games.Module.Models;

namespace IXVEVO.Omen.Features.Services.Games.Module.Events
{
    internal class GameTileRecentlyAddedEvent : PubSubEvent<MyGame>
    {
    }
}
