using System.Windows.Controls;

namespace IXVEVO.Omen.Core.Common.Events
{
    /// <summary>
    /// Event sent when the user logs out
    /// </summary>
    public class LogoutEvent : OmenPubSubEventBase<LogoutEvent>
    {
    }
}
