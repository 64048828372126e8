/*
 * Holds one zone's Snowball lighting settings, with defaults for anything never set: brightness
 * 100, medium speed, clockwise direction, red as colour and as the single custom colour, and
 * Galaxy as scheme theme. The constructor can switch both theme fields to Arcane, and Clone builds
 * a separate object by copying the listed properties one by one, with custom colours put in a
 * fresh list.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.ArticunoLighting.Enums;

namespace IXVEVO.Omen.Core.Model.DataStructure.Modules.ArticunoLighting.Structs
{
    public class SnowballLightingData : ICloneable
    {
        private ArgbGen2ChassisLightingMode _lightingMode;
        private CommonAnimationTheme _theme;
        /// <summary>
        /// Nullable, unlike Theme: it starts as Galaxy, while Theme starts as the zero value of
        /// CommonAnimationTheme unless the constructor sets Arcane.
        /// </summary>
        private CommonAnimationTheme? _schemeTheme = CommonAnimationTheme.Galaxy;
        private int _brightness = 100;
        private LedRunSpeed _speed = LedRunSpeed.LED_RUN_SPEED_MEDIUM;
        private SystemVitals _systemVitals;
        private SystemVitalsPreset _systemVitalsPreset;
        private AudioPulse _audioPulse;
        private Color _color = Color.FromRgb(255, 0, 0);
        private Broadcaster _broadcaster;
        private LedDirections _direction = LedDirections.DIRECTION_CLOCKWISE;
        /// <summary>
        /// Each instance gets its own list, so instances share custom colours only if one list is
        /// assigned to both.
        /// </summary>
        public List<Color> CustomColors { get; set; } = new List<Color> { Color.FromRgb(255, 0, 0) };


        public int Zone { get; set; }
        public ArgbGen2ChassisLightingMode LightingMode { get => _lightingMode; set => _lightingMode = value; }
        /// <summary>
        /// The "Theme" is used to record the theme selected for the current effect.
        /// </summary>
        public CommonAnimationTheme Theme { get => _theme; set => _theme = value; }
        /// <summary>
        /// The "SchemeTheme" is used to record the final record theme selected for the effect.
        /// </summary>
        public CommonAnimationTheme? SchemeTheme
        {
            get
            {
                return _schemeTheme;
            }
            set
            {
                _schemeTheme = value;
            }
        }
        public int Brightness { get => _brightness; set => _brightness = value; }
        public LedRunSpeed Speed
        {
            get => _speed; set => _speed = value;
        }
        public SystemVitals SystemVitals { get => _systemVitals; set => _systemVitals = value; }
        public SystemVitalsPreset SystemVitalsPreset { get => _systemVitalsPreset; set => _systemVitalsPreset = value; }
        public AudioPulse AudioPulse { get => _audioPulse; set => _audioPulse = value; }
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
        public Broadcaster Broadcaster { get => _broadcaster; set => _broadcaster = value; }
        public LedDirections Direction { get => _direction; set => _direction = value; }
        public bool IsColorPickerData { get; set; }

        /// <summary>
        /// With the default false, neither theme is touched, so Theme and SchemeTheme keep their
        /// field defaults; true sets both to Arcane.
        /// </summary>
        public SnowballLightingData(bool isArcane = false)
        {
            if (isArcane)
            {
                Theme = CommonAnimationTheme.Arcane;
                SchemeTheme = CommonAnimationTheme.Arcane;
            }
            
        }
        /// <summary>
        /// Returns object to satisfy ICloneable, so callers cast the result back to
        /// SnowballLightingData.
        /// </summary>
        public object Clone()
        {
            // The themes set by the constructor do not matter here, since the copied Theme and
            // SchemeTheme overwrite them.
            SnowballLightingData data = new SnowballLightingData(false);
            data.Zone = this.Zone;
            data.LightingMode = this.LightingMode;
            data.Theme = this.Theme;
            data.SchemeTheme = this.SchemeTheme;
            data.Brightness = this.Brightness;
            data.Speed = this.Speed;
            data.SystemVitals = this.SystemVitals;
            data.SystemVitalsPreset = this.SystemVitalsPreset;
            data.AudioPulse = this.AudioPulse;
            // Color is a struct, so assignment copies the whole value including alpha.
            data.Color = this.Color;
            data.Direction = this.Direction;
            data.CustomColors = new List<Color>();
            // CustomColors must not be null here, or the loop throws a NullReferenceException.
            foreach (var item in this.CustomColors)
            {
                // Color.FromRgb always sets alpha to 255, so a custom colour with alpha 128 is
                // copied with alpha 255 while its red, green and blue stay the same.
                data.CustomColors.Add(Color.FromRgb(item.R, item.G, item.B));
            }

            return data;
        }

        /// <summary>
        /// U-code behind (GEN3) need to solve this issue, don't use this.
        /// </summary>
        public bool ResetLightingPreview { get; set; }
    }
}
