/*
 * Numbers monitoring command codes inside the block from 512 to 767.
 */
namespace Ixvevo.Bridge.Client.SDKs.IntelXTUSDK.Enums
{
	internal enum CommandMonitoring
	{
		CMD_MONITORING_START = 512,
		/// <summary>
		/// These members count up from the start marker, giving 513 through 516.
		/// </summary>
		CMD_GET_AVAILABLE_MONITORS,
		CMD_GET_VALUE,
		CMD_IS_MONITOR_AVAILABLE,
		CMD_START_MONITORING,
		CMD_MONITORING_END = 767
	}
}
