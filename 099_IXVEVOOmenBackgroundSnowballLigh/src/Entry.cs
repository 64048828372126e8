/*
 * Runs a background service that keeps device lighting in step with pipe commands, lock state,
 * display changes and power events. Initial opens a named pipe server for incoming commands and a
 * client for outgoing notifications, both suffixed with the current session id. It then builds the
 * lighting control and blocks until that control is initialized and reset. Each incoming event
 * maps to a rescan, a reset or all zones off on the control. The control calls back through
 * SendAudioValue and SendDevicePreviewCompleted, which push messages out over the client pipe.
 * IsUserLock, set by UserLock and UserUnlock, makes some of these paths skip restoring lighting.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Background.Basic;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.ArticunoLighting.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.ArticunoLighting.Structs;
using Newtonsoft.Json;

namespace IXVEVO.Omen.Background.SnowballLightingBg;

public class Entry : BaseEntry
{
    private PipeServerV2 pipeserver;
    private PipeClientV2 pipeclient;
    private SnowballLightingControl lightingControl;
    /// <summary>
    /// Checked by the keyboard/mouse timer path, the flag 18 power path and the primary mux display
    /// path, each of which skips restoring lighting while this is set.
    /// </summary>
    private bool IsUserLock = false;
    public Entry()
    {

    }

    public override bool Initial()
    {
        base.Initial();
        // Adding the session id to both pipe names gives one pair of pipes per user session; the
        // server name differs from the client name only by the Bg suffix.
        pipeserver = new PipeServerV2("IXVEVO.Omen.Background.SnowballLightingBg" + Process.GetCurrentProcess().SessionId, ReceiveMsg);
        pipeserver.StartServer();
        pipeclient = new PipeClientV2("IXVEVO.Omen.Background.SnowballLighting" + Process.GetCurrentProcess().SessionId);
        // The callbacks passed here use pipeclient, so the client is assigned on the line before
        // the control is built.
        lightingControl = new SnowballLightingControl(SendAudioValue, SendDevicePreviewCompleted);
        // Wait blocks Initial until device setup and the first reset finish, so the firmware
        // helper is set up only after that.
        InitializeLightingControl().Wait();
        lightingControl.InitializeFirmwareUpdateHelper();

        return true;
    }

    private async Task InitializeLightingControl()
    {
        await lightingControl.Initialize();
        await lightingControl.ResetLighting(false);
    }

    public override void UserUnlock()
    {
        // The flag is cleared before the reset is queued, and the reset runs in the background
        // without blocking the caller.
        IsUserLock = false;
        _ = Task.Run(async () =>
        {
            await lightingControl.ResetLighting(false);
        });
    }

    public override void UserLock()
    {
        // Only the state is recorded; lighting is not changed here.
        IsUserLock = true;
    }

    public override bool Dispose()
    {
        // The server is disposed and both pipe references are set to null, but the client is only
        // dropped, with no Dispose call.
        pipeserver?.Dispose();
        pipeserver = null;
        pipeclient = null;
        lightingControl?.Dispose();
        return true;
    }

    private void ReceiveMsg(object msg)
    {
        // The command runs on a pool thread, but Wait holds the pipe callback until the whole
        // command has finished.
        Task.Run(async () =>
        {
            var msgData = msg as PerseusRevMsg;
            var command = (SnowballEvent)msgData.FuncType;
            this.LogInfo($"Command: {command}");
            switch (command)
            {
                case SnowballEvent.SET_APP_MOVE_BACK:
                case SnowballEvent.ACD_POWER_ON:
                case SnowballEvent.ACD_POWER_OFF:
                    await lightingControl.ResetLighting(false);
                    break;
                case SnowballEvent.ScanDevice:
                    this.LogInfo("Re-scan device");
                    // This is a full rescan that ignores stored data; afterwards the original
                    // message is sent back to the client.
                    await lightingControl.DetectConnectedDevice(true, 0, false);
                    await pipeclient.SendMsgAsync(msgData);
                    break;
                case SnowballEvent.ScanPortDevice:
                    // SendParameter holds the port as a value convertible to int; for example, "2"
                    // rescans only port 2.
                    var deviceId = Convert.ToInt32(msgData.SendParameter);
                    await lightingControl.DetectConnectedDevice(ignoreLocalData: true, targetPort: deviceId, false);
                    // The 500 ms and 1500 ms delays space out the rescan, the reset and the reply,
                    // so the client hears back after at least two seconds.
                    await Task.Delay(500);
                    await lightingControl.ResetLighting(false);
                    await Task.Delay(1500);
                    await pipeclient.SendMsgAsync(msgData);
                    break;
                case SnowballEvent.UpdateDevice:
                    var deviceId1 = Convert.ToInt32(msgData.SendParameter);
                    // Unlike ScanPortDevice, the third argument is left at its default and no
                    // delays are added.
                    await lightingControl.DetectConnectedDevice(ignoreLocalData: true, targetPort: deviceId1);
                    await lightingControl.ResetLighting(false);
                    await pipeclient.SendMsgAsync(msgData);
                    break;
                case SnowballEvent.PANEL_CHANGE:
                    // This reuses stored device data instead of ignoring it, then resets the
                    // lighting; no reply is sent.
                    await lightingControl.DetectConnectedDevice(ignoreLocalData: false, 0, false);
                    await lightingControl.ResetLighting(false);
                    break;
                case SnowballEvent.IdentifyDevice:
                    var identifyId = Convert.ToInt32(msgData.SendParameter);
                    await lightingControl.IdentifyDevice(identifyId);
                    break;
                case SnowballEvent.SetRotate:
                    // SendParameter is a JSON string for SnowballDeviceConfigData; only DeviceID
                    // and Rotate are read here.
                    var rotateConfig = JsonConvert.DeserializeObject<SnowballDeviceConfigData>(msgData.SendParameter.ToString());
                    await lightingControl.SetRotate(rotateConfig.DeviceID, rotateConfig.Rotate);
                    break;
                case SnowballEvent.SetDeviceType:
                    var deviceTypeConfig = JsonConvert.DeserializeObject<SnowballDeviceConfigData>(msgData.SendParameter.ToString());
                    // Unlike the rotate case, this call is not awaited.
                    lightingControl.SetDeviceType(deviceTypeConfig.DeviceID, deviceTypeConfig.DeviceType);
                    break;
                // Any other command value is ignored and gets no reply.
                default:
                    break;
            }
        }).Wait();
    }

    public override void OnPowerOptionEvent(PowerOptionEventObject obj)
    {
        // The catch covers only the base call and the scheduling of the task, not work done inside
        // the task.
        try
        {
            base.OnPowerOptionEvent(obj);
            _ = Task.Run(async delegate
            {
                // While the keyboard/mouse timer runs, lighting is restored unless the session is
                // locked; otherwise all zones are switched off.
                if (obj.IsKeyboardMouseTimerStart)
                {
                    if (IsUserLock)
                    {
                        return;
                    }
                    await lightingControl.ResetLighting();
                }
                else
                {
                    await lightingControl.SetAllZoneOff();
                }
            });
        }
        catch (Exception ex)
        {
            this.LogInfo("SnowballLightingBg OnPowerOptionEvent " + ex.Message);
        }
    }

    public override void PowerEvent(object arg)
    {
        PowerEventObject powerEvent = (PowerEventObject)arg;
        // For flag 18 with no lock, the device handle is closed and reopened before the reset.
        if (powerEvent.Payload.Flags == (IntPtr)18 && !IsUserLock)
        {
            _ = Task.Run(async () =>
            {
                await lightingControl.CloseHandle();
                await lightingControl.OpenHandle();
                await lightingControl.ResetLighting(false);
            });
            return;
        }
        // Flag 4 is ignored.
        if (powerEvent.Payload.Flags == (IntPtr)4)
        {
            return;
        }
        // For flag 32787, the payload is a PowerbroadcastSetting, and only the console display
        // state setting is acted on.
        if (powerEvent.Payload.Flags == (IntPtr)32787)
        {
            PowerbroadcastSetting payload = (PowerbroadcastSetting)powerEvent.Payload.Object;
            if (payload.PowerSetting == OmenCommonConsts.GUID_CONSOLE_DISPLAY_STATE)
            {
                _ = Task.Run(async () =>
                {
                    // The data cast to MONITOR_STATE picks the action: screen off and the
                    // secondary mux turn zones off through ResetLighting, the primary mux restores
                    // lighting unless locked, and any other state does nothing.
                    var _monitorState = (OmenCommonConsts.MONITOR_STATE)payload.Data;
                    switch (_monitorState)
                    {
                        case OmenCommonConsts.MONITOR_STATE.SCREEN_OFF:
                        case OmenCommonConsts.MONITOR_STATE.CHANGE_TO_SECONDARY_MUX:
                            {
                                await lightingControl.ResetLighting(setAllZoneOff: true);
                                break;
                            }
                        case OmenCommonConsts.MONITOR_STATE.CHANGE_TO_PRIMARY_MUX:
                            {
                                if (IsUserLock)
                                {
                                    return;
                                }
                                await lightingControl.ResetLighting();
                                break;
                            }
                    }
                });
                return;
            }
        }
    }
    private void SendAudioValue(List<Tuple<int, int>> audioDatas)
    {
        // Audio data is sent only when the receiving server exists; otherwise the batch is
        // dropped.
        if (pipeclient.IsServerExist())
        {
            PerseusRevMsg message = new PerseusRevMsg();
            message.FuncType = (int)SnowballEvent.AudioData;
            // Newtonsoft writes each tuple as an object with Item1 and Item2 fields.
            message.SendParameter = JsonConvert.SerializeObject(audioDatas);
            // The send is not awaited, so this callback returns at once.
            pipeclient.SendMsgAsync(message);
        }
    }
    private void SendDevicePreviewCompleted(SnowballEvent command, int deviceId)
    {
        // Unlike SendAudioValue, this sends without checking that the server exists, and the
        // device id goes as a raw int rather than JSON.
        PerseusRevMsg message = new PerseusRevMsg();
        message.FuncType = (int)command;
        message.SendParameter = deviceId;
        pipeclient.SendMsgAsync(message);
    }
}
