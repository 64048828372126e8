/*
 * Runs a background component that, on supported platforms, opens a per-session pipe server for
 * audio switch commands and keeps a helper process running while both a render and a capture
 * device with a fixed name exist. Initial starts the pipe server, then a background task checks
 * for the audio driver, runs a first device check and registers for endpoint notifications. Each
 * device state change repeats the check. A self-rearming one-second timer relaunches the helper
 * whenever it is absent. The endpoint enumerator and the timer are static, so they are shared
 * across instances.
 */
using IXVEVO.Omen.Core.Background.Basic;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.UI.Common.Utilities;
using IXVEVO.Omen.Core.Common.VirtualAudio.Enum;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.VirtualAudio.AudioUtility;
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using System.Timers;
using NAudio.CoreAudioApi.Interfaces;
using NAudio.CoreAudioApi;
using DeviceState = NAudio.CoreAudioApi.DeviceState;
using System.Runtime.InteropServices;

namespace IXVEVO.Omen.Background.VirtualAudioBg
{
    public class Entry : BaseEntry
    {
        private const string PROCESS_NAME = "IXVEVO.OMEN.VadRedirectHelper";
        /// <summary>
        /// Created once and never replaced, so repeated device checks add no extra timers.
        /// </summary>
        private static Timer _vadTtimer;
        private static readonly MMDeviceEnumerator _deviceEnum = new MMDeviceEnumerator();
        /// <summary>
        /// Kept in a field so the registered callback object stays referenced while notifications
        /// are active.
        /// </summary>
        private NotificationClientImplementation _notificationClient;

        private PipeServer pipeserver { get; set; }

        public class NotificationClientImplementation : IMMNotificationClient
        {
            public NotificationClientImplementation()
            {
                // Major version 6 and above passes; older systems throw, and
                // InitAduioDeviceNotification catches this and returns false.
                if (Environment.OSVersion.Version.Major < 6)
                {
                    throw new NotSupportedException("This functionality is only supported on Windows Vista or newer.");
                }
            }

            public void OnDefaultDeviceChanged(DataFlow dataFlow, Role deviceRole, string defaultDeviceId)
            {
            }

            public void OnDeviceAdded(string deviceId)
            {
            }

            public void OnDeviceRemoved(string deviceId)
            {
            }

            public void OnDeviceStateChanged(string deviceId, DeviceState newState)
            {
                // Any endpoint state change, on any device, re-runs the helper check; the other
                // notifications are ignored.
                Entry.StartOmenAudioProcessing();
            }

            public void OnPropertyValueChanged(string deviceId, PropertyKey propertyKey)
            {
            }
        }

        public override bool Initial()
        {
            // On an unsupported platform nothing starts: no pipe server, no device monitoring.
            if (!OmenBroadcastUtility.IsPlatformSupport(DeviceModel.ThisSystemID))
            {
                return false;
            }

            this.LogInfo($"VirtualAudioBg Initial()", "Initial");

            // The current session id is appended to the pipe name, so each user session gets its
            // own server.
            pipeserver = new PipeServerV2($"IXVEVO.Omen.Background.VirtualAudio.BG{Process.GetCurrentProcess().SessionId}", OnReceivePipeMessage);
            pipeserver.StartServer();

            // Driver detection and device setup run off the calling thread, so Initial returns
            // true before they finish.
            Task.Run(() =>
            {
                if (OmenBroadcastUtility.IsOMENAudioDriverInstall())
                {
                    StartOmenAudioProcessing();
                    InitAduioDeviceNotification();
                }
            });

            this.LogInfo($"VirtualAudioBg Initial() End", "Initial");
            return true;
        }

        [ExcludeFromCodeCoverage]
        private static void StartVadHelperMonitor()
        {
            OMENEventSource.Log.Info("Start Vad Helper Monitor()");
            // Only the first call builds the timer; later calls just log.
            if (_vadTtimer == null)
            {
                _vadTtimer = new Timer();
                _vadTtimer.Interval = 1000; /*second*/
                _vadTtimer.Elapsed += OnVadHelperMonitorEvent;
                // With AutoReset off, each tick fires once and the handler re-arms it at the end,
                // so checks never overlap.
                _vadTtimer.AutoReset = false;
                _vadTtimer.Enabled = true;
            }
        }

        [ExcludeFromCodeCoverage]
        private static void OnVadHelperMonitorEvent(Object source, ElapsedEventArgs e)
        {
            var timer = source as System.Timers.Timer;
            try
            {
                // An empty result means no helper instance is running under that name.
                var process = Process.GetProcessesByName(PROCESS_NAME);
                if (process?.Length == 0)
                {
                    bool isCommDevice = IXVEVO.Omen.VirtualAudio.AudioUtility.AudioDevices.GetRenderDevice("OMEN Cam & Voice") != null && IXVEVO.Omen.VirtualAudio.AudioUtility.AudioDevices.GetCaptureDevice("OMEN Cam & Voice") != null;
                    if (isCommDevice)
                    {
                        OMENEventSource.Log.Info("[VritualAudio] OnVadHelperMonitorEvent() OMEN Audio Speaker & Microphone detected! Start IXVEVO.OMEN.VadRedirectHelper");
                        LaunchVirtualAudioHelper();
                    }
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Info($"[VritualAudio] OnVadHelperMonitorEvent(): exception = {ex}");
            }
            // Re-arms the timer after every tick, including failed ones. Because launching waits
            // for the helper to exit, the next check comes one second after the helper ends, and
            // the helper is relaunched if the devices are still present.
            timer.Start();
        }

        public void OnReceivePipeMessage(object obj)
        {
            PerseusRevMsg message = obj as PerseusRevMsg;
            this.LogInfo($"[VritualAudio] ReceiveMsg(): message.FuncType = {message.FuncType}", "OnReceivePipeMessage");

            // The toast appears only for speaker or mic switch commands, and only until the stored
            // flag is set. After that it is suppressed for good.
            if (message.FuncType == (int)PipeCommand.AudioSpeakerSwitch || message.FuncType == (int)PipeCommand.AudioMicSwitch)
            {
                if (!AudioStorageDataHelper.Instance.SelectedToast)
                {
                    OmenBroadcastUtility.PopupOmenBroadcastToast(OmenBroadcastToastType.AudioSwitch);
                    AudioStorageDataHelper.Instance.SelectedToast = true;
                }
            }
            // The selection event is sent for every received command, not only the two switch
            // types.
            OmenBroadcastUtility.SendAudioSelectedGA((PipeCommand)message.FuncType);
        }

        public override bool Dispose()
        {
            pipeserver?.Dispose();
            // Clearing the reference makes a second Dispose call a no-op through the
            // null-conditional.
            pipeserver = null;
            return true;
        }

        public static bool LaunchVirtualAudioHelper()
        {
            var bRet = true;
            // The helper executable is expected in the same directory as this assembly.
            string exePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + $"\\{PROCESS_NAME}.exe";
            string debugFlag = "c:\\system.sav\\flags\\enhancer-debug.flg";
            var enhanceInfo = new ProcessStartInfo(exePath)
            {
                UseShellExecute = true,
                WindowStyle = File.Exists(debugFlag) ? ProcessWindowStyle.Normal : ProcessWindowStyle.Hidden,
                CreateNoWindow = File.Exists(debugFlag)
            };

            OMENEventSource.Log.Info($"Enhancer debug message = {File.Exists(debugFlag)}");

            try
            {
                var process = Process.Start(enhanceInfo);
                // Blocks the calling thread until the helper exits. In the timer path, this keeps
                // the monitor paused while the helper runs.
                process.WaitForExit();
                OMENEventSource.Log.Info($"LaunchVirtualAudioHelper process.ExitCode = {process.ExitCode}");
            }
            catch (System.ComponentModel.Win32Exception ex)
            {
                OMENEventSource.Log.Info($"LaunchVirtualAudioHelper exception: {ex}");
                if (ex.NativeErrorCode == (int)ErrorEnum.ERROR_CANCELLED)
                {
                    OMENEventSource.Log.Info($"LaunchVirtualAudioHelper exception: {"ex.NativeErrorCode == ERROR_CANCELLED"}");
                }

                // Only Win32Exception from starting the process is handled here and turns into
                // false; other exceptions reach the caller.
                bRet = false;
            }
            return bRet;
        }

        private bool InitAduioDeviceNotification()
        {
            var bRet = false;
            try
            {
                _notificationClient = new NotificationClientImplementation();
                // Registration goes through the shared static enumerator; any failure, including
                // the constructor's version check, is logged and yields false.
                _deviceEnum.RegisterEndpointNotificationCallback(_notificationClient);
                bRet = true;
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"InitAduioDeviceNotification exception: {ex}");
            }
            return bRet;
        }

        private static void StartOmenAudioProcessing()
        {
            var process = Process.GetProcessesByName(PROCESS_NAME);
            // The timer is started only when no helper is running and both named devices are
            // found. Otherwise the call does nothing.
            if (process?.Length == 0)
            {
                bool isCommDevice = IXVEVO.Omen.VirtualAudio.AudioUtility.AudioDevices.GetRenderDevice("OMEN Cam & Voice") != null && IXVEVO.Omen.VirtualAudio.AudioUtility.AudioDevices.GetCaptureDevice("OMEN Cam & Voice") != null;
                if(isCommDevice)
                {
                    StartVadHelperMonitor();
                }
            }
        }

        /// <summary>
        /// Forwards to the shared enumerator and returns its integer status unchanged.
        /// </summary>
        public int RegisterEndpointNotificationCallback([In, MarshalAs(UnmanagedType.Interface)] IMMNotificationClient client)
        {
            return _deviceEnum.RegisterEndpointNotificationCallback(client);
        }

        public int UnRegisterEndpointNotificationCallback([In, MarshalAs(UnmanagedType.Interface)] IMMNotificationClient client)
        {
            return _deviceEnum.UnregisterEndpointNotificationCallback(client);
        }
    }
}
