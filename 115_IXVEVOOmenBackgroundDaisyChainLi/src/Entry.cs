/*
 * Connects a background service lifecycle to a DaisyChainLightingControl over named pipes. Initial
 * opens a per-session pipe server that receives commands and a client aimed at a UI-side pipe. It
 * then builds the lighting control, applies a first lighting reset and subscribes to fan changes.
 * Pipe commands, power-option events and power broadcasts each end in a device rescan, a lighting
 * reset or all zones turned off. Resets that follow resume, activity or monitor-on are skipped
 * while IsUserLock is set. Audio data, preview completions and scan notices go back to the UI
 * through the pipe client.
 */
using IXVEVO.Omen.Core.Background.Basic;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.ArticunoLighting.Structs;
using Newtonsoft.Json;
using System.Diagnostics;
using System;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.ArticunoLighting.Enums;
using System.Collections.Generic;


namespace IXVEVO.Omen.Background.DaisyChainLightingBg
{
    public delegate void DeviceChange();
    public class Entry : BaseEntry
    {
        private PipeServerV2 pipeserver;
        private PipeClientV2 pipeclient;
        private DaisyChainLightingControl lightingControl;
        /// <summary>
        /// UserLock sets this flag and UserUnlock clears it. The resume, activity and monitor-on
        /// paths skip ResetLighting while it is true, but the monitor off or dim path still resets.
        /// </summary>
        private bool IsUserLock;
        public Entry() { }
        public override bool Initial()
        {
            base.Initial();
            // The current process session id is appended to both pipe names, so each logon session
            // gets its own server and client pair.
            pipeserver = new PipeServerV2($"IXVEVO.Omen.Background.DaisyChainLightingBg{Process.GetCurrentProcess().SessionId}", ReceiveMsg);
            pipeserver.StartServer();
            pipeclient = new PipeClientV2($"IXVEVO.Omen.Background.DaisyChainLightingUiStr{Process.GetCurrentProcess().SessionId}");
            // Initialize must run before ResetLighting because it creates lightingControl. The
            // fan-change handler is attached only after the first reset.
            Initialize();    
            ResetLighting();
            lightingControl.FanChangeEvent += LightingControl_FanChangeEvent;
            return true;
        }
        private void Initialize()
        {
            // These callbacks let the control push audio values and device preview completions
            // back out through pipeclient.
            lightingControl = new DaisyChainLightingControl(SendAudioValue, SendDevicePreviewCompleted);
            lightingControl.Initialize();
        }
        /// <summary>
        /// isMonitorOff is true only on the monitor off or dim path in PowerEvent.
        /// </summary>
        private void ResetLighting(bool isMonitorOff = false)
        {
            lightingControl.ResetLighting(isMonitorOff);
        }
        public override void UserUnlock()
        {
            IsUserLock = false;
            ResetLighting();
        }
        public override void UserLock()
        {
            // Locking leaves the current lighting as it is and only suppresses later resets until
            // UserUnlock.
            IsUserLock = true;
        }
        public override bool Dispose()
        {
            pipeserver?.Dispose();
            pipeserver = null;
            pipeclient = null;
            lightingControl?.Dispose();
            return true;
        }
        private void ReceiveMsg(object msg)
        {
            // The command runs on the thread pool, and Wait blocks the pipe callback until every
            // awaited step of that command has finished.
            Task.Run(async () =>
            {
                var e = msg as PerseusRevMsg;
                // FuncType is cast to SnowballEvent. Commands without a case below are only
                // logged.
                var cmd = (SnowballEvent)e.FuncType;
                this.LogInfo($"Command: {cmd}");
                switch (cmd)
                {
                    case SnowballEvent.ACD_POWER_ON:
                    case SnowballEvent.EventS3ResumeDC:
                    case SnowballEvent.EventResumeAC:
                        ResetLighting();
                        break;
                    // The same message is echoed to the UI pipe after the rescan, so the UI can
                    // refresh its device list.
                    case SnowballEvent.ScanDevice:
                        this.LogInfo("Re-scan device");
                        lightingControl.DetectConnectedDevice();
                        await pipeclient.SendMsgAsync(e);
                        break;
                    // ScanPortDevice and UpdateDevice both rescan and reset lighting before
                    // echoing the message.
                    case SnowballEvent.ScanPortDevice:
                        var deviceId = Convert.ToInt32(e.SendParameter);
                        lightingControl.DetectConnectedDevice();
                        lightingControl.ResetLighting();
                        await pipeclient.SendMsgAsync(e);
                        break;
                    case SnowballEvent.UpdateDevice:
                        var deviceInfo = Convert.ToInt32(e.SendParameter);
                        lightingControl.DetectConnectedDevice();
                        lightingControl.ResetLighting();
                        await pipeclient.SendMsgAsync(e);
                        break;
                    // A refresh rescans and resets but sends nothing back to the UI.
                    case SnowballEvent.EventGet_Refresh_Data:
                        lightingControl.DetectConnectedDevice();
                        lightingControl.ResetLighting();
                        break;
                    case SnowballEvent.IdentifyDevice:
                        var data = Convert.ToInt32(e.SendParameter);
                        await lightingControl.IdentifyDevice(data);
                        break;
                    case SnowballEvent.SetRotate:
                        // The string form of SendParameter must be JSON for
                        // SnowballDeviceConfigData, which supplies the device id and the rotation.
                        var rotateData = JsonConvert.DeserializeObject<SnowballDeviceConfigData>(e.SendParameter.ToString());
                        await lightingControl.SetRotate(rotateData.DeviceID, rotateData.Rotate);
                        break;
                }
            }).Wait();
        }

        public override void OnPowerOptionEvent(PowerOptionEventObject obj)
        {

            try
            {
                base.OnPowerOptionEvent(obj);
                // Activity resets the lighting unless the user is locked, and inactivity turns
                // every zone off. Any exception is logged by its message and not rethrown.
                if (obj.IsKeyboardMouseTimerStart)
                {
                    if (!IsUserLock)
                    {
                        ResetLighting();
                    }
                }
                else
                {
                    lightingControl.SetAllZoneOff();
                }
            }
            catch (Exception e)
            {
                this.LogInfo("DaisyChainLightingBg OnPowerOptionEvent " + e.Message);
            }
        }
        public override void PowerEvent(object arg)
        {
            var power = (PowerEventObject)arg;
            // PBT_APMRESUMESUSPEND is handled as a resume. Every other flag except
            // PBT_POWERSETTINGCHANGE is ignored.
            if (power.Payload.Flags == OmenCommonConsts.PBT_APMRESUMESUSPEND)
            {
                if (!IsUserLock)
                {
                    ResetLighting();
                }
            }
            else
            {
                if (power.Payload.Flags != OmenCommonConsts.PBT_POWERSETTINGCHANGE)
                    return;

                var settings = (PowerbroadcastSetting)power.Payload.Object;
                // Only the console display state setting is acted on. Its Data is cast to
                // MONITOR_STATE, and unmatched states fall to default and do nothing.
                if (settings.PowerSetting == OmenCommonConsts.GUID_CONSOLE_DISPLAY_STATE)
                {
                    switch ((OmenCommonConsts.MONITOR_STATE)settings.Data)
                    {
                        case OmenCommonConsts.MONITOR_STATE.MONITOR_OFF:
                        case OmenCommonConsts.MONITOR_STATE.MONITOR_DIM:
                            ResetLighting(true);
                            break;
                        case OmenCommonConsts.MONITOR_STATE.MONITOR_ON:
                            if (!IsUserLock)
                            {
                                ResetLighting();
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        private void SendAudioValue(List<Tuple<int, int>> audioDatas)
        {
            // Audio data is sent only when the UI server exists. The list of integer pairs is
            // serialized to JSON as the parameter.
            if (pipeclient.IsServerExist())
            {
                var msg = new PerseusRevMsg();
                msg.FuncType = (int)SnowballEvent.AudioData;
                msg.SendParameter = JsonConvert.SerializeObject(audioDatas);
                pipeclient.SendMsgAsync(msg);
            }
        }
        private void SendDevicePreviewCompleted(SnowballEvent command, int deviceId)
        {
            var msg = new PerseusRevMsg();
            msg.FuncType = (int) command;
            // The device id goes as a raw int, with no JSON and no check for the server.
            msg.SendParameter = deviceId;
            pipeclient.SendMsgAsync(msg);
        }
        private void LightingControl_FanChangeEvent()
        {
            // On a fan change, the UI is told to rescan by a ScanDevice message, and then the
            // lighting is reset. The caller blocks until both are done.
            Task.Run(async () =>
            {
                var msg = new PerseusRevMsg();
                msg.FuncType = (int)SnowballEvent.ScanDevice;
                await pipeclient.SendMsgAsync(msg);
                ResetLighting();
            }).Wait();
        }
    }
}
