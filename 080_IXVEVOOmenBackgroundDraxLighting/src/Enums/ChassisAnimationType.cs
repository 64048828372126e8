/*
 * Four animation types for chassis lighting, implicitly numbered zero to three.
 */
namespace IXVEVO.Omen.Background.DraxLightingBg.Enums
{
	public enum ChassisAnimationType
	{
		Breathing,
		ColorCycle,
		AudioPulse,
		SystemVitals
	}
}
