/*
 * When the game-store feature toggle is on, this background entry opens a file-based IPC channel
 * and starts two endless polling loops. One loop sends an UpgradeSilent request while the
 * "OmenTencentSdkAgent" process runs and the user has been idle past a registry-configured
 * threshold. The other loop relaunches AndrowsStore.exe hidden whenever that agent runs without
 * it. Incoming IPC messages come as start/end pairs: the start time is stored per game id or
 * package name, and on the matching end event the elapsed seconds go to analytics, labelled with
 * the current date. Both registry helpers share one lazily opened current-user key.
 */
using IXVEVO.Omen.Core.Background.Basic;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Features.Services.GameStore.Common.FileIpc;
using IXVEVO.Omen.Features.Services.GameStore.Common.Utility;
using IXVEVO.Omen.Features.Services.GameStore.Common;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Features.Services.GameStore.Background
{
    public class Entry : BaseEntry
    {
        /// <summary>
        /// Assigned on the background task in Initial before either monitor starts; calls go
        /// through ?. so a null proxy just skips the request.
        /// </summary>
        private IRpcMethods _fileIpcClientProxy = null;
        /// <summary>
        /// Opened by whichever Read method runs first; the Write methods use ?. and do nothing
        /// while it is still null.
        /// </summary>
        RegistryKey _rootKey = null;
        /// <summary>
        /// Maps package name to the time its installing state arrived; the entry is removed once
        /// the running state is reported.
        /// </summary>
        Dictionary<string, DateTime> _mapMobileGameDuration;
        /// <summary>
        /// Maps game id to its launch time; the entry is removed once the exit is reported.
        /// </summary>
        Dictionary<string, DateTime> _mapCloudGameDuration;

        /// <summary>
        /// Callback handed to the IPC client, which dispatches by message Id and ignores other ids;
        /// exceptions from the handlers, such as a failed deserialization, are logged rather than
        /// propagated.
        /// </summary>
        public void OnMessageReceived(IPCMessage retIpcMsg)
        {
            try
            {
                if (retIpcMsg != null)
                {
                    if (retIpcMsg.Id == IPCMessageType.RecordGameDuration)
                    {
                        RecordCloudGameDurationGA(retIpcMsg);
                    }
                    else if (retIpcMsg.Id == IPCMessageType.RecordMobileGameDuration)
                    {
                        RecordMobileGameDurationGA(retIpcMsg);
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingExtensions.LogError((object)this, "OnMessageReceived error with " + ex.Message, "OnMessageReceived");
            }
        }

        /// <summary>
        /// With the toggle off, no proxy, dictionaries or monitors are created, but base.Initial
        /// still runs and decides the result.
        /// </summary>
        public override bool Initial()
        {
            if (FeatureToggle.Instance.ShouldEnableGameStoreFeature())
            {
                // The dictionaries are created before the task that registers OnMessageReceived,
                // so they already exist when the first message arrives.
                _mapMobileGameDuration = new Dictionary<string, DateTime>();
                _mapCloudGameDuration = new Dictionary<string, DateTime>();

                // Not awaited, so Initial returns before the proxy exists and before the monitors
                // start.
                _ = Task.Run(() =>
                {
                    if (_fileIpcClientProxy == null)
                    {
                        _fileIpcClientProxy = FileIpcClient.GetServiceProxy<IRpcMethods>("FileIpc.BG.Messages", OnMessageReceived);
                    }
                    MonitorEngineUpgrade();
                    MonitorAndrowsStoreRunning();
                }).ConfigureAwait(false);
            }

            return base.Initial();
        }

        /// <summary>
        /// Returns the idle threshold in seconds. A missing value is first written as 60. A
        /// registry failure, or a stored value that is not an int (the cast throws), also yields
        /// 60.
        /// </summary>
        public int ReadTencentEngineUpgradeIdleTime()
        {
            var defaultIdleTime = 60;

            try
            {
                if (_rootKey == null)
                {
                    // CreateSubKey opens the key writable if it exists, otherwise creates it.
                    _rootKey = Registry.CurrentUser.CreateSubKey("SOFTWARE\\IXVEVO\\OMEN Ally\\GameStore\\");
                }

                if (Array.IndexOf(_rootKey.GetValueNames(), "UpgradeEngineIdleTime") < 0)
                {// value name is not existed
                    WriteTencentEngineUpgradeIdleTime(defaultIdleTime);
                }
                // The value was just ensured above, so the default argument matters only if it
                // vanished in between.
                return (int)_rootKey?.GetValue("UpgradeEngineIdleTime", defaultIdleTime);
            }
            catch (Exception ex)
            {
                LoggingExtensions.LogError((object)this, "ReadTencentEngineUpgradeIdleTime error with " + ex.Message, "ReadTencentEngineUpgradeIdleTime");
                return defaultIdleTime;
            }
        }

        public void WriteTencentEngineUpgradeIdleTime(int value)
        {
            _rootKey?.SetValue("UpgradeEngineIdleTime", value);
        }

        /// <summary>
        /// Same pattern as the idle time, with a default of 300 seconds between upgrade checks.
        /// </summary>
        public int ReadTencentEngineUpgradeCheckInterval()
        {
            var defaultCheckInterval = 300;

            try
            {
                if (_rootKey == null)
                {
                    _rootKey = Registry.CurrentUser.CreateSubKey("SOFTWARE\\IXVEVO\\OMEN Ally\\GameStore\\");
                }

                if (Array.IndexOf(_rootKey.GetValueNames(), "UpgradeEngineCheckInterval") < 0)
                {// value name is not existed
                    WriteTencentEngineUpgradeCheckInterval(defaultCheckInterval);
                }

                return (int)_rootKey?.GetValue("UpgradeEngineCheckInterval", defaultCheckInterval);
            }
            catch (Exception ex)
            {
                LoggingExtensions.LogError((object)this, "ReadTencentEngineUpgradeCheckInterval error with " + ex.Message, "ReadTencentEngineUpgradeCheckInterval");
                return defaultCheckInterval;
            }
        }

        public void WriteTencentEngineUpgradeCheckInterval(int value)
        {
            _rootKey?.SetValue("UpgradeEngineCheckInterval", value);
        }

        private void MonitorEngineUpgrade()
        {
            LoggingExtensions.LogInfo((object)this, "MonitorEngineUpgrade Enter", "MonitorEngineUpgrade");

            _ = Task.Run(async () =>
            {
                // Both settings are read once when the loop starts, so later registry edits take
                // effect only on restart; 300 becomes a 300000 ms delay.
                var checkUpgradeTime = ReadTencentEngineUpgradeCheckInterval() * 1000;
                var engineIdleTime = ReadTencentEngineUpgradeIdleTime();

                while (true)
                {
                    // GetIdleSecond is compared in seconds with the threshold. While both
                    // conditions keep holding, the request is resent every interval.
                    if (ProcessHelper.IsProcessRunning("OmenTencentSdkAgent") && Utilities.GetIdleSecond() > engineIdleTime)
                    {
                        _fileIpcClientProxy?.SilentUpgradeMobileEngineRequest(new IPCMessage() { Id = IPCMessageType.UpgradeSilent });
                    }
                    await Task.Delay(checkUpgradeTime);
                }
            });

            // Logged right after the loop is scheduled; the loop itself has no exit.
            LoggingExtensions.LogInfo((object)this, "MonitorEngineUpgrade Exit", "MonitorEngineUpgrade");
        }

        /// <summary>
        /// A Launching state stores or overwrites the start time, and Exited reports and clears it;
        /// other states are ignored. A second launch before the exit restarts the measurement.
        /// </summary>
        private void RecordCloudGameDurationGA(IPCMessage ipcMsg)
        {
            var cloudGameDurationState = Serializer.DeserializeFromString<CloudGameDurationState>(ipcMsg.Text);
            if (cloudGameDurationState.State == CloudGameState.Launching)
            {
                _mapCloudGameDuration[cloudGameDurationState.GameId] = DateTime.Now;
            }
            else if (cloudGameDurationState.State == CloudGameState.Exited)
            {
                if (_mapCloudGameDuration.ContainsKey(cloudGameDurationState.GameId))
                {
                    // Label is "<GameId>_<year>-<month>-<day>" with unpadded month and day, taken
                    // at exit time rather than launch time.
                    var strDateTime = string.Format("{0}_{1}-{2}-{3}", cloudGameDurationState.GameId, DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
                    var cloudGameGADuration = _mapCloudGameDuration[cloudGameDurationState.GameId];
                    var duration = DateTime.Now - cloudGameGADuration;
                    // The long cast truncates fractional seconds: a launch followed by an exit
                    // 330.9 seconds later reports 330.
                    GameStoreAnalytics.EventHitHasValue(GameStoreCommonLibStatics.GameStoreName, GameStoreCommonLibStatics.CloudGamePlayTime, strDateTime, (long)duration.TotalSeconds);

                    _mapCloudGameDuration.Remove(cloudGameDurationState.GameId);
                }
                else
                {
                    LoggingExtensions.LogError((object)this, "Cannot find the launched game " + cloudGameDurationState.GameId, "RecordCloudGameDurationGA");
                }
            }
        }

        /// <summary>
        /// Measures from the installing state to the running state for one package. A repeated
        /// installing state overwrites the start, and a running state with no stored start is
        /// logged as an error.
        /// </summary>
        private void RecordMobileGameDurationGA(IPCMessage ipcMsg)
        {
            var mobileGameDurationState = Serializer.DeserializeFromString<MobileGameDurationState>(ipcMsg.Text);
            if (mobileGameDurationState.State == MobileGameState.MobileGameInstalling)
            {
                // Keyed by package name, so separate packages are timed independently and
                // concurrently.
                _mapMobileGameDuration[mobileGameDurationState.PkgName] = DateTime.Now;
            }
            else if (mobileGameDurationState.State == MobileGameState.MobileGameRunning)
            {
                if (_mapMobileGameDuration.ContainsKey(mobileGameDurationState.PkgName))
                {
                    var strDateTime = string.Format("{0}_{1}-{2}-{3}", mobileGameDurationState.PkgName, DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
                    var mobileGameGADuration = _mapMobileGameDuration[mobileGameDurationState.PkgName];
                    var duration = DateTime.Now - mobileGameGADuration;
                    GameStoreAnalytics.EventHitHasValue(GameStoreCommonLibStatics.GameStoreName, GameStoreCommonLibStatics.MobileGamePlayTime, strDateTime, (long)duration.TotalSeconds);


                    _mapMobileGameDuration.Remove(mobileGameDurationState.PkgName);
                }
                else
                {
                    LoggingExtensions.LogError((object)this, "Cannot find the launched game " + mobileGameDurationState.PkgName, "RecordMobileGameDurationGA");
                }
            }
        }

        /// <summary>
        /// Returns false only when Start throws; the started process is not tracked afterwards.
        /// </summary>
        bool StartProcessWithoutWindow(string strExeName)
        {
            // With UseShellExecute true, the file is started through the shell, and the hidden
            // window style is a request to it.
            ProcessStartInfo startInfo = new ProcessStartInfo
            {
                UseShellExecute = true,
                WindowStyle = ProcessWindowStyle.Hidden,
                CreateNoWindow = true,
                FileName = strExeName
            };

            try
            {
                Process process = new Process
                {
                    StartInfo = startInfo,
                };
                process.Start();
                return true;
            }
            catch (Exception ex)
            {
                LoggingExtensions.LogError((object)this, "StartProcessWithoutWindow error with " + ex.Message, "StartProcessWithoutWindow");
                return false;
            }
        }

        void LaunchAndrowsStore()
        {
            // Expects AndrowsStore.exe in the directory that GetExePath returns.
            var sTargetPath = Path.Combine(Utilities.GetExePath(), "AndrowsStore.exe");
            if (StartProcessWithoutWindow(sTargetPath))
            {
                LoggingExtensions.LogInfo((object)this, sTargetPath + " has been started successfully.", "LaunchAndrowsStore");
            }
            else
            {
                LoggingExtensions.LogInfo((object)this, sTargetPath + " failed to start.", "LaunchAndrowsStore");
            }
        }

        /// <summary>
        /// Checks every 500 ms, so a failed launch is retried on the next pass while the agent is
        /// still running.
        /// </summary>
        private void MonitorAndrowsStoreRunning()
        {
            LoggingExtensions.LogInfo((object)this, "MonitorAndrowsStoreRunning Enter", "MonitorAndrowsStoreRunning");

            _ = Task.Run(async () =>
            {
                while (true)
                {
                    // Process names are given without the .exe extension.
                    if (ProcessHelper.IsProcessRunning("OmenTencentSdkAgent") && !ProcessHelper.IsProcessRunning("AndrowsStore"))
                    {
                        LaunchAndrowsStore();
                    }
                    await Task.Delay(500);
                }
            });

            LoggingExtensions.LogInfo((object)this, "MonitorAndrowsStoreRunning Exit", "MonitorAndrowsStoreRunning");
        }
    }
}
