/*
 * Builds the default lighting settings: one LightingZoneData per LightingZone value, each starting
 * in static mode at full brightness with white colour and effect 1, except the three ARGB zones,
 * which start in animation mode with effect 5. Each zone gets an empty effect dictionary and seven
 * default animation entries, created anew for every zone so that zones share no list or entry
 * object. The method is virtual, so a subclass can return another default set.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.ArticunoLighting.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.ArticunoLighting.Structs;
using IXVEVO.Omen.Core.Model.DataStructure.Structs;

namespace IXVEVO.Omen.Core.Model.DataStructure.Modules.ArticunoLighting
{
    public class SettingDataModel
    {
        /// <summary>
        /// Kept per instance and used only to parse the hex colour text of the audio entry;
        /// ConvertFromString returns object, hence the cast to SolidColorBrush.
        /// </summary>
        System.Windows.Media.BrushConverter conv = new System.Windows.Media.BrushConverter();

        public virtual List<LightingZoneData> GetLightingZoneData()
        {
            List<LightingZoneData> zoneData = new List<LightingZoneData>();
            // Enum.GetValues yields one element per named constant in ascending order of
            // underlying value, so the list's order and length follow the LightingZone enum.
            foreach (var item in Enum.GetValues(typeof(LightingZone)))
            {
                var data = new LightingZoneData();
                data.Zone = (LightingZone)item;
                data.Mode = LightingMode.Static;
                data.Brightness = LEDBrightnessLevel.Brightness_100;
                // Chained assignment: DefaultColor and Color refer to the same brush object.
                data.DefaultColor = data.Color = Brushes.White;
                data.Effect = 1;//animation feature default is animation
                // Only these three zones are overridden; every other zone keeps static mode and
                // effect 1.
                if (data.Zone == LightingZone.ARGB_1 || data.Zone == LightingZone.ARGB_2 || data.Zone == LightingZone.ARGB_3)
                {
                    data.Mode = LightingMode.Animation;
                    data.Effect = 5;//backlit animation default is animation
                }
                // EffectList starts empty; only the default list is filled here.
                data.EffectList = new Dictionary<int, LightingAnimationData>();
                data.DefaultEffectList = new List<LightingAnimationData>();

                
                //custom
                data.DefaultEffectList.Add(new LightingAnimationData() { Effect = (int)AnimationType.COLORENGINE_WAVE, Theme = CommonAnimationTheme.Volcano, SchemeTheme = CommonAnimationTheme.Volcano, Direction = LedDirections.None, Speed = LedRunSpeed.LED_RUN_SPEED_MEDIUM, CustomColors = new List<SolidColorBrush> { Brushes.Red } });
                data.DefaultEffectList.Add(new LightingAnimationData() { Effect = (int)AnimationType.COLORENGINE_METEORS, Theme = CommonAnimationTheme.Galaxy, SchemeTheme = CommonAnimationTheme.Galaxy, Direction = LedDirections.None, Speed = LedRunSpeed.LED_RUN_SPEED_MEDIUM, CustomColors = new List<SolidColorBrush> { Brushes.Red } });
                data.DefaultEffectList.Add(new LightingAnimationData() { Effect = (int)AnimationType.COLORENGINE_DROPS, Theme = CommonAnimationTheme.Volcano, SchemeTheme = CommonAnimationTheme.Volcano, Direction = LedDirections.None, Speed = LedRunSpeed.LED_RUN_SPEED_MEDIUM, CustomColors = new List<SolidColorBrush> { Brushes.Red } });
                // The audio entry sets no Theme or SchemeTheme, so those keep whatever
                // LightingAnimationData gives them by default.
                data.DefaultEffectList.Add(new LightingAnimationData() { Effect = (int)AnimationType.COLORENGINE_AUDIO, AudioPulseMode = AudioPulse.Bass, Direction = LedDirections.None, Speed = LedRunSpeed.LED_RUN_SPEED_MEDIUM, CustomColors = new List<SolidColorBrush> { (SolidColorBrush)conv.ConvertFromString("#FFFA0FE7") } });
                data.DefaultEffectList.Add(new LightingAnimationData() { Effect = (int)AnimationType.COLORENGINE_SYSTEM_VITALS, SystemVitalsMode = SystemVitals.CpuUtilization, SystemVitalsPresetMode = SystemVitalsPreset.Gradient1, Direction = LedDirections.None, Speed = LedRunSpeed.LED_RUN_SPEED_MEDIUM, CustomColors = new List<SolidColorBrush> { Brushes.Red } });
                // Bounce and snake are the only entries with clockwise direction; the other five
                // use None.
                data.DefaultEffectList.Add(new LightingAnimationData() { Effect = (int)AnimationType.COLORENGINE_BOUNCE, Theme = CommonAnimationTheme.Galaxy, SchemeTheme = CommonAnimationTheme.Galaxy, Direction=LedDirections.DIRECTION_CLOCKWISE,  Speed = LedRunSpeed.LED_RUN_SPEED_MEDIUM, CustomColors = new List<SolidColorBrush> { Brushes.Red } });
                data.DefaultEffectList.Add(new LightingAnimationData() { Effect = (int)AnimationType.COLORENGINE_SNAKE, Theme = CommonAnimationTheme.Galaxy, SchemeTheme = CommonAnimationTheme.Galaxy, Direction=LedDirections.DIRECTION_CLOCKWISE,  Speed = LedRunSpeed.LED_RUN_SPEED_MEDIUM, CustomColors = new List<SolidColorBrush> { Brushes.Red } });
                
                zoneData.Add(data);
            }
            return zoneData;
        }
    }
}
