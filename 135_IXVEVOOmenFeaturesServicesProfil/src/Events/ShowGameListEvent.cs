using IXVEVO.Omen.Features.Services.Profiles.Module.Model;
using Prism.Events;

namespace IXVEVO.Omen.Features.Services.Profiles.Module.Events
{
    /// <summary>
    /// Show the game list for a given game profile
    /// </summary>
    public class ShowGameListEvent : PubSubEvent<IGameProfile>
    {
    }
}
