/*
 * Checks the Microsoft Store for this app every two hours in the background and writes to a
 * per-user registry value whether a mandatory update is waiting. StartMonitor creates the registry
 * key, sets the value to 0 and starts a fire-and-forget loop. On each pass the loop builds a
 * StoreContext bound to the process's main window, asks for the current app's product and its
 * package updates, and writes 1, 0 or -1. Every pass shares the key held in _rootKey, and the loop
 * runs until GetStarted becomes false.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;

using IXVEVO.Omen.Core.Common.Utilities;

using Microsoft.Win32;

using Windows.Services.Store;

namespace IXVEVO.Omen.Application.Background.App
{
	public class StoreUpdateHelper
	{
		/// <summary>
		/// This is the monitor loop's condition, and the loop only reads it after the current
		/// two-hour delay ends, so setting it to false does not stop polling at once.
		/// </summary>
		public static bool GetStarted { get; set; } = true;

		/// <summary>
		/// StartMonitor opens this once. If creating the key throws, it stays null: every later
		/// write is then skipped by the null-conditional calls, but polling still goes on.
		/// </summary>
		static RegistryKey _rootKey = null;

		/// <summary>
		/// 2 hours × 60 minutes × 60 seconds × 1000 = 7,200,000 milliseconds between checks.
		/// </summary>
		private const int TwoHoursPerMs = 7200000;
		/// <summary>
		/// Each pass makes a new context. It is given the main window handle through the COM
		/// interface below, because Store calls made from a desktop process need an owner window.
		/// </summary>
		private static StoreContext GetContext()
		{
			var context = StoreContext.GetDefault();

			var wnd = Process.GetCurrentProcess().MainWindowHandle;
			var initializeWithWindow = (IInitializeWithWindow)(object)context;
			initializeWithWindow.Initialize(wnd);
			return context;
		}

		/// <summary>
		/// This COM interop declaration lets the projected StoreContext object be cast so the
		/// window handle can be passed to it.
		/// </summary>
		[ComImport]
		[Guid("3E68D4BD-7135-4D10-8018-9FB6D9F33FA1")]
		[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		internal interface IInitializeWithWindow
		{
			void Initialize(IntPtr hwnd);
		}

		public static void StartMonitor()
		{
			try
			{
				_rootKey = Registry.CurrentUser.CreateSubKey("SOFTWARE\\IXVEVO\\OMEN Ally\\StoreUdpate");
				// The value starts at 0, so a 1 left from an earlier run is not read as current
				// before the first check finishes.
				_rootKey?.SetValue("Mandatory", 0);
			}
			catch (Exception ex)
			{
				OMENEventSource.Log.Error($"StoreUpdate: exception {ex.Message}");
			}

			// This is reached even when the registry step threw, so the monitor starts in both
			// cases.
			ExecuteMonitorTask();
		}
		private static void ExecuteMonitorTask()
        {
            _ = Task.Run(async () =>
            {
                while (StoreUpdateHelper.GetStarted)
                {
                    try
                    {
                        var context = GetContext();
                        StoreProductResult prod = await context.GetStoreProductForCurrentAppAsync();

                        if (prod != null)
                        {
                            var updates = await context.GetAppAndOptionalStorePackageUpdatesAsync();
                            // One mandatory package among the app and optional package updates is
                            // enough to write 1.
                            if (updates.Any(x => x.Mandatory))
                            {
                                _rootKey?.SetValue("Mandatory", 1);
                                OMENEventSource.Log.Info($"StoreUpdate: Mandatory detected");
                            }
                            else
                            {
                                _rootKey?.SetValue("Mandatory", 0);
                                OMENEventSource.Log.Info($"StoreUpdate: Mandatory no detected");
                            }

                        }
                        else
                        {
                            _rootKey?.SetValue("Mandatory", 0);
                            OMENEventSource.Log.Info($"StoreUpdate: Store product no detected");
                        }
                    }
                    catch (Exception ex)
                    {
                        // -1 marks a check that threw; 0 means no mandatory update and 1 means one
                        // is waiting.
                        _rootKey?.SetValue("Mandatory", -1);
                        OMENEventSource.Log.Info($"StoreUpdate: {ex.Message}");
                    }
                    finally
                    {
                        // The delay sits in finally, so a failed check still waits the full
                        // interval before the next try instead of looping at once.
                        await Task.Delay(TwoHoursPerMs); // Check every 2 hours
                    }
                }
            });
        }

    }
}
