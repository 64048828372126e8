/*
 * Event with no payload, raised when the login banner is ready.
 */
using Prism.Events;

namespace IXVEVO.Omen.Features.Services.Login.Management.Events
{
    public class LoginBannerReady : PubSubEvent { }
}
