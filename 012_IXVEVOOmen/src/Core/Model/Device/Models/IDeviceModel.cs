using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Models;

namespace IXVEVO.Omen.Core.Model.Device.Models
{
    /// <summary>
    /// OMEN device model interface.
    /// </summary>
    public interface IDeviceModel
    {
        /// <summary>
        /// Get system device type.
        /// </summary>
        /// <returns>DeviceType</returns>
        DeviceEnums.DeviceType GetDevice();

        /// <summary>
        /// Get all device features
        /// </summary>
        /// <returns>All device features</returns>
        Collection<DeviceEnums.DeviceFeature> GetDeviceFeatures(DeviceEnums.DeviceType device);

        /// <summary>
        /// Sorted device features
        /// </summary>
        /// <param name="features">Features need to sort</param>
        /// <returns>Sorted features</returns>
        Collection<DeviceEnums.DeviceFeature> SortDeviceFeatures(Collection<DeviceEnums.DeviceFeature> features);
        
        /// <summary>
        /// Gets accessory background features.
        /// </summary>
        /// <returns>IEnumerable - accessory features</returns>
        IEnumerable<string> GetAccessoryBackgroundFeatures();

        /// <summary>
        /// Feature list for one accessory type, the accessory counterpart of GetDeviceFeatures.
        /// IsAccessoryAttached tells whether that accessory is present.
        /// </summary>
        Collection<DeviceEnums.DeviceFeature> GetAccessoryFeatures(AccessoryEnums.AccessoryType accessoryType);

        /// <summary>
        /// Get all connected display
        /// </summary>
        void GetAllDisplayAttached();

        /// <summary>
        /// Gets the device background features.
        /// </summary>
        /// <param name="device">Current device type</param>
        /// <returns>Background features list</returns>
        Collection<DeviceEnums.DeviceBackgroundFeature> GetDeviceBackgroundFeatures(DeviceEnums.DeviceType device);

        /// <summary>
        /// Gets the device type by WMI.
        /// </summary>
        /// <returns>Device type</returns>
        DeviceEnums.DeviceType GetDeviceByWmi();

        /// <summary>
        /// Get Device Model Name from SMBIOS
        /// </summary>
        string GetDisplayName();

        /// <summary>
        /// Get omen optional device background features.
        /// </summary>
        /// <returns>background features</returns>
        Collection<DeviceEnums.DeviceBackgroundFeature> GetOmenOptionalBackgroundFeatures();

        /// <summary>
        /// Get omen optional device features.
        /// </summary>
        /// <returns>Optional device features</returns>
        Collection<DeviceEnums.DeviceFeature> GetOmenOptionalFeatures(Enums.OmenOptionalDeviceEnum optionalDeivceType);

        /// <summary>
        /// Check accessory is attached or not.
        /// </summary>
        /// <returns>TRUE/FALSE if device is attached or not</returns>
        bool IsAccessoryAttached(AccessoryEnums.AccessoryType accessory);

        /// <summary>
        /// Check omen optional device exist.
        /// </summary>
        /// <returns>Exist or not</returns>
        bool IsOmenOptionalDeviceExist(Enums.OmenOptionalDeviceEnum device);

        /// <summary>
        /// Checking chipset type for overclocking availability.
        /// </summary>
        bool IsOverclockingChipsetAvailable(ChipsetType chipsetType);

        /// <summary>
        /// Returns a value indicates if the given device is a supported Display.
        /// </summary>
        /// <param name="obj">The device which has been changed.</param>
        bool IsSupportedDisplay(DeviceChangeEventObject obj);

        /// <summary>
        /// Scans for every attached device, unlike GetAllDisplayAttached, which covers displays
        /// only. UpdateAttachedThirdPartyDevices is the only asynchronous member.
        /// </summary>
        void ScanAllDeviceAttached();

        /// <summary>
        /// Check feature supported or not
        /// </summary>
        bool IsFeatureSupported(string feature);

        /// <summary>
        /// Update Attached ThirdParty Devices
        /// </summary>
        Task UpdateAttachedThirdPartyDevices();
    }
}
