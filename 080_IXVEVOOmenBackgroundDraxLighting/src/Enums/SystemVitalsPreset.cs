/*
 * Two system-vitals presets, implicitly numbered zero and one, selecting a gradient.
 */
namespace IXVEVO.Omen.Background.DraxLightingBg.Enums
{
	public enum SystemVitalsPreset
	{
		Gradient1,
		Gradient2,
	}
}
