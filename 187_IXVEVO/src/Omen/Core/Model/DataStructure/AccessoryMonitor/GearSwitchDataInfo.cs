using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using Newtonsoft.Json;
using System;

namespace IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor
{
	/// <summary>
	/// Every switch defaults to on and both input types to Unknown until settings are loaded.
	/// </summary>
	[Serializable]
	public class GearSwitchDataInfo
	{
		#region Properties
		/// <summary>
		/// This instance is get and set global switch settings.
		/// </summary>
		public bool GearSwitchEnabled { get; set; } = true;

		/// <summary>
		/// This instance is get and set file transfer settings.
		/// </summary>
		public bool FileTransferEnabled { get; set; } = true;

		/// <summary>
		/// This instance is get and set mouse movement settings.
		/// </summary>
		public bool MouseMovementEnabled { get; set; } = true;

		/// <summary>
		/// This instance is get and set hotkey enable settings.
		/// </summary>
		public bool HotkeyEnable { get; set; } = true;
		/// <summary>
		/// The input source type of host pc host port.
		/// </summary>
		public InputSourceTypes HostInputType { get; set; } = InputSourceTypes.Unknown;
		/// <summary>
		/// The input source type of slave pc host port.
		/// </summary>
		public InputSourceTypes SlaveInputType { get; set; } = InputSourceTypes.Unknown;
		
		/// <summary>
		/// This instance is get and set global switch IsHostSide.
		/// </summary>
		public bool GlobalSwitchIsHostSide { get; set; } = true;

		/// <summary>
		/// This instance is get and set mouse port IsHostSide.
		/// </summary>
		public bool MousePortIsHostSide { get; set; } = true;

		/// <summary>
		/// This instance is get and set the initial status of the slave side in PIP mode.
		/// </summary>
		public bool PipModeSlaveInitStatus { get; set; } = true;

		/// <summary>
		/// This instance is an array of InsidePortInfo containing details about the ports inside the device.
		/// </summary>
		public InsidePortInfo[] InsidePorts { get; set; }
		#endregion

		#region Public Method
		/// <summary>
		/// Copy global setting values from another GearSwitchDataInfo instance.
		/// </summary>
		/// <param name="gearSwitchDataInfo">The GearSwitchDataInfo from which to copy the setting values.</param>
		public void CopyGlobalSettings(GearSwitchDataInfo gearSwitchDataInfo)
		{
			this.GearSwitchEnabled = gearSwitchDataInfo.GearSwitchEnabled;
			this.FileTransferEnabled = gearSwitchDataInfo.FileTransferEnabled;
			this.MouseMovementEnabled = gearSwitchDataInfo.MouseMovementEnabled;
			this.HotkeyEnable = gearSwitchDataInfo.HotkeyEnable;
			this.GlobalSwitchIsHostSide = gearSwitchDataInfo.GlobalSwitchIsHostSide;
			// InsidePorts must be non-null on both instances, and the source array must be at
			// least as long as this one, because both are walked by the same index.
			for (int i = 0; i < InsidePorts.Length; i++)
			{
				this.InsidePorts[i].Locked = gearSwitchDataInfo.InsidePorts[i].Locked;
				this.InsidePorts[i].IsHostSide = gearSwitchDataInfo.InsidePorts[i].IsHostSide;
			}
		}
		
		/// <summary>
		/// Only ports on the other side from selfHostSide take their device name and type from the
		/// source; ports on this side keep their own, and displayProduct is not used.
		/// </summary>
		public void CopyInsidePortDevice(GearSwitchDataInfo gearSwitchDataInfo, bool selfHostSide, DisplayProductEnum displayProduct)
		{
			for (int i = 0; i < InsidePorts.Length; i++)
			{
				if (selfHostSide != InsidePorts[i].IsHostSide)
				{
					InsidePorts[i].DeviceName = gearSwitchDataInfo.InsidePorts[i].DeviceName;
					InsidePorts[i].DeviceType = gearSwitchDataInfo.InsidePorts[i].DeviceType;
				}
			}
		}

		/// <summary>
		/// This is a deep copy made through a JSON round-trip, so the InsidePorts entries are new
		/// objects; only members that serialize are carried over.
		/// </summary>
		public GearSwitchDataInfo Clone()
		{
			return JsonConvert.DeserializeObject<GearSwitchDataInfo>(JsonConvert.SerializeObject(this));
		}
		#endregion
	}
}
