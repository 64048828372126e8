namespace Ixvevo.Bridge.Client.SDKs.IntelXTUSDK.Enums
{
	/// <summary>
	/// Status returned from execution of the apply changes command
	/// </summary>
	public enum HPApplyChangeStatus
	{
		/// <summary>
		/// The following members take 0, 1 and 2, so a default-initialized value reads as
		/// ACS_Succeeded.
		/// </summary>
		ACS_NotReady = -1,
		ACS_Succeeded,
		ACS_Failed,
		ACS_Invalid
	}
}
