/*
 * Receives event notifications from the Tencent SDK native library through one registered
 * delegate, decodes each event's serialized payload and re-emits it as an IPCMessage. Init
 * registers InstallCallback with the SDK, and InstallCallback casts the numeric event id to
 * AndroidEngineEventId and hands the payload to a per-event handler. Most handlers send to the
 * bridge action, while app lifecycle and cloud state-change events go to the background action.
 * Several handlers also update state held by EngineMgr and GameInstallMgr, so SetMgrs has to run
 * before those events arrive. The finalizer uninitializes the SDK.
 */
using System;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Features.Services.GameStore.Common.FileIpc;
using IXVEVO.Omen.Features.Services.GameStore.Common.Utility;

namespace IXVEVO.Omen.Features.Services.GameStore.TencentSdkAgent
{
    //-------------------------------------------------------------------------
    public class CallbackMgr
    {
        /// <summary>
        /// Receives engine, install, uninstall, download and emulator-launch messages; the second
        /// argument is the package name for app events and an empty string otherwise.
        /// </summary>
        private readonly Action<IPCMessage, string> _callbackActionBridge;
        /// <summary>
        /// Receives only duration-style messages (app lifecycle and cloud game state changes),
        /// keyed by package name or game id.
        /// </summary>
        private readonly Action<IPCMessage, string> _callbackActionBG;
        /// <summary>
        /// The delegate handed to native code is kept in a field so the garbage collector cannot
        /// reclaim it while the SDK may still call it; because it is static, an Init call on
        /// another instance replaces it.
        /// </summary>
        private static NativeMethods.EventCallback _callbackTencentFunc = null;

        /// <summary>
        /// Both managers stay null until SetMgrs is called; handlers that use them do not check for
        /// null.
        /// </summary>
        private EngineMgr _engineMgr;
        private GameInstallMgr _gameInstallMgr;

        //-------------------------------------------------------------------------
        public CallbackMgr(Action<IPCMessage, string> callbackActionBridge, Action<IPCMessage, string> callbackActionBG)
        {
            _callbackActionBridge = callbackActionBridge;
            _callbackActionBG = callbackActionBG;
        }

        //-------------------------------------------------------------------------
        ~CallbackMgr()
        {
            // Uninitialize tencent sdk
            NativeMethods.UnInitialize();
        }

        //-------------------------------------------------------------------------
        public void Init()
        {
            // The delegate is stored in the field before it is passed to Initialize, so it is
            // already rooted when the SDK first calls back.
            _callbackTencentFunc = new NativeMethods.EventCallback(InstallCallback);

            // Initialize Tencent SDK
            var ret = NativeMethods.Initialize(_callbackTencentFunc);
            // A zero return means success; any other value is only logged, and the object carries
            // on without throwing.
            if (0 == ret)
            {
                this.LogInfo("Tencent SDK Initialize [OK]");
            }
            else
            {
                this.LogError($"Tencent SDK Initialize [ERROR] with {ret}");
            }
        }

        /// <summary>
        /// Must be called before engine install/download, app install/uninstall or cloud
        /// download/install events arrive; otherwise the handler throws NullReferenceException,
        /// which InstallCallback catches and logs.
        /// </summary>
        public void SetMgrs(EngineMgr engineMgr, GameInstallMgr gameInstallMgr)
        {
            _engineMgr = engineMgr;
            _gameInstallMgr = gameInstallMgr;
        }

        //-------------------------------------------------------------------------
        public void InstallCallback(int event_id, string data, int data_size)
        {
            // Exceptions from deserialization or from any handler are caught here and logged with
            // the raw event id and data, so none propagate back into the native caller.
            try
            {
                // Casting any int to the enum succeeds; ids that match no case fall to default and
                // are silently ignored.
                var eventId = (AndroidEngineEventId)event_id;
                switch (eventId)
                {
                    case AndroidEngineEventId.ANDROID_ENGINE_INSTALL_EVENT_ID:
                        AndroidEngineInstallCallback(event_id, data);
                        break;
                    case AndroidEngineEventId.ANDROID_ENGINE_DOWNLOAD_EVENT_ID:
                        AndroidEngineDownloadCallback(event_id, data);
                        break;
                    case AndroidEngineEventId.ANDROID_APP_INSTALL_EVENT_ID:
                        AndroidAppInstallCallback(event_id, data);
                        break;
                    case AndroidEngineEventId.ANDROID_APP_UNINSTALL_EVENT_ID:
                        AndroidAppUnInstallCallback(event_id, data);
                        break;
                    case AndroidEngineEventId.ANDROID_EMULATOR_LAUNCH_EVENT_ID:
                        AndroidEmulatorLaunchCallback(event_id, data);
                        break;
                    case AndroidEngineEventId.ANDROID_APP_LIFECYCLE_EVENT_ID:
                        AndroidAppLifecycleCallback(event_id, data);
                        break;
                    case AndroidEngineEventId.CLOUD_GAMING_ENGINE_DOWNLOAD_EVENT_ID:
                        CloudEngineDownloadCallback(event_id, data);
                        break;
                    case AndroidEngineEventId.CLOUD_GAMING_ENGINE_INSTALL_EVENT_ID:
                        CloudEngineInstallCallback(event_id, data);
                        break;
                    case AndroidEngineEventId.CLOUD_GAMING_ENGINE_CHANGE_EVENT_ID:
                        CloudEngineStateChangeCallback(event_id, data);
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                this.LogError($"InstallCallback Exception: {ex.Message} with event:{event_id} and data:{data}");
            }
        }

        // engine callback
        //-------------------------------------------------------------------------
        private void AndroidEngineInstallCallback(int eventId, string data)
        {
            // The SDK state is remapped only when it is EINSTALL: with code AIE_INSTALL_EXIST it
            // becomes EINSTALL_no_operation, and with AIE_INSTALL_DOWNGRADE it becomes
            // EINSTALL_update_fail. For example, EINSTALL plus AIE_INSTALL_EXIST is reported as no
            // operation, while EINSTALL with any other code stays EINSTALL.
            var info = Serializer.DeserializeFromString<AndroidInstallEngineInfo>(data);
            var status = (int)info.state;
            if (status == (int)AndroidInstallEngineState.EINSTALL)
            {
                if (info.code == AndroidInstallEngineCode.AIE_INSTALL_EXIST)
                {
                    status = (int)AndroidInstallEngineState.EINSTALL_no_operation;
                }
                else if(info.code == AndroidInstallEngineCode.AIE_INSTALL_DOWNGRADE)
                {
                    status = (int)AndroidInstallEngineState.EINSTALL_update_fail;
                }
            }
            var msg = new InstallMobileEngineState() { State = status };
            var msg2 = Serializer.SerializeToString<InstallMobileEngineState>(msg);
            IPCMessage message = new IPCMessage() { Id = IPCMessageType.InstallMobileEngineStatus, Text = msg2 };
            // The bridge is notified before the engine state is stored, so a listener reacting to
            // the message may still read the previous state from EngineMgr.
            _callbackActionBridge(message, "");
            // Both state arguments carry the same remapped value, because msg.State was set from
            // status.
            _engineMgr.AddOrUpdateEngineState(EngineType.MobileEngine, msg.State, status);
        }

        //-------------------------------------------------------------------------
        private void AndroidEngineDownloadCallback(int eventId, string data)
        {
            // While the UI exit is suspended, progress events are dropped before their payload is
            // even deserialized.
            if (_engineMgr.IsUIExitSuspend)
            {
                return ;
            }
            var e = Serializer.DeserializeFromString<AndroidDownloadEngineInfo>(data);

            // The reported progress is not the raw value: EngineMgr combines the download type and
            // that part's progress into one overall figure.
            var progress = _engineMgr.GetTotalDownloadProgress(e.type, e.progress);
            var msg = new DownloadMobileEngineProgress()
            {
                Progress = progress
            };

            var serializer = Serializer.SerializeToString<DownloadMobileEngineProgress>(msg);
            IPCMessage message = new IPCMessage() { Id = IPCMessageType.DownloadMobileEngineProgress, Text = serializer };
            _callbackActionBridge(message, "");
        }

        //-------------------------------------------------------------------------
        private void AndroidAppInstallCallback(int eventId, string data)
        {
            var e = Serializer.DeserializeFromString<AndroidInstallAppInfo>(data);

            var msg = new InstallAppState()
            {
                PkgName = e.package_name,
                State = (int)e.state
            };
            var msg2 = Serializer.SerializeToString<InstallAppState>(msg);
            IPCMessage message = new IPCMessage() { Id = IPCMessageType.InstallMobileAppStatus, Text = msg2 };
            // The package name goes along as the second argument so the receiver can route the
            // status per app.
            _callbackActionBridge(message, e.package_name);

            // A non-success code is only logged; the state message has already been sent, and the
            // cached status below is still updated.
            if (e.code != (int)AndroidInstallAppCode.AIA_CODE_SUCCESS)
            {
                this.LogError($"AndroidAppInstallCallback got error code {e.code} of {e.package_name} with state {e.state}.");
            }
            

            // The cached record always shows 100 percent progress with empty task id and version
            // fields; only the install status varies.
            var msg3 = new AppInstallStatusInfo()
            {
                pkgName = e.package_name,
                taskID = "",
                progress = 100.0,
                version_code = String.Empty,
                version_name = String.Empty,
            };

            // Both EINSTALL and EINSTALL_no_operation count as a finished install and are stored
            // as Success; any other state is stored by casting its numeric value straight to
            // MobileAppInstallQueryStatus, so the two enums must keep matching numbers.
            if ((MobileAppInstallQueryStatus)e.state == MobileAppInstallQueryStatus.EINSTALL || (MobileAppInstallQueryStatus)e.state == MobileAppInstallQueryStatus.EINSTALL_no_operation)
            {
                msg3.installStatus = MobileAppInstallQueryStatus.Success; // finished
            }
            else
            {
                msg3.installStatus = (MobileAppInstallQueryStatus)e.state;
            }

            // This stores the status in GameInstallMgr, which is separate from the bridge message
            // sent above.
            _gameInstallMgr.UpdateAppInstallStatus(msg3);
        }

        //-------------------------------------------------------------------------
        private void AndroidAppUnInstallCallback(int eventId, string data)
        {
            // Like the install path, this sends the state to the bridge first and logs a failure
            // code afterwards without stopping.
            var e = Serializer.DeserializeFromString<UninstallAndroidAppInfo>(data);
            var msg = new UnInstallAppState()
            {
                PkgName = e.package_name,
                State = (int)e.state
            };

            var msg2 = Serializer.SerializeToString<UnInstallAppState>(msg);
            IPCMessage message = new IPCMessage() { Id = IPCMessageType.UninstallMobileAppStatus, Text = msg2 };
            _callbackActionBridge(message, e.package_name);
            if (e.code != (int)AndroidUninstallAppCode.AUIA_CODE_SUCCESS)
            {
                this.LogError($"AndroidAppUnInstallCallback got error code {e.code} of {e.package_name} with state {e.state}.");
            }

            // Cached install status is cleared only for EUNINSTALL and EUNINSTALL_no_operation,
            // the states in which the app is gone.
            if (e.state == AndroidUninstallAppState.EUNINSTALL || e.state == AndroidUninstallAppState.EUNINSTALL_no_operation)
            {
                _gameInstallMgr.ClearAppInstallStatus(e.package_name);
            }
        }

        //-------------------------------------------------------------------------
        private void AndroidEmulatorLaunchCallback(int eventId, string data)
        {
            // Only the launch state is forwarded; no manager state is touched, so this event works
            // before SetMgrs.
            var e = Serializer.DeserializeFromString<AndroidEmulatorLaunchInfo>(data);

            var msg = new MobileEmulatorLaunchState()
            {
                State = (int)e.launch_state
            };

            var msg2 = Serializer.SerializeToString<MobileEmulatorLaunchState>(msg);
            IPCMessage message = new IPCMessage() { Id = IPCMessageType.MobileEmulatorLaunchStatus, Text = msg2 };
            _callbackActionBridge(message, "");
        }

        //-------------------------------------------------------------------------
        private void AndroidAppLifecycleCallback(int eventId, string data)
        {
            // The lifecycle value is sent as an int state under MobileGameDurationStatus, going to
            // the background action instead of the bridge.
            var e = Serializer.DeserializeFromString<AndroidAppLifecycleInfo>(data);
            var msg = new MobileGameDurationState()
            {
                PkgName = e.pkg_name,
                State = (int)e.app_lifecycle
            };

            var msg2 = Serializer.SerializeToString<MobileGameDurationState>(msg);
            IPCMessage message = new IPCMessage() { Id = IPCMessageType.MobileGameDurationStatus, Text = msg2 };
            _callbackActionBG(message, msg.PkgName);
        }

        //-------------------------------------------------------------------------
        private void CloudEngineDownloadCallback(int eventId, string data)
        {
            if (_engineMgr.IsUIExitSuspend)
            {
                return;
            }
            // The SDK percent is converted to double and sent together with the status so the
            // receiver sees both progress and outcome.
            var e = Serializer.DeserializeFromString<CloudDownloadEngineInfo>(data);
            var msg = new DownloadCloudEngineProgress()
            {
                Progress = (double)e.percent,
                Status = (int)e.status,
            };

            var msg2 = Serializer.SerializeToString<DownloadCloudEngineProgress>(msg);
            IPCMessage message = new IPCMessage() { Id = IPCMessageType.DownloadCloudEngineProgress, Text = msg2 };
            _callbackActionBridge(message, "");
            // Cloud engine download status is tracked under EngineType.CloudEngine, the same key that
            // install events update.
            _engineMgr.AddOrUpdateEngineState(EngineType.CloudEngine, (int)e.status, (int)e.status);
        }

        //-------------------------------------------------------------------------
        private void CloudEngineInstallCallback(int eventId, string data)
        {
            var e = Serializer.DeserializeFromString<CloudInstallEngineInfo>(data);
            // The same status value is sent to the bridge and then stored in EngineMgr under
            // EngineType.CloudEngine.
            var msg = new InstallCloudEngineState() { State = (int)e.status };
            var msg2 = Serializer.SerializeToString<InstallCloudEngineState>(msg);
            IPCMessage message = new IPCMessage() { Id = IPCMessageType.InstallCloudEngineStatus, Text = msg2 };
            _callbackActionBridge(message, "");
            _engineMgr.AddOrUpdateEngineState(EngineType.CloudEngine, (int)msg.State, (int)msg.State);
        }

        //-------------------------------------------------------------------------
        private void CloudEngineStateChangeCallback(int eventId, string data)
        {
            var e = Serializer.DeserializeFromString<CloudEngineStateChangeInfo>(data);
            // A null or empty state string ends the handler with no message sent.
            if (String.IsNullOrEmpty(e.state))
            {
                return;
            }

            // Exact, case-sensitive matches of "start" and "end" map to Start and End; any other
            // non-empty string is still sent, as Unknown.
            CloudEngineChangeState state = CloudEngineChangeState.Unknown;
            if (e.state == "start")
            {
                state = CloudEngineChangeState.Start;
            }
            else if (e.state == "end")
            {
                state = CloudEngineChangeState.End;
            }

            var msg = new CloudGameDurationState()
            {
                GameId = e.gameid,
                State = (int)state
            };

            var msg2 = Serializer.SerializeToString<CloudGameDurationState>(msg);
            IPCMessage message = new IPCMessage() { Id = IPCMessageType.CloudGameDurationStatus, Text = msg2 };
            // The game id is both inside the message and passed as the routing key for the
            // background action.
            _callbackActionBG(message, msg.GameId);
        }
    }
}
