/*
 * Macro step kinds numbered 0 to 4, with Unknown pinned at 5.
 */
namespace IXVEVO.Omen.Core.UI.Common.Enums
{
    public enum AccessoryMacroKeyType
    {
        DelayTime = 0,
        KeyDown,
        KeyUp,
        MouseDown,
        MouseUp,
        Unknown = 5,
    }
}
