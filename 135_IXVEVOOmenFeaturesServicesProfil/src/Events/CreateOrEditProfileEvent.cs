using IXVEVO.Omen.Features.Services.Profiles.Module.Model;
using Prism.Events;

namespace IXVEVO.Omen.Features.Services.Profiles.Module.Events
{
    /// <summary>
    /// Show the Create/Edit dialog for a give game profile
    /// </summary>
    public class CreateOrEditProfileEvent : PubSubEvent<IGameProfile>
    {
    }
}
