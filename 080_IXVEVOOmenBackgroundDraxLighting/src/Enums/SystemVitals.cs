/*
 * Four monitored system readings: GPU and CPU utilization and temperature.
 */
namespace IXVEVO.Omen.Background.DraxLightingBg.Enums
{
	public enum SystemVitals
	{
		GpuUtilization,
		GpuTemperature,
		CpuUtilization,
		CpuTemperature
	}
}
