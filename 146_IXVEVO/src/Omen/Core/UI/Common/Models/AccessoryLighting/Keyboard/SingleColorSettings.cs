using System.Collections.Generic;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;

namespace IXVEVO.Omen.Core.UI.Common.Models.AccessoryLighting.Keyboard
{
    /// <summary>
    /// All single-color keyboard lighting settings: the main settings and those of each mode.
    /// </summary>
    public class SingleColorSettingData
    {
        public MainSettings Main { get; set; } = new MainSettings();
        public SingleColorStaticSettings StaticLighting { get; set; } = new SingleColorStaticSettings();
        public SingleColorAnimationSettings AnimationLighting { get; set; } = new SingleColorAnimationSettings();
    }

    /// <summary>
    /// Selected lighting mode and keyboard brightness.
    /// </summary>
    public class MainSettings
    {
        public LightingMode Mode { get; set; }
        public LEDBrightnessLevelUnidentified Brightness { get; set; }
        public LEDBrightnessLevel BrightnessPercentage { get; set; }
    }

    /// <summary>
    /// Static mode: the selected template and, per template, the bitmap of lit keys.
    /// </summary>
    public class SingleColorStaticSettings
    {
        public int CurrentTemplateIndex { get; set; }
        public List<int[]> TemplateBitmapList { get; set; } = new List<int[]>();
    }

    /// <summary>
    /// Animation mode: the selected effect and the settings of every effect.
    /// </summary>
    public class SingleColorAnimationSettings
    {
        public int CurrentEffectIndex { get; set; }
        public List<SingleColorAnimationEffectInfo> EffectInfos { get; set; } = new List<SingleColorAnimationEffectInfo>();
    }

    /// <summary>
    /// One animation effect; Effect holds a CommonAnimationEffect value.
    /// </summary>
    public class SingleColorAnimationEffectInfo
    {
        public int Effect { get; set; }
        public KeyboardLightingConsts.LedRunSpeed Speed { get; set; }
        public KeyboardLightingConsts.Directions Direction { get; set; }
    }
}
