using IXVEVO.Omen.Core.Common.Events;

namespace IXVEVO.Omen.Core.UI.Common.Events
{
    /// <summary>
    /// Published by the main window when it is activated (true) or deactivated (false).
    /// </summary>
    public class WindowActiveStateChange : OmenPubSubEventBase<WindowActiveStateChange, bool>
    {
    }
}
