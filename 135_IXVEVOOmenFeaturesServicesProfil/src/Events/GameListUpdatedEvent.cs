using Prism.Events;

namespace IXVEVO.Omen.Features.Services.Profiles.Module.Events
{
    /// <summary>
    /// Indicates that a change was made to the game list (e.g., a favorite was selected)
    /// </summary>
    public class GameListUpdatedEvent : PubSubEvent
    {
    }
}
