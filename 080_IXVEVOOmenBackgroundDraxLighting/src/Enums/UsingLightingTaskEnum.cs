/*
 * Which lighting background task is in use: none, audio pulse, or system vitals.
 */
namespace IXVEVO.Omen.Background.DraxLightingBg.Enums
{
	public enum UsingLightingTaskEnum
	{
		NotUse,
		AudioPulse,
		SystemVital,
	}
}
