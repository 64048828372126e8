using Prism.Events;

namespace IXVEVO.Omen.Features.Services.Profiles.Module.Events
{
    /// <summary>
    /// Fired when we want to change profile modes as soon as the app loads
    /// (Ie change from manual after a boot)
    /// </summary>
    public class SetProfileModeEvent : PubSubEvent
    {
    }
}
