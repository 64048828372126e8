using Prism.Events;

namespace IXVEVO.Omen.OmenCommandCenterBackground.Events
{
    /// <summary>
    /// An event to change the visibility of the boost needed notification window in the background process
    /// </summary>
    public class ChangeBoostNotificationBgVisibilityEvent : PubSubEvent<bool>
    {
    }
}
