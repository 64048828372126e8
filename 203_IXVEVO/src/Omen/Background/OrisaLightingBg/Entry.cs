/*
 * Runs a background entry that drives keyboard lighting zones through OrisaLightingControl,
 * reacting to session lock and unlock, power and display events, keyboard/mouse timer events and
 * pipe messages. Initial creates the fields that every other handler uses: it starts a per-session
 * pipe server, then builds and initializes the lighting control. The static IsUserLock flag is
 * written by UserLock and UserUnlock and read on automatic resume. Each handler ends in one of two
 * actions: ResetLighting(false), which restores lighting, or SetAllZoneOffButLogo.
 */
using IXVEVO.Omen.Core.Background.Basic;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Model.DataStructure;
using IXVEVO.Omen.Features.Services.Profiles.Common;
using Newtonsoft.Json;
using System.Diagnostics;
using System.Threading.Tasks;

using PowerSettingStatus = IXVEVO.Omen.Core.Common.OmenCommonConsts.POWER_SETTING_STATUS;

namespace IXVEVO.Omen.Background.OrisaLightingBg
{
    public class Entry : BaseEntry
    {
        PipeServerV2 pipeserver;
        OrisaLightingControl lightingControl;
        static bool IsUserLock = false;

        public Entry() { }

        public override bool Initial()
        {
            base.Initial();
            // The current process's session id is appended to the pipe name, so each user session
            // gets its own server, and every message it receives goes to ReceiveMsg.
            pipeserver = new PipeServerV2("IXVEVO.Omen.Background.OrisaLightingBg" + Process.GetCurrentProcess().SessionId,
                  ReceiveMsg, null, false, 3);
            pipeserver.StartServer();
            lightingControl = new OrisaLightingControl();
            Initialize();

            return true;
        }

        private void Initialize()
        {
            lightingControl.Initialize();
            lightingControl.ResetLighting(false);
        }

        public override void UserUnlock()
        {
            IsUserLock = false;
            lightingControl.ResetLighting(false);
        }
    
        public override void UserLock()
        {
            IsUserLock = true;            
        }
   
        public override void PowerEvent(object arg)
        {
            PowerEventObject eventData = (PowerEventObject)arg;
            // Lighting is restored on an automatic resume only while the session is unlocked. If
            // the session is locked, UserUnlock performs the reset later.
            if (eventData.Payload.Flags == PowerSettingStatus.RESUME_AUTOMATIC && !IsUserLock)//wake up without authenticate
            {
                // This runs on the thread pool, so PowerEvent returns without waiting. The handle
                // is closed and reopened before the reset, so the reset only runs after the handle
                // is open again.
                Task.Run(async () =>
                {
                    await lightingControl.CloseHandle();
                    await lightingControl.OpenHandle();                    
                    lightingControl.ResetLighting(false);                    
                });
            }
            
            else if (eventData.Payload.Flags == PowerSettingStatus.POWERBROADCAST_SETTING)
            {
                PowerbroadcastSetting powerbroadcastSetting = (PowerbroadcastSetting)eventData.Payload.Object;

                if (powerbroadcastSetting.PowerSetting == OmenCommonConsts.GUID_CONSOLE_DISPLAY_STATE)
                {
                    // Screen off and dimmed both turn off every zone except the logo, screen on
                    // restores lighting, and any other state is ignored.
                    switch ((OmenCommonConsts.MONITOR_STATE)powerbroadcastSetting.Data)
                    {
                        case OmenCommonConsts.MONITOR_STATE.SCREEN_OFF:
                        case OmenCommonConsts.MONITOR_STATE.DIMMED:
                            lightingControl.SetAllZoneOffButLogo();
                            break;
                        case OmenCommonConsts.MONITOR_STATE.SCREEN_ON:
                            lightingControl.ResetLighting(false);
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        public override bool Dispose()
        {
            // The pipe server is disposed and cleared before the lighting control, so no new
            // message can trigger a reset on a disposed control.
            pipeserver?.Dispose();
            pipeserver = null;
            lightingControl.Dispose();
            return true;
        }

        private void ReceiveMsg(object msg)
        {         
            // The message content is not read: any message triggers a reset.
            lightingControl.ResetLighting(false);
        }

        public override void OnPowerOptionEvent(PowerOptionEventObject obj)
        {
            try
            {
                base.OnPowerOptionEvent(obj);
                // When the keyboard/mouse timer starts, lighting is restored. Otherwise every zone
                // except the logo is turned off. Any exception is logged by its message only and
                // not rethrown.
                if (obj.IsKeyboardMouseTimerStart)
                {
                    lightingControl.ResetLighting(false);
                }
                else
                {
                    lightingControl.SetAllZoneOffButLogo();
                }
                   
            }
            catch (System.Exception e)
            {

                this.LogInfo("OrisaLightingBg OnPowerOptionEvent " + e.Message);
            }
        }
    }
}
