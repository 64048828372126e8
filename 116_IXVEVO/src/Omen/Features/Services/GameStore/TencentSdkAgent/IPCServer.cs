/*
 * Hosts the file-based IPC endpoint for the Tencent SDK agent. It builds a TencentSdkWrapper whose
 * two outbound callbacks write result files through FileIpcServer. It then exposes one RpcService
 * over that wrapper on two channels and starts the server, all inside the constructor. The
 * finalizer deregisters the services, and the download and install stop or resume calls pass
 * straight through to the wrapper.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Features.Services.GameStore.Common.FileIpc;
using IXVEVO.Omen.Features.Services.GameStore.Common.Utility;

namespace IXVEVO.Omen.Features.Services.GameStore.TencentSdkAgent
{
    public class IPCServer
    {
        private readonly TencentSdkWrapper _tencentSdkWrapper;
        private readonly FileIpcServer _fileIpcServer;
        private readonly RpcService _rpcService;

        public IPCServer(string tencentStoreExePath)
        {

            // The wrapper must exist before RpcService, which takes it. Its callbacks route
            // replies back out through _fileIpcServer.
            _tencentSdkWrapper = new TencentSdkWrapper(
                this.SendMsg2GameStoreBridgeAsync,
                this.SendMsg2GameStoreBGAsync,
                tencentStoreExePath);

            _rpcService = new RpcService(_tencentSdkWrapper);
            this.LogInfo("RpcService Created", ".ctor");
            _fileIpcServer = new FileIpcServer();
            this.LogInfo("FileIpcServer Created", ".ctor");
            // Both the foreground and background channels go to the same RpcService instance, so
            // requests from either reach one wrapper.
            _fileIpcServer.RegisterService<IRpcMethods>(_rpcService, "FileIpc.FG.Messages");//only support one command once time, hence support dup use same concrete service
            _fileIpcServer.RegisterService<IRpcMethods>(_rpcService, "FileIpc.BG.Messages");
            // Start runs only after both registrations, so the server never runs without its
            // services.
            _fileIpcServer.Start();
            this.LogInfo("IPC Server Started.", ".ctor");
        }
        ~IPCServer()
        {
            _fileIpcServer.DeRegisterAllServices();
        }

        public void SendMsg2GameStoreBridgeAsync(IPCMessage retIpcMsg, string strPkgName)
        {
            // A callback file answers the bridge for the given package.
            _fileIpcServer.GenerateCallbackFile(retIpcMsg, strPkgName);
        }

        public void SendMsg2GameStoreBGAsync(IPCMessage retIpcMsg, string strPkgName)
        {
            // A duration file carries messages toward the background side for the given package.
            _fileIpcServer.GenerateDurationFile(retIpcMsg, strPkgName);
        }

        public void StopAllDownloadInstall()
        {
            _tencentSdkWrapper.StopAllDownloadInstall();
        }

        public void RecoverAllDownloadInstall()
        {
            _tencentSdkWrapper.RecoverAllDownloadInstall();
        }
    }
}
