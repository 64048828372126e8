using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace IXVEVO.Omen.Core.UI.Common.Models.AccessoryMacro.SoftwareMacro.InputSim
{
    /// <summary>
    /// Mouse events.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct MOUSEINPUT
    {
        /// <summary>
        /// The absolute position of the mouse, or the amount of motion since the last mouse event was generated, depending on the value of the dwFlags member.
        /// Absolute data is specified as the x coordinate of the mouse; relative data is specified as the number of pixels moved.
        /// </summary>
        public int X;

        /// <summary>
        /// The absolute position of the mouse, or the amount of motion since the last mouse event was generated, depending on the value of the dwFlags member.
        /// Absolute data is specified as the y coordinate of the mouse; relative data is specified as the number of pixels moved.
        /// </summary>
        public int Y;

        /// <summary>
        /// If dwFlags contains <c>MOUSEEVENTF_WHEEL</c>, <c>MOUSEEVENTF_XDOWN</c>, or <c>MOUSEEVENTF_XUP</c>, then mouseData specifies the amount of wheel movement.
        /// A positive value indicates that the wheel was rotated forward, away from the user; a negative value indicates that the wheel was rotated backward, toward the user.
        /// One wheel click is defined as <c>WHEEL_DELTA</c>, which is 120.
        /// 
        /// If dwFlags contains <c>MOUSEEVENTF_XDOWN</c> or <c>MOUSEEVENTF_XUP</c>, then mouseData specifies which X buttons were pressed or released.
        /// 
        /// If dwFlags contains neither <c>MOUSEEVENTF_WHEEL</c>, <c>MOUSEEVENTF_XDOWN</c>, nor <c>MOUSEEVENTF_XUP</c>, then mouseData should be zero.
        /// </summary>
        public uint MouseData;

        /// <summary>
        /// A set of bit flags that specify various aspects of mouse motion and button clicks.
        /// </summary>
        public uint Flags;

        /// <summary>
        /// The time stamp for the event, in milliseconds. If this parameter is 0, the system will provide its own time stamp.
        /// </summary>
        public uint Time;

        /// <summary>
        /// Additional value associated with the mouse event. An application calls GetMessageExtraInfo (https://docs.microsoft.com/en-us/windows/win32/api/winuser/nf-winuser-getmessageextrainfo) to obtain this extra information.
        /// </summary>
        public nint ExtraInfo;
    }
}
