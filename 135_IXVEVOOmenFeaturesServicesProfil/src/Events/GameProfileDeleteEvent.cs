using IXVEVO.Omen.Features.Services.Profiles.Module.Model;
using Prism.Events;

namespace IXVEVO.Omen.Features.Services.Profiles.Module.Events
{
    /// <summary>
    /// Delete a given game profile
    /// </summary>
    public class GameProfileDeleteEvent : PubSubEvent<IGameProfile>
    {
    }
}
