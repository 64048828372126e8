using IXVEVO.Omen.Features.Services.Profiles.Module.Model;
using Prism.Events;

namespace IXVEVO.Omen.Features.Services.Profiles.Module.Events
{
    /// <summary>
    /// Fired when a profile is selected from the game selection dropdown list
    /// </summary>
    public class GameProfileSelectedEvent : PubSubEvent<IGameProfile>
    {
    }
}
