/*
 * Event carrying a string payload when the account identity provider changes.
 */
using Prism.Events;

namespace IXVEVO.Omen.Features.Services.Login.Management.Events
{
    public class AccountIdentityProviderChanged : PubSubEvent<string>
    {
    }
}
