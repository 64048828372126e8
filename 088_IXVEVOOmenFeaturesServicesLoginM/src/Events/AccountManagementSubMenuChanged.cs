/*
 * Event with no payload, raised when the account-management submenu changes.
 */
using Prism.Events;

namespace IXVEVO.Omen.Features.Services.Login.Management.Events
{
    public class AccountManagementSubMenuChanged : PubSubEvent { }
}
