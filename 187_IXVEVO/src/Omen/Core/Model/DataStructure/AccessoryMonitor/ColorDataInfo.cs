using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using System;
using System.Windows.Media;

namespace IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor
{
	/// <summary>
	/// This class is used to storage monitor RGB value, 
	/// when monitor is in static mode.<para/>
	/// 
	/// Isn't custom color mean the RGB value is one of the preset colors.
	/// </summary>
	public class ColorDataInfo : System.ICloneable
	{
		/// <summary>
		/// Custom color : true; <para/>
		/// Non-custom color  : false;
		/// </summary>
		public bool IsCustomColor;
		public Color ColorInfo = Color.FromRgb(255, 0, 0);
		public Color CustomColor = Color.FromRgb(255, 255, 255);
		
		public object Clone()
		{
			return new ColorDataInfo()
			{
				ColorInfo = Color.FromRgb(ColorInfo.R, ColorInfo.G, ColorInfo.B),
				IsCustomColor = this.IsCustomColor,
				CustomColor = Color.FromRgb(CustomColor.R, CustomColor.G, CustomColor.B)
			};
		}
		
		/// <summary>
		/// Only the colour in use is compared: CustomColor when IsCustomColor is set, otherwise
		/// ColorInfo, so the unused colour never affects equality.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (!(obj is ColorDataInfo))
			{
				return false;
			}

			if ((obj as ColorDataInfo).IsCustomColor != IsCustomColor)
			{
				return false;
			}

			if ((obj as ColorDataInfo).IsCustomColor)
			{
				// The colours are compared through their ToString text, which includes alpha, for
				// example "#FFFF0000".
				return (obj as ColorDataInfo).CustomColor.ToString() == this.CustomColor.ToString();
			}
			return (obj as ColorDataInfo).ColorInfo.ToString() == this.ColorInfo.ToString();
		}
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
		/// <summary>
		/// This returns the colour that is in effect, using the same rule that Equals applies.
		/// </summary>
		public Color GetColor()
		{
			if (!IsCustomColor)
			{
				return this.ColorInfo;
			}
			return this.CustomColor;
		}
	}
}
