/*
 * Submenu actions: New (0), Edit (1), Assign (2).
 */
namespace IXVEVO.Omen.Core.UI.Common.Enums
{
    public enum AccessoryMacroPopupSubMenuButton
    {
        New = 0,
        Edit = 1,
        Assign = 2,
    }
}
