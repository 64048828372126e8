/*
 * Background module entry that enables light-bar control only where the platform reports support.
 * Initial runs the support check on a pool thread and returns true at once; on success it calls
 * base.Initial, starts a per-session pipe server, creates DojoLightingControl and resets the
 * lighting. Lock and unlock, resume, display on, off and dim, keyboard/mouse timer events and pipe
 * reset messages then restore or turn off the lighting, each in a background task.
 * _lightingControl is assigned only on that success path.
 */
using IXVEVO.Omen.Background.DojoLightingBg.Enums;
using IXVEVO.Omen.Core.Background.Basic;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.DojoLighting.Enums;
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows;
namespace IXVEVO.Omen.Background.DojoLightingBg
{
    public class Entry : BaseEntry
    {
        private PipeServerV2 _pipeServer;
        private DojoLightingControl _lightingControl;
        /// <summary>
        /// Set by UserLock and cleared by UserUnlock; PowerEvent reads it to skip the resume reset
        /// while the session is locked.
        /// </summary>
        private bool _isUserLock;

        /// <summary>
        /// Separate client, used only to switch the idle command on and off when the display
        /// changes state.
        /// </summary>
        readonly OmenHsaClient _hsaClient = new OmenHsaClient();
        public Entry()
        {

        }
        public override bool Initial()
        {
            Task.Run(async () =>
            {
                bool isSupport = await new OmenHsaClient().BiosLightBarWmiCmd_GetPlatformSupport();

                if (isSupport)
                {
                    base.Initial();
                    // The pipe name ends with the session id, so session 1 listens on
                    // IXVEVO.Omen.Background.DojoLightingBg1 and each session gets its own pipe;
                    // incoming messages go to ReceiveMsg.
                    _pipeServer = new PipeServerV2($"IXVEVO.Omen.Background.DojoLightingBg{Process.GetCurrentProcess().SessionId}",
                        ReceiveMsg, null, false, 3);
                    _pipeServer.StartServer();
                    _lightingControl = new DojoLightingControl();
                    await InitializeLightingControlAsync();
                }
               
            });
            // Returns before the support check finishes, so true doesn't mean lighting control
            // started.
            return true;
        }
        private async Task InitializeLightingControlAsync()
        {
            // Initialize runs before the first reset.
            _lightingControl.Initialize();
            await _lightingControl.ResetLightingAsync(false);
        }
        public override void UserUnlock()
        {
            _isUserLock = false;
            // The flag is cleared before the reset is queued.
            Task.Run(async () =>
            {
                await _lightingControl.ResetLightingAsync(false);
            });
        }
        public override void UserLock()
        {
            _isUserLock = true;
        }
        public override void PowerEvent(object arg)
        {
            // The cast requires arg to be a PowerEventObject; anything else throws
            // InvalidCastException.
            PowerEventObject power = (PowerEventObject)arg;
            //Resume
            if ((int)power.Payload.Flags == 0x12 && !_isUserLock)
            {
                Task.Run(async () =>
                {
                    await _lightingControl.ResetLightingAsync(false);
                });
            }
            else if ((int)power.Payload.Flags == 0x8013)
            {
                // For this flag value the payload object is read as a PowerbroadcastSetting; only
                // the console display state setting is handled.
                var powerBroadcastSetting = (PowerbroadcastSetting)power.Payload.Object;
                if (powerBroadcastSetting.PowerSetting == OmenCommonConsts.GUID_CONSOLE_DISPLAY_STATE)
                {
                    OmenCommonConsts.MONITOR_STATE monitorState = (OmenCommonConsts.MONITOR_STATE)powerBroadcastSetting.Data;
                    Task.Run(async () =>
                    {
                        // Off and dim both turn the lights off and then enable the idle command;
                        // on resets lighting and then disables it; other states do nothing.
                        switch (monitorState)
                        {
                            case OmenCommonConsts.MONITOR_STATE.MONITOR_STATE_OFF:
                            case OmenCommonConsts.MONITOR_STATE.MONITOR_STATE_DIM:
                                await _lightingControl.SetLightingOffAsync();
                                _hsaClient?.SetIdleCommandOnOff(true);
                                break;
                            case OmenCommonConsts.MONITOR_STATE.MONITOR_STATE_ON:
                                await _lightingControl.ResetLightingAsync(false);
                                _hsaClient?.SetIdleCommandOnOff(false);
                                break;
                            default:
                                break;
                        }
                    });
                }
            }
        }
        public override bool Dispose()
        {
            // The pipe server goes first and is set to null; the control is disposed but the field
            // keeps its reference.
            _pipeServer?.Dispose();
            _pipeServer = null;
            _lightingControl?.Dispose();
            return true;
        }
        private void ReceiveMsg(object msg)
        {
            Task.Run(async () =>
            {
                // A msg that isn't a PerseusRevMsg makes the as-cast yield null, and the task
                // faults before logging.
                var action = (LightBarActions)(msg as PerseusRevMsg).FuncType;
                this.LogInfo($"DojoLightingBg ReceiveMsg {msg}");
                this.LogInfo($"Command: {action}");
                if (action == LightBarActions.LIGHTING_RESET)
                {
                    // Only LIGHTING_RESET acts, and its reset is posted to the application's UI
                    // dispatcher; other actions are just logged.
                    await Application.Current.Dispatcher.BeginInvoke(new Action(async () =>
                    {
                        await _lightingControl.ResetLightingAsync(false);
                    }));
                }
            });
        }
        public override void OnPowerOptionEvent(PowerOptionEventObject obj)
        {
            try
            {
                base.OnPowerOptionEvent(obj);
                // A started keyboard/mouse timer restores the lighting, otherwise the lights go
                // off; base.OnPowerOptionEvent runs first, inside the try.
                Task.Run(async () =>
                {
                    if (obj.IsKeyboardMouseTimerStart)
                    {
                        await _lightingControl.ResetLightingAsync(false);
                    }
                    else
                    {
                        await _lightingControl.SetLightingOffAsync();
                    }
                });
            }
            catch (Exception ex)
            {
                this.LogInfo("DojoLightingBg OnPowerOptionEvent " + ex.Message);
            }
        } 

        private async Task ResetLighting()
        {
            await _lightingControl.ResetLightingAsync(false);
        }
    }


}
