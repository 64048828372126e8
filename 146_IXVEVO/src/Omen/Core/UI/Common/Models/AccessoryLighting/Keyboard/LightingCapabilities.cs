using System;
using System.Collections.Generic;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;

namespace IXVEVO.Omen.Core.UI.Common.Models.AccessoryLighting.Keyboard
{
    /// <summary>
    /// What each single-color keyboard supports. A type missing from a table has no entry, so
    /// indexing it throws KeyNotFoundException.
    /// </summary>
    public static class LightingCapabilities
    {
        /// <summary>
        /// The brightness enum the keyboard takes: LEDBrightnessLevelUnidentified (four plain
        /// levels, MainSettings.Brightness) or LEDBrightnessLevel (percentages,
        /// MainSettings.BrightnessPercentage).
        /// </summary>
        public static readonly Dictionary<AccessoryType, Type> BrightnessControlType = new Dictionary<AccessoryType, Type>
        {
            { AccessoryType.Keyboard_Woody2, typeof(LEDBrightnessLevelUnidentified) },
            { AccessoryType.Keyboard_Winston, typeof(LEDBrightnessLevel) },
        };

        /// <summary>
        /// Whether every lighting change is also stored to the keyboard's flash.
        /// </summary>
        public static readonly Dictionary<AccessoryType, bool> AlwaysStoreToFlash = new Dictionary<AccessoryType, bool>
        {
            { AccessoryType.Keyboard_Woody2, true },
            { AccessoryType.Keyboard_Winston, false },
        };

        /// <summary>
        /// Static templates in display order; SingleColorStaticSettings.CurrentTemplateIndex and
        /// TemplateBitmapList index into this list.
        /// </summary>
        public static readonly Dictionary<AccessoryType, CommonStaticTemplate[]> StaticTemplateList = new Dictionary<AccessoryType, CommonStaticTemplate[]>
        {
            { AccessoryType.Keyboard_Woody2, new[] { CommonStaticTemplate.ALL, CommonStaticTemplate.WASD, CommonStaticTemplate.FPS, CommonStaticTemplate.MOBA, CommonStaticTemplate.MMO, CommonStaticTemplate.M1M5 } },
            { AccessoryType.Keyboard_Winston, new[] { CommonStaticTemplate.ALL, CommonStaticTemplate.WASD, CommonStaticTemplate.FPS, CommonStaticTemplate.MOBA, CommonStaticTemplate.MMO, CommonStaticTemplate.M1M5 } },
        };

        /// <summary>
        /// Animation effects in display order; SingleColorAnimationSettings.EffectInfos follows it.
        /// </summary>
        public static readonly Dictionary<AccessoryType, CommonAnimationEffect[]> AnimationEffectList = new Dictionary<AccessoryType, CommonAnimationEffect[]>
        {
            { AccessoryType.Keyboard_Woody2, new[] { CommonAnimationEffect.Breathing, CommonAnimationEffect.RightWave, CommonAnimationEffect.LeftWave, CommonAnimationEffect.Ripple } },
            { AccessoryType.Keyboard_Winston, new[] { CommonAnimationEffect.Breathing, CommonAnimationEffect.RightWave, CommonAnimationEffect.LeftWave, CommonAnimationEffect.Ripple } },
        };
    }
}
