using Prism.Events;

namespace IXVEVO.Omen.Features.Services.Homepage.Menu.Module.Events
{
    /// <summary>
    /// Published with whether the homepage content came back from the cloud (false: the response was empty).
    /// </summary>
    public sealed class HasHomepageContentLoaded : PubSubEvent<bool> { }
}
