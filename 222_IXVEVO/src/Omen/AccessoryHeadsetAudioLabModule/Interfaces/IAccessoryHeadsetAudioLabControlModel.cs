using System.Collections.Generic;
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.CallBacks;
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Enums;
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Structures;
using IXVEVO.Omen.AccessoryHeadsetAudioLabModule.AudioControlLib;
using IXVEVO.Omen.AccessoryHeadsetAudioLabModule.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.AudioDevice.Structs;
using IXVEVO.Omen.AccessoryMonitorAudioModule.Enums;

namespace IXVEVO.Omen.AccessoryHeadsetAudioLabModule.Interfaces
{
    /// <summary>
    /// Audio lab model of one headset or speaker: its vendor audio driver, its HID interface,
    /// its Windows audio endpoints and its saved equalizer presets.
    /// </summary>
    public interface IAccessoryHeadsetAudioLabControlModel
    {
        DriverValueStatus DriverValue { get; set; }

        AudioDeviceControl AudioDeviceControl { get; }

        void SetHeadsetHIDInfo(HeadsetInformation headsetInfo);

        HeadsetInformation GetAudioDeviceInfo();

        bool InitializeHID();

        bool InitializeHeadsetDriver();

        void UnInitializeDriver();

        bool IsOverwrittenByIsstDriver();

        bool IsWorkingHIDAudioDevice(string hardwareId, string pid, string vid);

        void RegisterAudioCallBack(OMENAudioVolumeCallback callBack);

        void RegisterMicrophoneCallBack(OMENMicrophoneVolumeCallback callBack);

        void RegisterSpeakerFeatureCallBack(OMENSpeakerFeatureCallback callBack);

        bool GetAudioFeatureEnabled(SpeakerFeatures feature);

        bool GetMicFeatureEnable(MicrophoneFeatures feature);

        void SetAudioFeatureEnable(TitleString feature, bool enable);

        string GetAudioLevelValue(AudioLevels level);

        void SetAudioLevelValue(string levelName, double value);

        bool GetAudioLevelMuteControl(AudioLevels level);

        void SetAudioLevelMuteControl(string levelName, bool isMuted);

        int GetAudioEQBandValue(EqualizerBands band);

        void SetEQBandsValue(string bandName, double value);

        void SetHWEQMode(HeadsetHWEQMode mode);

        List<AudioEQModel> GetUserEQDataFromRegistry();

        string GetSelectedEQFromRegistry();

        void SaveSelectedEQKeyToRegisrty(string eqDataKey);

        void SaveSelectedPresetToRegistry(bool isActive, AudioEQModel eqModel);

        void DeletePresetDataInRegistry(string eqDataKey, string toEqDataKey);
    }
}
