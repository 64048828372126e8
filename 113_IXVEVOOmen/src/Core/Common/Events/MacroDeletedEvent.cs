using System.Windows;

namespace IXVEVO.Omen.Core.Common.Events
{
    /// <summary>
    /// Notify other components about a Macro having been deleted.
    /// </summary>
    public class MacroDeletedEvent : OmenPubSubEventBase<MacroDeletedEvent, string>
    {
    }
}
