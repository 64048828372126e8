/*
 * Values match the Win32 identifiers for low-level keyboard and mouse hooks.
 */
namespace IXVEVO.Omen.Overlay.OverlayHelper
{
    public enum HookType
    {
        LowLevelKeyboard = 13,
        LowLevelMouse = 14,
    }
}
