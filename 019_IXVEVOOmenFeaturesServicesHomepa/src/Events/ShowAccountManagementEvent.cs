using IXVEVO.Omen.Core.Common.Events;

namespace IXVEVO.Omen.Features.Services.Homepage.Prime.Module.Events
{
    /// <summary>
    /// Show Account Management page Event.
    /// </summary>
    public class ShowAccountManagementEvent : OmenPubSubEventBase<ShowAccountManagementEvent>
    {
    }
}
