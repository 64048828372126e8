/*
 * Numbers hardware probe command codes inside the block from 768 to 1023.
 */
namespace Ixvevo.Bridge.Client.SDKs.IntelXTUSDK.Enums
{
	internal enum CommandHardwareProb
	{
		CMD_HWPROB_START = 768,
		/// <summary>
		/// Takes the value 769, one past the start marker.
		/// </summary>
		CMD_INIT_INTEL_SDK_SERVICE,
		CMD_HWPROB_END = 1023
	}
}
