/*
 * Three chassis lighting modes: static color, animation, or off.
 */
namespace IXVEVO.Omen.Background.DraxLightingBg.Enums
{
	public enum ChassisLightingMode
	{
		Static,
		Animation,
		Off
	}
}
