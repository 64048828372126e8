/*
 * Adapts the base animation to one mouse lighting zone. The brush being animated is the zone menu
 * item's polygon brush. Before each start, UpdateImageBtnBinding turns the selected mode and its
 * data into the colour list, effect, speed, scheme and theme that the base class reads.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums.Lighting;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
using IXVEVO.Omen.Core.UI.Common.Converter;
using IXVEVO.Omen.Core.UI.Common.Enums.AccessoryLighting;
using IXVEVO.Omen.Core.UI.Common.Enums.AccessoryLighting.Mouse;
using IXVEVO.Omen.Core.UI.Common.Models.AccessoryLighting.Mouse;

namespace IXVEVO.Omen.Core.UI.Common.Models.AccessoryLighting

{
    public class LightingAnimationBindingHelper : BaseGUILightingAnimation
    {
        public int DPILv { get; set; } = 1;
        public MenuItem NumberMenuItem { get; set; }

        private LightingZoneMenuItem _imageMenuItem;
        public LightingZoneMenuItem ImageMenuItem { get => _imageMenuItem;
            set => SetProperty(ref _imageMenuItem, value);
        }

        /// <summary>
        /// Reads and writes go straight to ImageMenuItem, so it must be set before the base class
        /// touches the brush.
        /// </summary>
        public override SolidColorBrush AnimationBrushColor
        {
            get => ImageMenuItem.MenuPolygonBrush;
            set => ImageMenuItem.MenuPolygonBrush = value;
        }

        public MouseMode CurrentSelectMode { get; set; }

        public object LightingData { get; set; }

        public Dictionary<KeyboardLightingConsts.KbThemes, List<string>> ThemeColorTable { get; set; }
        
        public Dictionary<int, string> DPIColorTable { get; set; }

        /// <summary>
        /// Only these four mouse effects are mapped; any other effect makes the lookup in
        /// UpdateImageBtnBinding throw KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<MouseLightingEffect, LightingEffectType> _effectMapping = new Dictionary<MouseLightingEffect, LightingEffectType>()
        {
            {MouseLightingEffect.Off, LightingEffectType.Off},
            {MouseLightingEffect.Breathing, LightingEffectType.Breathing},
            {MouseLightingEffect.ColorLoop, LightingEffectType.Colorloop},
            {MouseLightingEffect.Blinking, LightingEffectType.Blinking},
        };

        readonly AccessoryType _type;
        public LightingAnimationBindingHelper(AccessoryType type)
        {
            _type = type;
        }


        public override void StartAnimation()
        {
            // Must run before the base start, which reads the effect and colours at once.
            UpdateImageBtnBinding();
            base.StartAnimation();
        }

        private void UpdateImageBtnBinding()
        {
            if (ImageMenuItem == null)
            {
                return;
            }
            // Reset on each call so the full alpha set in DPI mode does not carry into another
            // mode.
            FullBrightness = false;
            if (CurrentSelectMode == MouseMode.None || CurrentSelectMode == MouseMode.Off)
            {
                // Both modes take one colour from LightingData's string form; None shows it
                // steadily, Off makes the brush transparent.
                AnimationColorList = new List<string>() {LightingData.ToString()};
                AnimationEffectType = CurrentSelectMode == MouseMode.None ? LightingEffectType.Static : LightingEffectType.Off;
                return;
            }

            if (CurrentSelectMode == MouseMode.DPI)
            {
                // Shows the table colour for the current DPILv (default 1) as a steady Wave
                // colour; a level missing from the table throws.
                AnimationColorList = new List<string>() { DPIColorTable[DPILv] };
                AnimationEffectType = LightingEffectType.Wave;
                if (AccessoryType.Mouse_McCree == _type)
                {
                    FullBrightness = true;
                }

            }
            else if (CurrentSelectMode == MouseMode.Animation)
            {
                var data = (MouseAnimationModeData)LightingData;
                // Effect is an index into EffectList, selecting the stored settings of the chosen
                // effect.
                int effect = data.Effect;
                var effectData = data.EffectList[effect];

                var scheme = effectData.Scheme;
                if (scheme == KeyboardLightingConsts.KbColorScheme.Themes)
                {
                    if (!ThemeColorTable.ContainsKey(effectData.Themes))
                    {
                        // An unknown theme leaves every animation setting from the previous call
                        // unchanged.
                        return;
                    }
                    AnimationColorList = ThemeColorTable[effectData.Themes];
                }
                else if(scheme == KeyboardLightingConsts.KbColorScheme.Custom)
                {
                    AnimationColorList = data.EffectList[effect].ColorArray;
                }

                // With a scheme other than Themes or Custom, the previous colour list stays, but
                // effect, speed, scheme and theme are still updated.
                AnimationEffectType = _effectMapping[effectData.Effect];
                AnimationSpeed = (LedRunSpeed)effectData.Speed;
                AnimationScheme = effectData.Scheme;
                AnimationThemes = effectData.Themes;
            }
        }
    }

}
