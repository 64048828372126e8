using IXVEVO.Omen.Core.Common.Events;

namespace IXVEVO.Omen.Core.UI.Common.Events
{
    /// <summary>
    /// Asks the Prime bar to open the in-game overlay.
    /// </summary>
    public class OverlaysLaunchEvent : OmenPubSubEventBase<OverlaysLaunchEvent>
    {
    }
}
