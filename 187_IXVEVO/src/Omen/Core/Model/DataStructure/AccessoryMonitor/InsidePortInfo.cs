using IXVEVO.Omen.Core.Model.DataStructure.Modules.WinUSBNet.Enums;

namespace IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor
{
	/// <summary>
	/// Ports are matched with those of another GearSwitchDataInfo by array position, not by
	/// PortIndex.
	/// </summary>
	public class InsidePortInfo
	{
		/// <summary>
		/// This instance is set index of each port.
		/// </summary>
		public int PortIndex { get; set; }
		
		/// <summary>
		/// This instance save the name of each device port.
		/// </summary>
		public string DeviceName { get; set; }

		/// <summary>
		/// This instance save the device type of each device.
		/// </summary>
		public USBBaseClass DeviceType { get; set; } = USBBaseClass.Unknown;

		/// <summary>
		/// This instance save the port locked status of each device.
		/// </summary>
		public bool Locked { get; set; }

		/// <summary>
		/// This instance save the port is host side or not of each port.
		/// </summary>
		public bool IsHostSide { get; set; }
	}
}
