using IXVEVO.Omen.Features.Services.GameStore.Common.Utility;

namespace IXVEVO.Omen.Features.Services.GameStore.Common.FileIpc
{
    /// <summary>
    /// Calls the store makes on the helper over file IPC; each takes and returns one message, and
    /// the method name is the request's message type.
    /// </summary>
    public interface IRpcMethods
    {
        IPCMessage IsMobileEngineInstalledRequest(IPCMessage ipcMessage);
        IPCMessage InstallMobileEngineRequest(IPCMessage ipcMessage);
        IPCMessage QueryEngineDownloadInstallStatusRequest(IPCMessage ipcMessage);
        IPCMessage PauseDownloadAppRequest(IPCMessage ipcMessage);
        IPCMessage ResumeDownloadAppRequest(IPCMessage ipcMessage);
        IPCMessage CancelDownloadAppRequest(IPCMessage ipcMessage);
        IPCMessage InstallAppRequest(IPCMessage ipcMessage);
        IPCMessage UnInstallAppRequest(IPCMessage ipcMessage);
        IPCMessage CloseMobileAppRequest(IPCMessage ipcMessage);
        IPCMessage QueryAppDownloadInstallStatusRequest(IPCMessage ipcMessage);
        IPCMessage LaunchMobileAppRequest(IPCMessage ipcMessage);
        IPCMessage GetInstalledAppListRequest(IPCMessage ipcMessage);
        IPCMessage GetRunningAppListRequest(IPCMessage ipcMessage);
        IPCMessage UpgradeMobileAppRequest(IPCMessage ipcMessage);
        IPCMessage IsCloudEngineInstalledRequest(IPCMessage ipcMessage);
        IPCMessage InstallCloudEngineRequest(IPCMessage ipcMessage);
        IPCMessage LaunchCloudAppRequest(IPCMessage ipcMessage);
        IPCMessage UpgradeMobileEngineRequest(IPCMessage ipcMessage);
        IPCMessage SilentUpgradeMobileEngineRequest(IPCMessage ipcMessage);
    }
}
