namespace Ixvevo.Bridge.Client.SDKs.IntelXTUSDK.Enums
{

	/// <summary>
	/// Service Commands for start, stop, and status request for Extreme Tuning Service
	/// </summary>
	internal enum WinNTServiceCommands
	{
		/// <summary>
		/// Each value is a distinct single bit (2, 4, 8), so no two commands share a bit.
		/// </summary>
		StartNTService = 0x0002,
		StopNTService = 0x0004,
		GetNTServiceStatus = 0x0008
	}
}
