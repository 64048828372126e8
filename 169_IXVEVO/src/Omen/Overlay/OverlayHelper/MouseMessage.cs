/*
 * Win32 mouse message codes; NcMouseMove reports movement over a window's non-client area, such as
 * its title bar.
 */
namespace IXVEVO.Omen.Overlay.OverlayHelper
{
    public enum MouseMessage
    {
        NcMouseMove = 0xA0,
        MouseMove = 0x200,
        LButtonDown = 0x201,
        LButtonUp = 0x202,
        RButtonDown = 0x204,
        RButtonUp = 0x205,
        MouseWheel = 0x20A,
        MouseHWheel = 0x20E,
    }
}
