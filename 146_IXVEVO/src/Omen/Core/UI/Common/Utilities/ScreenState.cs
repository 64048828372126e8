/*
 * Remembers a window's position, size, maximized state and display in the registry under a
 * per-window subkey, and restores them only when the same display still has the same scale and
 * pixel size. SaveWindowState writes the normal (non-maximized) rectangle relative to the
 * display's working area. The constructor reads it back and adds the working-area origin again, so
 * the window lands at the same spot on that display even if the display's origin has moved. Both
 * sides build the subkey through SubKeyName, so they must be given the same window name.
 */
using IXVEVO.Omen.Core.Common.DPI;
using IXVEVO.Omen.Core.Common.Storage;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Common.WinSdk;
using System;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Threading;

namespace IXVEVO.Omen.Core.UI.Common.Utilities
{
    // Settings for restoring window location and status
    public class ScreenState
    {
        // Subkey for storing current screen values
        private const string RESTORE_SUBKEY = "Settings";

        private const string RESTORE_MAXIMIZED = "Maximized";

        // Value names
        private const string RESTORE_RECT = "RestoreRect";

        private const string RESTORE_DEVICE = "DisplayDevice";

        private const string RESTORE_SCALE = "Scale";

        private const string RESTORE_SCREEN_WIDTH = "ScreenDx";

        private const string RESTORE_SCREEN_HEIGHT = "ScreenDy";

        // Saved position
        public Rect RestoreRect { get; set; }
        // Saved window state
        public bool RestoreMaximized { get; set; }
        // Saved screen
        public System.Windows.Forms.Screen RestoreScreen { get; set; }
        // Saved screen scale
        public double RestoreScale { get; set; }

        public int RestoreScreenWidth { get; set; }
        public int RestoreScreenHeight { get; set; }


        /// <summary>
        /// Values are restored in stages. With no stored device name nothing is set. With a device
        /// that no longer exists, only RestoreMaximized is set. With a different scale or size,
        /// RestoreScreen is set but RestoreRect stays Rect.Empty. A missing or mistyped registry
        /// value throws and is swallowed, leaving whatever had already been assigned.
        /// </summary>
        public ScreenState(string windowName = null)
        {
            RestoreRect = Rect.Empty;

            try
            {
                string subkeyName = SubKeyName(windowName);
                RegistryStorage reg = new RegistryStorage("SOFTWARE\\IXVEVO\\OMEN Ally");
                
                // Get saved org information
                string displayDeviceRestore = (string)reg.GetValue(subkeyName, RESTORE_DEVICE);

                // At least the display must be valid
                if (!string.IsNullOrEmpty(displayDeviceRestore))
                {
                    // Get the remaining values
                    RestoreMaximized = (int)reg.GetValue(subkeyName, RESTORE_MAXIMIZED) == 1;

                    // Find the display and make sure it has the same size as original
                    System.Windows.Forms.Screen restoreScreen = System.Windows.Forms.Screen.AllScreens.FirstOrDefault(s => s.DeviceName == displayDeviceRestore);
                    if (restoreScreen != null)
                    {
                        double restoreScale = Double.Parse((string)reg.GetValue(subkeyName, RESTORE_SCALE));
                        int restoreScreenWidth = (int)reg.GetValue(subkeyName, RESTORE_SCREEN_WIDTH);
                        int restoreScreenHeight = (int)reg.GetValue(subkeyName, RESTORE_SCREEN_HEIGHT);

                        // Save screen
                        RestoreScreen = restoreScreen;

                        // Check for matching display metrics
                        if (DpiUtilities.GetScreenScale(restoreScreen) == restoreScale &&
                            restoreScreenWidth == restoreScreen.Bounds.Width &&
                            restoreScreenHeight == restoreScreen.Bounds.Height)
                        {
                            // Save scale
                            RestoreScale = restoreScale;
                            RestoreScreenWidth = restoreScreenWidth;
                            RestoreScreenHeight = restoreScreenHeight;

                            // Get position - will need to offset by working area
                            Rect restoreRect = Rect.Parse((string)reg.GetValue(subkeyName, RESTORE_RECT));
                            // Example: a stored left of 100 on a display whose working area starts
                            // at 1920 gives an absolute left of 2020; width and height are kept as
                            // stored.
                            RestoreRect = new Rect(restoreRect.Left + restoreScreen.WorkingArea.Left, restoreRect.Top + restoreScreen.WorkingArea.Top, restoreRect.Width, restoreRect.Height);
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Ignore all errors
            }
        }

        /// <summary>
        /// Saves window state for next run - should be called before Window is shut down
        /// </summary>
        /// <param name="window">Window to save</param>
        public static void SaveWindowState(Window window)
        {
            // A null window falls back to the application's main window, and that window's Name
            // then selects the subkey.
            if (window == null)
            {
                window = System.Windows.Application.Current.MainWindow;
            }

            string subkeyName = SubKeyName(window.Name);

            try
            {
                RegistryStorage reg = new RegistryStorage("SOFTWARE\\IXVEVO\\OMEN Ally");

                WindowInteropHelper wih = new WindowInteropHelper(window);
                IntPtr hwnd = wih.Handle;

                // Get the window's placement
                WINDOWPLACEMENT wp = new WINDOWPLACEMENT();
                // GetWindowPlacement requires length to be set to the structure size before the
                // call.
                wp.length = Marshal.SizeOf(wp);

                if (WinApi.GetWindowPlacement(hwnd, ref wp))
                {
                    System.Windows.Forms.Screen screen = System.Windows.Forms.Screen.FromHandle(hwnd);
                    reg.SetValue(subkeyName, RESTORE_DEVICE, screen.DeviceName);
                    reg.SetValue(subkeyName, RESTORE_SCALE, DpiUtilities.GetScreenScale(screen));
                    reg.SetValue(subkeyName, RESTORE_SCREEN_WIDTH, screen.Bounds.Width);
                    reg.SetValue(subkeyName, RESTORE_SCREEN_HEIGHT, screen.Bounds.Height);

                    // Need to save normal position - GetWindowPlacement returns absolute position
                    Rect rect = new Rect(wp.rcNormalPosition.left - screen.WorkingArea.Left, (wp.rcNormalPosition.top - screen.WorkingArea.Top), (wp.rcNormalPosition.right - wp.rcNormalPosition.left), wp.rcNormalPosition.bottom - wp.rcNormalPosition.top);
                    // Written with the invariant culture so Rect.Parse in the constructor reads it
                    // back the same way on any locale. Example: a normal rectangle from 2020,50 to
                    // 2820,650 on a working area at 1920,0 is stored as 100,50 with size 800x600.
                    reg.SetValue(subkeyName, RESTORE_RECT, rect.ToString(CultureInfo.InvariantCulture));
                    // Save maximized  / normal state
                    reg.SetValue(subkeyName, RESTORE_MAXIMIZED, (window.WindowState == WindowState.Maximized) ? 1 : 0);
                }
            }
            catch (NullReferenceException e)
            {
                OMENEventSource.Log.Error($"Invalid paraneters to SaveWindowState: {e}");
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Warn($"Unable to save screen state ({subkeyName}): {e}");
            }
        }

        /// <summary>
        /// Example: a window named MainWindow maps to Settings\MainWindow, while a null or empty
        /// name uses Settings itself, which every unnamed window then shares.
        /// </summary>
        private static string SubKeyName(string windowName)
        {
            string subkeyName = RESTORE_SUBKEY;
            if (!string.IsNullOrEmpty(windowName))
            {
                subkeyName = subkeyName + "\\" + windowName;
            }

            return subkeyName;
        }
    }
}
