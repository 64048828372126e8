using Prism.Events;

namespace IXVEVO.Omen.Features.Services.Profiles.Module.Events
{
    /// <summary>
    /// Event triggered when a new profile is opened
    /// </summary>
    public class NewProfileOpened : PubSubEvent { }
}
