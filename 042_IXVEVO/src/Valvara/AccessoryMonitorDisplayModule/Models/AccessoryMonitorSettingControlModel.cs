/*
 * Reads and writes a monitor's picture settings (response time, shadow boost, edge enhancement,
 * adaptive sync, MPRT, brightness, contrast and input names) as VCP codes through SetVCPValueAsync
 * and GetVCPValueAsync, and keeps a copy in profile storage. GetDisplayConfiguration builds a
 * SettingDataInfo from the stored profile or, without profile support, from live monitor reads
 * layered over DefaultSettingData. SetDisplayConfiguration and ResetMonitorConfiguration write one
 * back in a fixed order, with pauses between writes. Several setters share one VCP code and are
 * told apart by an offset added to the value. Virtual capability flags let product subclasses drop
 * features or switch the adaptive sync encoding.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.DataStructure;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Features.Services.Profiles.Common.Storage.Monitor;
using System;
using System.Threading.Tasks;
using HPCommon = IXVEVO.Omen.Core.Common;

namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.Models
{
    public class AccessoryMonitorSettingControlModel : AccessoryMonitorBaseModel, IAccessoryMonitorSettingControlModel
    {
        #region Porpertys

        /// <summary>
        /// Recomputed on every access. With DefaultByPictureModeSupport off, the picture mode stays
        /// default(PictureModes). Otherwise it comes from the stored profile or, without profile
        /// support, from a live monitor read that falls back to the product's configured picture
        /// default. The chosen mode then selects the product's default settings, so callers that
        /// read this several times, like ResetMonitorConfiguration, repeat the lookup and any
        /// monitor read each time.
        /// </summary>
        public virtual SettingDataInfo DefaultSettingData
        {
            get
            {
                PictureModes defaultPictureMode = default;
                if (DefaultByPictureModeSupport) {
                    if (this.ProfileSupport) {
                        defaultPictureMode = MonitorStorageHelper.GetProfileValue<PictureModes>("Picture", "PictureMode", GetProfileRootName(_displayProduct), (object)null);
                    } else {
                        var handle = GetConnectedDisplay();
                        PictureModes? pictureData = HPCommon.Monitor.MonitorVCPConfiguration.GetPictureData(AccessoryMonitorDefaultConfigHelper.GetPictureCode(_displayProduct), handle, false);
                        if (pictureData.HasValue) {
                            defaultPictureMode = pictureData.Value;
                        } else {
                            defaultPictureMode = AccessoryMonitorDefaultConfigHelper.PictureDefaultConfiguration(_displayProduct);
                        }
                    }
                }
                return AccessoryMonitorDefaultConfigHelper.SettingsDefaultConfiguration(_displayProduct, defaultPictureMode);
            }
        }

        /// <summary>
        /// These virtual flags let a product subclass switch features off. GetDisplayConfiguration
        /// skips the live read of any feature whose flag is false, and SBandEdgeSupport also gates
        /// the shadow-boost and edge-enhancement writes.
        /// </summary>
        public virtual bool SBandEdgeSupport => true;

        public virtual int FrameRateThreshold => int.MaxValue;

        public virtual bool ASFSDetailVersion => false;

        public virtual bool DefaultByPictureModeSupport => false;

        public virtual bool MPRTSupport => true;

        public virtual bool RenameInputsSupport => false;

        public virtual bool BrightnessSupport => true;

        public virtual bool ContrastSupport => true;

        public virtual bool ResponseTimeSupport => true;

        /// <summary>
        /// Is 0 unless assigned, and Task.Delay(0) completes at once, so the pauses that use it
        /// only take effect once it holds a positive value.
        /// </summary>
        protected int _delayTime;

        /// <summary>
        /// Added to the requested status in the non-detail adaptive sync encoding when the
        /// monitor's current reading is 6 or more.
        /// </summary>
        private const uint _adaptiveSyncShift = 6;
        #endregion Porpertys

        public AccessoryMonitorSettingControlModel(DisplayProductEnum displayProduct) : base(displayProduct) { }

        /// <summary>
        /// Sends the enum's underlying value plus one, so a member with value 2 writes 3 to code
        /// 0xEB. The method then waits 350 ms before returning, so the caller's next write comes
        /// after that pause.
        /// </summary>
        public virtual async Task SetResponseTime(ResponseTime responseTime, nint? handle = null)
        {
            await SetVCPValueAsync(0xEB, (uint)(responseTime + 1), handle);
            await Task.Delay(350);
        }

        /// <summary>
        /// Every write goes to the same handle. Shadow boost and edge enhancement are written only
        /// when SBandEdgeSupport is true, and they are followed by one shared pause.
        /// </summary>
        public virtual async Task SetDisplayConfiguration(SettingDataInfo dataInfo, nint? handle = null)
        {
            await SetResponseTime(dataInfo.ResponseTime, handle);
            if (SBandEdgeSupport) {
                await SetShadowBoosting(dataInfo.ShadowBoostingStatus, handle);
                await SetEdgeEnhancement(dataInfo.EdgeEnhancementStatus, handle);
                await Task.Delay(_delayTime);
            }
            await SetAdaptiveSyncStatus(dataInfo.AdaptiveSyncStatus, handle);

            // MPRT is forced off before brightness and contrast are written and is set to the
            // requested level only after a further pause, so those two writes happen while MPRT is
            // off.
            await SetMPRT(MPRTLevel.Off, handle);
            await Task.Delay(_delayTime);
            await SetDisplayBrightness(dataInfo.DisplayBrightness, handle);
            await SetDisplayContrast(dataInfo.DisplayContrast, handle);

            await Task.Delay(_delayTime);
            await SetMPRT(dataInfo.MPRTValue, handle);
        }

        public virtual async Task ResetMonitorConfiguration()
        {
            // Nothing is saved or written when the defaults are null. The defaults are saved to
            // the profile before any monitor write. Unlike SetDisplayConfiguration, MPRT is
            // written straight to its default without the off step, and no handle is passed, so
            // every write uses the null handle.
            if (DefaultSettingData != null) {
                SaveProfileData("Settings", "DisplayInfo", DefaultSettingData, true);
                await SetResponseTime(DefaultSettingData.ResponseTime);
                if (SBandEdgeSupport) {
                    await SetShadowBoosting(DefaultSettingData.ShadowBoostingStatus);
                    await SetEdgeEnhancement(DefaultSettingData.EdgeEnhancementStatus);
                    await Task.Delay(_delayTime);
                }
                await SetAdaptiveSyncStatus(DefaultSettingData.AdaptiveSyncStatus);
                await SetMPRT(DefaultSettingData.MPRTValue);
                await SetDisplayBrightness(DefaultSettingData.DisplayBrightness);
                await SetDisplayContrast(DefaultSettingData.DisplayContrast);
                await Task.Delay(_delayTime);
            }
        }

        /// <summary>
        /// The returned object is always a fresh instance, either read from storage or cloned from
        /// the defaults, so callers can change it without altering DefaultSettingData.
        /// </summary>
        public virtual async Task<SettingDataInfo> GetDisplayConfiguration()
        {
            this.LogInfo($"----------[SETTING] GetDisplayConfiguration----------", nameof(GetDisplayConfiguration));

            nint? handle = null;
            SettingDataInfo displayInfo;
            // Profile path: stored settings, or a clone of the defaults when none are stored. Only
            // AdaptiveSyncStatus is then taken from the global value, and the handle stays null.
            if (ProfileSupport) {
                displayInfo = MonitorStorageHelper.GetProfileValue<SettingDataInfo>("Settings", "DisplayInfo", GetProfileRootName(_displayProduct), null);
                if (displayInfo == null) {
                    displayInfo = DefaultSettingData.Clone() as SettingDataInfo;
                }
                var globalValue = MonitorStorageHelper.GetGlobalValueFromREG<SettingDataInfo>("Settings", "DisplayInfo", GetProfileRootName(_displayProduct), null);
                if (globalValue != null)
                {
                    displayInfo.AdaptiveSyncStatus = globalValue.AdaptiveSyncStatus;
                    this.LogInfo($"Global AdaptiveSyncStatus = {globalValue.AdaptiveSyncStatus}", nameof(GetDisplayConfiguration));
                }
            } else {
                // Hardware path: start from the defaults and overwrite each supported field whose
                // read returns a value. A field whose read fails keeps its default.
                handle = await GetTargetDisplayHandle();

                displayInfo = DefaultSettingData.Clone() as SettingDataInfo;
                if (BrightnessSupport) {
                    var brightnessValue = HPCommon.Monitor.MonitorVCPConfiguration.GetBrightness(handle);
                    if (brightnessValue.HasValue) {
                        displayInfo.DisplayBrightness = brightnessValue.Value;
                    }
                }
                if (ContrastSupport) {
                    var contrastValue = HPCommon.Monitor.MonitorVCPConfiguration.GetContrast(handle);
                    if (contrastValue.HasValue) {
                        displayInfo.DisplayContrast = contrastValue.Value;
                    }
                }
                if (SBandEdgeSupport) {
                    var shadowBoostingValue = HPCommon.Monitor.MonitorVCPConfiguration.GetShadowVision(handle);
                    if (shadowBoostingValue.HasValue) {
                        displayInfo.ShadowBoostingStatus = shadowBoostingValue.Value;
                    }
                    var edgeEnhancementValue = HPCommon.Monitor.MonitorVCPConfiguration.GetEdgePrecision(handle);
                    if (edgeEnhancementValue.HasValue) {
                        displayInfo.EdgeEnhancementStatus = edgeEnhancementValue.Value;
                    }
                }
                if (ResponseTimeSupport) {
                    var responseTimeValue = HPCommon.Monitor.MonitorVCPConfiguration.GetResponseTime(handle, false);
                    if (responseTimeValue.HasValue) {
                        displayInfo.ResponseTime = responseTimeValue.Value;
                    }
                }
                if (MPRTSupport) {
                    var mprtLevelValue = HPCommon.Monitor.MonitorVCPConfiguration.GetMPRT(handle);
                    if (mprtLevelValue.HasValue) {
                        displayInfo.MPRTValue = mprtLevelValue.Value;
                    }
                }
                if (RenameInputsSupport) {
                    var USBCRenameInputValue = HPCommon.Monitor.MonitorVCPConfiguration.GetRenameInputType(InputSourceTypes.USBC, handle);
                    if (USBCRenameInputValue.HasValue) {
                        // A raw reading of 0xFE for USB-C maps to RenameInputTypes.Default.
                        // DisplayPort, HDMI1 and HDMI2 use 0xFD, 0xFC and 0xFB the same way; any
                        // other reading is kept as read.
                        displayInfo.USBCVideoType = (int)USBCRenameInputValue == 0xFE ? RenameInputTypes.Default : USBCRenameInputValue.Value;
                    }
                    var DisplayPortRenameInputValue = HPCommon.Monitor.MonitorVCPConfiguration.GetRenameInputType(InputSourceTypes.DisplayPort, handle);
                    if (DisplayPortRenameInputValue.HasValue) {
                        displayInfo.DisplayPortType = (int)DisplayPortRenameInputValue == 0xFD ? RenameInputTypes.Default : DisplayPortRenameInputValue.Value;
                    }
                    var HDMI1RenameInputValue = HPCommon.Monitor.MonitorVCPConfiguration.GetRenameInputType(InputSourceTypes.HDMI1, handle);
                    if (HDMI1RenameInputValue.HasValue) {
                        displayInfo.HDMI1Type = (int)HDMI1RenameInputValue == 0xFC ? RenameInputTypes.Default : HDMI1RenameInputValue.Value;
                    }
                    var HDMI2RenameInputValue = HPCommon.Monitor.MonitorVCPConfiguration.GetRenameInputType(InputSourceTypes.HDMI2, handle);
                    if (HDMI2RenameInputValue.HasValue) {
                        displayInfo.HDMI2Type = (int)HDMI2RenameInputValue == 0xFB ? RenameInputTypes.Default : HDMI2RenameInputValue.Value;
                    }
                }
            }
            // Runs on both paths. A successful live reading overrides AdaptiveSyncStatus, so the
            // monitor takes priority over the global value, which takes priority over the profile
            // or defaults. A failed read keeps the earlier value and only logs it.
            var adaptiveOrFreeSyncValue = await GetAdaptiveOrFreeSyncValue(handle);
            if (adaptiveOrFreeSyncValue.HasValue) {
                this.LogInfo($"GetAdaptiveOrFreeSyncValue value = {adaptiveOrFreeSyncValue.Value}", nameof(GetDisplayConfiguration));
                var adaptiveSyncStatus = AdaptiveOrFreeSyncValueCovert(adaptiveOrFreeSyncValue.Value);
                if (adaptiveSyncStatus.HasValue) {
                    displayInfo.AdaptiveSyncStatus = adaptiveSyncStatus.Value;
                }
            } else {
                this.LogInfo($"GetAdaptiveOrFreeSyncValue fail. displayInfo.AdaptiveSyncStatus = {displayInfo.AdaptiveSyncStatus}", nameof(GetDisplayConfiguration));
            }
            return displayInfo;
        }

        /// <summary>
        /// Reads the current state first and returns without writing when it already matches the
        /// request. Nothing is written when the read fails or its conversion gives null. In this
        /// class the conversion always yields a value, so that null check matters only for
        /// overrides.
        /// </summary>
        public virtual async Task SetAdaptiveSyncStatus(OnOffSwitch status, nint? handle = null)
        {
            var value = await GetAdaptiveOrFreeSyncValue(handle);
            if (value.HasValue) {
                var monitorStatus = AdaptiveOrFreeSyncValueCovert(value.Value);
                if (monitorStatus.HasValue) {
                    if (status == monitorStatus.Value) {
                        return;
                    }
                    // The raw reading, not the converted status, decides the encoding of the value
                    // written back to 0xEC.
                    var setValue = AdaptiveOrFreeSyncSetCodeCovert(status, value.Value);
                    if (setValue.HasValue) {
                        await SetVCPValueAsync(0xEC, setValue.Value, handle);
                        await Task.Delay(AccessoryMonitorDisplayConst.AdaptiveSyncDelayTime);
                    }
                }
            }
        }

        public virtual async Task SetDisplayBrightness(int brightness, nint? handle = null)
        {
            // The int is cast to uint unchecked, so a negative value would be sent as a large
            // unsigned number.
            await SetVCPValueAsync(0x10, (uint)brightness, handle);
        }

        public virtual async Task SetDisplayContrast(int contrast, nint? handle = null)
        {
            await SetVCPValueAsync(0x12, (uint)contrast, handle);
        }

        public virtual async Task SetShadowBoosting(OnOffSwitch status, nint? handle = null)
        {
            // Shadow boost, edge enhancement and MPRT all write code 0xE9 and differ only in the
            // added offset: 1024 (0x400) here and 769 (0x301) for edge enhancement. A status with
            // value 1 writes 1025. Only this setter pauses afterwards.
            await SetVCPValueAsync(0xE9, (uint)((int)status + 1024), handle);
            await Task.Delay(350);
        }

        public virtual async Task SetEdgeEnhancement(OnOffSwitch status, nint? handle = null)
        {
            await SetVCPValueAsync(0xE9, (uint)((int)status + 769), handle);
        }

        public virtual async Task SetMPRT(MPRTLevel level, nint? handle = null)
        {
            // Off writes 0; any other level writes its value plus 2, so a level with value 1
            // writes 3.
            uint value = (level == MPRTLevel.Off) ? 0 : (uint)level + 2;
            await SetVCPValueAsync(0xE9, value, handle);
        }

        public virtual async Task SetUSBCVideoRenameInput(RenameInputTypes type, nint? handle = null)
        {
            // The four rename setters share code 0xE0 and select the input by offset: 0x800 for
            // USB-C, 0x300 for DisplayPort, 0x500 for HDMI1 and 0x600 for HDMI2. Type value 1 here
            // writes 0x801.
            uint value = 0x800;
            await SetVCPValueAsync(0xE0, (uint)type + value, handle);
            await Task.Delay(_delayTime);
        }

        public virtual async Task SetDisplayPortRenameInput(RenameInputTypes type, nint? handle = null)
        {
            uint value = 0x300;
            await SetVCPValueAsync(0xE0, (uint)type + value, handle);
            await Task.Delay(_delayTime);
        }

        public virtual async Task SetHDMI1RenameInput(RenameInputTypes type, nint? handle = null)
        {
            uint value = 0x500;
            await SetVCPValueAsync(0xE0, (uint)type + value, handle);
            await Task.Delay(_delayTime);
        }

        public virtual async Task SetHDMI2RenameInput(RenameInputTypes type, nint? handle = null)
        {
            uint value = 0x600;
            await SetVCPValueAsync(0xE0, (uint)type + value, handle);
            await Task.Delay(_delayTime);
        }

        public virtual async Task<bool> GetMPRTDisabled(nint? handle = null)
        {
            // Writing 0x8000 (0x0080 << 8) first seems to prime a read-back. The read that follows
            // targets the same display as the write.
            await SetVCPValueAsync(0xE9, 0x0080 << 8, handle);
            var value = await GetVCPValueAsync(0xE9, handle);
            // Only a uint reading of exactly 2 means disabled. A null or non-uint result counts as
            // not disabled.
            if ((value is uint uintValue) && uintValue == 2) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Uses the same write-0x8000-then-read pattern on code 0xEC. The as uint? cast gives null
        /// for a non-uint result, which callers treat as a failed read.
        /// </summary>
        private async Task<uint?> GetAdaptiveOrFreeSyncValue(nint? handle = null)
        {
            await SetVCPValueAsync(0xEC, 0x0080 << 8, handle);
            return await GetVCPValueAsync(0xEC, handle) as uint?;
        }

        /// <summary>
        /// Starts from the picture mode stored in the profile. Outside profile mode it reads code
        /// 0xDC and switches to Console only for a reading of 0x2A; any other reading or a failed
        /// read keeps the stored mode.
        /// </summary>
        public async Task<PictureModes> GetColorPreset(bool isProfile)
        {
            var mode = MonitorStorageHelper.GetProfileValue<PictureModes>("Picture", "PictureMode", GetProfileRootName(_displayProduct), (object)null);
            if (!isProfile) {
                await SetVCPValueAsync(0xDC, 0x0080 << 8, null);
                var value = await GetVCPValueAsync(0xDC, null);
                if ((value is uint uintValue) && uintValue == 0x2A) {
                    mode = PictureModes.Console;
                }
            }
            return mode;
        }

        /// <summary>
        /// The detail encoding looks only at bit 0, while the other encoding treats 0 and 6 as Off
        /// and everything else as On. For example, 6 is Off in both, 7 is On in both, and 2 is Off
        /// in detail but On otherwise.
        /// </summary>
        public virtual OnOffSwitch? AdaptiveOrFreeSyncValueCovert(uint value)
        {
            OnOffSwitch? monitorStatus = null;
            if (ASFSDetailVersion) {
                if ((value & 0x01) >= 1) {
                    monitorStatus = OnOffSwitch.On;
                } else {
                    monitorStatus = OnOffSwitch.Off;
                }
            } else {
                if (value == 0X00 || value == 0x06) {
                    monitorStatus = OnOffSwitch.Off;
                } else {
                    monitorStatus = OnOffSwitch.On;
                }
            }
            return monitorStatus;
        }

        /// <summary>
        /// The detail encoding sends the status value unchanged. The other encoding adds 6 when the
        /// current reading is 6 or more, so a status with value 1 becomes 7 against a current
        /// reading of 6, but stays 1 against a reading of 0.
        /// </summary>
        public virtual uint? AdaptiveOrFreeSyncSetCodeCovert(OnOffSwitch setStatus, uint value)
        {
            uint? result = null;
            if (ASFSDetailVersion) {
                result = (uint)setStatus;
            } else {
                if (value >= 6) {
                    result = (uint)setStatus + _adaptiveSyncShift;
                } else {
                    result = (uint)setStatus;
                }
            }
            return result;
        }
    }
}
