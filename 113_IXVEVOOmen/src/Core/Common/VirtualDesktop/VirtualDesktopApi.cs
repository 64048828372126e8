/*
 * Moves windows between Windows virtual desktops through the shell's COM interfaces, and asks the
 * main application window to switch desktops with a WM_COPYDATA message. DesktopManager fetches
 * every COM object once, in its static constructor, and Desktop uses them to move a window to a
 * held desktop or to the current one. VirtualDesktopSwitcher.SwitchToCurrentDesktop tries that
 * path first and falls back to the WindowsDesktop library when it reports failure.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Utilities;
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows;

namespace IXVEVO.Omen.Core.Common.VirtualDesktop
{
    /// <summary>
    /// A failure in the static constructor surfaces on first access as a
    /// TypeInitializationException; in Desktop.MoveToCurrentDesktop that is caught and turns into a
    /// false result.
    /// </summary>
    internal static class DesktopManager
    {
        internal static readonly VirtualDesktopApiForW11.IServiceProvider10 Shell;
        internal static readonly VirtualDesktopApiForW11.IVirtualDesktopManagerInternal VirtualDesktopManagerInternal;
        internal static readonly VirtualDesktopApiForW11.IVirtualDesktopManager VirtualDesktopManager;
        internal static readonly VirtualDesktopApiForW11.IApplicationViewCollection ApplicationViewCollection;
        internal static readonly VirtualDesktopApiForW11.IVirtualDesktopPinnedApps VirtualDesktopPinnedApps;

        static DesktopManager()
        {
            // The immersive shell object acts as the service provider: the internal manager, view
            // collection and pinned-apps objects are each fetched from it with QueryService, by a
            // service GUID and the GUID of the interface they are cast to.
            Shell = (VirtualDesktopApiForW11.IServiceProvider10)Activator.CreateInstance(Type.GetTypeFromCLSID(VirtualDesktopApiForW11.Guids.CLSID_ImmersiveShell));

            Guid serviceId = VirtualDesktopApiForW11.Guids.CLSID_VirtualDesktopManagerInternal;
            Guid interfaceId = typeof(VirtualDesktopApiForW11.IVirtualDesktopManagerInternal).GUID;
            VirtualDesktopManagerInternal = (VirtualDesktopApiForW11.IVirtualDesktopManagerInternal)Shell.QueryService(ref serviceId, ref interfaceId);

            // The public manager is created straight from its own CLSID rather than through
            // QueryService.
            VirtualDesktopManager = (VirtualDesktopApiForW11.IVirtualDesktopManager)Activator.CreateInstance(Type.GetTypeFromCLSID(VirtualDesktopApiForW11.Guids.CLSID_VirtualDesktopManager));

            // For the view collection, the service ID and the interface ID are the same GUID.
            serviceId = typeof(VirtualDesktopApiForW11.IApplicationViewCollection).GUID;
            interfaceId = typeof(VirtualDesktopApiForW11.IApplicationViewCollection).GUID;
            ApplicationViewCollection = (VirtualDesktopApiForW11.IApplicationViewCollection)Shell.QueryService(ref serviceId, ref interfaceId);

            serviceId = VirtualDesktopApiForW11.Guids.CLSID_VirtualDesktopPinnedApps;
            interfaceId = typeof(VirtualDesktopApiForW11.IVirtualDesktopPinnedApps).GUID;
            VirtualDesktopPinnedApps = (VirtualDesktopApiForW11.IVirtualDesktopPinnedApps)Shell.QueryService(ref serviceId, ref interfaceId);
        }
    }

    public class Desktop
    {
        /// <summary>
        /// Stays null when the public constructor is used; MoveToCurrentDesktop then reads the
        /// current desktop for windows of this process.
        /// </summary>
        private VirtualDesktopApiForW11.IVirtualDesktop desktop = null;

        [DllImport("user32.dll")]
        private static extern int GetWindowThreadProcessId(IntPtr hWnd, out int lpdwProcessId);

        [DllImport("user32.dll")]
        private static extern IntPtr GetForegroundWindow();

        private Desktop(VirtualDesktopApiForW11.IVirtualDesktop desktop) { this.desktop = desktop; }

        public Desktop() { }

        /// <summary>
        /// Each read builds a new wrapper, so it holds whatever desktop is current at that moment.
        /// </summary>
        public static Desktop Current => new Desktop(DesktopManager.VirtualDesktopManagerInternal.GetCurrentDesktop(IntPtr.Zero));

        /// <summary>
        /// Returns true only when the move call returned without throwing; a zero handle returns
        /// false without trying, and any exception is logged and gives false.
        /// </summary>
        public bool MoveToCurrentDesktop(IntPtr hWnd)
        {
            bool moved = false;
            if (hWnd != IntPtr.Zero)
            {
                try
                {
                    // The owning process picks the API: windows of this process go through the
                    // public manager by desktop ID, and other windows go through the internal
                    // manager by application view.
                    GetWindowThreadProcessId(hWnd, out int pid);
                    var process = Process.GetCurrentProcess();
                    if (process.Id == pid)
                    {
                        // With no held desktop, Current is read here, so the ID is the desktop
                        // that is current at the time of the call.
                        Guid desktopId = desktop?.GetId() ?? Current.desktop.GetId();
                        DesktopManager.VirtualDesktopManager.MoveWindowToDesktop(hWnd, ref desktopId);
                    }
                    else
                    {
                        // The view for the handle is looked up first, then handed to the internal
                        // manager together with the held desktop object.
                        DesktopManager.ApplicationViewCollection.GetViewForHwnd(hWnd, out VirtualDesktopApiForW11.IApplicationView view);
                        DesktopManager.VirtualDesktopManagerInternal.MoveViewToDesktop(view, desktop);
                    }
                    moved = true;
                }
                catch (Exception e)
                {
                    this.LogError($"MoveToCurrentDesktop exception={e}");
                }
            }
            return moved;
        }
    }

    public static class VirtualDesktopSwitcher
    {
        /// <summary>
        /// Mirrors the Win32 COPYDATASTRUCT layout: a caller-defined value, a byte count and a
        /// pointer to the data.
        /// </summary>
        public struct CopyDataStruct
        {
            public IntPtr dwData;
            public int cbData;
            public IntPtr lpData;
        }

        public static readonly int WM_COPYDATA = 0x4A;

        [DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        [System.Security.SuppressUnmanagedCodeSecurity]
        public static extern IntPtr SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, ref CopyDataStruct lParam);

        [DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        [System.Security.SuppressUnmanagedCodeSecurity]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        public static string COMMAND_SWITCH_DESKTOP => "COMMAND_SWITCH_DESKTOP";

        /// <summary>
        /// With sequential layout and CharSet.Auto, on Windows Name marshals as 128 UTF-16
        /// characters (256 bytes), followed by the two ints, so Marshal.SizeOf gives 264 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct DesktopSwitchCommand
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string Name;

            public int Pram1;

            public int Pram2;
        }

        /// <summary>
        /// Sends COMMAND_SWITCH_DESKTOP to the top-level window titled with the application name.
        /// SendMessage returns only after the receiving window has handled the message, so the
        /// unmanaged buffer is freed in finally after it has been read.
        /// </summary>
        public static void SendSwitchDesktopCommand()
        {
            IntPtr winHandle = FindWindow(null, IXVEVO.Omen.Core.Utilities.Constants.APPLICATION_NAME);
            DesktopSwitchCommand dsc = new DesktopSwitchCommand();
            // Pram1 and Pram2 stay 0, and the CopyDataStruct's dwData stays zero as well.
            dsc.Name = COMMAND_SWITCH_DESKTOP;
            int cbData = Marshal.SizeOf(dsc);
            var pDsc = Marshal.AllocHGlobal(cbData);
            try
            {
                Marshal.StructureToPtr(dsc, pDsc, true);

                CopyDataStruct cds = new CopyDataStruct();
                cds.cbData = cbData;
                cds.lpData = pDsc;

                if (winHandle != IntPtr.Zero)
                {
                    SendMessage(winHandle, VirtualDesktopSwitcher.WM_COPYDATA, IntPtr.Zero, ref cds);
                }
                else
                {
                    OMENEventSource.Log.Error("#VirtualDesktop : SendDesktopUpdate: Can't find OGH window ");
                }

                // Reads the last error of whichever marked call ran last: SendMessage, or
                // FindWindow when no window was found.
                int result = Marshal.GetLastWin32Error();
                if (result != 0)
                {
                    OMENEventSource.Log.Error($"#VirtualDesktp : SendDesktopUpdate: result={result}");
                }
            }
            finally
            {
                Marshal.FreeHGlobal(pDsc);
            }
        }

        /// <summary>
        /// First tries a Desktop that holds no desktop; if that returns false, moves the window
        /// with the WindowsDesktop library. WindowInteropHelper.Handle is zero before the native
        /// window exists, so in that case the first attempt returns false and the fallback gets the
        /// same zero handle.
        /// </summary>
        public static void SwitchToCurrentDesktop(Window win)
        {
            try
            {
                var vd = new Desktop();

                var moved = vd.MoveToCurrentDesktop(new System.Windows.Interop.WindowInteropHelper(win).Handle);
                if (!moved)
                {
                    WindowsDesktop.VirtualDesktopHelper.MoveToDesktop(new System.Windows.Interop.WindowInteropHelper(win).Handle, WindowsDesktop.VirtualDesktop.Current);
                }
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error($"#VirtualDesktop : SwitchToCurrentDesktop exception : {e.Message}");
            }
        }
    }
}
