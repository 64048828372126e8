using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Common.Utilities;

namespace IXVEVO.Omen.Features.Services.Games.Common.GameTracking
{
    /// <summary>
    /// Watches the desktop for the process trackers: a WinEvent hook reports each change of the
    /// foreground window, and a process poll reports each newly started process. Shared by all
    /// subscribers; it stops once the last one has unsubscribed.
    /// </summary>
    internal static class AppMonitor
    {
        private const uint WmQuit = 0x0012;

        private static readonly TimeSpan LaunchPollInterval = TimeSpan.FromSeconds(2);

        private static readonly object _lock = new object();

        private static readonly object _pollLock = new object();

        // Kept in a field so the delegate handed to native code is not collected.
        private static readonly WinEventProc _winEventProc = OnWinEvent;

        private static ForegroundAppChanged _foregroundAppChanged;

        private static AppLaunchedEventHandler _appLaunched;

        private static Thread _hookThread;

        private static uint _hookThreadId;

        private static Timer _launchTimer;

        private static HashSet<int> _knownProcesses = new HashSet<int>();

        private delegate void WinEventProc(IntPtr hWinEventHook, uint eventType, IntPtr hwnd, int idObject, int idChild, uint eventThread, uint eventTime);

        public static void Subscribe(ForegroundAppChanged handler)
        {
            lock (_lock)
            {
                _foregroundAppChanged += handler;
            }
        }

        public static void Unsubscribe(ForegroundAppChanged handler)
        {
            lock (_lock)
            {
                _foregroundAppChanged -= handler;
            }
        }

        public static void SubscribeBackgroundAppLaunched(AppLaunchedEventHandler handler)
        {
            lock (_lock)
            {
                _appLaunched += handler;
            }
        }

        public static void UnsubscribeBackgroundAppLaunched(AppLaunchedEventHandler handler)
        {
            lock (_lock)
            {
                _appLaunched -= handler;
            }
        }

        /// <summary>
        /// Starts the hook thread and the launch poll once; completes when the hook is set.
        /// </summary>
        public static Task StartMonitor()
        {
            lock (_lock)
            {
                if (_hookThread != null)
                {
                    return Task.CompletedTask;
                }

                var hookSet = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
                _hookThread = new Thread(() => RunHookLoop(hookSet)) { IsBackground = true, Name = "AppMonitor" };
                _hookThread.Start();
                _knownProcesses = GetProcessIds();
                _launchTimer = new Timer(CheckLaunchedApps, null, LaunchPollInterval, LaunchPollInterval);
                return hookSet.Task;
            }
        }

        /// <summary>
        /// Stops the hook thread and the launch poll when nobody is subscribed any more.
        /// </summary>
        public static void StopMonitor()
        {
            lock (_lock)
            {
                if (_hookThread == null || _foregroundAppChanged != null || _appLaunched != null)
                {
                    return;
                }

                PostThreadMessage(_hookThreadId, WmQuit, IntPtr.Zero, IntPtr.Zero);
                _launchTimer.Dispose();
                _launchTimer = null;
                _hookThread = null;
            }
        }

        /// <summary>
        /// Reports the window that has the focus now to the foreground subscribers.
        /// </summary>
        public static void GetForegroundProcess()
        {
            RaiseForegroundAppChanged(GetForegroundWindow());
        }

        /// <summary>
        /// Full path of the process image; empty when the process cannot be opened.
        /// </summary>
        public static string GetAppPath(int processId)
        {
            IntPtr process = OpenProcess((uint)ProcessAccess.QueryLimitedInformation, false, processId);

            if (process == IntPtr.Zero)
            {
                return string.Empty;
            }

            try
            {
                var path = new StringBuilder(1024);
                int size = path.Capacity;
                return QueryFullProcessImageName(process, 0, path, ref size) ? path.ToString() : string.Empty;
            }
            finally
            {
                CloseHandle(process);
            }
        }

        private static void RunHookLoop(TaskCompletionSource<bool> hookSet)
        {
            try
            {
                _hookThreadId = GetCurrentThreadId();
                IntPtr hook = SetWinEventHook((uint)WinEvent.SystemForeground, (uint)WinEvent.SystemForeground, IntPtr.Zero, _winEventProc, 0, 0, (uint)WinEventFlag.OutOfContext);
                hookSet.TrySetResult(hook != IntPtr.Zero);

                // Out-of-context hooks are delivered through this thread's message queue.
                while (GetMessage(out Msg msg, IntPtr.Zero, 0, 0) > 0)
                {
                    TranslateMessage(ref msg);
                    DispatchMessage(ref msg);
                }

                UnhookWinEvent(hook);
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error("AppMonitor hook failed: " + e.Message);
                hookSet.TrySetResult(false);
            }
        }

        private static void OnWinEvent(IntPtr hWinEventHook, uint eventType, IntPtr hwnd, int idObject, int idChild, uint eventThread, uint eventTime)
        {
            RaiseForegroundAppChanged(hwnd);
        }

        private static void RaiseForegroundAppChanged(IntPtr window)
        {
            if (window == IntPtr.Zero)
            {
                return;
            }

            GetWindowThreadProcessId(window, out uint processId);
            _foregroundAppChanged?.Invoke(GetAppPath((int)processId), (int)processId);
        }

        private static void CheckLaunchedApps(object state)
        {
            // A poll still running when the next one is due makes the next one skip.
            if (!Monitor.TryEnter(_pollLock))
            {
                return;
            }

            try
            {
                var current = GetProcessIds();
                foreach (int processId in current.Where(id => !_knownProcesses.Contains(id)))
                {
                    _appLaunched?.Invoke(new AppLaunchedEventArgs { ProcessId = processId });
                }

                _knownProcesses = current;
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error("AppMonitor launch poll failed: " + e.Message);
            }
            finally
            {
                Monitor.Exit(_pollLock);
            }
        }

        private static HashSet<int> GetProcessIds()
        {
            var ids = new HashSet<int>();
            foreach (var process in Process.GetProcesses())
            {
                ids.Add(process.Id);
                process.Dispose();
            }

            return ids;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct Msg
        {
            public IntPtr Hwnd;
            public uint Message;
            public IntPtr WParam;
            public IntPtr LParam;
            public uint Time;
            public int PointX;
            public int PointY;
        }

        [DllImport("user32.dll")]
        private static extern IntPtr SetWinEventHook(uint eventMin, uint eventMax, IntPtr hmodWinEventProc, WinEventProc lpfnWinEventProc, uint idProcess, uint idThread, uint dwFlags);

        [DllImport("user32.dll")]
        private static extern bool UnhookWinEvent(IntPtr hWinEventHook);

        [DllImport("user32.dll")]
        private static extern int GetMessage(out Msg lpMsg, IntPtr hWnd, uint wMsgFilterMin, uint wMsgFilterMax);

        [DllImport("user32.dll")]
        private static extern bool TranslateMessage(ref Msg lpMsg);

        [DllImport("user32.dll")]
        private static extern IntPtr DispatchMessage(ref Msg lpMsg);

        [DllImport("user32.dll")]
        private static extern bool PostThreadMessage(uint idThread, uint msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll")]
        private static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll")]
        private static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint processId);

        [DllImport("kernel32.dll")]
        private static extern uint GetCurrentThreadId();

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern IntPtr OpenProcess(uint desiredAccess, bool inheritHandle, int processId);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool QueryFullProcessImageName(IntPtr process, int flags, StringBuilder exeName, ref int size);

        [DllImport("kernel32.dll")]
        private static extern bool CloseHandle(IntPtr handle);
    }
}
