using System;

namespace IXVEVO.Omen.AccessoryMonitorLightingModule.Models
{
    /// <summary>
    /// Thrown inside a page's error-handled action when its device is not connected; the message is
    /// the text to show for the device.
    /// </summary>
    public class DeviceNotConnectedException : Exception
    {
        public DeviceNotConnectedException(string message) : base(message)
        {
        }
    }
}
