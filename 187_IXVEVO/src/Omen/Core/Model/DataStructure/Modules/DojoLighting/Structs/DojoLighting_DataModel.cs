/*
 * Models lighting settings for a zone in two shapes and builds their defaults. LightingData is a
 * flat settings object whose Clone copies each property and rebuilds the custom color list on the
 * WPF dispatcher. LightingZoneData pairs a zone with its mode, brightness, colors and a dictionary
 * of per-effect settings. Its Clone round-trips through JSON and then reattaches the effect
 * defaults that JSON skips. GetDefaultZoneData creates one LightingZoneData per LightingZone
 * value, each with its own fresh list of default effects numbered 4 to 12.
 */
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.DojoLighting.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.DojoLighting.Structs;
using IXVEVO.Omen.Core.Model.DataStructure.Structs;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace IXVEVO.Omen.Core.Model.DataStructure.Modules.DojoLighting.Structs
{
    /// <summary>
    /// Settings for one lighting zone; the initializers below are the values a new instance starts
    /// with, and a property added here stays at its default in copies unless Clone also sets it.
    /// </summary>
    public class LightingData : ICloneable
    {
        public LightBarLightingMode LightingMode { get; set; } = LightBarLightingMode.OFF;
        public bool LightingSync { get; set; } = true;
        /// <summary>
        /// Nullable, so a theme can be absent; it starts as Galaxy, unlike Theme below, which has
        /// no initializer and so starts at the enum's zero value.
        /// </summary>
        public CommonAnimationTheme? SchemeTheme { get; set; } = CommonAnimationTheme.Galaxy;
        public int Brightness { get; set; } = 100;
        public LedRunSpeed Speed { get; set; } = LedRunSpeed.LED_RUN_SPEED_MEDIUM;
        
        /// <summary>
        /// Backing store for Color; FromRgb makes an opaque color, here red, the same as the first
        /// CustomColors entry.
        /// </summary>
        private Color _color = Color.FromRgb(255, 0, 0);

        public LedDirections Direction { get; set; } = LedDirections.DIRECTION_CLOCKWISE;

        public int Zone { get; set; } = 0; // Lighting zone

        public CommonAnimationTheme Theme { get; set; } // Animation theme

        public SystemVitals SystemVitals { get; set; } // System Vitals

        public SystemVitalsPreset SystemVitalsPreset { get; set; } // System Vitals Preset

        /// <summary>
        /// Starts with one opaque red entry; Clone builds a new list instead of sharing this one.
        /// </summary>
        public List<Color> CustomColors { get; set; } = new List<Color>()
        {
            Color.FromRgb(255, 0, 0)
        };

        public AudioPulse AudioPulse { get; set; } // Audio Pulse Mode

        public Color Color
        {
            get
            {
                return _color;
            }

            set
            {
                _color = value;
            }
        }

        public AccessoryMonitor.Enums.Broadcaster Broadcaster { get; set; } // Key Caps Broadcasting

        public bool IsColorPickerData { get; set; } // ColorPicker Zone data

        /// <summary>
        /// Clone Method
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // Copies every property through its setter; CustomColors starts empty here and is
            // filled by the loop below, so the clone never shares the source list.
            var _clone = new LightingData
            {
                Zone = this.Zone,
                LightingMode = this.LightingMode,
                LightingSync = this.LightingSync,
                Theme = this.Theme,
                SchemeTheme = this.SchemeTheme,
                Brightness = this.Brightness,
                Speed = this.Speed,
                SystemVitals = this.SystemVitals,
                SystemVitalsPreset = this.SystemVitalsPreset,
                AudioPulse = this.AudioPulse,
                Color = this.Color,
                Direction = this.Direction,
                Broadcaster = this.Broadcaster,
                IsColorPickerData = this.IsColorPickerData,
                CustomColors = new List<Color>()
            };

            foreach (var item in this.CustomColors)
            {
                // Each add runs synchronously on the thread of Application.Current's dispatcher,
                // so Clone needs a running WPF Application and blocks until every add has run.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    // Rebuilding from R, G and B alone sets alpha to 255: a source color with
                    // A=128, R=10, G=20, B=30 comes back as A=255, R=10, G=20, B=30.
                    _clone.CustomColors.Add(Color.FromRgb(item.R, item.G, item.B));
                });
            }

            return _clone;
        }
    }

    /// <summary>
    /// Dojo Lighting Service Setting Data Structure
    /// </summary>
    public class LightingZoneData
    {
        // Lighting zone
        public LightingZone Zone;

        // Lighting Mode
        public LightingMode Mode;

        // LED Brightness Level
        public LEDBrightnessLevel Brightness;

        // LightingSync
        public bool LightingSync;

        // Default color
        public SolidColorBrush DefaultColor;

        // Current color
        public SolidColorBrush Color;

        // Current effect index
        public int Effect;

        // Default effect list for each zone
        [JsonIgnore]
        public List<LightingAnimationData> DefaultEffectList;

        // Dictionaty for storing all the kind of effect setting
        public Dictionary<int, LightingAnimationData> EffectList;

        /// <summary>
        /// Default Constructor
        /// </summary>
        public LightingZoneData() { }

        /// <summary>
        /// Clone Method
        /// </summary>
        /// <returns></returns>
        public LightingZoneData Clone()
        {
            // Replace makes the deserializer create fresh objects and collections rather than
            // filling ones that already exist, so every serialized member of the clone is newly
            // built.
            var serializerSettings = new JsonSerializerSettings();
            serializerSettings.ObjectCreationHandling = ObjectCreationHandling.Replace;

            // Serializing this and reading it back builds a separate copy of every field the
            // serializer writes, including the EffectList dictionary and its entries.
            LightingZoneData _clone = JsonConvert.DeserializeObject<LightingZoneData>(JsonConvert.SerializeObject(this), serializerSettings);
            // DefaultEffectList is marked JsonIgnore, so the round trip leaves it null; it is
            // reattached by reference, meaning the clone and the original share one list.
            _clone.DefaultEffectList = this.DefaultEffectList;
            return _clone;
        }

        /// <summary>
        /// Get the default zone list
        /// </summary>
        /// <returns></returns>
        public static List<LightingZoneData> GetDefaultZoneData()
        {
            var res = new List<LightingZoneData>();

            // Default zone data for each zone
            foreach (LightingZone val in Enum.GetValues(typeof(LightingZone)))
            {
                // One entry per LightingZone value, in the order Enum.GetValues returns them,
                // which is sorted by underlying value; each starts in Static mode at full
                // brightness with sync on.
                var ld = new LightingZoneData
                {
                    Zone = val,
                    Mode = LightingMode.Static,
                    Brightness = LEDBrightnessLevel.Brightness_100,
                    LightingSync = true
                };
                // DefaultColor and Color point to the same brush from the Brushes class; WPF
                // freezes those, so they can be shared across zones.
                ld.DefaultColor = ld.Color = Brushes.White;
                // Effect 4 matches the first entry of the default effect list built below.
                ld.Effect = 4;

                // Only the Animation zone differs: it switches to Animation mode and effect 7,
                // whose default entry below runs clockwise.
                if (ld.Zone == LightingZone.Animation)
                {
                    ld.Mode = LightingMode.Animation;
                    ld.Effect = 7;
                }

                // Starts empty for every zone; the defaults live only in DefaultEffectList, one
                // new list per zone, so changing one zone's defaults leaves the others alone.
                ld.EffectList = new Dictionary<int, LightingAnimationData>();

                // Define the default effect list.
                ld.DefaultEffectList = new List<LightingAnimationData>()
                {
                    new LightingAnimationData // 4
                    {
                        // Effects 4 to 8, 11 and 12 set a theme, effect 9 sets only an audio pulse
                        // mode, and effect 10 sets system vitals options; effects 9 and 12 have an
                        // empty custom color list while the rest start with red.
                        Effect = 4,
                        Theme = CommonAnimationTheme.Galaxy,
                        SchemeTheme = CommonAnimationTheme.Galaxy,
                        Direction = LedDirections.None,
                        Speed = LedRunSpeed.LED_RUN_SPEED_MEDIUM,
                        CustomColors = new List<SolidColorBrush>()
                        {
                            Brushes.Red
                        }
                    },
                    new LightingAnimationData // 5
                    {
                        Effect = 5,
                        Theme = CommonAnimationTheme.Galaxy,
                        SchemeTheme =CommonAnimationTheme.Galaxy,
                        Direction = LedDirections.None,
                        Speed = LedRunSpeed.LED_RUN_SPEED_MEDIUM,
                        CustomColors = new List<SolidColorBrush>()
                        {
                            Brushes.Red
                        }
                    },
                    new LightingAnimationData // 6
                    {
                        Effect = 6,
                        Theme = CommonAnimationTheme.Volcano,
                        SchemeTheme = CommonAnimationTheme.Volcano,
                        Direction = LedDirections.None,
                        Speed = LedRunSpeed.LED_RUN_SPEED_MEDIUM,
                        CustomColors = new List<SolidColorBrush>()
                        {
                            Brushes.Red
                        }
                    },
                    new LightingAnimationData // 7
                    {
                        Effect = 7,
                        Theme = CommonAnimationTheme.Galaxy,
                        SchemeTheme = CommonAnimationTheme.Galaxy,
                        Direction = LedDirections.DIRECTION_CLOCKWISE,
                        Speed = LedRunSpeed.LED_RUN_SPEED_MEDIUM,
                        CustomColors = new List<SolidColorBrush>()
                        {
                            Brushes.Red
                        }
                    },
                    new LightingAnimationData // 8
                    {
                        Effect = 8,
                        Theme = CommonAnimationTheme.Volcano,
                        SchemeTheme = CommonAnimationTheme.Volcano,
                        Direction = LedDirections.None,
                        Speed = LedRunSpeed.LED_RUN_SPEED_MEDIUM,
                        CustomColors = new List<SolidColorBrush>()
                        {
                            Brushes.Red
                        }
                    },
                    new LightingAnimationData // 9
                    {
                        Effect = 9,
                        AudioPulseMode = AudioPulse.Bass,
                        Direction = LedDirections.None,
                        Speed = LedRunSpeed.LED_RUN_SPEED_MEDIUM,
                        CustomColors = new List<SolidColorBrush>()
                        {
                        }
                    },
                    new LightingAnimationData // 10
                    {
                        Effect = 10,
                        SystemVitalsMode = SystemVitals.CpuUtilization,
                        SystemVitalsPresetMode = SystemVitalsPreset.Gradient1,
                        Direction = LedDirections.None,
                        Speed = LedRunSpeed.LED_RUN_SPEED_MEDIUM,
                        CustomColors = new List<SolidColorBrush>()
                        {
                            Brushes.Red
                        }
                    },
                    new LightingAnimationData // 11
                    {
                        Effect = 11,
                        Theme = CommonAnimationTheme.Galaxy,
                        SchemeTheme = CommonAnimationTheme.Galaxy,
                        Direction = LedDirections.DIRECTION_CLOCKWISE,
                        Speed = LedRunSpeed.LED_RUN_SPEED_MEDIUM,
                        CustomColors = new List<SolidColorBrush>()
                        {
                            Brushes.Red
                        }
                    },
                    new LightingAnimationData // 12
                    {
                        Effect = 12,
                        Theme = CommonAnimationTheme.Galaxy,
                        SchemeTheme = CommonAnimationTheme.Galaxy,
                        Direction = LedDirections.DIRECTION_CLOCKWISE,
                        Speed = LedRunSpeed.LED_RUN_SPEED_MEDIUM,
                        CustomColors = new List<SolidColorBrush>()
                        {
                        }
                    }
                };

                res.Add(ld);
            }
            // Returns one entry for each LightingZone value, all newly built on every call.
            return res;
        }
    }
}
