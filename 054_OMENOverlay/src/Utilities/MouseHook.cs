/*
 * Win32 constants and struct layouts for low-level input hooks: mouse message ids, the hook type
 * ids 13 and 14, and the data passed to a mouse hook.
 */
using System;

namespace OMENOverlay.Utilities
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
        MouseHWheel = 0x20E
    }

    public enum HookType
    {
        LowLevelKeyboard = 13,
        LowLevelMouse = 14
    }

    public struct Point
    {
        public int x;
        public int y;
    }

    /// <summary>
    /// Field order must follow the native struct, because interop marshals a struct's fields in
    /// declaration order.
    /// </summary>
    public struct MouseLowLevelHookStruct
    {
        public Point pt;
        public int mouseData;
        public int flags;
        public int time;
        public IntPtr dwExtraInfo;
    }
}
