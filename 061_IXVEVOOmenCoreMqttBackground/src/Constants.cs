/*
 * Shared settings for finding and stopping the helper process: its name, executable file name,
 * kill-wait limits and IPC connect timeout.
 */
namespace IXVEVO.Omen.Core.Mqtt.Background
{
	internal static class Constants
	{
		internal static readonly string PROCESS_NAME = "omenmqtt";

		internal static readonly string EXECUTABLE_NAME = $"{PROCESS_NAME}.exe";

		internal static readonly int KILL_WAIT_COUNT = 20;

		internal static readonly int KILL_TIMEOUT = 500;

		internal static readonly int TIMEOUT_IPC_CONNECT = 3000;
	}
}
