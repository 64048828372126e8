using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;

namespace IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor
{
	/// <summary>
	/// This holds the identity and firmware details read from one monitor.
	/// </summary>
	public class DisplayFWUpdateDataInfo
	{
		/// <summary>
		/// This instance to save the type of the display monitor device.
		/// </summary>
		public DisplayProductEnum DeviceType { get; set; }
		/// <summary>
		/// This instance to save the firmware version of the display monitor device.
		/// </summary>
		public string FwVersion { get; set; }
		/// <summary>
		/// This instance to save the serial number of the display monitor device.
		/// </summary>
		public string SpNumber { get; set; }
	}
}
