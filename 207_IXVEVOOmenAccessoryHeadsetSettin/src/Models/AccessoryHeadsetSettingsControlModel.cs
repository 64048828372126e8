/*
 * Holds one headset's mic settings and writes changes to the device through one of two SDK paths:
 * Enix headsets send a boom-mic data block, other headsets send audio parameter data, save it to
 * flash and mirror the beep flag in local storage. InitializeHeadsetInfo must run first, because
 * it sets the shared _headsetInfo, the storage helper and the cached settings that
 * SetHeadsetMicAsync and ResetHeadsetMicAsync read. Both of those methods do nothing when the HID
 * index is negative.
 */
using System;
using System.Threading.Tasks;
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK;
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Enums;
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Structures;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.UI.Common.Models.AudioDevice;
using IXVEVO.Omen.AccessoryHeadsetSettingsModule.Enums;
using Ixvevo.Bridge.Client.SDKs.McuSDK2;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.DataStrucutre.Audio;

namespace IXVEVO.Omen.AccessoryHeadsetSettingsModule.Models
{
    /// <summary>
    /// Accessory Headset Settings model
    /// </summary>
    public class AccessoryHeadsetSettingsControlModel : IAccessoryHeadsetSettingsControlModel
    {
        /// <summary>
        /// Gets or set the headset information
        /// </summary>
        private HeadsetInformation _headsetInfo;

        /// <summary>
        /// Gets or set the user data
        /// </summary>
        private BoomMicHIDData _userData = new BoomMicHIDData();

        /// <summary>
        /// Gets or sets the audio parameters data
        /// </summary>
        public AudioParameterData AudioParamData { get; set; }

        /// <summary>
        /// Storage helper
        /// </summary>
        protected AudioDeviceStorageHelper _storageHelper;

        /// <summary>
        /// Initialize the headset information
        /// </summary>
        /// <param name="headsetInfo"></param>
        /// <returns></returns>
        public BoomMicHIDData InitializeHeadsetInfo(HeadsetInformation headsetInfo)
        {
            _headsetInfo = headsetInfo;
            // The helper has to exist before GetHeadsetUserSettings runs, because the non-Enix
            // path loads AudioParamData from it.
            _storageHelper = new AudioDeviceStorageHelper(_headsetInfo.HeadsetType);
            // Blocks until the device is opened and the settings are read, so the returned
            // _userData already holds the Enix flags.
            GetHeadsetUserSettings();
            return _userData;
        }

        /// <summary>
        /// Set the Headset settings
        /// </summary>
        /// <param name="setting"></param>
        /// <param name="value"></param>
        public async Task SetHeadsetMicAsync(HeadsetSettings setting, bool value)
        {
            // A negative index means opening the device failed in GetHidIndex, so nothing is
            // written.
            if (_headsetInfo.HIDIndex >= 0)
            {
                if (_headsetInfo.HeadsetType == OMENHeadsets.Enix)
                {
                    switch (setting)
                    {
                        case HeadsetSettings.RedLedOnOff:
                            _userData.MicLEDONOFF = value;
                            break;
                        case HeadsetSettings.BeepOnOff:
                            _userData.MicBeepSoundONOFF = value;
                            break;
                        case HeadsetSettings.AutoMuteOnOff:
                            _userData.MicMuteONOFF = value;
                            break;
                    }
                    // The whole _userData block is sent, so all three flags are written on every
                    // call, not only the changed one.
                    var ret = await AccessoryHeadSetHelper.SetHeadsetBoomMicAsync(_headsetInfo.HIDIndex, _userData);
                    LoggingExtensions.LogInfo(this, $"SetHeadsetBoomMicAsync(), ReturnCode = {ret}");
                }
                else
                {
                    
                    // Only the beep setting changes AudioParamData here; any other setting resends
                    // the current parameters unchanged.
                    if (setting == HeadsetSettings.BeepOnOff)
                    {
                        _storageHelper.SaveAudioDataToStorage("MicBeepOnOff", value);
                        AudioParamData.EnableMicBeep = value;
                    }
                    // Parameters are applied first and then written to flash by the next call.
                    await McuGeneralHelper.SetAudioParameters(
                        _headsetInfo.HIDIndex, AudioParamData);
                    await McuGeneralHelper.StoreSettingToFlash(_headsetInfo.HIDIndex);
                }
            }
        }

        /// <summary>
        /// EnableMicBeep is set to true before the first await, so a caller that reads
        /// AudioParamData right after this call already sees true even though the device writes are
        /// still running.
        /// </summary>
        public async void ResetHeadsetMicAsync()
        {
            if (_headsetInfo.HIDIndex < 0 || _headsetInfo.HeadsetType == OMENHeadsets.Enix)
            {
                return;
            }
            AudioParamData.EnableMicBeep = true;
            await McuGeneralHelper.SetAudioParameters(
                _headsetInfo.HIDIndex, AudioParamData);
            await McuGeneralHelper.StoreSettingToFlash(_headsetInfo.HIDIndex);
            _storageHelper.SaveAudioDataToStorage("MicBeepOnOff", true);
        }

        private async Task GetHidIndex(HeadsetInformation info)
        {
            if (info != null)
            {
                if (_headsetInfo.HeadsetType == OMENHeadsets.Enix)
                {
                    // Enix headsets are opened through the headset SDK, and the index it returns
                    // is used by every later call for that headset.
                    info.HIDIndex = await AccessoryHeadSetHelper.Initialize(info.PID, info.VID, info.CompareString);
                }
                else
                {
                    info.HIDIndex = await McuGeneralHelper.OpenDevice(info.PID, info.VID, info.CompareString, "");
                }
            }

            // Logs an empty value when info is null.
            LoggingExtensions.LogInfo(this, $"GetHidIndex(), HIDIndex = {info?.HIDIndex}");
        }

        private void GetHeadsetUserSettings()
        {
            // Runs the async work on a pool thread and waits for it. Wait surfaces any failure as
            // an AggregateException to the caller of InitializeHeadsetInfo.
            Task.Run(async () =>
            {
                await GetHidIndex(_headsetInfo);
                if (_headsetInfo.HIDIndex >= 0)
                {
                    if (_headsetInfo.HeadsetType == OMENHeadsets.Enix)
                    {
                        var result = await AccessoryHeadSetHelper.GetUserDataAsync(_headsetInfo.HIDIndex);
                        LoggingExtensions.LogInfo(this, $"GetHeadsetUserSettings(), ReturnCode = {result.ReturnCode}");
                        if (result.ReturnCode == HeadSetErrorCode.Success)
                        {
                            // Bytes 2, 3 and 4 are read, matching the HeadsetSettings values
                            // RedLedOnOff = 2, BeepOnOff = 3 and AutoMuteOnOff = 4.
                            // Convert.ToBoolean turns any nonzero byte into true.
                            var data = (byte[])result.ReturnValue;
                            _userData.MicLEDONOFF = Convert.ToBoolean(data[2]);
                            _userData.MicBeepSoundONOFF = Convert.ToBoolean(data[3]);
                            _userData.MicMuteONOFF = Convert.ToBoolean(data[4]);
                        }
                        else
                        {
                            // Reset to default value
                            _userData.MicLEDONOFF = _userData.MicBeepSoundONOFF = _userData.MicMuteONOFF = true;
                        }
                    }
                    else
                    {
                        // Non-Enix settings come from local storage, not from the device.
                        AudioParamData = _storageHelper.LoadAudioParamFromStorage();
                    }
                }
            }).Wait();
        }
    }
}
