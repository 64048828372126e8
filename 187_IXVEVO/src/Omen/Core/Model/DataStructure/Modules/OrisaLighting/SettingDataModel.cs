/*
 * Builds the default lighting settings: one LightingZoneData for each value of the LightingZone
 * enum. Each zone is static white at full brightness with the Float effect selected and the same
 * list of five default animation entries. Every call creates new zone objects and lists, so
 * callers can change the result without affecting later calls. The brushes themselves are shared.
 * The method is virtual, so a subclass can return different defaults.
 */
namespace IXVEVO.Omen.Core.Model.DataStructure.Modules.OrisaLighting
{
    using Enums;
    using IXVEVO.Omen.Core.Model.DataStructure.Enums;
    using IXVEVO.Omen.Core.Model.DataStructure.Structs;
    using Structs;
    using System;
    using System.Collections.Generic;
    using System.Windows.Media;

    public class SettingDataModel
    {
        /// <summary>
        /// Turns the hex text of the audio spectrum default color into a brush. It reads #FFFA0FE7
        /// as alpha FF, red FA, green 0F and blue E7.
        /// </summary>
        System.Windows.Media.BrushConverter conv = new System.Windows.Media.BrushConverter();

        public virtual List<LightingZoneData> GetLightingZoneData()
        {
            var result = new List<LightingZoneData>();

            // Enum.GetValues returns the zones sorted by underlying value, so the result list
            // follows that order.
            foreach (var zone in Enum.GetValues(typeof(LightingZone)))
            {
                var data = new LightingZoneData();
                data.Zone = (LightingZone)zone;
                data.Mode = LightingMode.Static;
                data.Brightness = LEDBrightnessLevel.Brightness_100;
                // DefaultColor and Color start as the same brush instance. Brushes.White is a
                // frozen shared brush, so neither field can change its color in place; assigning a
                // new brush is the way to change it.
                data.DefaultColor = data.Color = Brushes.White;
                // Effect holds the int form of a LightingEffect, and Float matches the second
                // default entry below.
                data.Effect = (int)LightingEffect.Float;
                // EffectList starts empty and is keyed by effect number; only the default list is
                // filled here.
                data.EffectList = new Dictionary<int, LightingAnimationData>();
                // There is one default entry per effect: Person, Float, CycleFade, AudioSpectrum
                // and SystemVitalsPersonal. Each runs at medium speed with no direction.
                data.DefaultEffectList = new List<LightingAnimationData>()
                {
                    new LightingAnimationData()
                    {
                        // Theme is assigned while SchemeTheme is still null, so the Theme setter
                        // leaves SchemeTheme alone and the explicit SchemeTheme line sets it. The
                        // audio and vitals entries never set either, which leaves Theme at the
                        // enum's zero value and SchemeTheme null.
                        Effect = (int)LightingEffect.Person,
                        Theme = CommonAnimationTheme.Volcano,
                        SchemeTheme  = CommonAnimationTheme.Volcano,
                        Direction = LedDirections.None,
                        Speed = LedRunSpeed.LED_RUN_SPEED_MEDIUM,
                        CustomColors = new List<SolidColorBrush>() { System.Windows.Media.Brushes.Red }
                    },
                    new LightingAnimationData()
                    {
                        Effect = (int)LightingEffect.Float,
                        Theme = CommonAnimationTheme.Galaxy,
                        SchemeTheme  = CommonAnimationTheme.Galaxy,
                        Direction = LedDirections.None,
                        Speed = LedRunSpeed.LED_RUN_SPEED_MEDIUM,
                        CustomColors = new List<SolidColorBrush>() { System.Windows.Media.Brushes.Red }
                    },
                    new LightingAnimationData()
                    {
                        Effect = (int)LightingEffect.CycleFade,
                        Theme = CommonAnimationTheme.Volcano,
                        SchemeTheme  = CommonAnimationTheme.Volcano,
                        Direction = LedDirections.None,
                        Speed = LedRunSpeed.LED_RUN_SPEED_MEDIUM,
                        CustomColors = new List<SolidColorBrush>() { System.Windows.Media.Brushes.Red }
                    },
                    new LightingAnimationData()
                    {
                        Effect = (int)LightingEffect.AudioSpectrum,
                        AudioPulseMode = AudioPulse.Bass,
                        Direction = LedDirections.None,
                        Speed = LedRunSpeed.LED_RUN_SPEED_MEDIUM,
                        CustomColors = new List<SolidColorBrush>() { (SolidColorBrush)conv.ConvertFromString("#FFFA0FE7") }
                    },
                    new LightingAnimationData()
                    {
                        Effect = (int)LightingEffect.SystemVitalsPersonal,
                        SystemVitalsMode = SystemVitals.CpuUtilization,
                        SystemVitalsPresetMode = SystemVitalsPreset.Gradient1,
                        Direction = LedDirections.None,
                        Speed = LedRunSpeed.LED_RUN_SPEED_MEDIUM,
                        CustomColors = new List<SolidColorBrush>() { System.Windows.Media.Brushes.Red }
                    }
                };

                result.Add(data);
            }

            return result;
        }
    }
}
