/*
 * Runs chassis lighting as a background module through the BaseEntry lifecycle. Initial seeds the
 * stored settings, and each power event goes to both handlers, which do nothing while the OMEN UI
 * is running. One handler reapplies the lighting for one flag value unless the session is locked;
 * the other follows the console display state. UserLock and UserUnlock set the static IsUserLock
 * flag that gates that reapply, and unlocking reapplies the lighting itself.
 */
using System;
using IXVEVO.Omen.Core.Background.Basic;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Utilities;

namespace IXVEVO.Omen.Background.Lumiere2LightingBg
{
    public class Entry : BaseEntry
    {
        private static OmenCommonConsts.MONITOR_STATE _monitorState;

        public override bool Initial()
        {
            this.LogInfo("Lumiere2Lighting: Initial");
            // Must run before any lighting is reapplied, because CurrentSetting depends on the
            // registry values this writes.
            ChassisLightingHelper.InitialColorSettings();
            return true;
        }

        public override void PowerEvent(object arg)
        {
            HandlePowerEvent(arg);
            HandleMonitorEvent(arg);
        }

        /// <summary>
        /// 依顯示螢幕狀態回復燈控
        /// 此方法用於「關閉而非暫停螢幕」顯示情境下("GUID_CONSOLE_DISPLAY_STATE", 0 = The display associated with the system console is off)
        /// </summary>
        /// <param name="arg"></param>
        private static void HandleMonitorEvent(object arg)
        {
            if (OmenSessionHelper.IsOmenUiRunning) { return; }

            var pMessage = (PowerEventObject)arg;
            // Only events with this flag are read as a PowerbroadcastSetting below, and all others
            // return here.
            if (pMessage.Payload.Flags != (IntPtr)32787) { return; }

            var notifyData = (PowerbroadcastSetting)pMessage.Payload.Object;
            if (notifyData.PowerSetting != OmenCommonConsts.GUID_CONSOLE_DISPLAY_STATE) { return; }

            _monitorState = (OmenCommonConsts.MONITOR_STATE)notifyData.Data;
            // Any nonzero stored value counts as true: 1 turns the lighting off when the display
            // goes off or dims, while 0 leaves it as it is. Turning the display back on always
            // reapplies the lighting.
            var lightingOffWhenDim = Convert.ToBoolean(ChassisLightingHelper.CurrentSetting.LightingOffWhenDim);

            switch (_monitorState)
            {
                case OmenCommonConsts.MONITOR_STATE.ON:
                    ChassisLightingHelper.LightingEffectOn();
                    break;
                case OmenCommonConsts.MONITOR_STATE.OFF:
                case OmenCommonConsts.MONITOR_STATE.DIM:
                    if (lightingOffWhenDim)
                        ChassisLightingHelper.LightingEffectOff();
                    break;
            }
        }

        private static void HandlePowerEvent(object arg)
        {
            if (OmenSessionHelper.IsOmenUiRunning) { return; }
            var nevent = ((PowerEventObject)arg).Payload.Flags;

            // The log text treats flag 18 as a resume. While the session is locked the reapply is
            // skipped, and UserUnlock reapplies the lighting instead.
            if (nevent == (IntPtr)18 && !IsUserLock)
            {
                OMENEventSource.Log.Info("Lumiere2Lighting (PowerEvent): Resume and reset lighting command when omen app is not exist");
                ChassisLightingHelper.LightingEffectOn();
            }
        }

        public static bool IsUserLock { get; set; } = false;
        public override void UserLock()
        {
            IsUserLock = true;
            this.LogInfo($"Lumiere2Lighting (UserLock): {IsUserLock}");
        }

        public override void UserUnlock()
        {
            IsUserLock = false;
            if (!OmenSessionHelper.IsOmenUiRunning)
            {
                this.LogInfo($"Lumiere2Lighting (UserLock): {IsUserLock} - Reset lighting command when omen app is not exist.");
                ChassisLightingHelper.LightingEffectOn();
            }
        }
        public override bool Dispose()
        {
            this.LogInfo("Lumiere2Lighting: Dispose");
            return true;
        }

    }
}
