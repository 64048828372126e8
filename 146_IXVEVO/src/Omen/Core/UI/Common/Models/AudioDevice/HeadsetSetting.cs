/*
 * Assembles the settings shown for a headset. It starts from the factory defaults for its type
 * and, for the two types with cooling, replaces cooling with what the registry holds. It then
 * replaces lighting with the stored data for the stored lighting mode. Any missing piece keeps its
 * default, and a missing cooling key ends the method before lighting is read.
 */
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK;
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Enums;
using IXVEVO.Omen.Core.Common.Storage;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.AudioDevice.Enums;
using Microsoft.Win32;
using System.Collections.Generic;

namespace IXVEVO.Omen.Core.UI.Common.Models.AudioDevice
{
    public class HeadsetSetting
    {
        public HeadsetLightingEnum HeadSetLEDMode;
        public HeadSetCoolingModes HeadSetCoolingMode;
        public List<HeadSetRGBColor> LEDColors;
        public ushort LEDinterval;
        public LEDBrightnessLevel LEDBrightness;
        public int LEDShowMode;

        public static HeadsetSetting GetUserSettings(IStorage storage, OMENHeadsets headsetType)
        {
            var defaultData = LightingData.GetDefaultLightingData(headsetType);

            // Cooling starts at High. The color list goes through Utility.JsonClone because the
            // defaults are a cached object that later GetDefaultLightingData calls return again.
            // The other fields copied here are value types.
            HeadsetSetting settings = new HeadsetSetting
            {
                HeadSetCoolingMode = HeadSetCoolingModes.High,
                HeadSetLEDMode = defaultData.HeadsetLEDMode,
                LEDColors = Utility.JsonClone(defaultData.HeadsetLightingDatas[defaultData.HeadsetLEDMode].LEDColors),
                LEDinterval = defaultData.HeadsetLightingDatas[defaultData.HeadsetLEDMode].LEDinterval,
                LEDBrightness = defaultData.HeadsetLightingDatas[defaultData.HeadsetLEDMode].LEDBrightness,
                LEDShowMode = defaultData.HeadsetLightingDatas[defaultData.HeadsetLEDMode].LEDShowMode
            };

            if (headsetType == OMENHeadsets.OMENHeadsetCableElectraChroma || headsetType == OMENHeadsets.OMENMonarch)
            {
                string subKeyPath = AudioDeviceStorageHelper.GetStoragePath(headsetType, false);
                // Cooling is read from the full registry path in the current user hive, not from
                // the storage passed in.
                RegistryKey subKey = Registry.CurrentUser.OpenSubKey(subKeyPath, false);
                if (subKey == null)
                {
                    // When the key is missing, it is created and the defaults are returned at
                    // once, so stored lighting is not read on this call.
                    subKey = Registry.CurrentUser.CreateSubKey(subKeyPath);
                    return settings;
                }
                var coolingModeOnOff = subKey.GetValue("CoolingOnOff");
                // CoolingOnOff only matters when it equals Off. Any other stored value leaves High
                // in place, and CoolingLevel, if present, then sets the mode.
                if (coolingModeOnOff != null && (int)coolingModeOnOff == (int)HeadSetCoolingModes.Off)
                {
                    settings.HeadSetCoolingMode = (HeadSetCoolingModes)coolingModeOnOff;
                }
                if (settings.HeadSetCoolingMode != HeadSetCoolingModes.Off)
                {
                    var coolingMode = subKey.GetValue("CoolingLevel");
                    if (coolingMode != null)
                    {
                        settings.HeadSetCoolingMode = (HeadSetCoolingModes)coolingMode;
                    }
                }
                subKey.Dispose();
            }

            // LED
            var lightingMode = storage.GetValue("LightingMode");

            // The LightingMode value names which mode's array to load, through
            // GetLightingRegistryKey. With no value, the defaults are returned.
            if (lightingMode == null) { return settings; }

            HeadsetLightingData hsLightingData = new HeadsetLightingData();
            // When the stored lighting data is missing or shorter than 6 bytes, every field here
            // stays at its zero or null value, so LEDColors is null and the defaults are kept.
            hsLightingData.GetSettingsFromRegistry(storage, HeadsetLightingData.GetLightingRegistryKey((HeadsetLightingEnum)lightingMode));
            if (hsLightingData.LEDColors == null) { return settings; }
            // The mode comes from the first byte of the stored array, not from the LightingMode
            // value used to find that array.
            settings.HeadSetLEDMode = hsLightingData.LEDMode;
            settings.LEDinterval = hsLightingData.LEDinterval;
            settings.LEDColors = hsLightingData.LEDColors;
            settings.LEDShowMode = hsLightingData.LEDShowMode;
            // When no Brightness value is stored, this copies the enum's zero value rather than
            // the default brightness. LEDShowMode likewise becomes 0 when the array has no
            // trailing show-mode byte.
            settings.LEDBrightness = hsLightingData.LEDBrightness;

            return settings;
        }
    }
}
