/*
 * Declares the model that reads and writes Articuno lighting state: zone data per lighting type,
 * LED brightness, Snowball lighting for easy and custom modes, and attached ARGB devices through
 * scan, delete, legacy add, identify, rotate and device type calls.
 */
namespace IXVEVO.Omen.ArticunoLightingModule.Models
{
    using System.Collections.Generic;
    using IXVEVO.Omen.Core.Model.DataStructure.Enums;
    using IXVEVO.Omen.Core.Model.DataStructure.Enums.Lighting.McuChassis;
    using IXVEVO.Omen.Core.Model.DataStructure.Modules.ArticunoLighting.Enums;
    using IXVEVO.Omen.Core.Model.DataStructure.Modules.ArticunoLighting.Structs;

    public interface IArticunoLightingControlModel
    {
        /// <summary>
        /// Optional parameters declared here are filled in at the call site from these defaults, so
        /// a caller using this interface gets Wake, EasyMode, true or 0 even if an implementation
        /// declares other defaults.
        /// </summary>
        Dictionary<LightingZone, LightingZoneData> GetLightingDataSet(LightingType type, WakeSleepMode wakeSleepMode = WakeSleepMode.Wake);

        void SetLightingZoneData(List<LightingZoneData> dataList, WakeSleepMode wakeSleepMode = WakeSleepMode.Wake);

        void SetLEDBrightness(LightingZoneData data, WakeSleepMode wakeSleepMode = WakeSleepMode.Wake);

        List<LightingDeviceDataContext> GetArgbGen2Device();

        void SetSnowballLighting(SnowballLightingData lightingData);

        SnowballLightingData GetSnowballLightingData(string keyName = "EasyMode");

        void SetSnowballCustomLighting(Dictionary<int, SnowballLightingData> lightingDatas, bool sendCommand = true);

        Dictionary<int, SnowballLightingData> GetSnowballCustomLighting(bool getDefaultData = false);
        void ResetCustomLightingData();
        bool IsEasyMode();
        void SetEasyMode(bool isEasyMode);
        void ScanLightingDevice(int port = 0);
        void DeleteLightingDevice(int port);
        void AddLegacyDevice(SnowballDeviceConfigData deviceData);
        void IdentifyDevice(int deviceId);
        void SetRotate(SnowballDeviceConfigData data);

        void SetDeviceType(SnowballDeviceConfigData data);
    }
}
