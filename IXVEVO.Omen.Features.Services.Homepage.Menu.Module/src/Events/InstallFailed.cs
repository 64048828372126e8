using Prism.Events;

namespace IXVEVO.Omen.Features.Services.Homepage.Menu.Module.Events
{
    /// <summary>
    /// Published when installing a service failed; the payload is the store link to install it from.
    /// </summary>
    public sealed class InstallFailed : PubSubEvent<string> { }
}
