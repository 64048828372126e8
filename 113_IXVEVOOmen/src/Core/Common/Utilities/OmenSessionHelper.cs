/*
 * Detects and terminates the application's own processes by executable name, either in any session
 * or only in the caller's session. The Is…Running properties and Kill… methods are thin wrappers
 * that pass one of five names from Constants to IsAppRunning or KillRunningApp. The plain
 * Is…Running forms look across all sessions, while the User forms and every Kill wrapper are
 * restricted to the session of the calling process.
 */
using IXVEVO.Omen.Core.Utilities;
using System.Linq;
using System.Diagnostics;

namespace IXVEVO.Omen.Core.Common.Utilities
{
    public class OmenSessionHelper
    {
        private static readonly string BACKGROUND_APP_NAME = Constants.BACKGROUND_APP_EXE_NAME;
        private static readonly string COMMAND_CENTER_APP_NAME = Constants.FOREGROUND_APP_EXE_NAME;
        private static readonly string BACKGROUND_APP_MONITOR_NAME = Constants.BACKGROUND_APP_MONITOR_EXE_NAME;
        private static readonly string BACKGROUND_OMEN_OVERLAY = Constants.BACKGROUND_APP_OMEN_OVERLAY_EXE_NAME;
        private static readonly string BACKGROUND_OVERLAY_HELPER = Constants.BACKGROUND_APP_OVERLAY_HELPER_EXE_NAME;

        public static bool IsOmenUiRunning => IsAppRunning(COMMAND_CENTER_APP_NAME);
        public static bool IsOmenBackgroundRunning => IsAppRunning(BACKGROUND_APP_NAME);
        public static bool IsOmenBgMonitorRunning => IsAppRunning(BACKGROUND_APP_MONITOR_NAME);

        public static bool IsUserOmenUiRunning => IsAppRunning(COMMAND_CENTER_APP_NAME, true);
        public static bool IsUserOmenBackgroundRunning => IsAppRunning(BACKGROUND_APP_NAME, true);
        public static bool IsUserOmenBgMonitorRunning => IsAppRunning(BACKGROUND_APP_MONITOR_NAME, true);
        public static bool IsUserOmenOverlayRunning => IsAppRunning(BACKGROUND_OMEN_OVERLAY, true);
        public static bool IsUserOverlayHelperRunning => IsAppRunning(BACKGROUND_OVERLAY_HELPER, true);

        public static bool IsAppRunning(string procName, bool currentUser = false)
        {
            bool isRunning;
            try
            {
                // GetProcessesByName matches the process name without its .exe extension and
                // returns an empty array when nothing matches.
                var processes = Process.GetProcessesByName(procName);
                if (currentUser)
                {
                    // Session ids separate interactive logons, so comparing against the caller's
                    // own session keeps another user's instance from counting.
                    int currentUserId = Process.GetCurrentProcess().SessionId;
                    processes = processes.Where(x => x.SessionId == currentUserId).ToArray();
                }
                isRunning = processes.Length > 0;
            }
            catch
            {
                // Any failure while querying processes is swallowed and reported as not running.
                isRunning = false;
            }

            return isRunning;
        }

        public static bool KillUserOmenBgMonitor()
        {
            return KillRunningApp(BACKGROUND_APP_MONITOR_NAME, true);
        }
        public static bool KillUserOmenBackground()
        {
            return KillRunningApp(BACKGROUND_APP_NAME, true);
        }
        public static bool KillUserOmenUi()
        {
            return KillRunningApp(COMMAND_CENTER_APP_NAME, true);
        }
        public static bool KillUserOmenOverlay()
        {
            return KillRunningApp(BACKGROUND_OMEN_OVERLAY, true);
        }
        public static bool KillUserOverlayHelper()
        {
            return KillRunningApp(BACKGROUND_OVERLAY_HELPER, true);
        }

        /// <summary>
        /// Always restricted to the caller's session when called through the Kill… wrappers, since
        /// they all pass currentUser as true.
        /// </summary>
        public static bool KillRunningApp(string procName, bool currentUser = false)
        {
            bool isKilled = false;
            try
            {
                foreach (var process in Process.GetProcessesByName(procName)
                    .Where(x => !currentUser || x.SessionId == Process.GetCurrentProcess().SessionId)
                    .Select(x => x))
                {
                    // Processes are killed one after another. If one Kill throws, the ones already
                    // killed stay killed, the rest are left running, and the method returns false.
                    process.Kill();
                }
                // This line is also reached when no process matches, so true means nothing failed,
                // not that anything was killed.
                isKilled = true;
            }
            catch
            {
                isKilled = false;
            }

            return isKilled;
        }
    }
}
