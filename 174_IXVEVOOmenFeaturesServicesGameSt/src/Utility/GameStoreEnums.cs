namespace IXVEVO.Omen.Features.Services.GameStore.Common.Utility
{
    // State codes reported by the Tencent SDK in its callback data, carried as numbers; only the
    // codes this program names are listed.

    public enum AndroidInstallEngineState
    {
        EINSTALL,
        EINSTALL_no_operation,
        EINSTALL_update_fail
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

    // 0 means uninstalled.
    public enum AndroidUninstallAppState
    {
        EUNINSTALL = 0,
        EUNINSTALL_no_operation
    }

    public enum AndroidInstallAppCode
    {
        AIA_CODE_SUCCESS = 0
    }

    public enum AndroidUninstallAppCode
    {
        AUIA_CODE_SUCCESS = 0
    }

    // Which callback the SDK's install event id names.
    public enum AndroidEngineEventId
    {
        ANDROID_ENGINE_INSTALL_EVENT_ID = 1,
        ANDROID_ENGINE_DOWNLOAD_EVENT_ID,
        ANDROID_APP_INSTALL_EVENT_ID,
        ANDROID_APP_UNINSTALL_EVENT_ID,
        ANDROID_EMULATOR_LAUNCH_EVENT_ID,
        ANDROID_APP_LIFECYCLE_EVENT_ID,
        CLOUD_GAMING_ENGINE_DOWNLOAD_EVENT_ID,
        CLOUD_GAMING_ENGINE_INSTALL_EVENT_ID,
        CLOUD_GAMING_ENGINE_CHANGE_EVENT_ID
    }

    // Cloud game state sent to the store: 1 start, 0 stop.
    public enum CloudEngineChangeState
    {
        Unknown = -1,
        End = 0,
        Start = 1
    }

    // Return code of the cloud game API calls.
    public enum TencentCloudGameApiError
    {
        kTcsBizErrorRetSuccess = 0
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
