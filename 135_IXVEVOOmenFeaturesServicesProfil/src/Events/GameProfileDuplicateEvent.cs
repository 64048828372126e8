using IXVEVO.Omen.Features.Services.Profiles.Module.Model;
using Prism.Events;

namespace IXVEVO.Omen.Features.Services.Profiles.Module.Events
{
    /// <summary>
    /// Duplicate a given profile
    /// </summary>
    public class GameProfileDuplicateEvent : PubSubEvent<IGameProfile>
    {
    }
}
