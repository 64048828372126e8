/*
 * Two thermal control sources; System is the default zero value.
 */
namespace IXVEVO.Omen.PerformanceControlModule.Enums
{
	public enum ThermalControlSource
	{
		System,

		LightingBoard,
	}
}
