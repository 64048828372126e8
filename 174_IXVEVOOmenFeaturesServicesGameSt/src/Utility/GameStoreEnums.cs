namespace IXVEVO.Omen.Features.Services.GameStore.Common.Utility
{
    // State codes reported by the Tencent SDK in its callback data, carried as numbers; only the
    // codes this program names are listed.

    public enum AndroidInstallEngineState
    {
    }

    public enum AndroidInstallEngineCode
    {
        AIE_INSTALL_EXIST = 1,
        AIE_INSTALL_DOWNGRADE = 2
    }

    public enum AndroidDownloadEngineType
    {
    }

    // The engine kinds whose download and install the agent tracks; sent as numbers.
    public enum EngineType
    {
        MobileEngine,
        CloudEngine
    }

    public enum AndroidInstallAppState
    {
    }

    public enum AndroidUninstallAppState
    {
    }

    public enum AndroidEmulatorLaunchState
    {
    }

    public enum CloudDownloadEngineState
    {
    }

    public enum CloudInstallEngineState
    {
    }

    public enum AndroidAppLifecycleState
    {
    }

    /// <summary>
    /// Which waiting queue holds a download task.
    /// </summary>
    public enum DownloadQueueType
    {
        NewDownload,
        ResumeDownload
    }

    /// <summary>
    /// Progress of a mobile app task as the store shows it.
    /// </summary>
    public enum MobileAppInstallQueryStatus
    {
        Success,
        WaitingDownload,
        DownloadApp,
        DownloadAppPause,
        DownloadAppCancel,
        DownloadAppSuccess,
        DownloadAppFaild,
        InstallApp,
        EINSTALL,
        EINSTALL_no_operation,
        UninstallApp
    }
}
