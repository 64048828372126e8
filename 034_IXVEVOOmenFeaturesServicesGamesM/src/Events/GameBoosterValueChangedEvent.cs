using IXVEVO.Omen.Features.Services.Games.Module.Models;
using Prism.Events;

namespace IXVEVO.Omen.Features.Services.Games.Module.Events
{
    /// <summary>
    /// Publish/Subscriber event class to notify AnyGame of the change in GameBooster checkbox status for individual game
    /// </summary>
    public class GameBoosterValueChangedEvent : PubSubEvent<MyGame>
    {
    }
}
