/*
 * Two thermal control submenus; ThermalSettings is the default zero value.
 */
namespace IXVEVO.Omen.PerformanceControlModule.Enums
{
	public enum ThermalControlSubmenu
	{
		ThermalSettings,

		PowerSettings
	}
}
