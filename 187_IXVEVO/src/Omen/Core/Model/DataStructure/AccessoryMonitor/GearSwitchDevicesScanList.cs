using System.Collections.Generic;

namespace IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor
{
	/// <summary>
	/// Either list may be null until a scan fills it.
	/// </summary>
	public class GearSwitchDevicesScanList
	{
		/// <summary>
		/// This list contains information about scanned USB hub.
		/// </summary>
		public List<string> HubList { get; set; }

        /// <summary>
        /// This list contains information about scanned USB devices.
        /// </summary>
        public List<string> DeviceList { get; set; }
	}
}
