using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Enums;

namespace IXVEVO.Omen.Core.UI.Common.Events
{
    /// <summary>
    /// Published by the main window when the shell switches between the regular and the compact
    /// (second display) appearance; the payload is the new appearance.
    /// </summary>
    public class ShellAppearanceChangedEvent : OmenPubSubEventBase<ShellAppearanceChangedEvent, ShellAppearanceEnum>
    {
    }
}
