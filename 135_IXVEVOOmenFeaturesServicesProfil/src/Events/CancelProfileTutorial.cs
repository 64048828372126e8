using Prism.Events;

namespace IXVEVO.Omen.Features.Services.Profiles.Module.Events
{
    /// <summary>
    /// Event triggered when Cancel button on tutorial screen
    /// </summary>
    public class CancelProfileTutorial : PubSubEvent { }
}
