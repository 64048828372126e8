/*
 * Connects a web page hosted in WebView2 with a background notifier. Page-facing methods unpack a
 * BridgeMessage, whose Text is either a raw string or a serialized payload, and pass it to the
 * notifier. Responses published on the Prism event aggregator flow back to the page through the
 * message sender. The constructor subscribes each response event to one of four handlers, so the
 * only shared state is the notifier, sender and aggregator captured there. The generic handlers
 * name each outgoing message after the payload class, so that class name must match an
 * IPCMessageType member. Every send to the page is queued onto the WPF dispatcher.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Features.Services.GameStore.Common.FileIpc;
using Prism.Events;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace IXVEVO.Omen.Features.Services.GameStore.Common.Utility;
/// <summary>
/// Public methods that take a BridgeMessage read only its Text and never its Sent time.
/// </summary>
public class GameStoreBridge
{
    #region Fields
    /// <summary>
    /// Every request from this class goes through this notifier, either as a typed call or through
    /// SendMsg2BG with a message type and a text body.
    /// </summary>
    private readonly TencentSdkNotifyBG _tencentSdkNotifyBG;
    /// <summary>
    /// Posts responses to the page, and is only called from inside dispatcher callbacks.
    /// </summary>
    private readonly JsBridgeBaseMessageSender _messageSender;
    /// <summary>
    /// Taken from the static Mediator rather than from the constructor arguments.
    /// </summary>
    private readonly IEventAggregator _eventAggregator;
    #endregion
    #region Constructor
    public GameStoreBridge(JsBridgeBaseMessageSender messageSender, TencentSdkNotifyBG tencentSdkNotifyBG)
    {
        _tencentSdkNotifyBG = tencentSdkNotifyBG;
        _messageSender = messageSender;
        // Assigned before the subscriptions below, which dereference it.
        _eventAggregator = Mediator.EventAggregator;
        //Engine
        _eventAggregator.GetEvent<IsMobileEngineInstalledEvent>().Subscribe(OnProcessJsonEvent);
        // The handler is chosen by how the page wants the payload: OnProcessJsonEvent sends the
        // whole object serialized, and OnProcessTextEvent sends one field as plain text. Because
        // both handlers are generic, T is fixed here from each event's payload type.
        _eventAggregator.GetEvent<InstallMobileEngineEvent>().Subscribe(OnProcessTextEvent);

        _eventAggregator.GetEvent<InstallMobileEngineStateEvent>().Subscribe(OnProcessTextEvent);
        _eventAggregator.GetEvent<DownloadMobileEngineProgressEvent>().Subscribe(OnProcessTextEvent);

        _eventAggregator.GetEvent<QueryEngineDownloadInstallStatusEvent>().Subscribe(OnProcessJsonEvent);
        //App
        _eventAggregator.GetEvent<DownloadAppTaskEvent>().Subscribe(OnProcessJsonEvent);
        // App download, pause, resume and cancel events all forward the full serialized object.
        // For pause and cancel responses, OnProcessJsonEvent also republishes the package name.
        _eventAggregator.GetEvent<DownloadAppProgressEvent>().Subscribe(OnProcessJsonEvent);
        _eventAggregator.GetEvent<DownloadAppEvent>().Subscribe(OnProcessJsonEvent);
        _eventAggregator.GetEvent<PauseDownloadAppEvent>().Subscribe(OnProcessJsonEvent);
        _eventAggregator.GetEvent<PauseDownloadAppCompleteEvent>().Subscribe(OnProcessJsonEvent);
        _eventAggregator.GetEvent<ResumeDownloadAppEvent>().Subscribe(OnProcessJsonEvent);
        _eventAggregator.GetEvent<ResumeDownloadAppCompleteEvent>().Subscribe(OnProcessJsonEvent);
        _eventAggregator.GetEvent<CancelDownloadAppEvent>().Subscribe(OnProcessJsonEvent);
        _eventAggregator.GetEvent<CancelDownloadAppCompleteEvent>().Subscribe(OnProcessJsonEvent);

        _eventAggregator.GetEvent<InstallAppStateEvent>().Subscribe(OnProcessJsonEvent);
        _eventAggregator.GetEvent<InstallAppEvent>().Subscribe(OnProcessJsonEvent);

        _eventAggregator.GetEvent<UnInstallAppStateEvent>().Subscribe(OnProcessJsonEvent);
        _eventAggregator.GetEvent<UnInstallAppEvent>().Subscribe(OnProcessTextEvent);
        _eventAggregator.GetEvent<QueryAppDownloadInstallStatusEvent>().Subscribe(OnProcessJsonEvent);

        _eventAggregator.GetEvent<LaunchMobileAppEvent>().Subscribe(OnProcessJsonEvent);

        // The list events have their own handlers, which send only the list property and not the
        // response wrapper.
        _eventAggregator.GetEvent<GetRunningAppListEvent>().Subscribe(OnGetRunningAppListEvent);
        _eventAggregator.GetEvent<GetInstalledAppListEvent>().Subscribe(OnGetInstalledAppListEvent);
        _eventAggregator.GetEvent<UpgradeMobileAppEvent>().Subscribe(OnProcessJsonEvent);

        // These cloud events go through the text handler, whose switch has cases for the cloud
        // response types.
        _eventAggregator.GetEvent<IsCloudEngineInstalledEvent>().Subscribe(OnProcessTextEvent);
        _eventAggregator.GetEvent<InstallCloudEngineEvent>().Subscribe(OnProcessTextEvent);

        _eventAggregator.GetEvent<InstallCloudEngineStateEvent>().Subscribe(OnProcessTextEvent);
        // Unlike mobile engine progress, cloud engine progress goes through the JSON handler, so
        // it is not republished as MobileEngineDownloadProgressEvent.
        _eventAggregator.GetEvent<DownloadCloudEngineProgressEvent>().Subscribe(OnProcessJsonEvent);

        _eventAggregator.GetEvent<LaunchCloudAppEvent>().Subscribe(OnProcessTextEvent);

        _eventAggregator.GetEvent<WaitingDownloadAppEvent>().Subscribe(OnProcessJsonEvent);


        _eventAggregator.GetEvent<UpgradeMobileEngineEvent>().Subscribe(OnProcessJsonEvent);
        _eventAggregator.GetEvent<UpgradeMobileEngineStartEvent>().Subscribe(OnProcessJsonEvent);
        _eventAggregator.GetEvent<UpgradeMobileEngineCompleteEvent>().Subscribe(OnProcessJsonEvent);

        _eventAggregator.GetEvent<CloseMobileAppResponseEvent>().Subscribe(OnProcessJsonEvent);

        _eventAggregator.GetEvent<MobileEmulatorLaunchStateEvent>().Subscribe(OnProcessJsonEvent);
    }
    #endregion
    #region Engine
    /// <summary>
    /// Returns whatever SendMsg2BG returns for the request; a reply, if one comes, reaches the page
    /// through the IsMobileEngineInstalledEvent subscription.
    /// </summary>
    public bool IsMobileEngineInstalled()
    {
        return _tencentSdkNotifyBG.SendMsg2BG(IPCMessageType.IsMobileEngineInstalledRequest, "");
    }
    /// <summary>
    /// Text is passed on unparsed as the session id of the install request.
    /// </summary>
    public void InstallMobileEngine(BridgeMessage message)
    {
        string sessionId = message.Text;
        _tencentSdkNotifyBG.SendMsg2BG(IPCMessageType.InstallMobileEngineRequest, sessionId);
    }
    /// <summary>
    /// Sends the request with an empty body; results come back through
    /// QueryEngineDownloadInstallStatusEvent and are forwarded serialized.
    /// </summary>
    public void QueryEngineDownloadInstallStatus()
    {
        _tencentSdkNotifyBG.SendMsg2BG(IPCMessageType.QueryEngineDownloadInstallStatusRequest, "");
    }
    #endregion
    #region App
    /// <summary>
    /// Text must deserialize to JSMobileAppInfo, which Convertor turns into the native app info
    /// that the notifier takes.
    /// </summary>
    public void InstallApp(BridgeMessage message)
    {
        var info = Serializer.DeserializeFromString<JSMobileAppInfo>(message.Text);
        var mobileAppInfo = Convertor.ToNativeMobileAppInfo(info);
        _tencentSdkNotifyBG.InstallApp(mobileAppInfo);
    }

    /// <summary>
    /// Text must hold a serialized PauseDownloadAppInfo, which goes to the notifier unchanged.
    /// </summary>
    public void PauseDownloadApp(BridgeMessage message)
    {
        PauseDownloadAppInfo info = Serializer.DeserializeFromString<PauseDownloadAppInfo>(message.Text);
        _tencentSdkNotifyBG.PauseDownloadApp(info);

    }

    /// <summary>
    /// Text carries both the task id and the page's app info; only the app info is converted before
    /// both go to the notifier.
    /// </summary>
    public void ResumeDownloadApp(BridgeMessage message)
    {
        ResumeDownloadAppInfo info = Serializer.DeserializeFromString<ResumeDownloadAppInfo>(message.Text);
        var mobileAppInfo = Convertor.ToNativeMobileAppInfo(info.jsMobileAppInfo);
        _tencentSdkNotifyBG.ResumeDownloadApp(info.task_id, mobileAppInfo);
    }

    /// <summary>
    /// Reads the same PauseDownloadAppInfo shape as PauseDownloadApp, so the page sends identical
    /// payloads for pause and cancel.
    /// </summary>
    public void CancelDownloadApp(BridgeMessage message)
    {
        PauseDownloadAppInfo info = Serializer.DeserializeFromString<PauseDownloadAppInfo>(message.Text);
        _tencentSdkNotifyBG.CancelDownloadApp(info);

    }
    /// <summary>
    /// Text is forwarded raw with no deserialization, unlike InstallApp.
    /// </summary>
    public void UnInstallApp(BridgeMessage message)
    {
        string info = message.Text;
        _tencentSdkNotifyBG.UnInstallApp(info);
    }

    public void QueryAppDownloadInstallStatus()
    {
        _tencentSdkNotifyBG.SendMsg2BG(IPCMessageType.QueryAppDownloadInstallStatusRequest, "");
    }

    /// <summary>
    /// Launch, upgrade and close all pass Text through unparsed, leaving its format to the
    /// notifier.
    /// </summary>
    public void LaunchMobileApp(BridgeMessage message)
    {
        string info = message.Text;
        _tencentSdkNotifyBG.LaunchMobileApp(info);
    }

    /// <summary>
    /// The reply is handled by OnGetRunningAppListEvent, which sends the list alone.
    /// </summary>
    public void GetRunningAppList()
    {
        _tencentSdkNotifyBG.SendMsg2BG(IPCMessageType.GetRunningAppListRequest, "");
    }

    public void GetInstalledAppList()
    {
        _tencentSdkNotifyBG.SendMsg2BG(IPCMessageType.GetInstalledAppListRequest, "");
    }

    public void UpgradeMobileApp(BridgeMessage message)
    {
        string info = message.Text;
        _tencentSdkNotifyBG.UpgradeMobileApp(info);
    }
    public void CloseMobileApp(BridgeMessage message)
    {
        string info = message.Text;
        _tencentSdkNotifyBG.CloseMobileApp(info);
    }

    /// <summary>
    /// Takes no message; the upgrade start and complete events subscribed in the constructor are
    /// forwarded through the JSON handler.
    /// </summary>
    public void UpgradeMobileEngine()
    {
        _tencentSdkNotifyBG.SendMsg2BG(IPCMessageType.UpgradeMobileEngineRequest, "");
    }
    #endregion
    #region Cloud
    /// <summary>
    /// Like IsMobileEngineInstalled, returns SendMsg2BG's result for the request.
    /// </summary>
    public bool IsCloudEngineInstalled()
    {
        return _tencentSdkNotifyBG.SendMsg2BG(IPCMessageType.IsCloudEngineInstalledRequest, "");
    }
    public void InstallCloudEngine(BridgeMessage message)
    {
        string sessionId = message.Text;
        _tencentSdkNotifyBG.SendMsg2BG(IPCMessageType.InstallCloudEngineRequest, sessionId);
    }

    /// <summary>
    /// Text must deserialize to CloudAppInfo.
    /// </summary>
    public void LaunchCloudApp(BridgeMessage message)
    {
        CloudAppInfo info = Serializer.DeserializeFromString<CloudAppInfo>(message.Text);
        _tencentSdkNotifyBG.LaunchCloudApp(info);
    }
    #endregion
    #region test method

    /// <summary>
    /// Echoes its inputs into a new message without changing the caller's. For example, Text "hi",
    /// someData 3 and moreData "x" give "response from C#! Got the JS data: hi &lt;Sent&gt; 3 and
    /// x."
    /// </summary>
    public BridgeMessage SyncMethod(int someData, string moreData, BridgeMessage message)
    {
        var response = new BridgeMessage()
        {
            Text = $"response from C#! Got the JS data: {message.Text} {message.Sent} {someData} and {moreData}.",
            Sent = DateTime.Now
        };
        return response;
    }

    // the async keyword, plus returning a Task instead of void, means "return control and continue to call me back later"
    public async Task<BridgeMessage> AsyncMethod(int someData, string moreData, BridgeMessage message)
    {
        // We can use awaits inside this function. The await keyword effectively means "return control to the caller, and continue
        // running the rest of the code when the awaited task finishes".
        await Task.Delay(100);

        // Builds the same echo as SyncMethod once the delay has passed; a caller awaiting the task
        // gets this message as its result.
        var response = new BridgeMessage()
        {
            Text = $"response from C#! Got the JS data: {message.Text} {message.Sent} {someData} and {moreData}.",
            Sent = DateTime.Now
        };

        return response;
    }

    #endregion

    #region Event

    /// <summary>
    /// T is the subscribed event's payload type and not the runtime type of response, so the
    /// outgoing message name comes from the declared payload class.
    /// </summary>
    public void OnProcessJsonEvent<T>(T response) where T : class
    {
        // Pause and cancel both raise the same MobileGameDownloadPauseOrCancelEvent with the
        // package name. This happens at once on the publishing thread, before the page message,
        // which is only queued.
        if (response is PauseDownloadAppResponse)
        {
            PauseDownloadAppResponse rsp = response as PauseDownloadAppResponse;
            _eventAggregator.Publish<MobileGameDownloadPauseOrCancelEvent, string>(rsp.PkgName);
        }

        if (response is CancelDownloadAppResponse)
        {
            CancelDownloadAppResponse rsp = response as CancelDownloadAppResponse;
            _eventAggregator.Publish<MobileGameDownloadPauseOrCancelEvent, string>(rsp.PkgName);
        }

        // BeginInvoke queues the send on the UI thread and returns at once, because the WebView2
        // control must be used from the thread that created it.
        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
        {
            IPCMessageType commandType;
            // The class name is parsed as an IPCMessageType, so T = PauseDownloadAppResponse is
            // sent as "PauseDownloadAppResponse". If the name is not a member, TryParse leaves the
            // enum's default value and that value's name is sent.
            Enum.TryParse<IPCMessageType>(typeof(T).Name, out commandType);
            _messageSender.SendMessage(commandType.ToString(), new BridgeMessage()
            {
                Text = Serializer.SerializeToString(response),
                Sent = DateTime.Now
            });
        }));
    }

    /// <summary>
    /// Sends one field of the response as text instead of the whole object: bool fields become
    /// "True" or "False" and numbers their ToString form. A type with no case below sends an empty
    /// Text under its parsed name.
    /// </summary>
    public void OnProcessTextEvent<T>(T response) where T : class
    {
        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
        {
            IPCMessageType commandType;
            Enum.TryParse<IPCMessageType>(typeof(T).Name, out commandType);
            string sendMsg = string.Empty;

            switch (commandType)
            {
                case IPCMessageType.InstallMobileEngineResponse:
                    sendMsg = (response as InstallMobileEngineResponse)?.IsSuccessed.ToString(); break;
                case IPCMessageType.InstallMobileEngineState:
                    sendMsg = (response as InstallMobileEngineState)?.State.ToString();
                    // The state string is parsed back to an int; a state of 5 also publishes "100"
                    // on MobileEngineDownloadProgressEvent.
                    if (int.Parse(sendMsg) == 5)
                    {
                        _eventAggregator.Publish<MobileEngineDownloadProgressEvent, string>(100.ToString());
                    }
                    break;
                case IPCMessageType.DownloadMobileEngineProgress:
                    // The progress value is sent to the page and also republished on
                    // MobileEngineDownloadProgressEvent as the same string, e.g. 42.5 goes out as
                    // "42.5" both ways.
                    sendMsg = (response as DownloadMobileEngineProgress)?.Progress.ToString();
                    _eventAggregator.Publish<MobileEngineDownloadProgressEvent, string>(sendMsg);
                    break;

                case IPCMessageType.UnInstallAppResponse:
                    sendMsg = (response as UnInstallAppResponse)?.IsSuccessed.ToString(); break;
                #region Cloud
                case IPCMessageType.IsCloudEngineInstalledResponse:
                    sendMsg = (response as IsCloudEngineInstalledResponse)?.IsInstalled.ToString();
                    break;
                case IPCMessageType.InstallCloudEngineResponse:
                    sendMsg = (response as InstallCloudEngineResponse)?.IsSuccessed.ToString();
                    break;
                case IPCMessageType.InstallCloudEngineState:
                    sendMsg = (response as InstallCloudEngineState)?.State.ToString(); break;
                #endregion
                case IPCMessageType.LaunchCloudAppResponse:
                    sendMsg = (response as LaunchCloudAppResponse)?.IsSuccessed.ToString(); break;
            }
            // Sent even when sendMsg is empty or null, so the page gets one message per event.
            _messageSender.SendMessage(commandType.ToString(), new BridgeMessage()
            {
                Text = sendMsg,
                Sent = DateTime.Now
            });
        }));

    }


    /// <summary>
    /// Sends only RunningAppList serialized, under the fixed name GetRunningAppListResponse, rather
    /// than the wrapper object.
    /// </summary>
    public void OnGetRunningAppListEvent(GetRunningAppListResponse response)
    {
        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
        {
            _messageSender.SendMessage(IPCMessageType.GetRunningAppListResponse.ToString(), new BridgeMessage()
            {
                Text = Serializer.SerializeToString(response.RunningAppList),
                Sent = DateTime.Now
            });
        }));
    }

    /// <summary>
    /// Same pattern as the running list, sending only InstalledAppList.
    /// </summary>
    public void OnGetInstalledAppListEvent(GetInstalledAppListResponse response)
    {
        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
        {
            _messageSender.SendMessage(IPCMessageType.GetInstalledAppListResponse.ToString(), new BridgeMessage()
            {
                Text = Serializer.SerializeToString(response.InstalledAppList),
                Sent = DateTime.Now
            });
        }));
    }
    #endregion

    #region GS Analytics

    /// <summary>
    /// Text must deserialize to ScreenviewHitInfo; its CD and CD19 values go to the screen-view
    /// hit.
    /// </summary>
    public void ScreenviewHit(BridgeMessage message)
    {
        var info = Serializer.DeserializeFromString<ScreenviewHitInfo>(message.Text);
        GameStoreAnalytics.ScreenViewHitEvent(info.CD, info.CD19);
    }

    /// <summary>
    /// Uses the same payload type but passes only CD, and to a different analytics call.
    /// </summary>
    public void SubScreenviewHit(BridgeMessage message)
    {
        var info = Serializer.DeserializeFromString<ScreenviewHitInfo>(message.Text);
        GameStoreAnalytics.TrackGameStoreViewEvent(info.CD);
    }

    /// <summary>
    /// Text must deserialize to EventHitsInfo; category, action and label go straight to the
    /// analytics hit.
    /// </summary>
    public void EventHits(BridgeMessage message)
    {
        var info = Serializer.DeserializeFromString<EventHitsInfo>(message.Text);
        GameStoreAnalytics.EventHit(info.EventCategory, info.EventAction, info.EventLabel);
    }

    /// <summary>
    /// Runs the notifier's readiness check before deserializing; EventValue is the only field added
    /// over EventHits.
    /// </summary>
    public void EventHitsHasValue(BridgeMessage message)
    {
        _tencentSdkNotifyBG.CheckTencentSdkReady();
        var info = Serializer.DeserializeFromString<EventHitsInfo>(message.Text);
        GameStoreAnalytics.EventHitHasValue(info.EventCategory, info.EventAction, info.EventLabel, info.EventValue);
    }

    #endregion
}
