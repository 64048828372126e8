using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using System;

namespace IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor
{
	/// <summary>
	/// This class is used to store animation related settings,<para/>
	/// then send to backend for lighting functions.
	/// </summary>
	public class AnimationInfo : System.ICloneable
	{
		private AnimationEffect _effect;
		private AnimationSpeed _speed = AnimationSpeed.Medium;
		
		/// <summary>
		/// Set the animation play speed.
		/// </summary>
		public AnimationSpeed Speed
		{
			get { return this._speed; }
			set { this._speed = value; }
		}

		/// <summary>
		/// Set the animation effect that will be applied.
		/// </summary>
		public AnimationEffect Effect
		{
			get { return this._effect; }
			set { this._effect = value; }
		}
		
		/// <summary>
		/// Comparison of the speed and effect of animation, 
		/// where fade, color cycle and screen glow animation effects are compared
		/// without speed parameters.
		/// </summary>
		/// <param name="obj">AnimationInfo</param>
		/// <returns>True if equals else False</returns>
		public override bool Equals(object obj)
		{
			AnimationInfo animationInfo = obj as AnimationInfo;
			if (animationInfo == null)
			{
				return false;
			}
			// Fade, ScreenGlow and ColorCycle match on effect alone, so two such settings that
			// differ only in Speed count as equal.
			if (animationInfo.Effect == AnimationEffect.Fade || animationInfo.Effect == AnimationEffect.ScreenGlow || animationInfo.Effect == AnimationEffect.ColorCycle)
			{
				return animationInfo.Effect == this.Effect;
			}
			// Every other effect must match on both effect and speed.
			return animationInfo.Effect == this.Effect && animationInfo.Speed == this.Speed;
		}
		
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
		
		public object Clone()
		{
			return new AnimationInfo()
			{
				Effect = this.Effect,
				Speed = this.Speed,
			};
		}
	}
}
