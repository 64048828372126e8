using Prism.Events;

namespace IXVEVO.Omen.Features.Services.Profiles.Module.Events
{
    /// <summary>
    /// Event triggered when a new profile has finished loading
    /// </summary>
    public class NewProfileFinishedLoading : PubSubEvent { }
}
