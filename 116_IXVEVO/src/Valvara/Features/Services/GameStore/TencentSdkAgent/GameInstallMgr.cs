/*
 * Manages mobile app downloads through native Aria2 calls and app install and uninstall through
 * native Android calls, and reports state changes as IPC messages through the callback given to
 * the constructor. A download starts at once, or it goes into a waiting queue when two downloads
 * are already running; a background loop started by the constructor drains that queue every 500
 * ms. Each started download gets its own background monitor task. The task polls Aria2 for
 * progress, is kept in the running-task map under its Aria2 gid, and on completion goes through
 * NotifyDownloadComplete into InstallApp. Pause and cancel set a flag in a per-operation map that
 * makes the monitor exit, wait for the monitor to finish, then call Aria2. Per-package status,
 * progress and version are kept in a separate map that UpdateAppInstallStatus merges into and
 * QueryAppDownloadInstallStatus reads.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Features.Services.GameStore.Common.FileIpc;
using IXVEVO.Omen.Features.Services.GameStore.Common.Utility;

namespace IXVEVO.Omen.Features.Services.GameStore.TencentSdkAgent
{
    /// <summary>
    /// Methods run both on callers' threads and inside the background monitor tasks, so all shared
    /// state is held in concurrent collections.
    /// </summary>
    public class GameInstallMgr
    {
        /// <summary>
        /// Receives each outgoing IPC message together with its package name; it is also invoked
        /// from background tasks, not only from the caller's thread.
        /// </summary>
        private readonly Action<IPCMessage, string> _callbackAction;
        /// <summary>
        /// Gids whose pause is in progress. While a gid is present here, its monitor loop returns
        /// on the next pass. The value is the package name, and the entry is removed once the pause
        /// has been sent to Aria2.
        /// </summary>
        private readonly ConcurrentDictionary<string, string> _mapPauseDownloadAppTasks;
        /// <summary>
        /// Same role as the pause map, but for cancellation; the monitor treats both maps alike and
        /// exits when it finds its gid in either.
        /// </summary>
        private readonly ConcurrentDictionary<string, string> _mapCancelDownloadAppTasks;
        /// <summary>
        /// FIFO of download or resume requests deferred because two downloads were already running;
        /// each entry says whether to start fresh or resume a given gid.
        /// </summary>
        private readonly ConcurrentQueue<DownloadWaitingTaskInfo> _waitingDownloadQueue;
        /// <summary>
        /// Keyed by Aria2 gid, holding the package name and the monitor task. Its Count is what
        /// both the two-download limit check and the waiting-queue loop compare against 2.
        /// </summary>
        private readonly ConcurrentDictionary<string, DownloadingAppTaskInfo> _mapRunningDownloadAppTasks;
        /// <summary>
        /// Keyed by package name rather than gid, holding the latest known task id, status,
        /// progress and version for that package.
        /// </summary>
        private readonly ConcurrentDictionary<string, InstallingAppTaskInfo> _mapInstallingAppTasks;

        public GameInstallMgr(Action<IPCMessage,string> callbackAction)
        {
            _callbackAction = callbackAction;
            _mapPauseDownloadAppTasks = new ConcurrentDictionary<string, string>();
            _mapCancelDownloadAppTasks = new ConcurrentDictionary<string, string>();
            _mapRunningDownloadAppTasks = new ConcurrentDictionary<string, DownloadingAppTaskInfo>();
            _waitingDownloadQueue = new ConcurrentQueue<DownloadWaitingTaskInfo>();
            _mapInstallingAppTasks = new ConcurrentDictionary<string, InstallingAppTaskInfo>();
            // Started last, because the background loop immediately reads the running map and the
            // waiting queue, so both must already exist.
            MonitorWaitingDownloadQueue();
        }


        public List<InstalledAppInfo> GetInstalledAppList()
        {
            // On success the native call hands back a pointer to a string holding the
            // installed-app list, which is parsed and then released.
            var nRet = NativeMethods.AndroidGetInstalledApps(out var pAppListInfo);
            if (nRet == 0)
            {
                var strAppListInfo = Marshal.PtrToStringAuto(pAppListInfo);
                var appListInfo = Serializer.DeserializeFromString<InstalledAppListInfo>(strAppListInfo);
                // The pointer is released only after the string has been copied out and parsed; a
                // nonzero release result is logged but the parsed list is still returned.
                var result = NativeMethods.AndroidReleasePtr(pAppListInfo);
                if(result != 0)
                    this.LogError("AndroidGetInstalledApps return false");
                return appListInfo.list;
            }

            this.LogError($"AndroidGetInstalledApps return false with {nRet}");
            // Any nonzero native result yields null instead of an empty list.
            return null;
        }

        /// <summary>
        /// Returns true when the request was deferred, in which case the caller must not start it.
        /// With two gids in the running map, a third request is queued here and its package status
        /// becomes WaitingDownload.
        /// </summary>
        public bool IsDownloadAppNeedWait(DownloadQueueType type, MobileAppInfo appInfo, string taskId)
        {
            if (_mapRunningDownloadAppTasks.Count >= 2)
            {
                var downloadWaitingTaskInfo = new DownloadWaitingTaskInfo()
                {
                    downloadQueueType = type,
                    mobileAppInfo = appInfo,
                    taskId = taskId
                };
                _waitingDownloadQueue.Enqueue(downloadWaitingTaskInfo);

                // Progress -1 tells UpdateAppInstallStatus to keep any stored progress, or to use
                // 0 when the package has no entry yet.
                var strAppStatus = new AppInstallStatusInfo()
                {
                    pkgName = appInfo.pkg_name,
                    taskID = "",
                    installStatus = MobileAppInstallQueryStatus.WaitingDownload,
                    progress = -1,
                    version_code = appInfo.version_code,
                    version_name = appInfo.version_name
                };
                UpdateAppInstallStatus(strAppStatus);
                this.LogInfo ($"DownloadApp {appInfo.pkg_name} must wait since more than {2} downloading");
                return true;
            }
            return false;

        }

        /// <summary>
        /// Returns true both when the download started and when it was recognised as a duplicate or
        /// deferred; false only when Aria2 refused to add or start the task.
        /// </summary>
        public bool DownloadApp(MobileAppInfo appInfo)
        {
            // A request counts as a duplicate when its serialized form equals that of a waiting
            // entry, so every field of the app info must match, not just the package name.
            foreach (var downloadWaitingTaskInfo in _waitingDownloadQueue)
            {
                var strMobileAppInfoWaiting = Serializer.SerializeToString(downloadWaitingTaskInfo.mobileAppInfo);
                var strMobileAppInfoCurrrent = Serializer.SerializeToString(appInfo);

                if (strMobileAppInfoWaiting == strMobileAppInfoCurrrent)
                    return true;
            }
            
            // When called from the waiting-queue loop, the entry has already been dequeued, so it
            // cannot match itself above, yet it can be queued again here if the slots filled up
            // meanwhile.
            if(IsDownloadAppNeedWait(DownloadQueueType.NewDownload, appInfo, string.Empty))
                return true;

            var pUrl = Marshal.StringToHGlobalUni(appInfo.apk_url);
            // The target file is named after the package inside the Android download directory; an
            // empty string comes back when that path cannot be resolved or falls outside the
            // directory.
            var appPath = GetMobileAppDownloadPath(appInfo.pkg_name);
            var pDownloadPath = Marshal.StringToHGlobalUni(appPath);
            long nRet = 0;
            IntPtr pStrGid = IntPtr.Zero;
            try
            {
                nRet = NativeMethods.Aria2AddTask(pUrl, pDownloadPath, out pStrGid);
            }
            catch (Exception e)
            {
                this.LogError($"Aria2AddTask failed with {e.Message}");
                // Retrying happens only when a file already exists at the target path. The old
                // file is deleted first, and if it cannot be deleted, the next available file name
                // is used instead.
                if (File.Exists(appPath))
                {
                    try
                    {
                        File.Delete(appPath);
                    }
                    catch (Exception ex)
                    {
                        this.LogError($"Delete file {appPath} failed because {ex.Message}.");
                        appPath = Utilities.NextAvailableFilename(appPath);
                        pDownloadPath = Marshal.StringToHGlobalUni(appPath);
                    }

                    nRet = NativeMethods.Aria2AddTask(pUrl, pDownloadPath, out pStrGid);
                }
            }
            if (nRet != 0)
            {
                // The failure message carries an empty task id because no gid exists for this
                // attempt.
                NotifyDownloadTask("", appInfo.pkg_name, false, IPCMessageType.DownloadFailed);
                this.LogError("Failed to call Aria2AddTask");
                return false;
            }

            // The gid string identifies the Aria2 task from here on and is the key for the running
            // map and both pause and cancel maps.
            var strGid = Marshal.PtrToStringAuto(pStrGid);
            nRet = NativeMethods.Aria2StartTask(pStrGid);
            if (nRet != 0)
            {
                NotifyDownloadTask("", appInfo.pkg_name, false, IPCMessageType.DownloadFailed);
                this.LogError("Failed to call Aria2StartTask");
                return false;
            }

            NotifyDownloadTask(strGid, appInfo.pkg_name, true, IPCMessageType.DownloadAppTaskResponse);
            this.LogInfo("Aria2StartTask() return OK with " + strGid);

            // The monitor is registered in the running map before this method returns, which is
            // what makes later downloads see this slot as taken.
            MonitorDownloadAppStatus(strGid, appInfo);

            return true;
        }

        /// <summary>
        /// Builds root/appDir/pkgName, for example root "D:\" with dir "Mobile" and package "com.a"
        /// gives "D:\Mobile\com.a". The package name comes from outside, so the combined path is
        /// normalised and must stay below the download directory.
        /// </summary>
        private string GetMobileAppDownloadPath(string pkgName)
        {
            var strDiskPath = GetMobileDownloadRootPath();
            if (strDiskPath == string.Empty)
            {
                this.LogError("Failed to GetMobileDownloadRootPath");
                return string.Empty;
            }

            var mobileRootDir = GetMobileDownloadAppDir();
            if (mobileRootDir == string.Empty)
            {
                this.LogError("Failed to GetMobileDownloadAppDir");
                return string.Empty;
            }

            var downloadRootPath = Path.Combine(strDiskPath, mobileRootDir);
            var strDownloadPath = Path.Combine(downloadRootPath, pkgName);

            var fullRootPath = Path.GetFullPath(downloadRootPath);
            // The trailing separator keeps the prefix test from accepting a sibling folder, so
            // "D:\Mobile2\x" does not pass as being inside "D:\Mobile\".
            if (!fullRootPath.EndsWith(Path.DirectorySeparatorChar.ToString()))
                fullRootPath += Path.DirectorySeparatorChar;
            var fullDownloadPath = Path.GetFullPath(strDownloadPath);
            // A package name such as "..\x", or a rooted one that makes Path.Combine discard the
            // root, normalises to a path outside the directory and is rejected here.
            if (!fullDownloadPath.StartsWith(fullRootPath, StringComparison.OrdinalIgnoreCase))
            {
                this.LogError($"Download path for {pkgName} is outside {downloadRootPath}");
                return string.Empty;
            }

            // The un-normalised combined path is returned; the normalised form is used only for
            // the containment check.
            return strDownloadPath;
        }

        /// <summary>
        /// Runs the polling loop on a background task and returns true at once. The task's own
        /// result is true when it stopped for pause, cancel or completion, and false when Aria2
        /// could not be queried.
        /// </summary>
        public bool MonitorDownloadAppStatus(string strGid, MobileAppInfo appInfo)
        {
            var taskDownloadApp = Task.Run(async () =>
            {
                // Because of this delay, the AddOrUpdate at the end of the method normally runs
                // before the loop can reach NotifyDownloadComplete, which removes the same gid
                // from the running map.
                await Task.Delay(1000);

                var pStrGid = Marshal.StringToHGlobalUni(strGid);

                var strAppStatus = new AppInstallStatusInfo()
                {
                    pkgName = appInfo.pkg_name,
                    taskID = strGid,
                    installStatus = MobileAppInstallQueryStatus.DownloadApp,
                    progress = -1,
                    version_code = appInfo.version_code,
                    version_name = appInfo.version_name
                };
                UpdateAppInstallStatus(strAppStatus);

                var nDownloadCompletedLength = 0.0;
                double nDownloadTotalLength = 0;

                while (true)
                {
                    // Pause and cancel signal the monitor only through these maps;
                    // StopMonitorDownloadAppTask waits for this return before it talks to Aria2.
                    foreach (var mapPauseDownloadTask in _mapPauseDownloadAppTasks)
                    {
                        if (mapPauseDownloadTask.Key == strGid)
                        {
                            this.LogInfo("Puase complete the MonitorDownloadAppStatus " + strGid);
                            return true;
                        }
                    }
                    foreach (var mapCancelDownloadTask in _mapCancelDownloadAppTasks)
                    {
                        if (mapCancelDownloadTask.Key == strGid)
                        {
                            this.LogInfo("cancel complete the MonitorDownloadAppStatus " + strGid);
                            return true;
                        }
                    }

                    // Asks Aria2 for just these fields of the task, passed as a serialized string
                    // array.
                    string[] paramerrs = {"gid", "completedLength", "totalLength", "downloadSpeed", "errorCode"};
                    var paramsSerial = Serializer.SerializeToString(paramerrs);
                    var pParams = Marshal.StringToHGlobalUni(paramsSerial);
                    var result = NativeMethods.Aria2GetTaskInfo(pStrGid, pParams, out var pTaskInfo);
                    if (result != 0)
                    {
                        // A failed query ends the download as unsuccessful, which frees its
                        // running slot and reports DownloadComplete with failure.
                        this.LogError("Failed to call Aria2GetActiveTaskInfo");
                        NotifyDownloadComplete(strGid, appInfo, false);
                        return false;
                    }

                    if (pTaskInfo == IntPtr.Zero)
                    {
                        this.LogError("Failed to get Aria2GetActiveTaskInfo response");
                        NotifyDownloadComplete(strGid, appInfo, false);
                        return false;
                    }

                    var strAppDownloadInfo = Marshal.PtrToStringAuto(pTaskInfo);
                    var appDonwloadInfo = Serializer.DeserializeFromString<AppDownloadInfo>(strAppDownloadInfo);
                    // A reply without a result is skipped and the query is repeated on the next
                    // pass.
                    if (appDonwloadInfo.result == null)
                        continue;

                    var active = appDonwloadInfo.result;
                    if (active.gid == strGid)
                    {
                        // A nonzero Aria2 error code triggers a pause. The pause runs on a
                        // separate task because it blocks until this monitor task ends; the loop
                        // continues until it sees the pause flag and returns.
                        if (int.TryParse(active.errorCode, out var errorCode))
                        {
                            if (errorCode != 0)
                            {
                                this.LogError($"Failed to get Aria2 response with error code {errorCode}");
                                Task.Run(() => { PauseDownloadApp(strGid, appInfo.pkg_name); })
                                    .ConfigureAwait(false);

                                continue;
                            }
                        }

                        // While totalLength is "0" no ratio is computed, since dividing by zero
                        // would give a non-finite value. Otherwise the progress is a fraction, for
                        // example 524288 of 1048576 bytes gives 0.5.
                        if (active.totalLength != "0")
                        {
                            nDownloadCompletedLength = Convert.ToDouble(active.completedLength);
                            nDownloadTotalLength = Convert.ToDouble(active.totalLength);
                            var fCompleteRadio = nDownloadCompletedLength / nDownloadTotalLength;
                            NotifyDownloadProgress(strGid, appInfo.pkg_name,
                                fCompleteRadio);
                        }

                        await Task.Delay(500);
                    }

                    // Completion compares the byte counts as whole numbers, for example 1048576 of
                    // 1048576. Completion then reports progress as 100 rather than as a fraction,
                    // stores the file path on the app info and hands over to
                    // NotifyDownloadComplete.
                    if (nDownloadCompletedLength > 0 && nDownloadTotalLength > 0
                        && (long)nDownloadCompletedLength == (long)nDownloadTotalLength)
                    {
                        NotifyDownloadProgress(strGid, appInfo.pkg_name, 100);
                        var downloadPath = GetMobileAppDownloadPath(appInfo.pkg_name);
                        appInfo.file_path = downloadPath;
                        NotifyDownloadComplete(strGid, appInfo, true);
                        return true;
                    }
                }
            });

            // Both branches store the same value, so a resumed download replaces any earlier entry
            // for its gid with the new monitor task.
            _mapRunningDownloadAppTasks.AddOrUpdate(strGid,
                key => new DownloadingAppTaskInfo()
                {
                    pkgName = appInfo.pkg_name,
                    runningTask = taskDownloadApp
                },
                (key, existingVal) => new DownloadingAppTaskInfo()
                {
                    pkgName = appInfo.pkg_name,
                    runningTask = taskDownloadApp
                });
            return true;
        }

        /// <summary>
        /// Merges a new status into the per-package entry. Empty version fields and a negative
        /// progress are filled from the stored entry; without a stored entry, a negative progress
        /// becomes 0. The passed object itself is changed, so callers that reuse it see the merged
        /// values.
        /// </summary>
        public bool UpdateAppInstallStatus(AppInstallStatusInfo appInstallStatusInfo)
        {
            var notify = true;
            // A status identical to the stored one suppresses the notification below; this is what
            // keeps repeated DownloadApp progress updates from sending a message each time.
            if (_mapInstallingAppTasks.TryGetValue(appInstallStatusInfo.pkgName, out var InstallingAppTask))
                if (InstallingAppTask.mobileAppInstallQueryStatus == appInstallStatusInfo.installStatus)
                    notify = false;

            if (InstallingAppTask != null && string.IsNullOrEmpty(appInstallStatusInfo.version_code))
                appInstallStatusInfo.version_code = InstallingAppTask.version_code;

            if (InstallingAppTask != null && string.IsNullOrEmpty(appInstallStatusInfo.version_name))
                appInstallStatusInfo.version_name = InstallingAppTask.version_name;

            if (InstallingAppTask != null && appInstallStatusInfo.progress < 0)
                appInstallStatusInfo.progress = InstallingAppTask.progress;
            else if (appInstallStatusInfo.progress < 0)
                appInstallStatusInfo.progress = 0.0;

            _mapInstallingAppTasks.AddOrUpdate(appInstallStatusInfo.pkgName,
                key => new InstallingAppTaskInfo()
                {
                    taskId = appInstallStatusInfo.taskID,
                    mobileAppInstallQueryStatus = appInstallStatusInfo.installStatus,
                    progress = appInstallStatusInfo.progress,
                    version_code = appInstallStatusInfo.version_code,
                    version_name = appInstallStatusInfo.version_name
                },
                (key, existingVal) => new InstallingAppTaskInfo()
                {
                    taskId = appInstallStatusInfo.taskID,
                    mobileAppInstallQueryStatus = appInstallStatusInfo.installStatus,
                    progress = appInstallStatusInfo.progress,
                    version_code = appInstallStatusInfo.version_code,
                    version_name = appInstallStatusInfo.version_name
                });

            // A WaitingDownload message is sent for every new package and every change of status,
            // not only when the status is WaitingDownload.
            if (notify)
                NotifyWaitingDownload(appInstallStatusInfo.pkgName);
            return true;
        }

        /// <summary>
        /// Removing the entry drops the package from QueryAppDownloadInstallStatus results; false
        /// means no entry existed.
        /// </summary>
        public bool ClearAppInstallStatus(string pkgName)
        {
            return _mapInstallingAppTasks.TryRemove(pkgName, out var strInstallStatus);
        }

        /// <summary>
        /// Shared by the failed, started, paused, resumed and cancelled notifications; only the
        /// message type differs, and the error text is always empty.
        /// </summary>
        public bool NotifyDownloadTask(string strGid, string pkg_name, bool bSuccess, IPCMessageType ipcMessageType)
        {
            var response = new DownloadAppTaskResponse()
            {
                TaskId = strGid,
                PkgName = pkg_name,
                IsSuccessed = bSuccess,
                ErrorMsg = ""
            };
            var strResponse = Serializer.SerializeToString(response);
            var data = new IPCMessage()
            {
                Id = ipcMessageType,
                Text = strResponse
            };
            _callbackAction.Invoke(data, pkg_name);
            return true;
        }

        /// <summary>
        /// Records the progress in the status map first, with empty version fields so the stored
        /// version is kept, and then sends a separate DownloadProgress message with the same value.
        /// </summary>
        public bool NotifyDownloadProgress(string strGid, string pkg_name, double downloadProgress)
        {
            var strAppStatus = new AppInstallStatusInfo()
            {
                pkgName = pkg_name,
                taskID = strGid,
                installStatus = MobileAppInstallQueryStatus.DownloadApp,
                progress = downloadProgress,
                version_code = string.Empty,
                version_name = string.Empty
            };
            UpdateAppInstallStatus(strAppStatus);

            var appDownloadProgress = new DownloadAppProgress()
            {
                TaskId = strGid,
                PkgName = pkg_name,
                Progress = downloadProgress
            };
            var strDownloadProgress = Serializer.SerializeToString(appDownloadProgress);
            var data = new IPCMessage
            {
                Id = IPCMessageType.DownloadProgress,
                Text = strDownloadProgress
            };
            _callbackAction.Invoke(data, pkg_name);
            return true;
        }

        public bool NotifyDownloadComplete(string taskId, MobileAppInfo appInfo, bool bSuccess)
        {
            // The running entry is removed first, so the waiting-queue loop can start the next
            // download even while installation below is still running.
            _mapRunningDownloadAppTasks.TryRemove(taskId, out var downloadingAppTask);
            var InstallStatus = new AppInstallStatusInfo()
            {
                pkgName = appInfo.pkg_name,
                taskID = taskId,
                version_code = appInfo.version_code,
                version_name = appInfo.version_name
            };
            if (bSuccess)
            {
                InstallStatus.installStatus = MobileAppInstallQueryStatus.DownloadAppSuccess;
                InstallStatus.progress = 100;
            }
            else
            {
                InstallStatus.installStatus = MobileAppInstallQueryStatus.DownloadAppFaild;
                // Progress -1 on failure keeps whatever progress was stored last instead of
                // resetting it.
                InstallStatus.progress = -1;
            }

            UpdateAppInstallStatus(InstallStatus);

            var downloadResponse = new DownloadAppResponse()
            {
                TaskId = taskId,
                PkgName = appInfo.pkg_name,
                IsSuccessed = bSuccess,
                ErrorMsg = ""
            };
            var strResponse = Serializer.SerializeToString(downloadResponse);
            var data = new IPCMessage()
            {
                Id = IPCMessageType.DownloadComplete,
                Text = strResponse
            };
            _callbackAction.Invoke(data, appInfo.pkg_name);

            // On success the install runs synchronously on this thread, so the download monitor
            // stays busy until the native install call returns.
            if (bSuccess)
            {
                // The status object was already merged by the previous UpdateAppInstallStatus
                // call; only its status is changed before it is recorded again.
                InstallStatus.installStatus = MobileAppInstallQueryStatus.InstallApp;
                InstallStatus.progress = 100;
                UpdateAppInstallStatus(InstallStatus);
                
                var bRet = InstallApp(appInfo);
                var installResponse = new InstallAppResponse()
                {
                    PkgName = appInfo.pkg_name,
                    IsSuccessed = bRet
                };
                var strInstallStatus =
                    Serializer.SerializeToString(installResponse);
                var notifyData = new IPCMessage()
                {
                    Id = IPCMessageType.DownloadAppToInstallComplete,
                    Text = strInstallStatus
                };
                _callbackAction.Invoke(notifyData, appInfo.pkg_name);
            }

            // The result reflects the download, not the install; the install outcome is reported
            // only through the DownloadAppToInstallComplete message.
            return bSuccess;
        }

        /// <summary>
        /// Despite its name, this is called by UpdateAppInstallStatus on every status change,
        /// carrying only the package name.
        /// </summary>
        public bool NotifyWaitingDownload(string pkg_name)
        {
            var waitingDownloadJson = new WaitingDownloadAppResponse()
            {
                PkgName = pkg_name
            };

            var strMaxWaitingMsg =
                Serializer.SerializeToString(waitingDownloadJson);
            var notifyData = new IPCMessage()
            {
                Id = IPCMessageType.WaitingDownload,
                Text = strMaxWaitingMsg
            };
            _callbackAction.Invoke(notifyData, pkg_name);
            return true;
        }

        /// <summary>
        /// Both pause and cancel consult this before stopping a task, matching the gid and package
        /// name against the running map and the status map.
        /// </summary>
        private bool CanPauseCancel(string strGid, string pkgName)
        {
            var canPauseCancel = true;
            foreach (var mapAppTaskItem in _mapRunningDownloadAppTasks)
                if (mapAppTaskItem.Key == strGid && pkgName == mapAppTaskItem.Value.pkgName)
                {
                    foreach (var mapAppInstallItem in _mapInstallingAppTasks)
                        if (mapAppInstallItem.Key == pkgName
                            && mapAppInstallItem.Value.taskId == strGid
                            && mapAppInstallItem.Value.progress > 0.95)
                        {
                            canPauseCancel = false;
                        }
                    canPauseCancel = true;
                }
                return canPauseCancel;
        }

        public bool PauseDownloadApp(string strGid, string pkgName)
        {
            // An entry already in the pause map means a pause for this gid is under way, so a
            // second request returns at once without touching Aria2.
            if (_mapPauseDownloadAppTasks.ContainsKey(strGid))
                return true;

            var bRet = false;
            if (CanPauseCancel(strGid, pkgName))
            {
                // Sets the pause flag and blocks until the monitor task has exited; a missing
                // running entry is logged but the Aria2 pause is still attempted.
                var isFind = StopMonitorDownloadAppTask(strGid, pkgName, _mapPauseDownloadAppTasks);
                if(!isFind)
                    this.LogError($"PauseDownloadApp download task is not existed.");

                var taskPtr = Marshal.StringToHGlobalUni(strGid);
                var result = NativeMethods.Aria2PauseTask(taskPtr);
                bRet = result == 0;

                // Progress -1 keeps the stored progress, so a paused download still reports how
                // far it got.
                var appInstallStatus = new AppInstallStatusInfo()
                {
                    pkgName = pkgName,
                    taskID = strGid,
                    installStatus = MobileAppInstallQueryStatus.DownloadAppPause,
                    progress = -1,
                    version_code = string.Empty,
                    version_name = string.Empty
                };
                UpdateAppInstallStatus(appInstallStatus);
                
                if(!bRet)
                    this.LogError($"PauseDownloadApp::Aria2PauseTask failed with {result}.");

                // The flag must be cleared after pausing, or a monitor started later by resume
                // would find the gid here and exit immediately.
                _mapPauseDownloadAppTasks.TryRemove(strGid, out var val);
            }
            // DownloadPaused is sent with success true even when Aria2 refused the pause.
            NotifyDownloadTask(strGid, pkgName, true, IPCMessageType.DownloadPaused);

            return true;
        }
        /// <summary>
        /// A gid that still has a running monitor is treated as already resumed. Otherwise the
        /// resume may be queued, and when the slots are free, Aria2 restarts the same gid and a new
        /// monitor is started.
        /// </summary>
        public bool ResumeDownloadApp(string strGid, MobileAppInfo appInfo)
        {
            if (_mapRunningDownloadAppTasks.ContainsKey(strGid))
            {
                NotifyDownloadTask(strGid, appInfo.pkg_name, true, IPCMessageType.DownloadResumed);
                return true;
            }

            if(IsDownloadAppNeedWait(DownloadQueueType.ResumeDownload, appInfo, strGid))
                return true;
            
            var intPtr = Marshal.StringToHGlobalUni(strGid);

            var result = NativeMethods.Aria2StartTask(intPtr);
            var bRet = result == 0;

            if (bRet)
            {
                var strAppStatus = new AppInstallStatusInfo()
                {
                    pkgName = appInfo.pkg_name,
                    taskID = strGid,
                    installStatus = MobileAppInstallQueryStatus.DownloadApp,
                    progress = -1,
                    version_code = appInfo.version_code,
                    version_name = appInfo.version_name
                };
                UpdateAppInstallStatus(strAppStatus);
                MonitorDownloadAppStatus(strGid, appInfo);
            }
            else
            {
                this.LogError($"ResumeDownloadApp::Aria2StartTask failed with {result}.");
                // When Aria2 cannot restart the gid, a fresh download of the same app is started,
                // which will get a new gid.
                DownloadApp(appInfo);
            }

            NotifyDownloadTask(strGid, appInfo.pkg_name, true, IPCMessageType.DownloadResumed);

            // Returns the Aria2 result, so false is returned even when the fallback download above
            // started, and DownloadResumed is still sent with success true.
            return bRet;
        }

        public bool CancelDownloadApp(string strGid, string pkgName)
        {
            if (_mapCancelDownloadAppTasks.ContainsKey(strGid))
                return true;

            var bRet = false;
            // Follows the same flag-wait-call-clear order as PauseDownloadApp, but calls Aria2's
            // cancel.
            if (CanPauseCancel(strGid, pkgName))
            {
                var isFind = StopMonitorDownloadAppTask(strGid, pkgName, _mapCancelDownloadAppTasks);
                if(!isFind)
                    this.LogError($"CancelDownloadApp download task is not existed.");
                
                var taskPtr = Marshal.StringToHGlobalUni(strGid);
                var result = NativeMethods.Aria2CancelTask(taskPtr);
                bRet = result == 0;

                // Unlike a pause, a cancel stores progress 0 directly, so the package no longer
                // shows its previous progress.
                var strAppStatus = new AppInstallStatusInfo()
                {
                    pkgName = pkgName,
                    taskID = strGid,
                    installStatus = MobileAppInstallQueryStatus.DownloadAppCancel,
                    progress = 0,
                    version_code = string.Empty,
                    version_name = string.Empty
                };
                UpdateAppInstallStatus(strAppStatus);

                if(!bRet)
                    this.LogError($"CancelDownloadApp::Aria2PauseTask failed with {result}.");
                
                _mapCancelDownloadAppTasks.TryRemove(strGid, out var val);
            }
            NotifyDownloadTask(strGid, pkgName, true, IPCMessageType.DownloadCanceled);
            return true;
        }

        /// <summary>
        /// The flag is set before waiting because the monitor loop ends only when it finds its gid
        /// in one of these maps; waiting first would block forever.
        /// </summary>
        private bool StopMonitorDownloadAppTask(string strGid, string pkgName, ConcurrentDictionary<string, string> mapPauseCancelDownloadAppTasks)
        {
            mapPauseCancelDownloadAppTasks.AddOrUpdate(strGid,
                key => pkgName,
                (key, existingVal) => pkgName);

            // Iterates a snapshot so the removal below does not affect the loop.
            var arrayDownloadAppTask = _mapRunningDownloadAppTasks.ToArray();
            foreach (var mapDownloadAppTask in arrayDownloadAppTask)
            {
                if (mapDownloadAppTask.Key == strGid)
                {
                    // Blocks the calling thread until the monitor task returns, so after this the
                    // monitor can no longer send progress or completion messages for this gid.
                    mapDownloadAppTask.Value.runningTask.ConfigureAwait(false).GetAwaiter().GetResult();
                    _mapRunningDownloadAppTasks.TryRemove(strGid, out var downloadingAppTask);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The app info passed in is changed: its json_data is set to a serialized object with
        /// silent_install true, and then the whole app info is serialized and passed to the native
        /// install call.
        /// </summary>
        public bool InstallApp(MobileAppInfo appInfo)
        {
            var appSilentState = new AppInstallSilentState()
            {
                silent_install = true
            };
            appInfo.json_data = Serializer.SerializeToString(appSilentState);
            var strAppInfo = Serializer.SerializeToString(appInfo);
            var nRet = NativeMethods.AndroidInstallApp(appInfo.pkg_name, strAppInfo);
            return nRet == 0;
        }
        
        public bool UnInstallApp(string pkg_name)
        {
            // Running tasks are keyed by gid, so this compares the package name stored with each task.
            var arrayDownloadAppTask = _mapRunningDownloadAppTasks.ToArray();
            // Each running download of the package is cancelled, which stops its monitor before
            // the uninstall is recorded.
            foreach (var mapDownloadAppTask in arrayDownloadAppTask)
            {
                if(pkg_name == mapDownloadAppTask.Value.pkgName)
                {
                    CancelDownloadApp(mapDownloadAppTask.Key, mapDownloadAppTask.Value.pkgName);
                }
            }
            var appInstallStatus = new AppInstallStatusInfo()
            {
                pkgName = pkg_name,
                taskID = string.Empty,
                installStatus = MobileAppInstallQueryStatus.UninstallApp,
                progress = 0,
                version_code = string.Empty,
                version_name = string.Empty
            };
            UpdateAppInstallStatus(appInstallStatus);

            var nRet = NativeMethods.AndroidUnInstallApp(pkg_name);
            return nRet == 0;
        }

        /// <summary>
        /// Returns an empty string when the native call fails; GetMobileAppDownloadPath treats that
        /// as an unusable path.
        /// </summary>
        public string GetMobileDownloadRootPath()
        {
            var nRet = NativeMethods.AndroidDownloadRootPath(out var pDiskPath);
            if (nRet != 0)
                return string.Empty;
            var strDiskPath = Marshal.PtrToStringAuto(pDiskPath);
            return strDiskPath;
        }

        /// <summary>
        /// Same contract as the root path: empty on a nonzero native result.
        /// </summary>
        public string GetMobileDownloadAppDir()
        {
            var nRet = NativeMethods.AndroidDownloadAppDir(out var pDiskPath);
            if (nRet != 0)
                return string.Empty;
            var strDiskPath = Marshal.PtrToStringAuto(pDiskPath);
            return strDiskPath;
        }

        /// <summary>
        /// The second tuple item is always empty; only the boolean carries the native result.
        /// </summary>
        public Tuple<bool, string> UpgradeApp(string pkg_name)
        {
            var nRet = NativeMethods.AndroidUpgradeApp(pkg_name);
            return new Tuple<bool, string>(nRet == 0, string.Empty);
        }

        
        /// <summary>
        /// Copies the status map into a list, converting the status enum to its integer value and
        /// keeping the package name as the key.
        /// </summary>
        public List<QueryAppDownloadInstallStatus> QueryAppDownloadInstallStatus()
        {
            var arrayInstallAppStatus = new List<QueryAppDownloadInstallStatus>();

            foreach (var downloadAppStatus in _mapInstallingAppTasks)
            {
                arrayInstallAppStatus.Add(new QueryAppDownloadInstallStatus()
                {
                    PkgName = downloadAppStatus.Key,
                    TaskId = downloadAppStatus.Value.taskId,
                    Status = (int)downloadAppStatus.Value.mobileAppInstallQueryStatus,
                    Progress = downloadAppStatus.Value.progress
                });
            }
            return arrayInstallAppStatus;
        }

        public void PauseAllDownloadAppTask()
        {
            // The waiting queue is drained first and each package's status cleared, so the queue
            // loop cannot start these requests while running downloads are being paused.
            while (_waitingDownloadQueue.TryDequeue(out var info))
            {
                ClearAppInstallStatus(info.mobileAppInfo.pkg_name);
            } 
            // A snapshot is used because each pause removes its gid from the running map.
            var arrayDownloadAppTask = _mapRunningDownloadAppTasks.ToArray();
            foreach (var mapDownloadAppTask in arrayDownloadAppTask)
            {
                PauseDownloadApp(mapDownloadAppTask.Key, mapDownloadAppTask.Value.pkgName);
            }
        }

        /// <summary>
        /// Runs for the life of the object. Every 500 ms, while fewer than two downloads run, it
        /// takes at most one waiting request and either starts it fresh or resumes its stored gid.
        /// </summary>
        private void MonitorWaitingDownloadQueue()
        {
            _ = Task.Run(async () =>
            {
                while (true)
                {
                    if (_mapRunningDownloadAppTasks.Count < 2)
                    {
                        var bRet = _waitingDownloadQueue.TryDequeue(out var downloadWaitingTaskInfo);
                        if (bRet)
                        {
                            if (downloadWaitingTaskInfo.downloadQueueType == DownloadQueueType.NewDownload)
                            {
                                DownloadApp(downloadWaitingTaskInfo.mobileAppInfo);
                            }
                            else if (downloadWaitingTaskInfo.downloadQueueType == DownloadQueueType.ResumeDownload)
                            {
                                ResumeDownloadApp(downloadWaitingTaskInfo.taskId,
                                    downloadWaitingTaskInfo.mobileAppInfo);
                            }
                        }
                    }

                    await Task.Delay(500);
                }
            });
        }

        /// <summary>
        /// Every 500 ms this compares the installed-app list with the tracked packages. A package
        /// whose installed version code and name both match the tracked ones is reported through
        /// InstallAppToAppString with state 1003 and removed from the status map.
        /// </summary>
        private void MonitorInstallingQueue()
        {
            _ = Task.Run(async () =>
            {
                while (true)
                {
                    var arrayInstalledAppInfo = GetInstalledAppList();
                    foreach (var installedAppInfo in arrayInstalledAppInfo)
                    {
                        // A snapshot of the status map is taken because matching entries are
                        // removed inside this loop.
                        foreach (var mapInstallAppItem in _mapInstallingAppTasks.ToArray())
                        {
                            if (installedAppInfo.pkg_name == mapInstallAppItem.Key)
                            {
                                if(installedAppInfo.version_code == mapInstallAppItem.Value.version_code
                                   && installedAppInfo.version_name == mapInstallAppItem.Value.version_name)
                                {
                                    var notifyData = new InstallAppState()
                                    {
                                        PkgName = installedAppInfo.pkg_name,
                                        State = 1003
                                    };
                                    var strInstallStatus =
                                        Serializer.SerializeToString(notifyData);
                                    var ipcMsg = new IPCMessage()
                                    {
                                        Id = IPCMessageType.InstallAppToAppString,
                                        Text = strInstallStatus
                                    };
                                    _callbackAction.Invoke(ipcMsg, installedAppInfo.pkg_name);
                                    ClearAppInstallStatus(installedAppInfo.pkg_name);
                                }
                            }
                        }
                    }
                    await Task.Delay(500); 
                }
            });
        }
    }
}
