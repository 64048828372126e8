/*
 * Starts and watches a helper process named OmenTencentSdkAgent through TencentSdkLauncher, sends
 * it app and download requests, and republishes its replies as Prism events. Each request method
 * builds a request object, serializes it to text and hands it to SendMsg2BG, which passes it to
 * the launcher on a thread-pool task. Replies come back through ReceiveMessage, which the
 * constructor registers as the launcher's callback. ReceiveMessage sets the shared
 * _isTencentSdkReady flag that the readiness check polls, so the callback must be in place before
 * any launch. Init stores the first readiness result, and later calls to CheckTencentSdkReady
 * compare against it.
 */
using System;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Features.Services.GameStore.Common.FileIpc;
using IXVEVO.Omen.Features.Services.GameStore.Common.Interfaces;
using Prism.Events;

namespace IXVEVO.Omen.Features.Services.GameStore.Common.Utility;

/// <summary>
/// Bridge between the UI side and the agent process: outgoing calls return at once, and results
/// arrive later as events on the shared aggregator rather than as return values.
/// </summary>
public class TencentSdkNotifyBG
{
    /// <summary>
    /// Taken from the shared Mediator in the constructor; every reply that ReceiveMessage handles,
    /// and the web-view refresh, is published through it.
    /// </summary>
    private readonly IEventAggregator _eventAggregator;

    private readonly TencentSdkLauncher _tencentSdkLauncher;

    /// <summary>
    /// Set to true in the constructor and not changed anywhere else in this class; it reaches the
    /// agent as the string from bool.ToString(), which is "True".
    /// </summary>
    private readonly bool _bGameStoreUpgradeEngineFeatureEnabled;

    /// <summary>
    /// Set to true only by ReceiveMessage on TencentSdkLaunchResponse and read by the wait loop in
    /// CheckTencentSdkReadyAsync; nothing in this class sets it back to false.
    /// </summary>
    private bool _isTencentSdkReady;

    /// <summary>
    /// Last stored readiness result. Init writes it, and CheckTencentSdkReady later overwrites it
    /// only on a change from UserDeny to Admin.
    /// </summary>
    private TencentUACState _tencentUACState;

    public TencentSdkNotifyBG()
    {
        _bGameStoreUpgradeEngineFeatureEnabled = true;

        this.LogInfo("GameStoreBG2BridgePipe server started.");

        _eventAggregator = Core.Common.Events.Mediator.EventAggregator;

        // The launcher gets ReceiveMessage as its callback here, so every message from the agent
        // enters this class through that one method.
        _tencentSdkLauncher = new TencentSdkLauncher(ReceiveMessage);
    }

    /// <summary>
    /// Always returns true, even when the check ends in UserDeny; callers must read the outcome
    /// through later behaviour, not this return value.
    /// </summary>
    public async Task<bool> Init()
    {
        this.LogInfo("TencentSdkNotifyBG::Init() Enter.");

        _tencentUACState = await CheckTencentSdkReadyAsync();

        this.LogInfo("TencentSdkNotifyBG::Init() Exit.");
        return true;
    }

    /// <summary>
    /// Returns Admin unless launching the agent fails. Example: if the flag is false and
    /// RunSdkAgentApp returns false, the result is UserDeny after a 500 ms delay. If the launch
    /// succeeds, the result is Admin once the wait loop ends, whether the loop ended on readiness
    /// or because the process exited. If the agent is already ready and running, the result is
    /// Admin and nothing is launched.
    /// </summary>
    private async Task<TencentUACState> CheckTencentSdkReadyAsync()
    {
        this.LogInfo("CheckTencentSdkReady Enter.");

        TencentUACState retTencentUACState = TencentUACState.Admin;

        // Either condition forces a new launch. If the agent reported ready and then exited, the
        // flag is still true, but the process check fails and the agent is started again.
        if (!_isTencentSdkReady || !ProcessHelper.IsProcessRunning("OmenTencentSdkAgent"))
        {
            this.LogInfo("Starting a new TencentSdkLauncher.");

            // Built by string concatenation under the user's LocalApplicationData folder; it is
            // used only as the agent's LogPath.
            var exeDir = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\Packages\AD2F1837.OMENCommandCenter_v10z8vjag6ke6\LocalCache\Local";

            var sdkAgentLaunchArgs = new SdkAgentLaunchArgs
            {
                LogPath = exeDir,
                PublisherCacheFolder = Utilities.PublisherCacheFolder,
                GameStoreUpgradeEngineFeatureEnabled = _bGameStoreUpgradeEngineFeatureEnabled.ToString(),
                TencentStoreExePath = Utilities.GetExePath(),
            };

            // The boolean from RunSdkAgentApp alone decides the branch below: true means wait for
            // the agent, false means report UserDeny.
            var bSdkAgentLaunch = _tencentSdkLauncher.RunSdkAgentApp(sdkAgentLaunchArgs);

            this.LogInfo($"_tencentSdkLauncher RunSdkAgentApp is {bSdkAgentLaunch}."); 

            if (bSdkAgentLaunch)
            {
                // There is no timeout: while the helper process keeps running without sending
                // TencentSdkLaunchResponse, this loop polls every 100 ms. It stops once that
                // process has exited.
                while (!_isTencentSdkReady && ProcessHelper.IsProcessRunning("OmenTencentSdkAgent"))
                {
                    await Task.Delay(100);
                }
            }
            else
            {
                // Only a failed launch changes the result away from the Admin default set above.
                retTencentUACState = TencentUACState.UserDeny;
                await Task.Delay(500);
            }
        }
        else 
        {
            // Already ready and still running, so no launch happens and the default Admin result
            // is returned.
            this.LogInfo("TencentSdkLauncher process existed.");
        }

        this.LogInfo("CheckTencentSdkReady Exit.");

        return retTencentUACState;
    }

    /// <summary>
    /// Synchronous wrapper: the caller's thread blocks until the whole check, including any launch
    /// and wait, has finished. Only a change from a stored UserDeny to a fresh Admin is recorded
    /// and triggers a refresh. For example, Admin followed by UserDeny leaves the stored state at
    /// Admin, and Admin followed by Admin publishes nothing.
    /// </summary>
    public void CheckTencentSdkReady()
    {
        // The async check runs on a thread-pool task, and GetResult blocks until it completes; an
        // exception thrown inside the task is rethrown to the caller from GetResult.
        Task.Run(async () => 
        {
            var retTencentUACState = await CheckTencentSdkReadyAsync();             
            if (_tencentUACState == TencentUACState.UserDeny
                && retTencentUACState == TencentUACState.Admin                
                ) 
            {
                _tencentUACState = retTencentUACState;
                // Published with no payload; subscribers only learn that the state moved from
                // UserDeny to Admin.
                _eventAggregator.GetEvent<RefreshWebViewEvent>().Publish();
            }            
        }).ConfigureAwait(false).GetAwaiter().GetResult();        
    }

    /// <summary>
    /// Sends the whole MobileAppInfo inside an InstallAppRequest; the outcome comes back later as
    /// InstallAppState and InstallAppResponse messages.
    /// </summary>
    public void InstallApp(MobileAppInfo appInfo)
    {
        var newMessage = new InstallAppRequest
        {
            AppInformation = appInfo,
        };

        var strText = Serializer.SerializeToString(newMessage);
        SendMsg2BG(IPCMessageType.InstallAppRequest, strText);
    }

    public void PauseDownloadApp(PauseDownloadAppInfo pauseDownloadAppInfo)
    {
        // Copies only task_id and pkg_name from the input; the download is identified by these two
        // values.
        var newMessage = new PauseDownloadAppRequest
        {
            TaskId = pauseDownloadAppInfo.task_id,
            PkgName = pauseDownloadAppInfo.pkg_name,
        };

        var strText = Serializer.SerializeToString(newMessage);
        SendMsg2BG(IPCMessageType.PauseDownloadAppRequest, strText);
    }

    /// <summary>
    /// Unlike pause and cancel, resume sends the full app info together with the task id.
    /// </summary>
    public void ResumeDownloadApp(string taskID, MobileAppInfo appInfo)
    {
        var newMessage = new ResumeDownloadAppRequest
        {
            TaskId = taskID,
            AppInformation = appInfo,
        };

        var strText = Serializer.SerializeToString(newMessage);
        SendMsg2BG(IPCMessageType.ResumeDownloadAppRequest, strText);
    }

    /// <summary>
    /// Takes the same PauseDownloadAppInfo type as PauseDownloadApp and copies the same two fields;
    /// only the request type and message id differ.
    /// </summary>
    public void CancelDownloadApp(PauseDownloadAppInfo cancelDownloadAppInfo)
    {
        var newMessage = new CancelDownloadAppRequest
        {
            TaskId = cancelDownloadAppInfo.task_id,
            PkgName = cancelDownloadAppInfo.pkg_name,
        };

        var strText = Serializer.SerializeToString(newMessage);
        SendMsg2BG(IPCMessageType.CancelDownloadAppRequest, strText);
    }

    /// <summary>
    /// UnInstallApp, LaunchMobileApp, UpgradeMobileApp and CloseMobileApp each send only the
    /// package name, wrapped in their own request type.
    /// </summary>
    public void UnInstallApp(string pkgName)
    {
        var newMessage = new UnInstallAppRequest
        {
            PkgName = pkgName,
        };

        var strText = Serializer.SerializeToString(newMessage);
        SendMsg2BG(IPCMessageType.UnInstallAppRequest, strText);
    }

    public void LaunchMobileApp(string pkgName)
    {
        var newMessage = new LaunchMobileAppRequest
        {
            PkgName = pkgName,
        };

        var strText = Serializer.SerializeToString(newMessage);
        SendMsg2BG(IPCMessageType.LaunchMobileAppRequest, strText);
    }

    public void UpgradeMobileApp(string pkgName)
    {
        var newMessage = new UpgradeMobileAppRequest
        {
            PkgName = pkgName
        };

        var strText = Serializer.SerializeToString(newMessage);
        SendMsg2BG(IPCMessageType.UpgradeMobileAppRequest, strText);
    }

    public void CloseMobileApp(string pkgName)
    {
        var newMessage = new CloseMobileAppRequest
        {
            PkgName = pkgName
        };

        var strText = Serializer.SerializeToString(newMessage);
        SendMsg2BG(IPCMessageType.CloseMobileAppRequest, strText);
    }

    /// <summary>
    /// The only outgoing request shown that carries a CloudAppInfo; its reply arrives as
    /// LaunchCloudAppResponse.
    /// </summary>
    public void LaunchCloudApp(CloudAppInfo appInfo)
    {
        var newMessage = new LaunchCloudAppRequest
        {
            AppInformation = appInfo
        };

        var strText = Serializer.SerializeToString(newMessage);
        SendMsg2BG(IPCMessageType.LaunchCloudAppRequest, strText);
    }

    /// <summary>
    /// Fire-and-forget: the transfer is queued on a thread-pool task and true is returned right
    /// away, before the message is sent. An exception thrown by TransferPipeMsg stays inside that
    /// unobserved task and never reaches the caller. When strText is omitted, the message goes out
    /// with an empty Text.
    /// </summary>
    public bool SendMsg2BG(IPCMessageType msgType, string strText = "")
    {
        Task.Run(() =>
        {
            // The message Id tells the agent how to read Text, so msgType has to match the request
            // type that was serialized into strText.
            var newMsg = new IPCMessage
            {
                Id = msgType,
                Text = strText
            };

            _tencentSdkLauncher.TransferPipeMsg(newMsg);
        });

        return true;
    }

    /// <summary>
    /// Routes each incoming message by Id. Every payload case deserializes Text into the type named
    /// like the Id and publishes it on the matching event. Ids without a case are ignored without
    /// logging.
    /// </summary>
    public void ReceiveMessage(IPCMessage ipcMessage)
    {
        switch (ipcMessage.Id)
        {
            // Only logged; connecting the pipe does not count as readiness.
            case IPCMessageType.PipeConnected:
                {
                    this.LogInfo($"Get Pipe message from Background.");
                    break;
                }
            case IPCMessageType.TencentSdkLaunchResponse:
                {
                    this.LogInfo($"Receive TencentSdkReady Message from Background.");
                    // Setting this flag ends the polling loop in CheckTencentSdkReadyAsync, so a
                    // waiting Init or CheckTencentSdkReady can continue.
                    _isTencentSdkReady = true;
                    break;
                }

            // Mobile engine install state and download progress get separate types and events, so
            // subscribers can follow progress apart from the final install outcome.
            case IPCMessageType.InstallMobileEngineState:
                InstallMobileEngineState installMobileEngineState = Serializer.DeserializeFromString<InstallMobileEngineState>(ipcMessage.Text);
                _eventAggregator.GetEvent<InstallMobileEngineStateEvent>().Publish(installMobileEngineState);
                break;
            case IPCMessageType.DownloadMobileEngineProgress:
                DownloadMobileEngineProgress downloadMobileEngineProgress = Serializer.DeserializeFromString<DownloadMobileEngineProgress>(ipcMessage.Text);
                _eventAggregator.GetEvent<DownloadMobileEngineProgressEvent>().Publish(downloadMobileEngineProgress);
                break;
            case IPCMessageType.IsMobileEngineInstalledResponse:
                IsMobileEngineInstalledResponse isMobileEngineInstalledResponse = Serializer.DeserializeFromString<IsMobileEngineInstalledResponse>(ipcMessage.Text);
                _eventAggregator.GetEvent<IsMobileEngineInstalledEvent>().Publish(isMobileEngineInstalledResponse);
                break;
            case IPCMessageType.InstallMobileEngineResponse:
                InstallMobileEngineResponse installMobileEngineResponse = Serializer.DeserializeFromString<InstallMobileEngineResponse>(ipcMessage.Text);
                _eventAggregator.GetEvent<InstallMobileEngineEvent>().Publish(installMobileEngineResponse);
                break;
            case IPCMessageType.QueryEngineDownloadInstallStatusResponse:
                QueryEngineDownloadInstallStatusResponse engineStatusResponse = Serializer.DeserializeFromString<QueryEngineDownloadInstallStatusResponse>(ipcMessage.Text);
                _eventAggregator.GetEvent<QueryEngineDownloadInstallStatusEvent>().Publish(engineStatusResponse);
                break;
            // The download task reply, download progress and download result are three distinct
            // messages, each with its own event.
            case IPCMessageType.DownloadAppTaskResponse:
                DownloadAppTaskResponse downloadAppTaskResponse = Serializer.DeserializeFromString<DownloadAppTaskResponse>(ipcMessage.Text);
                _eventAggregator.GetEvent<DownloadAppTaskEvent>().Publish(downloadAppTaskResponse);
                break;
            case IPCMessageType.DownloadAppProgress:
                DownloadAppProgress downloadAppProgress = Serializer.DeserializeFromString<DownloadAppProgress>(ipcMessage.Text);
                _eventAggregator.GetEvent<DownloadAppProgressEvent>().Publish(downloadAppProgress);
                break;
            case IPCMessageType.DownloadAppResponse:
                DownloadAppResponse downloadAppResponse = Serializer.DeserializeFromString<DownloadAppResponse>(ipcMessage.Text);
                _eventAggregator.GetEvent<DownloadAppEvent>().Publish(downloadAppResponse);
                break;
            // Pause, resume and cancel each have a Response and a separate Complete message, and
            // each of these is published on its own event.
            case IPCMessageType.PauseDownloadAppResponse:
                PauseDownloadAppResponse pauseDownloadAppResponse = Serializer.DeserializeFromString<PauseDownloadAppResponse>(ipcMessage.Text);
                _eventAggregator.GetEvent<PauseDownloadAppEvent>().Publish(pauseDownloadAppResponse);
                break;
            case IPCMessageType.PauseDownloadAppComplete:
                PauseDownloadAppComplete pauseDownloadAppComplete = Serializer.DeserializeFromString<PauseDownloadAppComplete>(ipcMessage.Text);
                _eventAggregator.GetEvent<PauseDownloadAppCompleteEvent>().Publish(pauseDownloadAppComplete);
                break;
            case IPCMessageType.ResumeDownloadAppResponse:
                ResumeDownloadAppResponse resumeDownloadAppResponse = Serializer.DeserializeFromString<ResumeDownloadAppResponse>(ipcMessage.Text);
                _eventAggregator.GetEvent<ResumeDownloadAppEvent>().Publish(resumeDownloadAppResponse);
                break;
            case IPCMessageType.ResumeDownloadAppComplete:
                ResumeDownloadAppComplete resumeDownloadAppComplete = Serializer.DeserializeFromString<ResumeDownloadAppComplete>(ipcMessage.Text);
                _eventAggregator.GetEvent<ResumeDownloadAppCompleteEvent>().Publish(resumeDownloadAppComplete);
                break;
            case IPCMessageType.CancelDownloadAppResponse:
                CancelDownloadAppResponse cancelDownloadAppResponse = Serializer.DeserializeFromString<CancelDownloadAppResponse>(ipcMessage.Text);
                _eventAggregator.GetEvent<CancelDownloadAppEvent>().Publish(cancelDownloadAppResponse);
                break;
            case IPCMessageType.CancelDownloadAppComplete:
                CancelDownloadAppComplete cancelDownloadAppComplete = Serializer.DeserializeFromString<CancelDownloadAppComplete>(ipcMessage.Text);
                _eventAggregator.GetEvent<CancelDownloadAppCompleteEvent>().Publish(cancelDownloadAppComplete);
                break;
            // Install and uninstall each report an intermediate state and a final response on
            // separate events.
            case IPCMessageType.InstallAppState:
                InstallAppState installAppState = Serializer.DeserializeFromString<InstallAppState>(ipcMessage.Text);
                _eventAggregator.GetEvent<InstallAppStateEvent>().Publish(installAppState);
                break;
            case IPCMessageType.InstallAppResponse:
                InstallAppResponse installAppResponse = Serializer.DeserializeFromString<InstallAppResponse>(ipcMessage.Text);
                _eventAggregator.GetEvent<InstallAppEvent>().Publish(installAppResponse);
                break;
            case IPCMessageType.UnInstallAppState:
                UnInstallAppState unInstallAppState = Serializer.DeserializeFromString<UnInstallAppState>(ipcMessage.Text);
                _eventAggregator.GetEvent<UnInstallAppStateEvent>().Publish(unInstallAppState);
                break;
            case IPCMessageType.UnInstallAppResponse:
                UnInstallAppResponse unInstallAppResponse = Serializer.DeserializeFromString<UnInstallAppResponse>(ipcMessage.Text);
                _eventAggregator.GetEvent<UnInstallAppEvent>().Publish(unInstallAppResponse);
                break;
            // The reply type maps to CloseMobileAppResponseEvent, whose name keeps the Response
            // suffix unlike the other event names here.
            case IPCMessageType.CloseMobileAppResponse:
                CloseMobileAppResponse closeMobileAppResponse = Serializer.DeserializeFromString<CloseMobileAppResponse>(ipcMessage.Text);
                _eventAggregator.GetEvent<CloseMobileAppResponseEvent>().Publish(closeMobileAppResponse);
                break;
            case IPCMessageType.QueryAppDownloadInstallStatusResponse:
                QueryAppDownloadInstallStatusResponse appStatusResponse = Serializer.DeserializeFromString<QueryAppDownloadInstallStatusResponse>(ipcMessage.Text);
                _eventAggregator.GetEvent<QueryAppDownloadInstallStatusEvent>().Publish(appStatusResponse);
                break;
            case IPCMessageType.MobileEmulatorLaunchState:
                MobileEmulatorLaunchState mobileEmulatorLaunchState = Serializer.DeserializeFromString<MobileEmulatorLaunchState>(ipcMessage.Text);
                _eventAggregator.GetEvent<MobileEmulatorLaunchStateEvent>().Publish(mobileEmulatorLaunchState);
                break;
            case IPCMessageType.LaunchMobileAppResponse:
                LaunchMobileAppResponse launchMobileAppResponse = Serializer.DeserializeFromString<LaunchMobileAppResponse>(ipcMessage.Text);
                _eventAggregator.GetEvent<LaunchMobileAppEvent>().Publish(launchMobileAppResponse);
                break;
            // The running-app and installed-app list replies are published whole; any filtering is
            // left to subscribers.
            case IPCMessageType.GetRunningAppListResponse:
                GetRunningAppListResponse getRunningAppListResponse = Serializer.DeserializeFromString<GetRunningAppListResponse>(ipcMessage.Text);
                _eventAggregator.GetEvent<GetRunningAppListEvent>().Publish(getRunningAppListResponse);
                break;
            case IPCMessageType.GetInstalledAppListResponse:
                GetInstalledAppListResponse getInstalledAppListResponse = Serializer.DeserializeFromString<GetInstalledAppListResponse>(ipcMessage.Text);
                _eventAggregator.GetEvent<GetInstalledAppListEvent>().Publish(getInstalledAppListResponse);
                break;
            case IPCMessageType.UpgradeMobileAppResponse:
                UpgradeMobileAppResponse upgradeMobileAppResponse = Serializer.DeserializeFromString<UpgradeMobileAppResponse>(ipcMessage.Text);
                _eventAggregator.GetEvent<UpgradeMobileAppEvent>().Publish(upgradeMobileAppResponse);
                break;
   
            // The cloud engine cases follow the same state, progress and response pattern as the
            // mobile engine cases above.
            case IPCMessageType.IsCloudEngineInstalledResponse:
                IsCloudEngineInstalledResponse isCloudEngineInstalledResponse = Serializer.DeserializeFromString<IsCloudEngineInstalledResponse>(ipcMessage.Text);
                _eventAggregator.GetEvent<IsCloudEngineInstalledEvent>().Publish(isCloudEngineInstalledResponse);
                break;
            case IPCMessageType.InstallCloudEngineResponse:
                InstallCloudEngineResponse installCloudEngineResponse = Serializer.DeserializeFromString<InstallCloudEngineResponse>(ipcMessage.Text);
                _eventAggregator.GetEvent<InstallCloudEngineEvent>().Publish(installCloudEngineResponse);
                break;
            case IPCMessageType.InstallCloudEngineState:
                InstallCloudEngineState installCloudEngineState = Serializer.DeserializeFromString<InstallCloudEngineState>(ipcMessage.Text);
                _eventAggregator.GetEvent<InstallCloudEngineStateEvent>().Publish(installCloudEngineState);
                break;
            case IPCMessageType.DownloadCloudEngineProgress:
                DownloadCloudEngineProgress downloadCloudEngineProgress = Serializer.DeserializeFromString<DownloadCloudEngineProgress>(ipcMessage.Text);
                _eventAggregator.GetEvent<DownloadCloudEngineProgressEvent>().Publish(downloadCloudEngineProgress);
                break;
            case IPCMessageType.LaunchCloudAppResponse:
                LaunchCloudAppResponse launchCloudAppResponse = Serializer.DeserializeFromString<LaunchCloudAppResponse>(ipcMessage.Text);
                _eventAggregator.GetEvent<LaunchCloudAppEvent>().Publish(launchCloudAppResponse);
                break;
            // A reply that a download is waiting gets its own event, separate from the progress
            // and result messages.
            case IPCMessageType.WaitingDownloadAppResponse:
                WaitingDownloadAppResponse waitingDownloadAppResponse = Serializer.DeserializeFromString<WaitingDownloadAppResponse>(ipcMessage.Text);
                _eventAggregator.GetEvent<WaitingDownloadAppEvent>().Publish(waitingDownloadAppResponse);
                break;
            case IPCMessageType.UpgradeMobileEngineResponse:
                UpgradeMobileEngineResponse upgradeMobileEngineResponse = Serializer.DeserializeFromString<UpgradeMobileEngineResponse>(ipcMessage.Text);
                _eventAggregator.GetEvent<UpgradeMobileEngineEvent>().Publish(upgradeMobileEngineResponse);
                break;
            // Upgrading the mobile engine is reported as a response, a start and a completion,
            // each published on its own event.
            case IPCMessageType.UpgradeMobileEngineStart:
                UpgradeMobileEngineStart upgradeMobileEngineStart = Serializer.DeserializeFromString<UpgradeMobileEngineStart>(ipcMessage.Text);
                _eventAggregator.GetEvent<UpgradeMobileEngineStartEvent>().Publish(upgradeMobileEngineStart);
                break;
            case IPCMessageType.UpgradeMobileEngineComplete:
                UpgradeMobileEngineComplete upgradeMobileEngineComplete = Serializer.DeserializeFromString<UpgradeMobileEngineComplete>(ipcMessage.Text);
                _eventAggregator.GetEvent<UpgradeMobileEngineCompleteEvent>().Publish(upgradeMobileEngineComplete);
                break;
        }
    }
}
