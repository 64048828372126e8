using IXVEVO.Omen.Features.Services.Profiles.Module.Model;
using Prism.Events;

namespace IXVEVO.Omen.Features.Services.Profiles.Module.Events
{
    /// <summary>
    /// Events that sets the current profile when the Create/Edit profile window opens
    /// </summary>
    public class SetProfileForProfileEditEvent : PubSubEvent<IGameProfile>
    {
    }
}
