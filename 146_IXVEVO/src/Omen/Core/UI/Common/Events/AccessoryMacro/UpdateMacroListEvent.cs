using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Enums.AccessoryMacro;

namespace IXVEVO.Omen.Core.UI.Common.Events.AccessoryMacro
{
    public class UpdateMacroListEvent : OmenPubSubEventBase<UpdateMacroListEvent, UpdateMacroListEventArgs>
    {
    }

    public class UpdateMacroListEventArgs
    {
        public Commands Command;
        /// <summary>
        /// Untyped; publisher and subscribers must agree on its content for each Command.
        /// </summary>
        public object Data;
    }
}
