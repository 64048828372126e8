using IXVEVO.Omen.Core.Common.Events;

namespace IXVEVO.Omen.Features.Services.Homepage.Prime.Module.Events
{
    /// <summary>
    /// Show Friends Event.
    /// </summary>
    public class ShowFriendsEvent : OmenPubSubEventBase<ShowFriendsEvent>
    {
    }
}
