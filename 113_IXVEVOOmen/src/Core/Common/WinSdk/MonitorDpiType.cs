/*
 * DPI kinds; MDT_Default = 0 shares its value with MDT_Effective_DPI.
 */
namespace IXVEVO.Omen.Core.Common.WinSdk
{
	public enum MonitorDpiType
	{
		MDT_Effective_DPI,
		MDT_Angular_DPI,
		MDT_Raw_DPI,
		MDT_Default = 0
	}
}
