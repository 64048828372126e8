/*
 * Holds an audio pulse choice and its color brush. Two instances compare equal by value, and a
 * clone gets its own copy of the brush.
 */
using IXVEVO.Omen.Core.UI.Common.Enums;
using System;
using System.Windows.Media;

namespace IXVEVO.Omen.Background.DraxLightingBg
{
	public class ChassisAudioPulse : ICloneable
	{
		public AudioTrebleBass AudioPulse { get; set; }

		public SolidColorBrush ColorBrush { get; set; }

		public bool ContentEquals(ChassisAudioPulse target)
		{
			if (AudioPulse == target.AudioPulse)
			{
				// Colors are compared by their string form, so two separate brush objects with the
				// same color count as equal; brush opacity is not checked.
				return ColorBrush.Color.ToString() == target.ColorBrush.Color.ToString();
			}
			return false;
		}

		public object Clone()
		{
			return new ChassisAudioPulse
			{
				AudioPulse = AudioPulse,
				ColorBrush = ColorBrush.Clone()
			};
		}
	}
}
