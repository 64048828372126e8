/*
 * Reads and writes a monitor's audio settings: volume, audio mode, enable state and EQ presets.
 * Each call chooses its volume path through IsAPICommandType, which asks the monitor over VCP for
 * its USB audio and hub state, or, when VolumeCheckFromDevice is true, looks for a USB device that
 * matches TargetHWID. On the API path volume goes to the Windows default playback endpoint through
 * NAudio; otherwise it goes to the monitor over VCP. Stored settings live under registry roots
 * keyed by the display product: in profile storage when ProfileSupport is set, and in global
 * values otherwise. AppliedDataInfo holds the current settings and must be assigned before any
 * method that changes the selected EQ key, since those methods write it back.
 */
using Castle.Core.Internal;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Monitor;
using IXVEVO.Omen.Core.Common.Storage;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.AudioDevice.Structs;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryDisplay;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Features.Services.Profiles.Common.Storage.Monitor;
using Ixvevo.Bridge.Client.SDKs.McuSDK2;
using MadWizard.WinUSBNet;
using NAudio.CoreAudioApi;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DataFlow = NAudio.CoreAudioApi.DataFlow;
using Role = NAudio.CoreAudioApi.Role;

namespace IXVEVO.Omen.AccessoryMonitorAudioModule.Models
{
    public class AccessoryMonitorAudioControlModel : AccessoryMonitorBaseModel
    {
        protected MMDeviceEnumerator _deviceEnumerator;
        /// <summary>
        /// Rebuilt from the helper for the current product on every read; the code below clones it
        /// before changing any field.
        /// </summary>
        public virtual AudioDataInfo DefaultAudioData
        {
            get
            {
                return AccessoryMonitorDefaultConfigHelper.AudioDefaultConfiguration(_displayProduct);
            }
        }

        public AudioDataInfo AppliedDataInfo
        {
            get; set;
        }

        /// <summary>
        /// Created on first access and then reused by every volume and peak call on this instance.
        /// </summary>
        public MMDeviceEnumerator DeviceEnumerator
        {
            get
            {
                if (_deviceEnumerator is null)
                {
                    _deviceEnumerator = new MMDeviceEnumerator();
                }

                return _deviceEnumerator;
            }
        }

        public AccessoryMonitorAudioControlModel(DisplayProductEnum displayProduct) : base(displayProduct)
        {
        }

        public virtual bool SupportAudioMode
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Null by default, which makes AudioHidDeviceExist report false and OpenHandler return -1;
        /// overrides supply the USB IDs of the audio device.
        /// </summary>
        public virtual HWID TargetHWID
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// When true, IsAPICommandType checks for the matching USB device instead of asking the
        /// monitor over VCP.
        /// </summary>
        public virtual bool VolumeCheckFromDevice
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Builds the result in layers, and later layers win: first stored or default settings,
        /// then single fields from the global copy, then the live volume read from the monitor. An
        /// empty rootName falls back to the root for the display product.
        /// </summary>
        public virtual async Task<AudioDataInfo> GetAudioConfiguration(string rootName = "")
        {
            var profileRootName = string.IsNullOrEmpty(rootName) ? GetProfileRootName(_displayProduct) : rootName;
            // The global copy is read in both branches: it supplies the volume when profiles are
            // on and the selected EQ key when they are off.
            var audioProfileInfo = MonitorStorageHelper.GetGlobalValueFromREG<AudioDataInfo>("Audio", "AudioInfo", profileRootName, null);
            AudioDataInfo audioInfo = null;

            if (ProfileSupport)
            {
                audioInfo = MonitorStorageHelper.GetProfileValue<AudioDataInfo>("Audio", "AudioInfo", profileRootName, null);

                if (audioInfo is null)
                {
                    // Cloned so the field writes below do not change the object that
                    // DefaultAudioData returned.
                    audioInfo = DefaultAudioData.Clone() as AudioDataInfo;
                }

                if (audioProfileInfo != null)
                {
                    audioInfo.VolumeLevel = audioProfileInfo.VolumeLevel;
                }
            }
            else
            {
                var handle = GetConnectedDisplay();
                audioInfo = DefaultAudioData.Clone() as AudioDataInfo;
                // The audio mode is read from the monitor only when profiles are off; with
                // profiles the stored mode is kept.
                var audioMode = MonitorVCPConfiguration.GetAudioMode(handle);

                if (audioMode.HasValue)
                {
                    audioInfo.AudioMode = audioMode.Value;
                }

                if (audioProfileInfo != null)
                {
                    audioInfo.SelectedEQKey = audioProfileInfo.SelectedEQKey;
                }
            }

            // Runs last so that a successful live read overrides any stored volume; a null result
            // keeps the stored or default level.
            var volumeLevel = await GetVolumeFromMonitor();

            if (volumeLevel.HasValue)
            {
                audioInfo.VolumeLevel = volumeLevel.Value;
            }

            return audioInfo;
        }

        /// <summary>
        /// Only the audio mode of data is sent to the monitor here; the other fields are not
        /// written.
        /// </summary>
        public virtual async Task SetAudioConfiguration(AudioDataInfo data, IntPtr? handle = null)
        {
            await SetAudioModeToMonitor(data.AudioMode);
        }

        public virtual async Task SetAudioModeToMonitor(DisplayAudioMode mode, IntPtr? handle = null)
        {
            var targetHandle = await GetTargetDisplayHandle(handle);
            await MonitorVCPConfiguration.SetAudioMode(mode, targetHandle, 300);
        }

        /// <summary>
        /// level is a percentage: on the API path 50 becomes the endpoint scalar 0.5; otherwise it
        /// is written as the raw value of VCP code 0x62.
        /// </summary>
        public virtual async Task SetVolumeToMonitor(int level, IntPtr? handle = null)
        {
            var isApiVolumeType = await IsAPICommandType(handle);

            if (isApiVolumeType)
            {
                try
                {
                    // This is the Windows default playback endpoint for the multimedia role, not a
                    // handle to the monitor itself; any exception is logged and the volume stays
                    // unchanged.
                    var device = DeviceEnumerator.GetDefaultAudioEndpoint(DataFlow.Render, Role.Multimedia);

                    if (device is not null)
                    {
                        device.AudioEndpointVolume.MasterVolumeLevelScalar = (float)level / (float)100;
                    }
                }
                catch (Exception ex)
                {
                    this.LogError($"Monitor audio SetVolumeToMonitor exception: [{ex.Message}]");
                }
            }
            else
            {
                await SetVCPValueAsync(0x62, (uint)level, handle);
                await Task.Delay(300);
            }
        }

        /// <summary>
        /// Returns a percentage from 0 to 100, or null when no value could be read.
        /// </summary>
        public virtual async Task<int?> GetVolumeFromMonitor(IntPtr? handle = null)
        {
            var isApiVolumeType = await IsAPICommandType(handle);
            int? retVolume = null;

            if (isApiVolumeType)
            {
                try
                {
                    var device = DeviceEnumerator.GetDefaultAudioEndpoint(DataFlow.Render, Role.Multimedia);

                    if (device is not null)
                    {
                        var masterVolume = device.AudioEndpointVolume.MasterVolumeLevelScalar * (float)100;
                        // Converts the scalar to a percent with rounding: 0.476 gives 47.6, which
                        // rounds to 48.
                        retVolume = (int)(Math.Round(masterVolume));
                    }
                }
                catch (Exception ex)
                {
                    this.LogError($"Monitor audio GetVolumeFromMonitor exception: [{ex.Message}]");
                }
            }
            else
            {
                // A reply that is not a uint becomes null through the as cast, and values above
                // 100 are dropped, so in both cases the result stays null.
                var volumeValue = await GetVCPValueAsync(0x62) as uint?;

                if (volumeValue.HasValue && volumeValue.Value >= 0 && volumeValue.Value <= 100)
                {
                    retVolume = (int)volumeValue.Value;
                }
            }

            return retVolume;
        }

        /// <summary>
        /// True selects the Windows endpoint API for volume; false selects VCP code 0x62.
        /// </summary>
        public virtual async Task<bool> IsAPICommandType(IntPtr? handle = null)
        {
            if (VolumeCheckFromDevice)
            {
                var exist = await AudioHidDeviceExist();
                return exist;
            }

            var status1 = await GetUSBAudioStatus(handle);
            // Both probes always run, one after the other, because each is its own VCP exchange;
            // the API path needs both to report true.
            var status2 = await GetHubConnectedStatus(handle);

            if (status1 && status2)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Each status probe writes a request word to VCP code 0xE1, then reads 0xE1 back, and
        /// returns true only for one exact reply. Each read depends on the write just before it, so
        /// probes must not overlap on the same monitor.
        /// </summary>
        public virtual async Task<bool> GetEnableAudioStatus(IntPtr? handle = null)
        {
            await SetVCPValueAsync(0xE1, 0xF300, handle);
            var value = await GetVCPValueAsync(0xE1) as uint?;

            if (value.HasValue && value.Value == 0x7321)
            {
                return true;
            }

            return false;
        }

        public virtual async Task SetEnableAudio(bool status, IntPtr? handle = null)
        {
            var targetHandle = await GetTargetDisplayHandle(handle);
            await MonitorVCPConfiguration.SetEnableAudio(status, targetHandle, 300);
        }

        /// <summary>
        /// Uses the same write-then-read exchange on 0xE1, with its own request word and expected
        /// reply.
        /// </summary>
        public virtual async Task<bool> GetUSBAudioStatus(IntPtr? handle = null)
        {
            await SetVCPValueAsync(0xE1, 0xDF00, handle);
            var value = await GetVCPValueAsync(0xE1) as uint?;

            if (value.HasValue && value.Value == 0x5F21)
            {
                return true;
            }

            return false;
        }

        public virtual async Task<bool> GetHubConnectedStatus(IntPtr? handle = null)
        {
            await SetVCPValueAsync(0xE1, 0xF900, handle);
            var value = await GetVCPValueAsync(0xE1) as uint?;

            if (value.HasValue && value.Value == 0x7921)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the current peak of the default playback endpoint scaled to 0 to 100, so 0.25
        /// gives 25; returns 0 when there is no device or the call throws.
        /// </summary>
        public virtual int GetDefaultMasterVolumePeak()
        {
            var peakValue = 0;

            try
            {
                var device = DeviceEnumerator.GetDefaultAudioEndpoint(DataFlow.Render, Role.Multimedia);

                if (device is not null)
                {
                    peakValue = (int)(Math.Round(device.AudioMeterInformation.MasterPeakValue * (float)100));
                }
            }
            catch (Exception ex)
            {
                this.LogError($"Monitor audio GetDefaultMasterVolumePeak exception: [{ex.Message}]");
            }

            return peakValue;
        }

        /// <summary>
        /// eqData is first converted for the product by the config helper. A true result means only
        /// that the device handle opened; a failed SDK write is logged but still returns true.
        /// </summary>
        public virtual async Task<bool> SetAudioEQ(List<int> eqData)
        {
            var handler = await OpenHandler();

            // A handle of 0 or below, including the -1 from OpenHandler, counts as failure.
            if (handler is > 0)
            {
                var dataList = AccessoryMonitorDefaultConfigHelper.EQDataConverter(_displayProduct, eqData);
                var sdkResult = await McuGeneralHelper.SetDisplayAudioEQ(handler, dataList);

                if (!sdkResult)
                {
                    this.LogError("SetDisplayAudioEQ fail.");
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Runs the USB enumeration on the thread pool and reports whether a device is present
        /// whose PID and VID match TargetHWID and whose serial number matches the connected
        /// display's.
        /// </summary>
        public virtual async Task<bool> AudioHidDeviceExist()
        {
            return await Task.Run(() =>
            {
                var retBool = false;
                // Lists the USB devices registered under this device interface GUID.
                var devices = USBDevice.GetDevices("A5DCBF10-6530-11D2-901F-00C04FB951ED");

                if (TargetHWID is not null)
                {
                    // PID and VID are hex strings, so "1A2B" parses to 6699; a string that is not
                    // hex throws here and the awaiting caller sees the exception.
                    var pid = Convert.ToUInt16(TargetHWID.PID, 16);
                    var vid = Convert.ToUInt16(TargetHWID.VID, 16);
                    // With no connected display, the serial number is looked up for IntPtr.Zero.
                    var serialNumber = AccessoryDisplayHelper.Instance.GetSerialNumber(GetConnectedDisplay() ?? IntPtr.Zero);

                    var result = devices.Find(x => x.Pid == pid && x.Vid == vid && x.SerialNumber == serialNumber);

                    if (result is not null)
                    {
                        retBool = true;
                    }
                }

                return retBool;
            });
        }

        /// <summary>
        /// Opens the MCU channel of the device named by TargetHWID and its interface string,
        /// matched to the connected display's serial number. Returns -1 when TargetHWID is null or
        /// when parsing or opening throws; the exception is logged.
        /// </summary>
        public async Task<int> OpenHandler()
        {
            try
            {
                if (TargetHWID is not null)
                {
                    var pid = Convert.ToInt32(TargetHWID.PID, 16);
                    var vid = Convert.ToInt32(TargetHWID.VID, 16);
                    var serialNumber = AccessoryDisplayHelper.Instance.GetSerialNumber(GetConnectedDisplay() ?? IntPtr.Zero);
                    var handler = await McuGeneralHelper.OpenDevice(pid, vid, TargetHWID.InterfaceString, serialNumber);
                    return handler;
                }
            }
            catch (Exception ex)
            {
                this.LogError($"MegaDriveAudioControlModel (OpenHandler): {ex.Message}");
            }

            return -1;
        }

        /// <summary>
        /// Each subkey under "&lt;product&gt;\AudioEQList" is one preset. The subkey name becomes
        /// EQDataKey, and the subkey holds a Name entry and a Value entry of comma-separated ints
        /// such as "3,-2,0". A missing Value or a non-integer entry throws from Split or int.Parse.
        /// </summary>
        public virtual List<AudioEQModel> GetUserEqData()
        {
            var retList = new List<AudioEQModel>();
            var regRoot = _displayProduct.ToString() + "\\AudioEQList";

            if (ProfileSupport)
            {
                var storage = MonitorStorageHelper.AssignProfileStorage(regRoot);
                var subKeys = MonitorStorageHelper.GetSubKeyNames(storage);
                foreach (var eqDataKey in subKeys)
                {
                    var newEqModel = new AudioEQModel();
                    newEqModel.EQName = MonitorStorageHelper.GetProfileValue<string>(storage, eqDataKey, "Name", null);
                    newEqModel.EQDataKey = eqDataKey;
                    var eqDataStr = MonitorStorageHelper.GetProfileValue<string>(storage, eqDataKey, "Value", null);
                    newEqModel.EQValues = eqDataStr.Split(',').Select(int.Parse).ToList();
                    retList.Add(newEqModel);
                }
            }
            else
            {
                // The global listing can come back null, in which case the result is an empty
                // list.
                var subKeys = MonitorStorageHelper.GetGlobalSubKeyNames(_displayProduct.ToString(), "AudioEQList");
                if (subKeys != null)
                {
                    foreach (var eqDataKey in subKeys)
                    {
                        var newEqModel = new AudioEQModel();
                        newEqModel.EQName = MonitorStorageHelper.GetGlobalValueFromREG<string>(eqDataKey, "Name", regRoot, null);
                        newEqModel.EQDataKey = eqDataKey;
                        var eqDataStr = MonitorStorageHelper.GetGlobalValueFromREG<string>(eqDataKey, "Value", regRoot, null);
                        newEqModel.EQValues = eqDataStr.Split(',').Select(int.Parse).ToList();
                        retList.Add(newEqModel);
                    }
                }
            }

            return retList;
        }

        /// <summary>
        /// When isSelected, the preset becomes the selected EQ and AudioInfo is saved before the
        /// preset itself. That branch needs AppliedDataInfo to be assigned.
        /// </summary>
        public virtual void SavePresetData(bool isSelected, AudioEQModel selectedEq)
        {
            var saveEqStr = string.Empty;
            var regRoot = _displayProduct.ToString() + "\\AudioEQList";

            if (isSelected)
            {
                AppliedDataInfo.SelectedEQKey = selectedEq.EQDataKey;

                if (ProfileSupport)
                {
                    SaveProfileData("Audio", "AudioInfo", this.AppliedDataInfo, true);
                }
                else
                {
                    MonitorStorageHelper.SetGlobalValueToREG("Audio", "AudioInfo", this.AppliedDataInfo, GetProfileRootName(_displayProduct));
                }
            }

            // Each value is followed by a comma, and TrimEnd removes the last one: [3, -2, 0]
            // gives "3,-2,0," and then "3,-2,0", the form GetUserEqData parses.
            foreach (var value in selectedEq.EQValues)
            {
                saveEqStr += string.Format("{0},", value);
            }

            if (ProfileSupport)
            {
                var storage = MonitorStorageHelper.AssignProfileStorage(regRoot);
                MonitorStorageHelper.SetProfileValue(storage, selectedEq.EQDataKey, "Name", selectedEq.EQName);
                MonitorStorageHelper.SetProfileValue(storage, selectedEq.EQDataKey, "Value", saveEqStr.TrimEnd(','));
            }
            else
            {
                MonitorStorageHelper.SetGlobalValueToREG(selectedEq.EQDataKey, "Name", selectedEq.EQName, regRoot);
                MonitorStorageHelper.SetGlobalValueToREG(selectedEq.EQDataKey, "Value", saveEqStr.TrimEnd(','), regRoot);
            }
        }

        /// <summary>
        /// The selection moves to nextSelectedKey and AudioInfo is saved before the preset subkey
        /// is deleted.
        /// </summary>
        public void DeletePresetData(string dataKey, string nextSelectedKey)
        {
            this.AppliedDataInfo.SelectedEQKey = nextSelectedKey;

            if (ProfileSupport)
            {
                SaveProfileData("Audio", "AudioInfo", this.AppliedDataInfo, true);
                var eqConfigStorage = MonitorStorageHelper.AssignProfileStorage(this._displayProduct.ToString() + "\\AudioEQList");
                eqConfigStorage.DeleteSubKey(dataKey);
            }
            else
            {
                MonitorStorageHelper.SetGlobalValueToREG("Audio", "AudioInfo", this.AppliedDataInfo, GetProfileRootName(_displayProduct));
                var regDisplayRoot = _displayProduct.ToString();
                var regRoot = regDisplayRoot + "\\AudioEQList";
                MonitorStorageHelper.DeleteGlobalSubKey(dataKey, regRoot);
            }
        }

        /// <summary>
        /// Reads the stored AudioInfo from profile or global storage under the product's root.
        /// Returns "Default" when nothing is stored or the stored key is empty.
        /// </summary>
        public string GetSelectedEQ()
        {
            var keyValue = "Default";
            var profileRootName = GetProfileRootName(this._displayProduct);
            AudioDataInfo info = null;

            if (ProfileSupport)
            {
                info = MonitorStorageHelper.GetProfileValue<AudioDataInfo>("Audio", "AudioInfo", profileRootName, null);
            }
            else
            {
                info = MonitorStorageHelper.GetGlobalValueFromREG<AudioDataInfo>("Audio", "AudioInfo", profileRootName, null);
            }

            if ((info != null) && (!string.IsNullOrEmpty(info.SelectedEQKey)))
            {
                keyValue = info.SelectedEQKey;
            }

            return keyValue;
        }

        /// <summary>
        /// Saves the selection the same way as the selected branch of SavePresetData, without
        /// touching preset values; AppliedDataInfo must already be assigned.
        /// </summary>
        public void SaveSelectedEQKey(string eQDataKey)
        {
            this.AppliedDataInfo.SelectedEQKey = eQDataKey;

            if (ProfileSupport)
            {
                SaveProfileData("Audio", "AudioInfo", this.AppliedDataInfo, true);
            }
            else
            {
                MonitorStorageHelper.SetGlobalValueToREG("Audio", "AudioInfo", this.AppliedDataInfo, GetProfileRootName(_displayProduct));
            }
        }
    }
}
