/*
 * Declares the Prism event types that the game store parts use to pass messages through an event
 * aggregator, covering engine and app download, install, upgrade, launch and status queries. Each
 * class adds no members; its role is to be a distinct type, since Prism keys each event by its
 * class. The generic argument fixes the payload that Publish takes and that subscribers receive. A
 * publisher and its subscribers must name the same class for a message to arrive.
 */
using Prism.Events;

namespace IXVEVO.Omen.Features.Services.GameStore.Common.Utility
{
    /// <summary>
    /// Adding an event needs only another empty subclass like these; the aggregator creates its
    /// instance the first time GetEvent is called for that type.
    /// </summary>
    public class IsMobileEngineInstalledEvent : PubSubEvent<IsMobileEngineInstalledResponse>
    {
    }
    
    /// <summary>
    /// Derives from the non-generic PubSubEvent, so Publish takes no argument and subscribers get
    /// no payload; it only signals.
    /// </summary>
    public class RefreshWebViewEvent : PubSubEvent
    {
    }
    
    public class InstallMobileEngineEvent : PubSubEvent<InstallMobileEngineResponse>
    {

    }

    public class InstallMobileEngineStateEvent : PubSubEvent<InstallMobileEngineState>
    {
    }

    public class DownloadMobileEngineProgressEvent : PubSubEvent<DownloadMobileEngineProgress>
    {
    }
    
    public class QueryEngineDownloadInstallStatusEvent : PubSubEvent<QueryEngineDownloadInstallStatusResponse>
    {

    }
    
    public class DownloadAppTaskEvent : PubSubEvent<DownloadAppTaskResponse>
    {
    }

    public class DownloadAppProgressEvent : PubSubEvent<DownloadAppProgress>
    {
    }
    
    public class DownloadAppEvent : PubSubEvent<DownloadAppResponse>
    {

    }

    /// <summary>
    /// Pause, resume and cancel each have a request-side event and a separate Complete event with
    /// its own payload type, so a subscriber to one does not receive the other.
    /// </summary>
    public class PauseDownloadAppEvent : PubSubEvent<PauseDownloadAppResponse>
    {
    }

    public class PauseDownloadAppCompleteEvent : PubSubEvent<PauseDownloadAppComplete>
    {
    }
    
    public class ResumeDownloadAppEvent : PubSubEvent<ResumeDownloadAppResponse>
    {
    }

    public class ResumeDownloadAppCompleteEvent : PubSubEvent<ResumeDownloadAppComplete>
    {
    }
    
    public class CancelDownloadAppEvent : PubSubEvent<CancelDownloadAppResponse>
    {
    }

    public class CancelDownloadAppCompleteEvent : PubSubEvent<CancelDownloadAppComplete>
    {
    }

    public class InstallAppStateEvent : PubSubEvent<InstallAppState>
    {
    }
    
    public class InstallAppEvent: PubSubEvent<InstallAppResponse>
    {

    }

    public class UnInstallAppStateEvent : PubSubEvent<UnInstallAppState>
    {
    }
    
    public class UnInstallAppEvent: PubSubEvent<UnInstallAppResponse>
    {

    }
    
    public class QueryAppDownloadInstallStatusEvent: PubSubEvent<QueryAppDownloadInstallStatusResponse>
    {

    }
    
    public class LaunchMobileAppEvent : PubSubEvent<LaunchMobileAppResponse>
    {

    }

    public class GetRunningAppListEvent : PubSubEvent<GetRunningAppListResponse>
    {

    }
    
    public class GetInstalledAppListEvent : PubSubEvent<GetInstalledAppListResponse>
    {

    }

    public class UpgradeMobileAppEvent : PubSubEvent<UpgradeMobileAppResponse>
    {

    }

    public class IsCloudEngineInstalledEvent : PubSubEvent<IsCloudEngineInstalledResponse>
    {

    }

    public class InstallCloudEngineEvent : PubSubEvent<InstallCloudEngineResponse>
    {

    }

    public class InstallCloudEngineStateEvent : PubSubEvent<InstallCloudEngineState>
    {
    }

    public class DownloadCloudEngineProgressEvent : PubSubEvent<DownloadCloudEngineProgress>
    {
    }

    public class LaunchCloudAppEvent : PubSubEvent<LaunchCloudAppResponse>
    {

    }

    public class WaitingDownloadAppEvent : PubSubEvent<WaitingDownloadAppResponse>
    {
    }

    public class UpgradeMobileEngineEvent : PubSubEvent<UpgradeMobileEngineResponse>
    {

    }

    public class UpgradeMobileEngineStartEvent : PubSubEvent<UpgradeMobileEngineStart>
    {

    }

    public class UpgradeMobileEngineCompleteEvent : PubSubEvent<UpgradeMobileEngineComplete>
    {
    }

    public class CloseMobileAppResponseEvent : PubSubEvent<CloseMobileAppResponse>
    {
    }

    public class MobileEmulatorLaunchStateEvent : PubSubEvent<MobileEmulatorLaunchState>
    {
    }
}
