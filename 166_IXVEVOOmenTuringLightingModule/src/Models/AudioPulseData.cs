using IXVEVO.Omen.Core.UI.Common.Enums;
using System;
using System.Windows.Media;

namespace IXVEVO.Omen.TuringLightingModule.Models
{
    /// <summary>
    /// Audio Pulse data schema.
    /// </summary>
    public class AudioPulseData : ICloneable
    {
        /// <summary>
        /// Represents the audio pulse.
        /// </summary>
        public AudioTrebleBass AudioPulse { get; set; }

        /// <summary>
        /// Represents the color brush of the audio trebles and the audio bass.
        /// </summary>
        public SolidColorBrush ColorBrush { get; set; }

        /// <summary>
        /// Overload to detect whether the target has the same content with instance.
        /// </summary>
        public bool ContentEquals(AudioPulseData target)
        {
            // Colours are compared by their text form, so two separate brushes with the same
            // colour count as equal. Brush opacity is not compared.
            return (AudioPulse == target.AudioPulse) && (ColorBrush.Color.ToString() == target.ColorBrush.Color.ToString());
        }

        /// <inheritdoc/>
        public object Clone()
        {
            // The brush is cloned, so changing the copy's colour never reaches the original.
            var clone = new AudioPulseData
            {
                AudioPulse = this.AudioPulse,
                ColorBrush = (SolidColorBrush)this.ColorBrush.Clone(),
            };

            return clone;
        }
    }
}
