/*
 * Data model for an animation setting, which the registry helper and the embedded defaults store
 * as JSON. It holds the selected type, one BasicAnimation per type, and the system-vitals and
 * audio-pulse options, and each class has a Clone method for copying.
 */
using IXVEVO.Omen.Background.TuringBg.Enums;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;
using System;
using System.Collections.Generic;
using System.Windows.Media;
using static IXVEVO.Omen.Core.UI.Common.Models.KeyboardLightingConsts;

namespace IXVEVO.Omen.Background.TuringBg.RegistryOperator
{
    public class TuringLightingAnimationInfo : ICloneable
    {
        public AnimationType Type { get; set; }
        /// <summary>
        /// Indexed by the numeric AnimationType value, so the order of entries must follow the
        /// enum.
        /// </summary>
        public List<BasicAnimation> Animations { get; set; }
        public SystemVitalsData SystemVital { get; set; }
        public AudioPulseData AudioPulse { get; set; }

        /// <summary>
        /// Copies Animations into a new list that holds the same BasicAnimation objects, and clones
        /// the two option objects, so SystemVital and AudioPulse must not be null.
        /// </summary>
        public object Clone()
        {
            TuringLightingAnimationInfo temp = new TuringLightingAnimationInfo();
            temp.Type = this.Type;
            temp.Animations = new List<BasicAnimation>();
            temp.Animations.AddRange(this.Animations);
            temp.SystemVital = this.SystemVital.Clone() as SystemVitalsData;
            temp.AudioPulse = this.AudioPulse.Clone() as AudioPulseData;
            return temp;
        }
    }

    public class BasicAnimation : ICloneable
    {
        public AnimationTheme Theme { get; set; }
        public List<SolidColorBrush> CustomColor { get; set; }
        public LedRunSpeed Speed { get; set; }

        public object Clone()
        {
            BasicAnimation animationInfo = new BasicAnimation();
            animationInfo.Theme = this.Theme;
            animationInfo.Speed = this.Speed;
            animationInfo.CustomColor = new List<SolidColorBrush>();
            // The list is new, but the brushes in it are the source's own objects.
            animationInfo.CustomColor.AddRange(this.CustomColor);
            return animationInfo;
        }
    }

    public class SystemVitalsData : ICloneable
    {
        public SystemVitalsPreset Preset { get; set; }
        public SystemVitals Mode { get; set; }

        public object Clone()
        {
            return new SystemVitalsData
            {
                Preset = Preset,
                Mode = Mode
            };
        }
    }

    public class AudioPulseData : ICloneable
    {
        public AudioTrebleBass AudioPulse { get; set; }
        public SolidColorBrush ColorBrush { get; set; }

        /// <summary>
        /// Unlike the lists above, the brush itself is copied here through WPF's Clone.
        /// </summary>
        public object Clone()
        {
            return new AudioPulseData
            {
                AudioPulse = AudioPulse,
                ColorBrush = ColorBrush.Clone(),
            };
        }
    }
}
