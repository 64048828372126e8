/*
 * Answers whether profile-capable accessories are present: a fixed array marks which accessory
 * types support profiles, and IsAttached combines membership in it with the device model's
 * attachment state. IsAnyAttached uses a separate supported-device list instead of this array.
 */
using IXVEVO.Omen.Core.Model.Device.Models;
using AccessoryEnums = IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;

namespace IXVEVO.Omen.Features.Services.Profiles.Background
{
    internal static class ProfileDeviceManager
    {
        public static bool IsAnyAttached()
        {
            return Core.UI.Common.Utilities.ProfileSupportedDeviceList.IsProfileSupportedDeviceAttached();
        }

        /// <summary>
        /// Linear scan of the array; returns false for any type not listed.
        /// </summary>
        public static bool Contain(AccessoryEnums.AccessoryType dev)
        {
            foreach (var p in _devicesSupportProfile)
            {
                if (p == dev)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Unlisted types return false without querying DeviceModel, so an attached but unlisted
        /// accessory still counts as not attached.
        /// </summary>
        public static bool IsAttached(AccessoryEnums.AccessoryType dev)
        {
            if (!Contain(dev))
                return false;

            return DeviceModel.Instance.IsAccessoryAttached(dev);

        }


        /// <summary>
        /// Only Contain and IsAttached read this array; IsAnyAttached ignores it.
        /// </summary>
        private static readonly AccessoryEnums.AccessoryType[] _devicesSupportProfile = new[]
        {
            AccessoryEnums.AccessoryType.Hx5500SeriesPeakAndToyote,
            AccessoryEnums.AccessoryType.Hx3000SeriesPeak,
            AccessoryEnums.AccessoryType.OmenIndus55001,
            AccessoryEnums.AccessoryType.Hx5500SeriesVenom,
            AccessoryEnums.AccessoryType.OmenHp7ECooling,
            AccessoryEnums.AccessoryType.OmenPactoAdapterBuzzard,
            AccessoryEnums.AccessoryType.OmenFalcon3,
            AccessoryEnums.AccessoryType.OmenGxtXBaseStationCooling,
            AccessoryEnums.AccessoryType.OmenGxtDockCooling
        };
    }
}
