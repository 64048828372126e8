/*
 * Answers IPC requests by turning each incoming IPCMessage into one call on the TencentSdkWrapper
 * and returning the outcome as a new IPCMessage. Handlers that need arguments deserialize the
 * message Text into a typed request object, and the others ignore the Text or pass it through as a
 * raw string. Each handler copies the wrapper's result, and sometimes echoed request fields, into
 * a typed response object, then hands it to ProcessRequest. ProcessRequest serializes that object
 * into the reply Text and derives the reply Id from the response class name. The wrapper passed to
 * the constructor is the only state the handlers share, and every public handler logs the incoming
 * message on entry and the reply on exit.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Features.Services.GameStore.Common.FileIpc;
using IXVEVO.Omen.Features.Services.GameStore.Common.Utility;

namespace IXVEVO.Omen.Features.Services.GameStore.TencentSdkAgent
{
    public class RpcService : IRpcMethods
    {
        /// <summary>
        /// Every public handler forwards its work to this wrapper, and nothing here replaces or
        /// clears it after construction.
        /// </summary>
        private readonly TencentSdkWrapper _tencentSdkWrapper;

        public RpcService(TencentSdkWrapper tencentSdkWrapper)
        {
            _tencentSdkWrapper = tencentSdkWrapper;
        }

        /// <summary>
        /// Ignores the request body and reports the mobile engine state through two flags.
        /// </summary>
        public IPCMessage IsMobileEngineInstalledRequest(IPCMessage ipcMessage)
        {
            this.LogInfo($"IsMobileEngineInstalledRequest Enter with {ipcMessage}");
            // The wrapper returns a pair: Item1 fills IsInstalled and Item2 fills IsNeedUpgrade;
            // ErrorMsg is always sent empty from this handler.
            var ret = _tencentSdkWrapper.IsMobileEngineInstalled();
            var isMobileEngineInstalled = new IsMobileEngineInstalledResponse
            {
                IsInstalled = ret.Item1,
                IsNeedUpgrade = ret.Item2,
                ErrorMsg = ""
            };
            // The reply Id comes from the class name IsMobileEngineInstalledResponse, so the
            // response type chosen here decides which message type the caller receives.
            var rsp = ProcessRequest(isMobileEngineInstalled);
            this.LogInfo($"IsMobileEngineInstalledRequest Exit with {rsp}");
            return rsp;
        }

        public IPCMessage InstallMobileEngineRequest(IPCMessage ipcMessage)
        {
            this.LogInfo($"InstallMobileEngineRequest Enter with {ipcMessage}");
            // The message Text is not deserialized here; it goes to the wrapper unchanged as a
            // plain string.
            var ret = _tencentSdkWrapper.InstallMobileEngine(ipcMessage.Text);
            var installMobileEngine = new InstallMobileEngineResponse
            {
                IsSuccessed = ret,
                ErrorMsg = ""
            };

            var rsp = ProcessRequest(installMobileEngine);
            this.LogInfo($"InstallMobileEngineRequest Exit with {rsp}");
            return rsp;
        }

        public IPCMessage QueryEngineDownloadInstallStatusRequest(IPCMessage ipcMessage)
        {
            this.LogInfo($"QueryEngineDownloadInstallStatusRequest Enter with {ipcMessage}");
            // Takes no input from the message; the wrapper's status list is placed in the response
            // as it is.
            var ret = _tencentSdkWrapper.QueryEngineDownloadInstallStatus();
            var queryEngineDownloadInstallStatusResponse = new QueryEngineDownloadInstallStatusResponse
            {
                EngineDownloadInstallList = ret
            };

            var rsp = ProcessRequest(queryEngineDownloadInstallStatusResponse);
            this.LogInfo($"QueryEngineDownloadInstallStatusRequest Exit with {rsp}");
            return rsp;
        }

        public IPCMessage PauseDownloadAppRequest(IPCMessage ipcMessage)
        {
            this.LogInfo($"PauseDownloadAppRequest Enter with {ipcMessage}");
            // The Text must hold a serialized PauseDownloadAppRequest, because TaskId and PkgName
            // are read from the result straight away.
            var pauseDownloadAppRequest = Serializer.DeserializeFromString<PauseDownloadAppRequest>(ipcMessage.Text);
            var ret = _tencentSdkWrapper.PauseDownloadApp(pauseDownloadAppRequest.TaskId, pauseDownloadAppRequest.PkgName);
            // TaskId and PkgName are echoed from the request, so a caller with several downloads
            // in progress can match this reply to the task it paused.
            var pauseDownloadAppResponse = new PauseDownloadAppResponse
            {
                TaskId = pauseDownloadAppRequest.TaskId,
                PkgName = pauseDownloadAppRequest.PkgName,
                IsSuccessed = ret,
                ErrorMsg = ""
            };

            var rsp = ProcessRequest(pauseDownloadAppResponse);
            this.LogInfo($"PauseDownloadAppRequest Exit with {rsp}");
            return rsp;
        }

        public IPCMessage ResumeDownloadAppRequest(IPCMessage ipcMessage)
        {
            this.LogInfo($"ResumeDownloadAppRequest Enter with {ipcMessage}");
            // Unlike pause and cancel, resume passes the full AppInformation to the wrapper rather
            // than just a package name.
            var resumeDownloadAppRequest = Serializer.DeserializeFromString<ResumeDownloadAppRequest>(ipcMessage.Text);
            var ret = _tencentSdkWrapper.ResumeDownloadApp(resumeDownloadAppRequest.TaskId, resumeDownloadAppRequest.AppInformation);
            var resumeDownloadAppResponse = new ResumeDownloadAppResponse
            {
                TaskId = resumeDownloadAppRequest.TaskId,
                PkgName = resumeDownloadAppRequest.AppInformation.pkg_name,
                IsSuccessed = ret,
                ErrorMsg = ""
            };

            var rsp = ProcessRequest(resumeDownloadAppResponse);
            this.LogInfo($"ResumeDownloadAppRequest Exit with {rsp}");
            return rsp;
        }

        public IPCMessage CancelDownloadAppRequest(IPCMessage ipcMessage)
        {
            this.LogInfo($"CancelDownloadAppRequest Enter with {ipcMessage}");
            var cancelDownloadAppRequest = Serializer.DeserializeFromString<CancelDownloadAppRequest>(ipcMessage.Text);
            // Takes the same TaskId and PkgName pair as pause, and its response echoes them in the
            // same way.
            var ret = _tencentSdkWrapper.CancelDownloadApp(cancelDownloadAppRequest.TaskId, cancelDownloadAppRequest.PkgName);
            var cancelDownloadAppResponse = new CancelDownloadAppResponse()
            {
                TaskId = cancelDownloadAppRequest.TaskId,
                PkgName = cancelDownloadAppRequest.PkgName,
                IsSuccessed = ret,
                ErrorMsg = ""
            };

            var rsp = ProcessRequest(cancelDownloadAppResponse);
            this.LogInfo($"CancelDownloadAppRequest Exit with {rsp}");
            return rsp;
        }

        public IPCMessage InstallAppRequest(IPCMessage ipcMessage)
        {
            this.LogInfo($"InstallAppRequest Enter with {ipcMessage}");
            var installAppRequest = Serializer.DeserializeFromString<InstallAppRequest>(ipcMessage.Text);
            // An install request is served by the wrapper's DownloadApp, which receives the full
            // AppInformation.
            var ret = _tencentSdkWrapper.DownloadApp(installAppRequest.AppInformation);
            // ErrorMsg is not assigned here, so the reply only carries the package name and the
            // success flag.
            var installAppResponse = new InstallAppResponse()
            {
                PkgName = installAppRequest.AppInformation.pkg_name,
                IsSuccessed = ret,
            };

            var rsp = ProcessRequest(installAppResponse);
            this.LogInfo($"InstallAppRequest Exit with {rsp}");
            return rsp;
        }

        public IPCMessage UnInstallAppRequest(IPCMessage ipcMessage)
        {
            this.LogInfo($"UnInstallAppRequest Enter with {ipcMessage}");
            var unInstallAppRequest = Serializer.DeserializeFromString<UnInstallAppRequest>(ipcMessage.Text);
            // The response carries only the success flag; it does not echo the package name it was
            // asked to remove.
            var ret = _tencentSdkWrapper.UnInstallApp(unInstallAppRequest.PkgName);
            var unInstallAppResponse = new UnInstallAppResponse()
            {
                IsSuccessed = ret,
            };

            var rsp = ProcessRequest(unInstallAppResponse);
            this.LogInfo($"UnInstallAppRequest Exit with {rsp}");
            return rsp;
        }

        public IPCMessage CloseMobileAppRequest(IPCMessage ipcMessage)
        {
            this.LogInfo($"CloseMobileAppRequest Enter with {ipcMessage}");
            var closeMobileAppRequest = Serializer.DeserializeFromString<CloseMobileAppRequest>(ipcMessage.Text);
            // The wrapper returns a pair: Item1 is the success flag and Item2 becomes ErrorMsg, so
            // the error text comes from the wrapper and is not fixed to an empty string.
            var ret = _tencentSdkWrapper.CloseMobileApp(closeMobileAppRequest.PkgName);
            var closeMobileAppResponse = new CloseMobileAppResponse
            {
                IsSuccessed = ret.Item1,
                ErrorMsg = ret.Item2
            };

            var rsp = ProcessRequest(closeMobileAppResponse);
            this.LogInfo($"CloseMobileAppRequest Exit with {rsp}");
            return rsp;
        }

        public IPCMessage QueryAppDownloadInstallStatusRequest(IPCMessage ipcMessage)
        {
            this.LogInfo($"QueryAppDownloadInstallStatusRequest Enter with {ipcMessage}");
            var ret = _tencentSdkWrapper.QueryAppDownloadInstallStatus();
            var queryAppDownloadInstallStatusResponse = new QueryAppDownloadInstallStatusResponse
            {
                AppDownloadInstallList = ret
            };

            var rsp = ProcessRequest(queryAppDownloadInstallStatusResponse);
            this.LogInfo($"QueryAppDownloadInstallStatusRequest Exit with {rsp}");
            return rsp;
        }

        public IPCMessage LaunchMobileAppRequest(IPCMessage ipcMessage)
        {
            this.LogInfo($"LaunchMobileAppRequest Enter with {ipcMessage}");
            var launchMobileAppRequest = Serializer.DeserializeFromString<LaunchMobileAppRequest>(ipcMessage.Text);
            // Item1 and Item2 of the returned pair map to IsSuccessed and ErrorMsg, the same way
            // as the close handler.
            var ret = _tencentSdkWrapper.LaunchMobileApp(launchMobileAppRequest.PkgName);
            var launchMobileAppResponse = new LaunchMobileAppResponse
            {
                IsSuccessed = ret.Item1,
                IsMobileEngineRunning = ProcessHelper.IsProcessRunning("ABoxHeadless"),
                ErrorMsg = ret.Item2
            };

            var rsp = ProcessRequest(launchMobileAppResponse);
            this.LogInfo($"LaunchMobileAppRequest Exit with {rsp}");
            return rsp;
        }

        public IPCMessage GetInstalledAppListRequest(IPCMessage ipcMessage)
        {
            this.LogInfo($"GetInstalledAppListRequest Enter with {ipcMessage}");
            // The list returned by the wrapper is sent as is; the message content is not read.
            var ret = _tencentSdkWrapper.GetInstalledAppList();
            var getInstalledAppListResponse = new GetInstalledAppListResponse
            {
                InstalledAppList = ret
            };

            var rsp = ProcessRequest(getInstalledAppListResponse);
            this.LogInfo($"GetInstalledAppListRequest Exit with {rsp}");
            return rsp;
        }

        public IPCMessage GetRunningAppListRequest(IPCMessage ipcMessage)
        {
            this.LogInfo($"GetRunningAppListRequest Enter with {ipcMessage}");
            // Like the installed-app query, this reads nothing from the message and returns the
            // wrapper's list unchanged.
            var ret = _tencentSdkWrapper.GetRunningAppList();
            var getRunningAppListResponse = new GetRunningAppListResponse
            {
                RunningAppList = ret
            };

            var rsp = ProcessRequest(getRunningAppListResponse);
            this.LogInfo($"GetRunningAppListRequest Exit with {rsp}");
            return rsp;
        }

        public IPCMessage UpgradeMobileAppRequest(IPCMessage ipcMessage)
        {
            this.LogInfo($"UpgradeMobileAppRequest Enter with {ipcMessage}");
            var upgradeMobileAppRequest = Serializer.DeserializeFromString<UpgradeMobileAppRequest>(ipcMessage.Text);
            // The upgrade result is a pair: Item1 fills IsSuccessed and Item2 fills ErrorMsg, and
            // the requested PkgName is echoed back.
            var ret = _tencentSdkWrapper.UpgradeApp(upgradeMobileAppRequest.PkgName);
            var upgradeMobileAppResponse = new UpgradeMobileAppResponse
            {
                PkgName = upgradeMobileAppRequest.PkgName,
                IsSuccessed = ret.Item1,
                ErrorMsg = ret.Item2
            };

            var rsp = ProcessRequest(upgradeMobileAppResponse);
            this.LogInfo($"UpgradeMobileAppRequest Exit with {rsp}");
            return rsp;
        }

        public IPCMessage IsCloudEngineInstalledRequest(IPCMessage ipcMessage)
        {
            this.LogInfo($"IsCloudEngineInstalledRequest Enter with {ipcMessage}");
            // The cloud engine check yields a single flag, so its response has no upgrade field,
            // unlike the mobile engine check.
            var ret = _tencentSdkWrapper.IsCloudEngineInstalled();
            var isCloudEngineInstalled = new IsCloudEngineInstalledResponse
            {
                IsInstalled = ret,
            };

            var rsp = ProcessRequest(isCloudEngineInstalled);
            this.LogInfo($"IsCloudEngineInstalledRequest Exit with {rsp}");
            return rsp;
        }

        public IPCMessage InstallCloudEngineRequest(IPCMessage ipcMessage)
        {
            this.LogInfo($"InstallCloudEngineRequest Enter with {ipcMessage}");
            // Like the mobile engine install, the raw message Text is handed to the wrapper
            // without deserialization.
            var ret = _tencentSdkWrapper.InstallCloudEngine(ipcMessage.Text);
            var installCloudEngine = new InstallCloudEngineResponse
            {
                IsSuccessed = ret,
                ErrorMsg = ""
            };

            var rsp = ProcessRequest(installCloudEngine);
            this.LogInfo($"InstallCloudEngineRequest Exit with {rsp}");
            return rsp;
        }

        public IPCMessage LaunchCloudAppRequest(IPCMessage ipcMessage)
        {
            this.LogInfo($"LaunchCloudAppRequest Enter with {ipcMessage}");
            var launchCloudAppRequest = Serializer.DeserializeFromString<LaunchCloudAppRequest>(ipcMessage.Text);
            // Cloud apps are launched from the full AppInformation, and only a success flag is
            // returned.
            var ret = _tencentSdkWrapper.LaunchCloudApp(launchCloudAppRequest.AppInformation);
            var launchCloudAppResponse = new LaunchCloudAppResponse
            {
                IsSuccessed = ret,
            };

            var rsp = ProcessRequest(launchCloudAppResponse);
            this.LogInfo($"LaunchCloudAppRequest Exit with {rsp}");
            return rsp;
        }

        /// <summary>
        /// Builds every reply. The serialized response becomes Text, and the Id is found by parsing
        /// the response type's name as an IPCMessageType member.
        /// </summary>
        private IPCMessage ProcessRequest<T>(T response) where T : class
        {
            var resultText = Serializer.SerializeToString(response);
            // The parse is case-sensitive and its bool result is ignored. For T =
            // PauseDownloadAppResponse, the name "PauseDownloadAppResponse" must match an
            // IPCMessageType member exactly. If no member matches, eventId keeps the enum's
            // default value, which is 0, so renaming a response class silently changes the reply
            // Id.
            System.Enum.TryParse(typeof(T).Name, out IPCMessageType eventId);
            var jsonRsp = new IPCMessage
            {
                Id = eventId,
                Text = resultText
            };

            return jsonRsp;
        }

        public IPCMessage UpgradeMobileEngineRequest(IPCMessage ipcMessage)
        {
            this.LogInfo($"UpgradeMobileEngineRequest Enter with {ipcMessage}");
            // This handler and the silent one below differ only in the flag passed here (true
            // here, false there) and in the response class, so their replies get different Ids.
            var ret = _tencentSdkWrapper.CheckUpgradeMobileEngine(true);
            var upgradeMobileEngineResponse = new UpgradeMobileEngineResponse
            {
                IsSuccessed = ret,
            };

            var rsp = ProcessRequest(upgradeMobileEngineResponse);
            this.LogInfo($"UpgradeMobileEngineRequest Exit with {rsp}");
            return rsp;
        }

        public IPCMessage SilentUpgradeMobileEngineRequest(IPCMessage ipcMessage)
        {
            this.LogInfo($"SilentUpgradeMobileEngineRequest Enter with {ipcMessage}");
            // The false flag is the only change in the wrapper call; the success flag is returned
            // in a SilentUpgradeMobileEngineResponse.
            var ret = _tencentSdkWrapper.CheckUpgradeMobileEngine(false);
            var upgradeMobileEngineResponse = new SilentUpgradeMobileEngineResponse
            {
                IsSuccessed = ret,
            };

            var rsp = ProcessRequest(upgradeMobileEngineResponse);
            this.LogInfo($"SilentUpgradeMobileEngineRequest Exit with {rsp}");
            return rsp;
        }
    }
}
