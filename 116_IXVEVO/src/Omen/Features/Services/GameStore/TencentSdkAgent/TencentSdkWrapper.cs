/*
 * Exposes one object that the rest of the agent calls for engine, game-install and launch
 * operations, and forwards most calls unchanged to one of four managers. The constructor wires
 * them in a fixed order: CallbackMgr is created and initialized first, EngineMgr and
 * GameInstallMgr are built next, SetMgrs then links them back to CallbackMgr, and GameLaunchMgr is
 * built last on the same EngineMgr. EngineMgr's IsUIExitSuspend flag is the state shared with
 * callers: StopAllDownloadInstall sets it and RecoverAllDownloadInstall clears it.
 * CleanFileIpcFolder is the one method that touches file IPC directly instead of a manager.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Features.Services.GameStore.Common.Utility;
using System;
using System.Collections.Generic;

namespace IXVEVO.Omen.Features.Services.GameStore.TencentSdkAgent
{
    public class TencentSdkWrapper
    {
        private readonly EngineMgr      _engineMgr;

        private readonly CallbackMgr    _callbackMgr;

        private readonly GameInstallMgr _gameInstallMgr;

        private readonly GameLaunchMgr  _gameLaunchMgr;

        /// <summary>
        /// callbackActionBridge goes to CallbackMgr, EngineMgr and GameInstallMgr, but
        /// callbackActionBG goes only to CallbackMgr.
        /// </summary>
        public TencentSdkWrapper(Action<IPCMessage, string> callbackActionBridge, Action<IPCMessage, string> callbackActionBG, string tencentStoreExePath)
        {
            this.LogInfo("TencentSdkWrapper Constructor Enter");

            _callbackMgr    = new CallbackMgr(callbackActionBridge, callbackActionBG);
            // Init runs before the engine and install managers exist, so CallbackMgr receives
            // those managers only later through SetMgrs.
            _callbackMgr.Init();

            var registryProvider    = new Core.Utilities.RegistryProvider.WindowsRegistryService();

            _engineMgr      = new EngineMgr(registryProvider, callbackActionBridge, tencentStoreExePath);

            _gameInstallMgr = new GameInstallMgr(callbackActionBridge);

            // This call needs both managers to be constructed, which is why it follows them rather
            // than the CallbackMgr setup.
            _callbackMgr.SetMgrs(_engineMgr, _gameInstallMgr);

            // The launch manager gets the same EngineMgr instance, so engine state is shared
            // across install, callback and launch paths.
            _gameLaunchMgr  = new GameLaunchMgr(_engineMgr);

            this.LogInfo("TencentSdkWrapper Constructor Exit");
        }

        ~TencentSdkWrapper()
        {

        }

        /// <summary>
        /// The pair comes back exactly as EngineMgr produced it; what each of the two flags means
        /// is decided there.
        /// </summary>
        public Tuple<bool, bool> IsMobileEngineInstalled()
        {
            return _engineMgr.IsMobileEngineInstalled();
        }

        public bool InstallMobileEngine(string strPkgName)
        {
            return _engineMgr.InstallMobileEngine(strPkgName);
        }

        public List<InstalledAppInfo> GetInstalledAppList()
        {
            return _gameInstallMgr.GetInstalledAppList();
        }

        public List<string> GetRunningAppList()
        {
            return _gameLaunchMgr.GetRunningAppList();
        }

        public bool DownloadApp(MobileAppInfo appInfo)
        {
            return _gameInstallMgr.DownloadApp(appInfo);
        }

        public bool PauseDownloadApp(string strGid, string pkgName)
        {
            return _gameInstallMgr.PauseDownloadApp(strGid, pkgName);
        }

        public bool ResumeDownloadApp(string strGid, MobileAppInfo appInfo)
        {
            return _gameInstallMgr.ResumeDownloadApp(strGid, appInfo);
        }

        public bool CancelDownloadApp(string strGid, string pkgName)
        {
            return _gameInstallMgr.CancelDownloadApp(strGid, pkgName);
        }

        public bool InstallApp(MobileAppInfo appInfo)
        {
            return _gameInstallMgr.InstallApp(appInfo);
        }

        public Tuple<bool, string> LaunchMobileApp(string pkgName)
        {
            return _gameLaunchMgr.LaunchMobileApp(pkgName);
        }

        public bool UnInstallApp(string pkgName)
        {
            return _gameInstallMgr.UnInstallApp(pkgName);
        }

        public Tuple<bool, string> CloseMobileApp(string pkgName)
        {
            return _gameLaunchMgr.CloseMobileApp(pkgName);
        }

        public bool CheckUpgradeMobileEngine(bool bNeedNotify)
        {
            return _engineMgr.CheckUpgradeMobileEngine(bNeedNotify);
        }

        public Tuple<bool, string> UpgradeApp(string pkgName)
        {
            return _gameInstallMgr.UpgradeApp(pkgName);
        }

        public List<QueryAppDownloadInstallStatus> QueryAppDownloadInstallStatus()
        {
            return _gameInstallMgr.QueryAppDownloadInstallStatus();
        }

        public List<QueryEngineDownloadInstallStatus> QueryEngineDownloadInstallStatus()
        {
            return _engineMgr.QueryEngineDownloadInstallStatus();
        }

        public bool IsCloudEngineInstalled()
        {
            return _engineMgr.IsCloudEngineInstalled();
        }

        public bool InstallCloudEngine(string pkgName)
        {
            return _engineMgr.InstallCloudEngine(pkgName);
        }

        public bool LaunchCloudApp(CloudAppInfo appInfo)
        {
            return _gameLaunchMgr.LaunchCloudApp(appInfo);
        }

        public void StopAllDownloadEngineTask()
        {
            _engineMgr.StopAllDownloadEngineTask();
        }

        public void PauseAllDownloadAppTask()
        {
            _gameInstallMgr.PauseAllDownloadAppTask();
        }

        /// <summary>
        /// The flag check makes this act only on the transition into suspension; later calls while
        /// suspended do nothing. Only app downloads are paused here, and engine download tasks are
        /// left alone.
        /// </summary>
        public void StopAllDownloadInstall()
        {
            if (!_engineMgr.IsUIExitSuspend)
            {
                this.LogInfo($"StopAllDownloadInstall Enter with {_engineMgr.IsUIExitSuspend}.");

                _engineMgr.IsUIExitSuspend  = true;

                _gameInstallMgr.PauseAllDownloadAppTask();

                this.LogInfo("StopAllDownloadInstall Exit.");
            }
        }

        public void CleanFileIpcFolder()
        {
            // Resolves the directory of the "FileIpc.FG.Messages" channel and then deletes its
            // contents.
            string clientMessagesFolderPath = Common.FileIpc.Utilities.GetChannelDirectory("FileIpc.FG.Messages");
            Common.FileIpc.Utilities.EmptyDirectory(clientMessagesFolderPath);
        }

        /// <summary>
        /// Only clears the suspend flag; nothing here resumes the app downloads that
        /// StopAllDownloadInstall paused.
        /// </summary>
        public void RecoverAllDownloadInstall()
        {
            if (_engineMgr.IsUIExitSuspend)
            {
                this.LogInfo($"RecoverAllDownloadInstall Enter with {_engineMgr.IsUIExitSuspend}.");

                _engineMgr.IsUIExitSuspend = false;

                this.LogInfo("RecoverAllDownloadInstall Exit.");
            }
        }
    }
}
