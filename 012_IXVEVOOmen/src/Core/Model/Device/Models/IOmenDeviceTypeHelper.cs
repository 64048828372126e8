using IXVEVO.Omen.Core.Model.Device;

namespace IXVEVO.Omen.Core.Model.Device.Models
{
    /// <summary>
    /// Helper for PerformanceControlPlugin.dll present in OMEN folder and has a dependency on  Performance settings model initialization
    /// </summary>
    public interface IOmenDeviceTypeHelper
    {
        /// <summary>
        /// Gets the device-type supplied by PerformanceControlPlugin.dll helper.
        /// </summary>
        DeviceEnums.DeviceType? DeviceType { get; }
    }
}
