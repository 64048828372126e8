using Prism.Events;

namespace IXVEVO.Omen.Features.Services.Profiles.Module.Events
{
    /// <summary>
    /// Event triggered when the profile list changes
    /// </summary>
    public class ProfileListChanged : PubSubEvent<string> { }
}
