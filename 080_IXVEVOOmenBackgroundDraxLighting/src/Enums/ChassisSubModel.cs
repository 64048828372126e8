/*
 * Three chassis sub-model values with explicit numbers zero, one and two.
 */
namespace IXVEVO.Omen.Background.DraxLightingBg.Enums
{
	public enum ChassisSubModel
	{
		Default = 0x0,
		UserStore = 0x1,
		LedPreview = 0x2,
	}
}
