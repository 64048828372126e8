/*
 * Names ten keyboard animation effects, numbered consecutively from 0x65 through 0x6e.
 */
namespace IXVEVO.Omen.Background.DraxLightingBg.Enums
{
	public enum AnimationLightingEffect
	{
		Offset = 0x65,
		StaticShuffle = 0x66,
		Sparkle = 0x67,
		Breathing = 0x68,
		Ghosting = 0x69,
		Ripple = 0x6a,
		Wave = 0x6b,
		OmenX = 0x6c,
		Raindrop = 0x6d,
		AudioPulse = 0x6e,
	}
}
