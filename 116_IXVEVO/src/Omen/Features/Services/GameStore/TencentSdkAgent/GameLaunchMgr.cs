/*
 * Starts, closes and lists Android apps and launches cloud games through NativeMethods calls,
 * turning each native return code into a bool by comparing it with kTcsBizErrorRetSuccess. A cloud
 * launch also starts a background task that polls the visible top-level windows for one whose
 * title equals the game name and whose process is TCGamer, and brings that window to the
 * foreground.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Features.Services.GameStore.Common.FileIpc;
using IXVEVO.Omen.Features.Services.GameStore.Common.Utility;

namespace IXVEVO.Omen.Features.Services.GameStore.TencentSdkAgent
{
    public class GameLaunchMgr
    {
        /// <summary>
        /// Being false and readonly, this makes LaunchMobileApp skip the running-app count check,
        /// so GetRunningAppList is not called on that path.
        /// </summary>
        private readonly bool _bCheckMobileAppRunningCount = false;//gaming toolbox will control running app count
        private readonly EngineMgr _engineMgr;
        public GameLaunchMgr(EngineMgr engineMgr)
        {
            _engineMgr = engineMgr;
        }

        ~GameLaunchMgr()
        {
        }

        /// <summary>
        /// Returns the package names of running Android apps, or null when the native call fails.
        /// </summary>
        public List<string> GetRunningAppList()
        {
            var ret = NativeMethods.AndroidGetRunningList(out var resultPtr);

            if (ret == (long)TencentCloudGameApiError.kTcsBizErrorRetSuccess)
            {
                // The native side hands back a pointer to a JSON array of strings; it must be read
                // into managed memory before AndroidReleasePtr frees it.
                var jsonStr = Marshal.PtrToStringAuto(resultPtr);

                var arrRunning = Serializer.DeserializeFromString<string[]>(jsonStr);

                //release memory before return
                var retReleasePtr = NativeMethods.AndroidReleasePtr(resultPtr);

                // A failed release is only logged; the list already read is still returned.
                if (retReleasePtr != (long)TencentCloudGameApiError.kTcsBizErrorRetSuccess)
                {
                    this.LogError($"GetRunningAppList return false", nameof(GetRunningAppList));
                }
                return new List<string>(arrRunning);

            }
            this.LogError($"AndroidGetRunningList return false with {ret}", nameof(GetRunningAppList));
            return null;
        }

        /// <summary>
        /// Item1 reports whether the native launch succeeded; Item2 carries a message only when the
        /// launch is refused before any native call.
        /// </summary>
        public Tuple<bool, string> LaunchMobileApp(string pkgName)
        {
            if (_bCheckMobileAppRunningCount && GetRunningAppList().Count >= 1)
            {
                return new(false, "Cannot launch more than 1 mobile game at same time!");
            }

            var extraInfo = new MobileAppLaunchExtraInfo();
            // The extra info is a freshly constructed MobileAppLaunchExtraInfo, serialized with
            // its default values.
            var strExtraInfo = Serializer.SerializeToString(extraInfo);
            var ret = NativeMethods.AndroidLaunchApp(pkgName, strExtraInfo);

            return new(ret == (long)TencentCloudGameApiError.kTcsBizErrorRetSuccess, string.Empty);
        }

        public Tuple<bool, string> CloseMobileApp(string pkgName)
        {
            var ret = NativeMethods.AndroidCloseApp(pkgName);
            return new(ret == (long)TencentCloudGameApiError.kTcsBizErrorRetSuccess, string.Empty);
        }

        /// <summary>
        /// The whole CloudAppInfo is serialized and passed to the SDK as the launch payload.
        /// </summary>
        public bool LaunchCloudApp(CloudAppInfo appInfo)
        {
            var strExtraInfo = Serializer.SerializeToString(appInfo);
            var ret = NativeMethods.CloudLaunchApp(strExtraInfo);
            // Window activation runs in the background whatever the launch result was, so this
            // method returns without waiting for the game window.
            this.MakeSureCloudAppActive(appInfo.game_name);
            return ret == (long)TencentCloudGameApiError.kTcsBizErrorRetSuccess;
        }


        private void MakeSureCloudAppActive(string gameName)
        {
            // Fire-and-forget task: it is not awaited, so any exception inside it is not seen by
            // LaunchCloudApp.
            Task.Run(async () =>
            {
                this.LogInfo("MakeSureCloudAppActive " + gameName + " Enter", "MakeSureCloudAppActive");
                await Task.Delay(1000);
                int nLoopCountMax = 10;
                while (true)
                {
                    // The post-decrement means the counter is tested at 10, 9, …, 0 before it
                    // fails at -1. That allows 11 attempts, 500 ms apart, after the first 1 s
                    // wait.
                    if (nLoopCountMax-- < 0)//must skip first premature judgment to avoid init error
                    {
                        this.LogError("MakeSureCloudAppActive cannot find game window.", nameof(MakeSureCloudAppActive));
                        break;
                    }

                    if (this.ActiveGameByHandle(gameName))
                    {
                        this.LogError($"MakeSureCloudAppActive finished with {nLoopCountMax}.", nameof(MakeSureCloudAppActive));
                        break;
                    }
                    await Task.Delay(500);
                }
                this.LogInfo("MakeSureCloudAppActive Exit", "MakeSureCloudAppActive");
            });
        }

        /// <summary>
        /// Returns true if any visible window with exactly this title belongs to a TCGamer process.
        /// It stops early once such a window is already in the foreground; otherwise it activates
        /// each match and keeps scanning.
        /// </summary>
        private bool ActiveGameByHandle(string gameName)
        {
            bool bFound = false;

            var bFirstGetActiveWindow = true;
            // When FindWindowEx finds a first top-level window, the loop walks siblings with
            // FindWindowEx. Otherwise it falls back to following GetWindow GW_CHILD links.
            var toplevelWindow = ProcessHelper.FindWindowEx(ProcessHelper.GetDesktopWindow(), IntPtr.Zero, null, null);
            if (toplevelWindow == IntPtr.Zero)
            {
                toplevelWindow = ProcessHelper.GetWindow(ProcessHelper.GetDesktopWindow(), ProcessHelper.GetWindowCmd.GW_CHILD);
                bFirstGetActiveWindow = false;
            }

            while (toplevelWindow != IntPtr.Zero)
            {
                // The handle is advanced before it is checked, so the window found by the lookup
                // above is never tested itself.
                if (bFirstGetActiveWindow)
                {
                    toplevelWindow = ProcessHelper.FindWindowEx(ProcessHelper.GetDesktopWindow(), toplevelWindow, null, null);
                }
                else
                {
                    toplevelWindow = ProcessHelper.GetWindow(toplevelWindow, ProcessHelper.GetWindowCmd.GW_CHILD);
                }
                if (ProcessHelper.IsWindowVisible(toplevelWindow))
                {
                    var strWindowsTitle = ProcessHelper.GetWindowText(toplevelWindow);

                    // The title must match gameName exactly (case-sensitive); blank titles are
                    // skipped.
                    if (string.IsNullOrWhiteSpace(strWindowsTitle) || strWindowsTitle != gameName)
                    {
                        continue;
                    }

                    var process = ProcessHelper.GetProcessByWindowHandle(toplevelWindow);

                    // Requiring the TCGamer process keeps other windows that happen to share the
                    // game's title from being activated.
                    if (process.ProcessName == "TCGamer")
                    {
                        bFound = true;
                        if (ProcessHelper.GetForegroundWindow() == toplevelWindow)
                        {
                            break;
                        }
                        ProcessHelper.ActivateWindow(toplevelWindow);
                    }
                }
            }

            return bFound;
        }
    }
}
