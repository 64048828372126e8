/*
 * Numbers benchmark command codes inside the block reserved from 1024 to 1279.
 */
namespace Ixvevo.Bridge.Client.SDKs.IntelXTUSDK.Enums
{
	internal enum CommandBenchmark
	{
		CMD_BENCHMARK_START = 1024,
		/// <summary>
		/// Members without a value count up from the start marker, giving 1025 through 1029.
		/// </summary>
		CMD_GET_PERCENTAGE,
		CMD_GET_RESULT_DATA,
		CMD_IS_BENCHMARK_RUNNING,
		CMD_START_BENCHMARK,
		CMD_STOP_BENCHMARK,
		CMD_BENCHMARK_END = 1279
	}
}
