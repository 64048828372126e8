/*
 * Wraps native calls for a mobile engine and a cloud engine: it queries what is installed, checks
 * for and runs upgrades, starts installs, and tracks install status per engine and combined
 * download progress. Native queries return a string pointer, which is copied, deserialized and
 * then freed through AndroidReleasePtr. Install status is kept in a concurrent map keyed by engine
 * type. Outside callers fill it through AddOrUpdateEngineState and read it through
 * QueryEngineDownloadInstallStatus, and the install methods and StopAllDownloadEngineTask reset
 * it. The channel id passed to the native install and upgrade calls is fixed once, in the
 * constructor.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Core.Utilities.Extensions;
using IXVEVO.Omen.Core.Utilities.RegistryProvider;
using IXVEVO.Omen.Features.Services.GameStore.Common.FileIpc;
using IXVEVO.Omen.Features.Services.GameStore.Common.Utility;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Features.Services.GameStore.TencentSdkAgent
{
    public class EngineMgr
    {
        /// <summary>
        /// StopAllDownloadEngineTask sets this to true, and each install method sets it back to
        /// false when it starts.
        /// </summary>
        public bool IsUIExitSuspend { get; set; }
        private IRegistryService RegistryService { get; }

        private readonly object _upgradeEngineLock = new object();
        private readonly Action<IPCMessage, string> _callbackAction;
        /// <summary>
        /// Keyed by the download type's enum name, and holds only the latest progress value
        /// reported for each type.
        /// </summary>
        private readonly ConcurrentDictionary<string, double> _mapInstallMobileEngineProgress;
        /// <summary>
        /// Holds the current status per engine type. Install methods remove their own entry, and
        /// StopAllDownloadEngineTask clears all entries.
        /// </summary>
        private readonly ConcurrentDictionary<EngineType, int> _mapInstallingEngineTasks;
        private readonly bool _bEnableUpgradeEngine;
        /// <summary>
        /// Set inside the lock for the length of an upgrade check. It is read before taking the
        /// lock, so a second caller returns false at once instead of waiting.
        /// </summary>
        private bool _isUpgradingEngine;
        private readonly string _tencentStoreExePath;
        /// <summary>
        /// These package names are echoed back in QueryEngineDownloadInstallStatus results, chosen
        /// by engine type.
        /// </summary>
        private string _pkgNameAfterInstallMobileEngine = String.Empty;
        private string _pkgNameAfterInstallCloudEngine = String.Empty;
        /// <summary>
        /// The constructor replaces this initial value with the result of GetHPChannelID.
        /// </summary>
        private readonly uint _channelId = ValvaraChannelId;
        private readonly IOCCCommonStore _iocCommonStore = new OCCCommonStore();
        private static uint ValvaraChannelId => 2800100000;
        private static uint AllyChannelId => 7000;

        public EngineMgr(IRegistryService registryService, Action<IPCMessage, string> callbackAction, string tencentStoreExePath)
        {
            this.LogInfo("EngineMgr Constructor Enter");
            RegistryService = registryService;
            _tencentStoreExePath = tencentStoreExePath;
            IsUIExitSuspend = false;
            _callbackAction = callbackAction;
            _mapInstallMobileEngineProgress = new ConcurrentDictionary<string, double>();
            _mapInstallingEngineTasks = new ConcurrentDictionary<EngineType, int>();
            _bEnableUpgradeEngine = Common.FileIpc.Utilities.EnableGameStoreUpgradeEngineFeature;
            // This must run after RegistryService is assigned above, because GetHPChannelID reads
            // the registry through it. _iocCommonStore is already set by its field initializer.
            _channelId = GetHPChannelID();
            this.LogInfo("EngineMgr Constructor Exit");
        }

        ~EngineMgr()
        {
        }

        public List<InstalledEngineInfo> GetInstalledEngineInfo()
        {
            // The second out value is discarded. A code of 0 means success, and any other code
            // falls through to the null return.
            long nCode = NativeMethods.AndroidGetInstalledEngineInfo(out var ptrStr, out _);
            if (nCode == 0)
            {
                // The string is copied into managed memory here, so the native buffer can be
                // released afterwards.
                string strInfo = Marshal.PtrToStringAuto(ptrStr);
                this.LogInfo("AndroidGetInstalledEngineInfo return OK with " + strInfo);
                var enginInfo = Serializer.DeserializeFromString<InstalledEngineListInfo>(strInfo);
     
                long bRet = NativeMethods.AndroidReleasePtr(ptrStr);
                if (bRet != 0)
                {
                    this.LogError("AndroidReleasePtr return false");
                }

                // Callers treat a null from this method as "no information"; IsNeedUpgradeEngine
                // then reports that no upgrade is needed.
                return enginInfo.list;

            }
            this.LogError($"AndroidGetInstalledEngineInfo return false with {nCode}");
            return null;
        }

        public UpgradeEngineListInfo GetEngineUpgradeInfo()
        {
            long nCode = NativeMethods.AndroidGetEngineUpgradeInfo(_channelId, out var ptrStr, out _);
            if (nCode == 0)
            {
                string strInfo = Marshal.PtrToStringAuto(ptrStr);
                var enginInfo = Serializer.DeserializeFromString<UpgradeEngineListInfo>(strInfo);
                
                long bRet = NativeMethods.AndroidReleasePtr(ptrStr);
                if (bRet != 0)
                {
                    this.LogError("AndroidReleasePtr return false");
                }

                return enginInfo;
            }
            this.LogError($"AndroidGetEngineUpgradeInfo return false with {nCode}");
            return null;
        }

        public Tuple<bool, bool> IsMobileEngineInstalled()
        {
            var bInstalled = NativeMethods.AndroidIsEngineInstalled();
            // Item1 is the installed flag, and Item2 is whether an upgrade is needed. Item2 is
            // false whenever the upgrade feature is disabled. The version strings are discarded.
            var bNeedUpgradeEngine = IsNeedUpgradeEngine(out var strCurrentVersion, out var strUpgradeVersionVersion);

            return new Tuple<bool, bool>(bInstalled, bNeedUpgradeEngine);
        }

        public bool InstallMobileEngine(string strPkgName)
        {
            _pkgNameAfterInstallMobileEngine = strPkgName;
            this.IsUIExitSuspend = false;
            // Removes the previous status so a query does not show the old result until a new
            // state is added.
            _mapInstallingEngineTasks.TryRemove(EngineType.MobileEngine, out _);
            // The task's result is never awaited, so this method returns true as soon as the task
            // is queued. The native outcome appears only in the log.
            System.Threading.Tasks.Task<bool> result = System.Threading.Tasks.Task.Run(() =>
            {
                // The progress map is reset inside the task, just before the native install
                // starts, so GetTotalDownloadProgress counts only this install's reports.
                _mapInstallMobileEngineProgress.Clear();
                long nCode = NativeMethods.AndroidInstallEngine(_channelId);
                if (nCode == 0)
                {
                    this.LogInfo("AndroidInstallEngine true");
                    return true;
                }

                this.LogError("AndroidInstallEngine false");
                return false;
            });

            return true;
        }

        public List<QueryEngineDownloadInstallStatus> QueryEngineDownloadInstallStatus()
        {
            var engineInfo = new List<QueryEngineDownloadInstallStatus>();
            // Enumeration takes no lock on the map, so entries added or removed during the loop
            // may or may not appear.
            foreach (var current in _mapInstallingEngineTasks)
            {
                engineInfo.Add(new QueryEngineDownloadInstallStatus()
                {
                    Type = (int)current.Key,
                    Status = current.Value,
                    PkgName = current.Key == EngineType.MobileEngine
                        ? _pkgNameAfterInstallMobileEngine
                        : _pkgNameAfterInstallCloudEngine
                });
            }
            return engineInfo;
        }

        /// <summary>
        /// If upgrade engine then return true
        /// </summary>
        /// <param name="strCurrentVersion">current mobile engine version </param>
        /// <param name="strUpgradeVersionVersion">new mobile engine version</param>
        /// <returns>is upgrade engine</returns>
        private bool IsNeedUpgradeEngine(out string strCurrentVersion, out string strUpgradeVersionVersion)
        {
            // Both outputs stay empty unless a version mismatch is found.
            strCurrentVersion = "";
            strUpgradeVersionVersion = "";
            if (!_bEnableUpgradeEngine)
            {
                return false;
            }

            this.LogInfo("IsNeedUpgradeEngine Enter");
            var installedEngineInfo = GetInstalledEngineInfo();
            var upgradeEngineListInfo = GetEngineUpgradeInfo();
            var bNeedUpdate = false;

            if (upgradeEngineListInfo is null)
            {
                this.LogInfo("upgradeEngineListInfo is null");
                return bNeedUpdate;
            }

            if (installedEngineInfo is null)
            {
                this.LogInfo("installedEngineInfo is null");
                return bNeedUpdate;
            }

            // Any difference in version between matching types counts, not only a newer one. The
            // break leaves only the inner loop, so when several installed engines differ, the
            // outputs hold the last mismatch. For example, with A 1.0 and B 2.0 installed and A
            // 1.1 and B 2.1 offered, the outputs are "2.0" and "2.1".
            foreach (var installedEngine in installedEngineInfo)
            {
                foreach (var upgradeEngine in upgradeEngineListInfo.components)
                {
                    if (upgradeEngine.type == installedEngine.type && upgradeEngine.version != installedEngine.version)
                    {
                        //if upgrade version and installed version are not same, upgrade engine
                        bNeedUpdate = true;
                        strCurrentVersion = installedEngine.version;
                        strUpgradeVersionVersion = upgradeEngine.version;
                        this.LogInfo(
                            $"bNeedUpdate = true because {upgradeEngine.type}=>{upgradeEngine.version} > {installedEngine.version}");
                        break;
                    }
                }
            }

            this.LogInfo("IsNeedUpgradeEngine Exit");
            return bNeedUpdate;
        }

        /// <summary>
        /// Upgrade mobile engine to newer version
        /// </summary>
        public bool CheckUpgradeMobileEngine(bool bNeedNotify)
        {
            if (!_bEnableUpgradeEngine)
            {
                return false;
            }

            if (_isUpgradingEngine)
            {
                //ignore concurrency request
                return false;
            }

            // Callers that pass the flag check at the same moment are serialized here. The second
            // caller repeats the full check once the first has finished.
            lock (_upgradeEngineLock)
            {
                _isUpgradingEngine = true;
                this.LogInfo("CheckUpgradeMobileEngine Enter");
                bool bNeedUpdate = IsNeedUpgradeEngine(out var strCurrentVersion, out var strUpgradeVersionVersion);
                if (bNeedUpdate)
                {
                    this.LogInfo("AndroidUpgradeEngine Start");
                    // The work runs on a pool thread, but GetResult blocks until it finishes, so
                    // the caller waits, while holding the lock, through the start notification,
                    // the native upgrade and the completion notification.
                    bool bRet = Task.Run(() =>
                    {
                        if (bNeedNotify)
                        {
                            var t = new UpgradeMobileEngineStart()
                            {
                                IsNeedUpgrade = bNeedUpdate,
                                CurrentVersion = strCurrentVersion,
                                UpgradeVersion = strUpgradeVersionVersion
                            };
                            var sendText = Serializer.SerializeToString(t);
                            IPCMessage ipcResponse = new IPCMessage()
                            {
                                Id = IPCMessageType.UpgradeMobileEngineStart,
                                Text = sendText
                            };
                            _callbackAction(ipcResponse, "");
                        }

                        // The channel id chosen in the constructor selects what the native upgrade
                        // fetches. A code of 0 counts as success and is reported through the
                        // completion message.
                        var nCode = NativeMethods.AndroidUpgradeEngine(_channelId);
                        var bSucceeded = nCode == 0;
                        if (bNeedNotify)
                        {
                            var t = new UpgradeMobileEngineComplete()
                            {
                                IsSuccessed = bSucceeded,
                                ErrorMsg = ""
                            };
                            var sendText = Serializer.SerializeToString(t);
                            IPCMessage ipcResponse = new IPCMessage()
                            {
                                Id = IPCMessageType.UpgradeMobileEngineComplete,
                                Text = sendText
                            };
                            _callbackAction(ipcResponse, "");
                        }

                        return bSucceeded;
                    }).ConfigureAwait(false).GetAwaiter().GetResult();
                }

                this.LogInfo("CheckUpgradeMobileEngine Exit");
                _isUpgradingEngine = false;
                // Returns whether an upgrade was needed, not whether it succeeded; success is
                // reported only through the completion message.
                return bNeedUpdate;
            }
        }

        public bool IsCloudEngineInstalled()
        {
            var bInstalled = NativeMethods.CloudIsEngineInstalled();
            return bInstalled;
        }

        public bool InstallCloudEngine(string strPkgName)
        {
            this._pkgNameAfterInstallCloudEngine = strPkgName;
            this.IsUIExitSuspend = false;
            _mapInstallingEngineTasks.TryRemove(EngineType.CloudEngine, out _);
            // Unlike the mobile install, this call runs on the calling thread and returns the
            // native result directly.
            var nCode = NativeMethods.CloudInstallEngine();
            
            return nCode == 0;
        }

        public void StopAllDownloadEngineTask()
        {
            IsUIExitSuspend = true;
            // QueryEngineDownloadInstallStatus returns an empty list until a new state is added.
            _mapInstallingEngineTasks.Clear();
        }

        public void AddOrUpdateEngineState(EngineType type, int newState, int updatedState)
        {
            // A missing key gets newState, and an existing key gets updatedState regardless of its
            // current value. For example, calling (MobileEngine, 1, 2) twice stores 1 and then 2.
            _mapInstallingEngineTasks.AddOrUpdate(type, (key) => { return newState; },
                (key, existingVal) => { return updatedState; });
        }

        public double GetTotalDownloadProgress(AndroidDownloadEngineType type, double progress)
        {
            // Both factories store the new value, so a repeated report for a type replaces its
            // previous progress instead of adding to it.
            _mapInstallMobileEngineProgress.AddOrUpdate(type.ToString(), (key) => { return progress; },
                (key, existingVal) => { return progress; });
            double totalProgress = 0;
            foreach (var ele in _mapInstallMobileEngineProgress)
            {
                // Each stored value is weighted by one third. For example, two types at 60 and 30
                // give 30. Three types each at 100 give 100.
                totalProgress += (ele.Value) * (1.0 / 3.0);
            }

            return totalProgress;
        }


        private uint GetHPChannelID()
        {
            // A local server stack always uses the Valvara channel and never reads the registry.
            if (_iocCommonStore.CurrentStack == ServerStack.Local)
            {
                return ValvaraChannelId;
            }
            try
            {
                // Any exception from opening the key or reading the value falls to the catch,
                // which returns the Valvara channel.
                using (var subKey = RegistryService.GetOrCreateRegistryKey("SOFTWARE\\IXVEVO\\OMEN Ally\\GameStore\\", Microsoft.Win32.RegistryHive.CurrentUser,
                           false, Microsoft.Win32.RegistryView.Default))
                {
                    // A missing value counts as true, so the Valvara channel is the default; only
                    // an explicit false selects the Ally channel.
                    bool useValvaraChannelId = subKey.GetBooleanValue("HPChannelID", true);
                    // Both ids are already uint, so the cast does not change their values.
                    return (uint)(useValvaraChannelId ? ValvaraChannelId : AllyChannelId);
                }
            }
            catch (Exception ex)
            {
                this.LogError("GetHPChannelID error with " + ex.Message);
                // A failed registry read falls back to the same channel as the local stack and the
                // default registry case.
                return ValvaraChannelId;
            }
        }
    }
}
