using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK;
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.CallBacks;
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Enums;
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Structures;
using IXVEVO.Omen.AccessoryHeadsetAudioLabModule.AudioControlLib;
using IXVEVO.Omen.AccessoryHeadsetAudioLabModule.Enums;
using IXVEVO.Omen.AccessoryHeadsetAudioLabModule.Interfaces;
using IXVEVO.Omen.AccessoryHeadsetAudioLabModule.Properties;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Storage;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.AudioDevice.Structs;
using IXVEVO.Omen.Core.UI.Common.Models.AudioDevice;
using Newtonsoft.Json;
using IXVEVO.Omen.AccessoryMonitorAudioModule.Enums;

namespace IXVEVO.Omen.AccessoryHeadsetAudioLabModule.Models
{
    /// <summary>
    /// Audio lab model: driver values go through the vendor driver helper of the headset SDK,
    /// the hardware EQ mode through the headset's HID interface, and the presets are kept in the
    /// headset's registry key (the one AudioDeviceStorageHelper names).
    /// </summary>
    public class AccessoryHeadsetAudioLabControlModel : IAccessoryHeadsetAudioLabControlModel
    {
        /// <summary>
        /// Sub key of the headset's registry key, shared with the EQ and ENC switches.
        /// </summary>
        private const string STORAGE_SUBKEY = "AudioLab";
        // value not given by any file; check on hardware
        private const string STORAGE_SELECTED_EQ = "SelectedEQ";
        // value not given by any file; check on hardware
        private const string STORAGE_USER_EQ = "UserEQData";

        /// <summary>
        /// Slider names of the ten EQ bands, in the order of EqualizerBands.
        /// </summary>
        private static readonly string[] EQBandNames = { "30", "60", "120", "250", "500", "1K", "2K", "4K", "8K", "16K" };

        private HeadsetInformation _headsetInfo = new HeadsetInformation { HIDIndex = -1 };

        public DriverValueStatus DriverValue { get; set; } = DriverValueStatus.Default;

        public AudioDeviceControl AudioDeviceControl { get; } = new AudioDeviceControl();

        public void SetHeadsetHIDInfo(HeadsetInformation headsetInfo)
        {
            _headsetInfo = headsetInfo;
        }

        public HeadsetInformation GetAudioDeviceInfo()
        {
            return _headsetInfo;
        }

        /// <summary>
        /// Opens the HID interface of the headset; false when no index was given back.
        /// </summary>
        public bool InitializeHID()
        {
            _headsetInfo.HIDIndex = Task.Run(() => AccessoryHeadSetHelper.Initialize(_headsetInfo.PID, _headsetInfo.VID, _headsetInfo.CompareString)).Result;
            return _headsetInfo.HIDIndex >= 0;
        }

        public bool InitializeHeadsetDriver()
        {
            var result = AccessoryHeadsetDriverHelper.InitializeDriver(_headsetInfo.HeadsetType);
            this.LogInfo($"HeadsetAudioLab M InitializeDriver {_headsetInfo.HeadsetType}: {result}");
            return result == ResultCodes.Driver_Success;
        }

        public void UnInitializeDriver()
        {
            AccessoryHeadsetDriverHelper.UnInitializeDriver(_headsetInfo.HeadsetType);
        }

        /// <summary>
        /// True when the headset reports an audio driver on board but the vendor driver cannot be
        /// opened, that is another driver has replaced the vendor one.
        /// </summary>
        public bool IsOverwrittenByIsstDriver()
        {
            var result = AccessoryHeadsetDriverHelper.GetHeadSetDriverInfomation(_headsetInfo.HeadsetType, out string driverInfo);
            this.LogInfo($"HeadsetAudioLab M driver information {_headsetInfo.HeadsetType}: {result} {driverInfo}");
            return result == ResultCodes.Driver_Success && !string.IsNullOrEmpty(driverInfo);
        }

        /// <summary>
        /// True when the endpoint's hardware id names this headset's VID and PID (4-digit hex).
        /// </summary>
        public bool IsWorkingHIDAudioDevice(string hardwareId, string pid, string vid)
        {
            return !string.IsNullOrEmpty(hardwareId)
                && hardwareId.IndexOf("VID_" + vid, StringComparison.OrdinalIgnoreCase) >= 0
                && hardwareId.IndexOf("PID_" + pid, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        public void RegisterAudioCallBack(OMENAudioVolumeCallback callBack)
        {
            AccessoryHeadsetDriverHelper.RegisterAudioVolumeCallBack(_headsetInfo.HeadsetType, callBack);
        }

        public void RegisterMicrophoneCallBack(OMENMicrophoneVolumeCallback callBack)
        {
            AccessoryHeadsetDriverHelper.RegisterMicrophoneVolumeCallBack(_headsetInfo.HeadsetType, callBack);
        }

        public void RegisterSpeakerFeatureCallBack(OMENSpeakerFeatureCallback callBack)
        {
            AccessoryHeadsetDriverHelper.RegisterSpeakerFeaturesCallback(_headsetInfo.HeadsetType, callBack);
        }

        public bool GetAudioFeatureEnabled(SpeakerFeatures feature)
        {
            AccessoryHeadsetDriverHelper.GetSpeakerFeatureEnable(_headsetInfo.HeadsetType, feature, out bool enable);
            return enable;
        }

        public bool GetMicFeatureEnable(MicrophoneFeatures feature)
        {
            AccessoryHeadsetDriverHelper.GetMicrophoneFeatureEnable(_headsetInfo.HeadsetType, feature, out bool enable);
            return enable;
        }

        /// <summary>
        /// The surround and EQ switches are speaker features, ENC is a microphone feature; other
        /// titles change nothing.
        /// </summary>
        public void SetAudioFeatureEnable(TitleString feature, bool enable)
        {
            switch (feature)
            {
                case TitleString.Surround:
                    AccessoryHeadsetDriverHelper.SetSpeakerFeatureEnable(_headsetInfo.HeadsetType, SpeakerFeatures.Surround, enable);
                    break;
                case TitleString.EQ_ONOFF:
                    AccessoryHeadsetDriverHelper.SetSpeakerFeatureEnable(_headsetInfo.HeadsetType, SpeakerFeatures.Equalizer, enable);
                    break;
                case TitleString.ENC:
                    AccessoryHeadsetDriverHelper.SetMicrophoneFeatureEnable(_headsetInfo.HeadsetType, MicrophoneFeatures.EnvironmentalNoiseCancellation, enable);
                    break;
            }
        }

        /// <summary>
        /// Master volume of the level as the slider text, rounded to a whole number.
        /// </summary>
        public string GetAudioLevelValue(AudioLevels level)
        {
            var channel = new VolumeChannel { ChannelIndex = OMENVolumeChannels.Master };
            double value = 0;
            switch (level)
            {
                case AudioLevels.Headphone:
                    AccessoryHeadsetDriverHelper.GetSpeakerVolumeValue(_headsetInfo.HeadsetType, channel, out value);
                    break;
                case AudioLevels.Mic:
                    AccessoryHeadsetDriverHelper.GetMicrophoneVolumeValue(_headsetInfo.HeadsetType, channel, out value);
                    break;
                case AudioLevels.SideTone:
                    AccessoryHeadsetDriverHelper.GetSideToneVolumeValue(_headsetInfo.HeadsetType, channel, out value);
                    break;
            }
            return Math.Round(value).ToString();
        }

        /// <summary>
        /// levelName is the slider title (headphone, mic or sidetone text).
        /// </summary>
        public void SetAudioLevelValue(string levelName, double value)
        {
            var channel = new VolumeChannel { ChannelIndex = OMENVolumeChannels.Master, ChannelValue = (float)value };
            if (levelName == Resources.Text_Headphone)
                AccessoryHeadsetDriverHelper.SetSpeakerVolumeValue(_headsetInfo.HeadsetType, channel);
            else if (levelName == Resources.Text_Mic)
                AccessoryHeadsetDriverHelper.SetMicrophoneVolumeValue(_headsetInfo.HeadsetType, channel);
            else if (levelName == Resources.Text_Sidetone)
                AccessoryHeadsetDriverHelper.SetSideToneVolumeValue(_headsetInfo.HeadsetType, channel);
        }

        public bool GetAudioLevelMuteControl(AudioLevels level)
        {
            bool isMuted = false;
            switch (level)
            {
                case AudioLevels.Headphone:
                    AccessoryHeadsetDriverHelper.GetSpeakerIsMuted(_headsetInfo.HeadsetType, out isMuted);
                    break;
                case AudioLevels.Mic:
                    AccessoryHeadsetDriverHelper.GetMicrophoneIsMuted(_headsetInfo.HeadsetType, out isMuted);
                    break;
                case AudioLevels.SideTone:
                    AccessoryHeadsetDriverHelper.GetSideToneIsMuted(_headsetInfo.HeadsetType, out isMuted);
                    break;
            }
            return isMuted;
        }

        public void SetAudioLevelMuteControl(string levelName, bool isMuted)
        {
            if (levelName == Resources.Text_Headphone)
                AccessoryHeadsetDriverHelper.SetSpeakerIsMuted(_headsetInfo.HeadsetType, isMuted);
            else if (levelName == Resources.Text_Mic)
                AccessoryHeadsetDriverHelper.SetMicrophoneIsMuted(_headsetInfo.HeadsetType, isMuted);
            else if (levelName == Resources.Text_Sidetone)
                AccessoryHeadsetDriverHelper.SetSideToneIsMuted(_headsetInfo.HeadsetType, isMuted);
        }

        public int GetAudioEQBandValue(EqualizerBands band)
        {
            AccessoryHeadsetDriverHelper.GetEqualizerValue(_headsetInfo.HeadsetType, band, out int value);
            return value;
        }

        /// <summary>
        /// bandName is the band slider's name ("30" … "16K"); an unknown name changes nothing.
        /// </summary>
        public void SetEQBandsValue(string bandName, double value)
        {
            int index = Array.IndexOf(EQBandNames, bandName);
            if (index < 0)
                return;
            AccessoryHeadsetDriverHelper.SetEqualizerValue(_headsetInfo.HeadsetType, (EqualizerBands)index, (int)Math.Round(value));
        }

        public void SetHWEQMode(HeadsetHWEQMode mode)
        {
            var result = Task.Run(() => AccessoryHeadSetHelper.SetHWEQModeAsync(_headsetInfo.HIDIndex, (int)mode)).Result;
            this.LogInfo($"HeadsetAudioLab M SetHWEQMode {mode}: {result}");
        }

        #region Presets

        private RegistryStorage GetStorage()
        {
            return new RegistryStorage(AudioDeviceStorageHelper.GetStoragePath(_headsetInfo.HeadsetType, false));
        }

        public List<AudioEQModel> GetUserEQDataFromRegistry()
        {
            using (var storage = GetStorage())
            {
                var json = storage.GetValue(STORAGE_SUBKEY, STORAGE_USER_EQ) as string;
                if (string.IsNullOrEmpty(json))
                    return new List<AudioEQModel>();
                return JsonConvert.DeserializeObject<List<AudioEQModel>>(json) ?? new List<AudioEQModel>();
            }
        }

        public string GetSelectedEQFromRegistry()
        {
            using (var storage = GetStorage())
            {
                return storage.GetValue(STORAGE_SUBKEY, STORAGE_SELECTED_EQ) as string ?? string.Empty;
            }
        }

        public void SaveSelectedEQKeyToRegisrty(string eqDataKey)
        {
            using (var storage = GetStorage())
            {
                storage.SetValue(STORAGE_SUBKEY, STORAGE_SELECTED_EQ, eqDataKey ?? string.Empty);
            }
        }

        /// <summary>
        /// Adds the preset to the user list, or replaces the one with the same key; the active
        /// preset also becomes the selected one.
        /// </summary>
        public void SaveSelectedPresetToRegistry(bool isActive, AudioEQModel eqModel)
        {
            if (eqModel == null)
                return;
            var list = GetUserEQDataFromRegistry();
            int index = list.FindIndex(x => x.EQDataKey == eqModel.EQDataKey);
            if (index >= 0)
                list[index] = eqModel;
            else
                list.Add(eqModel);
            SaveUserEQData(list);
            if (isActive)
                SaveSelectedEQKeyToRegisrty(eqModel.EQDataKey);
        }

        /// <summary>
        /// Removes the preset from the user list; when it was selected, toEqDataKey is selected.
        /// </summary>
        public void DeletePresetDataInRegistry(string eqDataKey, string toEqDataKey)
        {
            var list = GetUserEQDataFromRegistry();
            list.RemoveAll(x => x.EQDataKey == eqDataKey);
            SaveUserEQData(list);
            if (GetSelectedEQFromRegistry() == eqDataKey)
                SaveSelectedEQKeyToRegisrty(toEqDataKey);
        }

        private void SaveUserEQData(List<AudioEQModel> list)
        {
            using (var storage = GetStorage())
            {
                storage.SetValue(STORAGE_SUBKEY, STORAGE_USER_EQ, JsonConvert.SerializeObject(list));
            }
        }

        #endregion
    }
}
