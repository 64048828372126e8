// Stands in for WinUSBNet's USBDevice enumeration and USB arrival/removal events
// (namespace MadWizard.WinUSBNet), shaped as the callers use them.
// Plain stand-in: there is no USB access here, so no device is ever listed.
using System;
using System.Collections.Generic;

namespace MadWizard.WinUSBNet
{
    public class USBDevice
    {
        public USBDevice(ushort vid, ushort pid, string serialNumber)
        {
            Vid = vid;
            Pid = pid;
            SerialNumber = serialNumber;
        }

        public ushort Vid { get; }
        public ushort Pid { get; }
        public string SerialNumber { get; }

        /// <summary>Devices of the given device interface GUID that are present.</summary>
        public static List<USBDevice> GetDevices(string guidString)
        {
            return new List<USBDevice>();
        }
    }

    public enum USBEventType
    {
        DeviceArrival,
        DeviceRemoval
    }

    public class USBEvent : EventArgs
    {
        public USBEvent(USBEventType type, string devicePath)
        {
            Type = type;
            DevicePath = devicePath;
        }

        public USBEventType Type { get; }
        public string DevicePath { get; }
    }
}
