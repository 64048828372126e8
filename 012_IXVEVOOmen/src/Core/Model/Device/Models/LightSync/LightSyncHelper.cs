/*
 * Tracks which devices and accessories take part in light sync and relays lighting events between
 * them. Group membership lives in profile storage created once in the static constructor: an entry
 * under the Group key, named by the enum value's text, marks a device or accessory as synced, and
 * RemoveFromGroup deletes that entry. Whether the system supports light sync is worked out on
 * first read and cached. GetNumOfAccSupportLightSync replaces the list of sync-capable attached
 * accessories, and each replacement raises LightSyncAttachedDevicesChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Storage;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.Model.DataStructure.Structs;
using IXVEVO.Omen.Core.Common.LightSync.Events;
using IXVEVO.Omen.Core.Model.Device.Enums;
using IXVEVO.Omen.Features.Services.Profiles.Common;
using ProfileService = IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;

namespace IXVEVO.Omen.Core.Model.Device.Models.LightSync
{
    public class LightSyncHelper
    {
        public const string ModuleName = "LightSync";
        public const string KeyGroup = "Group";

        private static IStorage _storage;
        /// <summary>
        /// Null until IsSystemSupportLightSync is first read; after that the cached answer is
        /// returned and the device is not queried again.
        /// </summary>
        private static bool? _isSystemSupportLightSync;
        private static IEnumerable<AccessoryEnums.AccessoryType> _lightSyncAttachedDevices;
        public static event PropertyChangedEventHandler LightSyncAttachedDevicesChanged;
        public static bool IsSystemSupportLightSync
        {
            get
            {
                if (!_isSystemSupportLightSync.HasValue)
                {
                    DeviceEnums.DeviceType device = DeviceModel.Instance.GetDevice();
                    var features = DeviceModel.Instance.GetDeviceFeatures(device);
                    // Matches any feature whose name contains "lighting" in any letter case.
                    bool isSupportLightingFeature = features.Any(x => x.ToString().ToLower().Contains("lighting"));
                    // A feature containing "FourZone" counts only when FourZoneHelper also reports
                    // support.
                    bool isSupportFourZoneKeyboardLighting = features.Any(x => x.ToString().Contains("FourZone") && FourZoneHelper.IsSupported);
                    _isSystemSupportLightSync = isSupportLightingFeature || isSupportFourZoneKeyboardLighting;
                }

                return _isSystemSupportLightSync.Value;
            }
        }

        public static IEnumerable<AccessoryEnums.AccessoryType> LightSyncAttachedDevices
        {
            get
            {
                return _lightSyncAttachedDevices;
            }

            private set
            {
                _lightSyncAttachedDevices = value;
                // The sender is the type itself because the property is static.
                LightSyncAttachedDevicesChanged?.Invoke(typeof(LightSyncHelper), new PropertyChangedEventArgs(nameof(LightSyncAttachedDevices)));
            }
        }

        static LightSyncHelper()
        {
            _storage = ProfileService.ProfileFactory.CreateProfileStorage(ModuleName);
        }

        public static int GetNumOfAccSupportLightSync(List<AccessoryEnums.AccessoryType> attachedCollection)
        {
            var unSupportedList = new AccessoryEnums.AccessoryType[]
            {
                AccessoryEnums.AccessoryType.Keyboard_Woody2
            };

            // Where is deferred, so the stored sequence reflects later changes to
            // attachedCollection each time it is enumerated. Example: [Keyboard_Woody2, X] gives a
            // count of 1.
            LightSyncAttachedDevices = attachedCollection.Where(device => !unSupportedList.Contains(device));
            return LightSyncAttachedDevices.Count();
        }

        public static void Publish(LightingEventData data) => LightSyncEvent.Instance.Publish(data);

        public static void Subscribe(Action<LightingEventData> action)
        {
            // The same delegate is subscribed at most once, so repeated calls do not deliver an
            // event twice.
            if (!LightSyncEvent.Instance.Contains(action))
            {
                LightSyncEvent.Instance.Subscribe(action);
            }
        }

        /// <summary>
        /// An accessory is in sync mode when an entry with its enum name exists under the Group
        /// key.
        /// </summary>
        public static bool IsLightSyncMode(AccessoryEnums.AccessoryType accessory) => _storage.IsExist(KeyGroup, accessory.ToString());

        public static bool IsLightSyncMode(DeviceEnums.DeviceType device) => _storage.IsExist(KeyGroup, device.ToString());

        /// <summary>
        /// This is an instance method, but it changes the shared static storage.
        /// </summary>
        public void RemoveFromGroup(AccessoryEnums.AccessoryType accessory)
        {
            _storage.DeleteValue(KeyGroup, accessory.ToString());
        }

        public void RemoveFromGroup(DeviceEnums.DeviceType device)
        {
            _storage.DeleteValue(KeyGroup, device.ToString());
        }
    }
}
