using IXVEVO.Omen.Core.Common.Events;

namespace IXVEVO.Omen.Core.UI.Common.Events
{
    /// <summary>
    /// Published with whether the home page's live content is to keep updating: true when the launch
    /// page loads, false when it unloads.
    /// </summary>
    public class KeepUpdatingChangedEvent : OmenPubSubEventBase<KeepUpdatingChangedEvent, bool>
    {
    }
}
