/*
 * Macro filter choices: All (0), Keyboard (1), Mouse (2).
 */
namespace IXVEVO.Omen.Core.UI.Common.Enums
{
    public enum AccessoryMacroFilter
    {
        All = 0,
        Keyboard = 1,
        Mouse = 2,
    }
}
