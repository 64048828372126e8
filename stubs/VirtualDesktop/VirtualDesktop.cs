// Stands in for WindowsDesktop.VirtualDesktop and WindowsDesktop.VirtualDesktopHelper (VirtualDesktop package):
// a virtual desktop known by its id, the current one, and moving a window of this process onto one,
// through the documented shell IVirtualDesktopManager.
using System;
using System.Runtime.InteropServices;

namespace WindowsDesktop
{
    public class VirtualDesktop
    {
        public Guid Id { get; }

        private VirtualDesktop(Guid id)
        {
            Id = id;
        }

        /// <summary>The desktop that holds the foreground window, i.e. the one the user sees.</summary>
        public static VirtualDesktop Current
        {
            get
            {
                Marshal.ThrowExceptionForHR(Native.Manager.GetWindowDesktopId(Native.GetForegroundWindow(), out Guid id));
                return new VirtualDesktop(id);
            }
        }
    }

    public static class VirtualDesktopHelper
    {
        public static void MoveToDesktop(IntPtr hWnd, VirtualDesktop virtualDesktop)
        {
            Guid id = virtualDesktop.Id;
            Marshal.ThrowExceptionForHR(Native.Manager.MoveWindowToDesktop(hWnd, ref id));
        }
    }

    internal static class Native
    {
        private static IVirtualDesktopManager _manager;

        internal static IVirtualDesktopManager Manager => _manager ??= (IVirtualDesktopManager)Activator.CreateInstance(
            Type.GetTypeFromCLSID(new Guid("aa509086-5ca9-4c25-8f95-589d3c07b48a"), true));

        [DllImport("user32.dll")]
        internal static extern IntPtr GetForegroundWindow();
    }

    [ComImport]
    [Guid("a5cd92ff-29be-454c-8d04-d82879fb3f1b")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IVirtualDesktopManager
    {
        [PreserveSig]
        int IsWindowOnCurrentVirtualDesktop(IntPtr topLevelWindow, out int onCurrentDesktop);

        [PreserveSig]
        int GetWindowDesktopId(IntPtr topLevelWindow, out Guid desktopId);

        [PreserveSig]
        int MoveWindowToDesktop(IntPtr topLevelWindow, ref Guid desktopId);
    }
}
