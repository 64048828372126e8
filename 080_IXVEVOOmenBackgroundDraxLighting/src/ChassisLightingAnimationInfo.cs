/*
 * Describes a full chassis animation setting: the active animation type, per-type basic
 * animations, system vitals data and an audio pulse. ContentEquals compares two settings by value,
 * and Clone deep-copies every part through the parts' own Clone methods. Both setting helpers
 * return and store copies made by Clone.
 */
using IXVEVO.Omen.Background.DraxLightingBg.Enums;
using IXVEVO.Omen.Core.Common.Extensions;
using System;
using System.Collections.Generic;

namespace IXVEVO.Omen.Background.DraxLightingBg
{
	public class ChassisLightingAnimationInfo
	{
		public ChassisAnimationType Type { get; set; }

		public Dictionary<ChassisAnimationType, ChassisBasicAnimation> Animations { get; set; }

		public SystemVitalsData SystemVital { get; set; }

		public ChassisAudioPulse AudioPulse { get; set; }

		public bool ContentEquals(ChassisLightingAnimationInfo target)
		{
			// The cheap checks run first, and a mismatch in type, vitals or audio pulse returns at
			// once.
			bool flag = Type == target.Type && SystemVital.ContentEquals(target.SystemVital) && AudioPulse.ContentEquals(target.AudioPulse);
			if (!flag)
			{
				return flag;
			}
			// Equal counts are needed, but only the Breathing and ColorCycle entries are then
			// compared, and only when both sides hold that key. Entries under other keys are not
			// looked at.
			if (Animations.Count != target.Animations.Count)
			{
				return false;
			}
			// Example: both sides hold Breathing and ColorCycle, Breathing matches and
			// ColorCycle's speed differs; this check passes and the next one returns false.
			if (Animations.ContainsKey(ChassisAnimationType.Breathing) && target.Animations.ContainsKey(ChassisAnimationType.Breathing) && !Animations[ChassisAnimationType.Breathing].ContentEquals(target.Animations[ChassisAnimationType.Breathing]))
			{
				return false;
			}
			if (Animations.ContainsKey(ChassisAnimationType.ColorCycle) && target.Animations.ContainsKey(ChassisAnimationType.ColorCycle) && !Animations[ChassisAnimationType.ColorCycle].ContentEquals(target.Animations[ChassisAnimationType.ColorCycle]))
			{
				return false;
			}
			return flag;
		}

		public object Clone()
		{
			ChassisLightingAnimationInfo chassisLightingAnimationInfo = new ChassisLightingAnimationInfo();
			// Type is copied outside the try, so it is set even when a later step fails.
			chassisLightingAnimationInfo.Type = Type;
			try
			{
				chassisLightingAnimationInfo.Animations = new Dictionary<ChassisAnimationType, ChassisBasicAnimation>();
				// Each animation object is copied, and a missing key throws. Whatever was set before
				// the throw is kept, and the rest stays null.
				chassisLightingAnimationInfo.Animations.Add(ChassisAnimationType.Breathing, Animations[ChassisAnimationType.Breathing].Clone() as ChassisBasicAnimation);
				chassisLightingAnimationInfo.Animations.Add(ChassisAnimationType.ColorCycle, Animations[ChassisAnimationType.ColorCycle].Clone() as ChassisBasicAnimation);
				chassisLightingAnimationInfo.SystemVital = SystemVital.Clone() as SystemVitalsData;
				chassisLightingAnimationInfo.AudioPulse = AudioPulse.Clone() as ChassisAudioPulse;
			}
			catch (Exception ex)
			{
				((object)this).LogError("cloneObj error " + ex.Message.ToString());
			}
			// The copy is returned even after a logged error, so callers can receive a partly
			// filled object.
			return chassisLightingAnimationInfo;
		}
	}
}
