/*
 * Hosts the Turing lighting background service. Initial opens a per-session named pipe server,
 * loads gradient and colour-cycle tables from embedded JSON into the shared LightControl, and
 * picks the Ducati/Triumph control or the base control by device model. Creating the control
 * applies the saved lighting at once. Session and power callbacks then restore the saved lighting
 * or switch it off, and a static lock flag keeps the power callbacks from turning it back on while
 * the session is locked. Pipe messages apply a mode sent by a client.
 */
using System;
using System.Diagnostics;
using IXVEVO.Omen.Background.TuringBg.Enums;
using IXVEVO.Omen.Background.TuringBg.NvApi;
using IXVEVO.Omen.Background.TuringBg.RegistryOperator;
using IXVEVO.Omen.Core.Background.Basic;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Model.Device.Enums;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.Model.DataStructure.Structs;
using Newtonsoft.Json;

namespace IXVEVO.Omen.Background.TuringBg
{
    public class Entry : BaseEntry
    {
        private PipeServerV2 _pipeServer;
        private TuringLightingControl _lightingControl;
        private const string _gradient1JSONFilePath = @"IXVEVO.Omen.Background.TuringBg.JSON.Gradient1.json";
        private const string _gradient2JSONFilePath = @"IXVEVO.Omen.Background.TuringBg.JSON.Gradient2.json";
        private const string _colorCycleThemeFilePath = @"IXVEVO.Omen.Background.TuringBg.JSON.ColorCycleTheme.json";
        /// <summary>
        /// Static, so every Entry instance shares it; UserLock sets it, UserUnlock clears it, and
        /// the power handlers read it.
        /// </summary>
        private static bool _isUserLock = false;

        public override bool Initial()
        {
            try
            {
                // Appending the session id gives each logged-on session its own pipe name;
                // ReceiveMsg handles every incoming message.
                _pipeServer = new PipeServerV2("IXVEVO.Omen.Background.TuringBg" + Process.GetCurrentProcess().SessionId, ReceiveMsg);
                _pipeServer.StartServer();
                // The tables are loaded before the control is created, and the control's
                // constructor already restarts the saved lighting, which can start system-vitals
                // or colour-cycle tasks.
                NvApiWrapper.LightControl.InitialSystemVitalGradientColorTableFromJson(_gradient1JSONFilePath, SystemVitalsPreset.Gradient1);
                NvApiWrapper.LightControl.InitialSystemVitalGradientColorTableFromJson(_gradient2JSONFilePath, SystemVitalsPreset.Gradient2);
                NvApiWrapper.LightControl.InitialColorCycleThemesFromJson(_colorCycleThemeFilePath);
                var productPid = DeviceModel.OmenOptionalDevice;
                // The same four devices select the 4090 default JSON in
                // TuringDefaultSettingLoadingHelper.
                if (productPid == OmenOptionalDeviceEnum.Ducati_H6000 || productPid == OmenOptionalDeviceEnum.Ducati_4080 
                    || productPid == OmenOptionalDeviceEnum.Ducati_4090 || productPid == OmenOptionalDeviceEnum.Triumph_4070)
                {
                    _lightingControl = new DucatiTriumphLightingControl();
                }
                else
                {
                    _lightingControl = new TuringLightingControl();
                }
            }
            catch (Exception e)
            {
                this.LogError("TuringBg.Initial : " + e.ToString());
                return false;
            }
            // Base initialisation runs only when setup above succeeds.
            return base.Initial();
        }

        /// <summary>
        /// Disposes the control, which disposes the shared LightControl, then the pipe server; both
        /// exist only after a successful Initial.
        /// </summary>
        public override bool Dispose()
        {
            _lightingControl.Dispose();
            _pipeServer.Dispose();
            _pipeServer = null;
            return true;
        }

        /// <summary>
        /// Logon and unlock reload the saved settings from the registry; logout and lock only
        /// cancel the running LightControl task.
        /// </summary>
        public override void UserLogon()
        {
            _lightingControl.RestartLighting();
        }

        public override void UserLogout()
        {
            _lightingControl.StopLighting();
        }

        public override void UserUnlock()
        {
            _isUserLock = false;
            _lightingControl.RestartLighting();
        }

        public override void UserLock()
        {
            _isUserLock = true;
            _lightingControl.StopLighting();
        }

        public override void PowerEvent(object arg)
        {
            var powerEvent = (PowerEventObject)arg;
            // On resume, the saved lighting is restored only when the session is not locked.
            if ((int)powerEvent.Payload.Flags == (int)OmenCommonConsts.WmPowerMsgType.RESUME_FROM_SUSPEND && _isUserLock == false)
            {
                _lightingControl.RestartLighting();
            }
            else if ((int)powerEvent.Payload.Flags == (int)OmenCommonConsts.WmPowerMsgType.POWERBROADCAST_SETTING)
            {
                // Only the console display-state setting is handled; other power settings are
                // ignored.
                var powerSetting = (PowerbroadcastSetting)powerEvent.Payload.Object;
                if (powerSetting.PowerSetting == OmenCommonConsts.GUID_CONSOLE_DISPLAY_STATE)
                {
                    // The explicit RestartLighting overload does not write the registry, so
                    // switching off for OFF or DIM keeps the saved mode, and the ON case can bring
                    // it back.
                    switch ((OmenCommonConsts.MONITOR_STATE)powerSetting.Data)
                    {
                        case OmenCommonConsts.MONITOR_STATE.OFF:
                        case OmenCommonConsts.MONITOR_STATE.DIM:
                            {
                                _lightingControl.RestartLighting(TuringLightingModeEnum.Off, null, null); //  display off, color off
                            }
                            break;
                        case OmenCommonConsts.MONITOR_STATE.ON:
                            {
                                if (!_isUserLock) //  Color on
                                {
                                    _lightingControl.RestartLighting();
                                }
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// With the keyboard/mouse timer flag set, the saved lighting is restored unless the
        /// session is locked; otherwise lighting is switched off without changing the saved mode.
        /// </summary>
        public override void OnPowerOptionEvent(PowerOptionEventObject obj)
        {
            try
            {
                if (obj.IsKeyboardMouseTimerStart)
                {
                    if (!_isUserLock)
                    {
                        _lightingControl.RestartLighting();
                    }
                }
                else
                {
                    _lightingControl.RestartLighting(TuringLightingModeEnum.Off, null, null); //OFF
                }
            }
            catch (Exception e)
            {
                this.LogError("TuringBg.OnPowerOptionEvent : " + e.ToString());
            }
        }

        /// <summary>
        /// FuncType is read as a TuringLightingModeEnum and SendParameter as a JSON string. The
        /// decoded setting is applied but not written to the registry, so the next parameterless
        /// RestartLighting returns to the stored setting. Malformed JSON or a failing apply is
        /// logged and dropped.
        /// </summary>
        private void ReceiveMsg(object msg)
        {
            var rev = (PerseusRevMsg)msg;
            string strMsg = rev.SendParameter as string;
            try
            {
                switch ((TuringLightingModeEnum)rev.FuncType)
                {
                    case TuringLightingModeEnum.Static:
                        {
                            var staticColor = JsonConvert.DeserializeObject<System.Windows.Media.SolidColorBrush>(strMsg);
                            _lightingControl.RestartLighting(TuringLightingModeEnum.Static, staticColor, null); // static color
                        }
                        break;
                    case TuringLightingModeEnum.Animation:
                        {
                            var animationData = JsonConvert.DeserializeObject<TuringLightingAnimationInfo>(strMsg);
                            _lightingControl.RestartLighting(TuringLightingModeEnum.Animation, null, animationData); // animation
                        }
                        break;
                    case TuringLightingModeEnum.Off:
                        {
                            _lightingControl.RestartLighting(TuringLightingModeEnum.Off, null, null); // off
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception e)
            {
                this.LogError("TuringBg.ReceiveMsg : " + e.ToString());
            }
        }
    }
}
