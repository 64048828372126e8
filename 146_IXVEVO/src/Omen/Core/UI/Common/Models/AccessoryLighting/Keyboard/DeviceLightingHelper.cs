using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ixvevo.Bridge.Client.SDKs.McuSDK2;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.Consts;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.DataStructure;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums;
using Directions = Ixvevo.Bridge.Client.SDKs.McuSDK2.Keyboard.Enum.Directions;
using IndexLightingEffect = Ixvevo.Bridge.Client.SDKs.McuSDK2.Keyboard.Enum.IndexLightingEffect;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;

namespace IXVEVO.Omen.Core.UI.Common.Models.AccessoryLighting.Keyboard
{
    /// <summary>
    /// Sends single-color keyboard lighting to the keyboard of one accessory type through the
    /// keyboard MCU commands. Every call returns false when the keyboard is not open.
    /// </summary>
    public class DeviceLightingHelper : OpenDeviceBase, IDeviceLightingHelper
    {
        /// <summary>
        /// Device effect of each animation effect; the two waves differ only in direction.
        /// </summary>
        private static readonly Dictionary<CommonAnimationEffect, IndexLightingEffect> _effectTable = new Dictionary<CommonAnimationEffect, IndexLightingEffect>
        {
            { CommonAnimationEffect.Breathing, IndexLightingEffect.LIGHTING_EFFECT_03_BREATHING },
            { CommonAnimationEffect.RightWave, IndexLightingEffect.LIGHTING_EFFECT_06_WAVE },
            { CommonAnimationEffect.LeftWave, IndexLightingEffect.LIGHTING_EFFECT_06_WAVE },
            { CommonAnimationEffect.Ripple, IndexLightingEffect.LIGHTING_EFFECT_05_RIPPLE },
        };

        /// <summary>
        /// Device direction byte of each stored direction; the inward and outward bytes are swapped
        /// between the two enums.
        /// </summary>
        private static readonly Dictionary<KeyboardLightingConsts.Directions, Directions> _directionTable = new Dictionary<KeyboardLightingConsts.Directions, Directions>
        {
            { KeyboardLightingConsts.Directions.DIRECTION_OUTWARD, Directions.DIRECTION_OUTWARD },
            { KeyboardLightingConsts.Directions.DIRECTION_INWARD, Directions.DIRECTION_INWARD },
            { KeyboardLightingConsts.Directions.DIRECTION_RIGHT_TO_LEFT, Directions.DIRECTION_RIGHT_TO_LEFT },
            { KeyboardLightingConsts.Directions.DIRECTION_LEFT_TO_RIGHT, Directions.DIRECTION_LEFT_TO_RIGHT },
            { KeyboardLightingConsts.Directions.DIRECTION_UP, Directions.DIRECTION_UP },
            { KeyboardLightingConsts.Directions.DIRECTION_DOWN, Directions.DIRECTION_DOWN },
            { KeyboardLightingConsts.Directions.DIRECTION_CLOCKWISE, Directions.DIRECTION_CLOCKWISE },
            { KeyboardLightingConsts.Directions.DIRECTION_COUNTER_CLOCKWISE, Directions.DIRECTION_COUNTER_CLOCKWISE },
        };

        public DeviceLightingHelper(AccessoryType type) : base(type)
        {
        }

        /// <summary>
        /// US English when the language cannot be read.
        /// </summary>
        public async Task<KeyboardLanguage> GetKeyboardLanguage()
        {
            return (await McuKeyboardHelper.GetKeyboardLanguage(Handle)).Item2;
        }

        public bool RegisterReportCallback(ReportType reportType, ReceiveMsg callback)
        {
            return HardwareEventHelper.AddReportCallback(Handle, reportType, callback);
        }

        public void UnregisterReportCallback(ReportType reportType, ReceiveMsg callback)
        {
            HardwareEventHelper.DismissReportCallback(Handle, reportType, callback);
        }

        /// <summary>
        /// Sends the selected effect with its speed and direction.
        /// </summary>
        public async Task<bool> SetAnimationLighting(SingleColorAnimationSettings settings)
        {
            var info = settings.EffectInfos[settings.CurrentEffectIndex];
            var setting = new LightingSetting
            {
                Effect = (byte)_effectTable[(CommonAnimationEffect)info.Effect],
                LedSpeed = (byte)info.Speed,
                Direction = (byte)_directionTable[info.Direction],
            };
            return await McuKeyboardHelper.SetLightingEffect(Handle, setting);
        }

        public async Task<bool> SetAllKeyboardBrightnessLevel(LEDBrightnessLevel level)
        {
            return await McuKeyboardHelper.SetAllKeyboardBrightness(Handle, McuKeyboardConverter.ConvertBrightnessLevel(level));
        }

        public async Task<bool> SetAllKeyboardBrightnessLevelUnidentified(LEDBrightnessLevelUnidentified level)
        {
            return await McuKeyboardHelper.SetAllKeyboardBrightness(Handle, McuKeyboardConverter.ConvertBrightnessLevelUnidentified(level));
        }

        public async Task<bool> SetOffLighting()
        {
            return await McuKeyboardHelper.SetKeyBoardLightingOff(Handle);
        }

        /// <summary>
        /// Lights the keyboard and, when a key bitmap is stored for the selected template, turns
        /// each key on or off by it; without one every key stays lit.
        /// </summary>
        public async Task<bool> SetStaticLighting(SingleColorStaticSettings settings)
        {
            int handle = Handle;
            bool ret = await McuKeyboardHelper.SetKeyBoardLightingOn(handle);
            if (settings.CurrentTemplateIndex >= 0 && settings.CurrentTemplateIndex < settings.TemplateBitmapList.Count)
            {
                var bitmap = settings.TemplateBitmapList[settings.CurrentTemplateIndex];
                ret &= await McuKeyboardHelper.SetLightingIndividualLedOnOff(handle, bitmap.Select(x => (byte)x).ToList());
            }
            return ret;
        }

        public async Task<bool> StoreLightingEffectDataToFlash()
        {
            return await McuKeyboardHelper.StoreLightingEffectDataToFlash(Handle);
        }
    }
}
