/*
 * Mirrors the Win32 MSLLHOOKSTRUCT, so field order and sizes must match its native layout.
 */
namespace IXVEVO.Omen.Overlay.OverlayHelper
{
    public struct MouseLowLevelHookStruct
    {
        public Point pt;
        public int mouseData;
        public int flags;
        public int time;
        public nint dwExtraInfo;
    }
}
