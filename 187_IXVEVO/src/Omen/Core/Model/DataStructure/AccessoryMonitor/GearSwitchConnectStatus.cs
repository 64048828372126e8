using System;

namespace IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor
{
	/// <summary>
	/// Both flags default to false until they are reported.
	/// </summary>
	[Serializable]
	public class GearSwitchConnectStatus
	{
		/// <summary>
		/// This instance to save the connect status of the gear switch unit.
		/// </summary>
		public bool IsConnected { get; set; }

		/// <summary>
		/// This instance to save the version match status of the gear switch unit.
		/// </summary>
		public bool IsVersionMatch { get; set; }
	}
}
