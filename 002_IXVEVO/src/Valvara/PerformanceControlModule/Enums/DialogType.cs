/*
 * Kinds of dialog; None is the default zero value.
 */
namespace IXVEVO.Omen.PerformanceControlModule.Enums
{
	public enum DialogType
	{
		None,
		Alert,
		Error,
		Success,
		Warning,
		Info,
		Reminder,
	}
}
