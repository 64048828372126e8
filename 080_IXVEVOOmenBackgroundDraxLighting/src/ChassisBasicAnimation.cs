/*
 * Holds one chassis animation: a theme, a speed and an ordered list of custom color brushes.
 * ContentEquals compares these by value, and Clone makes a deep copy that shares no brush objects.
 */
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;
using System;
using System.Collections.Generic;
using System.Windows.Media;

namespace IXVEVO.Omen.Background.DraxLightingBg
{
	public class ChassisBasicAnimation : ICloneable
	{
		public CommonAnimationTheme Theme { get; set; }

		public List<SolidColorBrush> CustomColor { get; set; }

		public KeyboardLightingConsts.LedRunSpeed Speed { get; set; }

		public bool ContentEquals(ChassisBasicAnimation target)
		{
			bool flag = true;
			flag &= Theme == target.Theme;
			flag &= Speed == target.Speed;
			// A count mismatch returns false before the loop, so the loop never indexes past the
			// end of target's list.
			flag &= CustomColor.Count == target.CustomColor.Count;
			if (!flag)
			{
				return flag;
			}
			// Colors are compared in order by their string form, so [red, blue] and [blue, red]
			// are not equal.
			for (int i = 0; i < CustomColor.Count; i++)
			{
				if (CustomColor[i].Color.ToString() != target.CustomColor[i].Color.ToString())
				{
					flag = false;
					break;
				}
			}
			return flag;
		}

		public object Clone()
		{
			ChassisBasicAnimation chassisBasicAnimation = new ChassisBasicAnimation();
			chassisBasicAnimation.Theme = Theme;
			chassisBasicAnimation.Speed = Speed;
			// A new list of cloned brushes is built, so changing a copied brush leaves the
			// source's brushes unchanged.
			chassisBasicAnimation.CustomColor = new List<SolidColorBrush>();
			foreach (SolidColorBrush item in CustomColor)
			{
				chassisBasicAnimation.CustomColor.Add(item.Clone());
			}
			return chassisBasicAnimation;
		}
	}
}
