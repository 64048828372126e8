/*
 * Macro categories with explicit values 0 to 4, with Custom first.
 */
namespace IXVEVO.Omen.Core.UI.Common.Enums
{
    public enum AccessoryMacroCategory
    {
        Custom = 0,
        Favorite = 1,
        PresetMedia = 2,
        PresetMouse = 3,
        PresetKeyboard = 4,
    }
}
