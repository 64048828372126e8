/*
 * Describes one lighting animation: effect number, speed, direction, brightness, custom colors,
 * theme, and the audio pulse or system vitals options. Theme and SchemeTheme are linked.
 * SchemeTheme refuses Custom, and a non-Custom Theme is copied into SchemeTheme once SchemeTheme
 * holds a value, so the last non-Custom scheme survives a switch to Custom. Clone copies through
 * JSON. EqualData compares only what the active mode uses. ToString returns the JSON text.
 */
namespace IXVEVO.Omen.Core.Model.DataStructure.Structs
{
    using IXVEVO.Omen.Core.Model.DataStructure.Enums;
    using Newtonsoft.Json;
    using System.Collections.Generic;
    using System.Windows.Media;

    public class LightingAnimationData
    {
        private CommonAnimationTheme? _schemeTheme;
        public CommonAnimationTheme? SchemeTheme
        {
            get { return _schemeTheme; }
            set
            {
                // Custom is dropped silently, so the previous scheme stays. A null assignment is
                // accepted and clears the scheme.
                if (value == CommonAnimationTheme.Custom)
                    return;

                _schemeTheme = value;
            }
        }

        private CommonAnimationTheme _theme;
        public CommonAnimationTheme Theme
        {
            get { return _theme; }
            set
            {
                _theme = value;
                /* Keep Previous Scheme, MyOMEN need to know the previous Scheme even in Custom scheme */
                if (Theme != CommonAnimationTheme.Custom)
                {
                    // SchemeTheme follows Theme only when it already has a value. While it is
                    // null, for example right after construction, setting Theme leaves it null.
                    if (SchemeTheme != null)
                    {
                        SchemeTheme = Theme;
                    }
                }
            }
        }
        public int Effect;

        public List<SolidColorBrush> CustomColors;
        public LedRunSpeed Speed;
        public LedDirections Direction;
        public int Brightness;

        // Audio Pulse mode
        public AudioPulse AudioPulseMode = AudioPulse.None;

        // System Vitals mode
        public SystemVitals SystemVitalsMode = SystemVitals.None;
        public SystemVitalsPreset SystemVitalsPresetMode = SystemVitalsPreset.None;

        public LightingAnimationData Clone()
        {
            JsonSerializerSettings settings = new JsonSerializerSettings()
            {
                ObjectCreationHandling = ObjectCreationHandling.Replace
            };
            return JsonConvert.DeserializeObject<LightingAnimationData>(JsonConvert.SerializeObject(this), settings);
        }

        /// <summary>
        /// The mode is chosen from this object's fields, not obj's: audio pulse is tested first,
        /// then system vitals, then theme. For example, two Volcano entries with different
        /// CustomColors are equal, while two Custom entries must also match colors.
        /// </summary>
        public bool EqualData(LightingAnimationData obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (Effect != obj.Effect)
            {
                return false;
            }

            // Speed, Direction and Brightness must match in every mode.
            if (Speed != obj.Speed || Direction != obj.Direction || Brightness != obj.Brightness)
            {
                return false;
            }

            if (AudioPulseMode != AudioPulse.None)
            {
                if (AudioPulseMode != obj.AudioPulseMode)
                {
                    return false;
                }

                // Colors are compared by their JSON text, so separate brush objects with equal
                // text match. A null list matches only another null list.
                string str = JsonConvert.SerializeObject(CustomColors);
                string str2 = JsonConvert.SerializeObject(obj.CustomColors);
                return str == str2;
            }
            else if (SystemVitalsMode != SystemVitals.None)
            {
                // Theme and colors are ignored here, and a mode mismatch falls through to the
                // final false.
                if (SystemVitalsMode == obj.SystemVitalsMode && SystemVitalsPresetMode == obj.SystemVitalsPresetMode)
                {
                    return true;
                }
            }
            else
            {
                // In theme mode a non-Custom theme only has to match; CustomColors matter only for
                // Custom.
                if (Theme != obj.Theme)
                {
                    return false;
                }
                else if (Theme == CommonAnimationTheme.Custom)
                {
                    string str = JsonConvert.SerializeObject(CustomColors);
                    string str2 = JsonConvert.SerializeObject(obj.CustomColors);
                    return str == str2;
                }

                return true;
            }

            return false;
        }

        public override string ToString()
        {
            return JsonConvert.SerializeObject(this);
        }
        public LightingAnimationData()
        {
        }
    }
}
