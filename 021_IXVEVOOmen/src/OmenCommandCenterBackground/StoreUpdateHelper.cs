/*
 * Polls the Microsoft Store in the background and records in a per-user registry value whether a
 * pending update for the running app is mandatory. StartMonitor opens or creates the key, resets
 * the value to 0, and then starts a thread-pool loop that makes one pass every two hours while
 * GetStarted is true. Each pass writes 1 if any returned package update is mandatory, 0 if none is
 * or no store product comes back, and -1 if the query throws. The key handle lives in a shared
 * static field, and if opening it fails the loop still runs but writes nothing.
 */
using System;
using Windows.Services.Store;
using Windows.Foundation;
using System.Threading.Tasks;
using System.Linq;
using IXVEVO.Omen.Core.Common.Utilities;
using Microsoft.Win32;
using System.Diagnostics;
using System.Runtime.InteropServices;
namespace IXVEVO.Omen.OmenCommandCenterBackground
{
    public class StoreUpdateHelper
    {
        /// <summary>
        /// 2 h × 60 min × 60 s × 1000 ms = 7,200,000 ms, the wait after each pass.
        /// </summary>
        const int TwoHoursPerMs = 7200000;
        /// <summary>
        /// COM interface that lets a desktop process give the store context an owner window.
        /// </summary>
        [ComImport]
        [Guid("3E68D4BD-7135-4D10-8018-9FB6D9F33FA1")]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        internal interface IInitializeWithWindow
        {
            void Initialize(IntPtr hwnd);
        }
        /// <summary>
        /// A fresh default context is built on every pass and tied to the process's main window
        /// handle, which is zero when the process has no main window.
        /// </summary>
        private static StoreContext GetContext()
        {
            var context = StoreContext.GetDefault();
            var init = (IInitializeWithWindow)(object)context;
            init.Initialize(Process.GetCurrentProcess().MainWindowHandle);
            return context;
        }
        private static RegistryKey _rootKey = null;
        public static bool GetStarted { get; set; } = true;

        public static void StartMonitor()
        {
            try
            {
                // If this throws, _rootKey stays null and every later write is skipped through the
                // null-conditional calls.
                _rootKey = Registry.CurrentUser.CreateSubKey("SOFTWARE\\IXVEVO\\OMEN Ally\\StoreUdpate");
                _rootKey?.SetValue("Mandatory", 0);
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("StoreUpdate: exception " + ex.Message.ToString());
            }
            // Runs even when the registry setup failed.
            ExecuteMonitorTask();
        }

        private static void ExecuteMonitorTask()
        {
            // The task is neither awaited nor stored, so errors are handled only by the per-pass
            // catch below.
            var task = Task.Run(async () =>
            {
                // GetStarted is read only between passes, so clearing it takes effect after the
                // current delay of up to two hours.
                while (GetStarted)
                {
                    try
                    {
                        StoreContext context = GetContext();

                        StoreProductResult kbSub = await context.GetStoreProductForCurrentAppAsync();
                        if (kbSub != null)
                        {
                            var kbResult = await context.GetAppAndOptionalStorePackageUpdatesAsync();
                            if (kbResult.Any(x => x.Mandatory))
                            {
                                _rootKey?.SetValue("Mandatory", 1);
                                OMENEventSource.Log.Info("StoreUpdate: Mandatory detected");
                            }
                            else
                            {
                                _rootKey?.SetValue("Mandatory", 0);
                                OMENEventSource.Log.Info("StoreUpdate: Mandatory no detected");
                            }
                        }
                        else
                        {
                            _rootKey?.SetValue("Mandatory", 0);
                            OMENEventSource.Log.Info("StoreUpdate: Store product no detected");
                        }
                    }
                    catch (Exception e)
                    {
                        // -1 separates a failed check from a confirmed "no mandatory update" (0).
                        _rootKey?.SetValue("Mandatory", -1);
                        OMENEventSource.Log.Info("StoreUpdate: " + e.Message);
                    }
                    await Task.Delay(TwoHoursPerMs);
                }
            });
        }

    }
}
