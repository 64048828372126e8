/*
 * Keeps the chassis lighting in step with session and power events. Initial starts a pipe server
 * whose name ends in the current session id and creates the lighting control. It then restores the
 * lighting on a background task. Later triggers each queue a fire-and-forget task that either
 * rebuilds the lighting from the stored profile or turns it off; these are a pipe message, unlock,
 * resume from sleep, a display-state change and the keyboard/mouse timer. IsUserLock, set by
 * UserLock and UserUnlock, only gates the resume-from-suspend path.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Background.Basic;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.UI.Common.Models;


namespace IXVEVO.Omen.Background.NoctaliLightingBg
{
    public class Entry : BaseEntry
    {
        public Entry() : base()
        {

            
        }
        /// <summary>
        /// Because the pipe name has the session id appended, each session's instance listens on
        /// its own name.
        /// </summary>
        private PipeServerV2 pipeserver;
        private NoctaliLightingControl lightingControl;
        private readonly OmenHsaClient _hsaClient = new OmenHsaClient();

        public override bool Initial()
        {
            // Base initialization runs before the pipe server and lighting control are created.
            base.Initial();

            // Every message that arrives on this pipe is handed to ReceiveMsg.
            pipeserver = new PipeServerV2("IXVEVO.Omen.Background.NoctaliLightingBg" + Process.GetCurrentProcess().SessionId.ToString(), ReceiveMsg, null, false, 3);
            pipeserver.StartServer();
            lightingControl = new NoctaliLightingControl();
            // Initial returns true without waiting for the lighting to be applied, and errors
            // inside this task are not seen by the caller.
            Task.Run(async () =>
            {
                await InitializeLightingControlAsync();
            });
            return true;
        }

        private async Task InitializeLightingControlAsync()
        {
            // The control subscribes to profile changes first, so a profile switch after this
            // point also triggers a reset.
            lightingControl.Initialize();
            await lightingControl.ResetLightingAsync();
        }

        /// <summary>
        /// Only read by the resume-from-suspend branch of PowerEvent, which skips the lighting
        /// restore while this is true.
        /// </summary>
        private bool IsUserLock = false;
       
        /// <summary>
        /// Unlock but still power on
        /// </summary>
        public override void UserUnlock()
        {
            // The flag is cleared before the reset is queued, so a later resume event restores the
            // lighting again.
            IsUserLock = false;
            Task.Run(async () =>
            {
                await lightingControl.ResetLightingAsync();
            });
        }
        /// <summary>
        /// Lock, but cannot sleep
        /// </summary>
        public override void UserLock()
        {
            // Locking only records the state and does not change the lights.
            IsUserLock = true;
        }

        public override void PowerEvent(object arg)
        {
            // The direct cast throws InvalidCastException if arg is not a PowerEventObject.
            PowerEventObject event23 = (PowerEventObject)arg;

            // The flags are compared as ints. A resume restores the lighting only when the user is
            // not locked. The return keeps a resume from also reaching the display-setting branch.
            if ((int)event23.Payload.Flags == (int)OmenCommonConsts.WmPowerMsgType.RESUME_FROM_SUSPEND && !IsUserLock)
            {
                //sleep 且不是锁后立刻触发恢复灯光
                Task.Run(async () =>
                {
                    await lightingControl.ResetLightingAsync();
                });

                return;
            }

            if ((int)event23.Payload.Flags == (int)OmenCommonConsts.WmPowerMsgType.POWERBROADCAST_SETTING)
            {
                // For this message type, Payload.Object is cast to the setting structure, and the
                // cast throws if it holds anything else.
                PowerbroadcastSetting setting23 = (PowerbroadcastSetting)event23.Payload.Object;

                if (setting23.PowerSetting == OmenCommonConsts.GUID_CONSOLE_DISPLAY_STATE)//控制台展示状态
                {
                    // The state is read before Task.Run, so the queued task uses this event's
                    // value.
                    OmenCommonConsts.MONITOR_STATE _monitorState = (OmenCommonConsts.MONITOR_STATE)setting23.Data;
                    Task.Run(async () =>
                    {
                       
                        // Display off and dim both switch the LEDs off and turn the idle command
                        // on. Display on restores the lights and turns idle off. Any other value
                        // does nothing.
                        switch (_monitorState)
                        {
                            //0代表屏关闭，2代表系统闲置
                            case OmenCommonConsts.MONITOR_STATE.MONITOR_OFF:
                            case OmenCommonConsts.MONITOR_STATE.MONITOR_DIM:
                                await lightingControl.SetLightingOffAsync();
                                _hsaClient?.SetIdleCommandOnOff(true);
                                break;
                            //1代表屏活动
                            case OmenCommonConsts.MONITOR_STATE.MONITOR_ON:
                                await lightingControl.ResetLightingAsync();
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

            // The pipe server is disposed and the field is cleared. The lighting control is only
            // disposed and its field is kept.
            pipeserver?.Dispose();
            pipeserver = null;
            lightingControl?.Dispose();

            return true;
        }

        public override void OnPowerOptionEvent(PowerOptionEventObject obj)
        {
            try
            {
                // The try covers only the base call and the scheduling of the task. Exceptions
                // thrown inside the queued task do not reach this catch.
                base.OnPowerOptionEvent(obj);
                Task.Run(async () =>
                {
                    // A started keyboard/mouse timer restores the profile lighting. Otherwise the
                    // lights are forced off.
                    if (obj.IsKeyboardMouseTimerStart)
                    {
                        await lightingControl.ResetLightingAsync();
                    }
                    else
                    {
                        await lightingControl.SetLightingOffAsync();
                    }
                });
            }
            catch (Exception e)
            {
                this.LogInfo($"NoctaliBg OnPowerOptionEvent {e.Message}");
            }

        }

        /*监听函数-------------------------------------------------------------*/

        private void ReceiveMsg(object msg)
        {

           // The message is only logged. Any message, whatever its content, causes a full lighting
           // reset.
           Task.Run(async () =>
            {
                this.LogInfo($"NoctaliBg ReceiveMsg {msg}");
                await lightingControl.ResetLightingAsync();
            });
        }
    }
}
