using IXVEVO.Omen.Features.Services.Profiles.Module.Model;
using Prism.Events;

namespace IXVEVO.Omen.Features.Services.Profiles.Module.Events
{
    /// <summary>
    /// Edit a given game profile
    /// </summary>
    public class GameProfileEditEvent : PubSubEvent<IGameProfile>
    {
    }
}
