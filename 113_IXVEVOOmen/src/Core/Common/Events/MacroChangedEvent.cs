using System.Windows;

namespace IXVEVO.Omen.Core.Common.Events
{
    /// <summary>
    /// Notify other components about a Macro having been changed.
    /// </summary>
    public class MacroChangedEvent : OmenPubSubEventBase<MacroChangedEvent, string>
    {
    }
}
