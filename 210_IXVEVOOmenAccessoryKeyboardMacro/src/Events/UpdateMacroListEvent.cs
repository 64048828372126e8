/*
 * Declares a pub-sub event whose payload pairs a Commands value with untyped Data; subscribers
 * must cast Data to whatever each publisher sends.
 */
using IXVEVO.Omen.Core.Common.Events;

namespace IXVEVO.Omen.AccessoryKeyboardMacrosModule.Events
{
    public class UpdateMacroListEvent : OmenPubSubEventBase<UpdateMacroListEvent, UpdateMacroListEventArgs>
    {

    }

    public class UpdateMacroListEventArgs
    {
        public Commands Command;
        public object Data;
    }
    public enum Commands
    {
        AssignMacro,
        AssignDefault,
        AssignFailed
    }
}
