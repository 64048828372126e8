/*
 * Picture control that handles per-mode brightness and red, green and blue gain as a dictionary
 * from PictureModes to PictureDataInfo, alongside the mode itself. Each setter writes one or more
 * VCP values, pauses CommandDelayTime after every write, and then saves the whole dictionary to
 * the profile under "PictureSettings". Because ProfileSupport is false here,
 * GetCurrentSettingsData starts from a copy of the product defaults and overlays what the display
 * reports. The current mode and enhance level are likewise read from the display rather than from
 * the profile.
 */
using System;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using System.Collections.Generic;
using System.Threading.Tasks;
using IXVEVO.Omen.Features.Services.Profiles.Common.Storage.Monitor;
using IXVEVO.Omen.Core.Common.Monitor;
using IXVEVO.Omen.Features.Services.Profiles.Common.Storage;
using Newtonsoft.Json;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Core.Common.Extensions;

namespace IXVEVO.Omen.AccessoryMonitorPictureModule.Models
{
    //MegaDrivePictureControlModel
    //       MewPictureControlModel
    //              HypnoPictureControlModel
    public class MegaDrivePictureControlModel : MewPictureControlModel
    {
        public override bool IsResetByManually
        {
            get => false;
        }
        /// <summary>
        /// 80 ms is waited after each VCP write in this class, so SetPictureSettingsData spends at
        /// least 4 × 80 = 320 ms in pauses.
        /// </summary>
        public override int CommandDelayTime
        {
            get => 80;
        }

        public override bool IsSettingDataInfo
        {
            get => false;
        }

        public override bool SupportDataByEachMode
        {
            get => true;
        }

        public override bool SupportUserDefinedMode
        {
            get => true;
        }

        /// <summary>
        /// With this false, GetCurrentSettingsData never reads stored settings and instead builds
        /// them from the defaults plus the display.
        /// </summary>
        public override bool ProfileSupport
        {
            get => false;
        }

        public override bool NeedCheckFWUpdateAvailable
        {
            get => true;
        }

        #region Constructor

        public MegaDrivePictureControlModel(string rootName, DisplayProductEnum displayProduct)
            : base(rootName, displayProduct)
        {
        }
        #endregion
        /// <summary>
        /// 獲取預設畫面設定值
        /// </summary>
        /// <returns></returns>
        public virtual Dictionary<PictureModes, PictureDataInfo> GetDefaultSettingsData()
        {
            // GetCurrentSettingsData clones this result before editing, so its overlays never
            // reach the table returned here.
            return AccessoryMonitorDefaultConfigHelper.PictureSettingsDefaultConfiguration(_displayProduct);
        }
        /// <summary>
        /// 读取当前内存设定值
        /// </summary>
        /// <returns></returns>
        public virtual async Task<Dictionary<PictureModes, PictureDataInfo>> GetCurrentSettingsData(PictureModes pictureMode)
        {
            Dictionary<PictureModes, PictureDataInfo> pictureSettings = null;

            // The profile branch returns the stored dictionary as it is. Only when nothing is
            // stored does it fall back to a fresh copy of the defaults, and no display values are
            // read.
            if (ProfileSupport)
            {
                pictureSettings = MonitorStorageHelper.GetProfileValue<Dictionary<PictureModes, PictureDataInfo>>("Picture", "PictureSettings", GetProfileRootName(_displayProduct), null);
                if (pictureSettings == null)
                {
                    pictureSettings = ClonePictureSettingsData(GetDefaultSettingsData());
                }

            }
            else
            {
                pictureSettings = ClonePictureSettingsData(GetDefaultSettingsData());
                // Live values are read only for a mode that has a default entry and is not one of
                // the three GamingCustom modes; those keep their default values. Example: for a
                // listed non-custom mode, a brightness reading of 70 and a null GainR give
                // Brightness 70 and the default GainR.
                if (pictureSettings.ContainsKey(pictureMode) && pictureMode != PictureModes.GamingCustom1 && pictureMode != PictureModes.GamingCustom2 && pictureMode != PictureModes.GamingCustom3)
                {
                    // The handle is fetched once and reused for all four reads.
                    var targetDisplayHandle = await GetTargetDisplayHandle();
                    var brightnessValue = MonitorVCPConfiguration.GetBrightness(targetDisplayHandle);
                    if (brightnessValue != null)
                    {
                        pictureSettings[pictureMode].Brightness = (int)brightnessValue;
                    }
                    var gainRValue = MonitorVCPConfiguration.GetGainR(targetDisplayHandle);
                    if (gainRValue != null)
                    {
                        pictureSettings[pictureMode].GainR = (int)gainRValue;
                    }
                    var gainGValue = MonitorVCPConfiguration.GetGainG(targetDisplayHandle);
                    if (gainGValue != null)
                    {
                        pictureSettings[pictureMode].GainG = (int)gainGValue;
                    }
                    var gainBValue = MonitorVCPConfiguration.GetGainB(targetDisplayHandle);
                    if (gainBValue != null)
                    {
                        pictureSettings[pictureMode].GainB = (int)gainBValue;
                    }
                }
            }

            // In the display branch, only pictureMode's entry reflects the display, and every
            // other entry holds its default values.
            return pictureSettings;
        }

        public virtual async Task SetPictureSettingsData(PictureDataInfo pictureDataInfo)
        {
            // A null argument does nothing. Writes go in the order brightness, red, green, blue,
            // each followed by a pause, and nothing is saved to the profile here.
            if (pictureDataInfo != null)
            {
                /*brightness*/
                SetVCPValue(0x10, (uint)pictureDataInfo.Brightness, null);
                await TaskDelay(CommandDelayTime);

                /*gainR*/
                SetVCPValue(0x16, (uint)pictureDataInfo.GainR, null);
                await TaskDelay(CommandDelayTime);

                /*gainG*/
                SetVCPValue(0x18, (uint)pictureDataInfo.GainG, null);
                await TaskDelay(CommandDelayTime);

                /*gainB*/
                SetVCPValue(0x1A, (uint)pictureDataInfo.GainB, null);
                await TaskDelay(CommandDelayTime);
            }
        }

        /// <summary>
        /// Device reset to default action
        /// </summary>
        public virtual async Task ResetDeviceToDefault(Dictionary<PictureModes, PictureDataInfo> currnetData, PictureModes pictureMode, HPEnhanceLevel level = HPEnhanceLevel.MEDIUM)
        {
            // pictureMode must be a key of currnetData, because the indexer throws
            // KeyNotFoundException otherwise. A null entry skips the whole reset.
            if (currnetData != null && currnetData[pictureMode] != null)
            {
                // For HP_ENHANCE the level is written and saved before the brightness and gains
                // are sent.
                if (pictureMode == PictureModes.HP_ENHANCE)
                {
                    /*IXVEVO Enhance*/
                    await SetHPEnhanceLevel(level);
                    SaveProfileData("Picture", "EnhanceLevel", level);
                }

                await SetPictureSettingsData(currnetData[pictureMode]);
                // The whole dictionary is saved, not just the entry that was written.
                SaveProfileData("Picture", "PictureSettings", currnetData);
            }

        }

        /// <summary>
        /// 设定闪亮度档位
        /// </summary>
        /// <param name="currnetData"></param>
        /// <param name="pictureMode"></param>
        /// <returns></returns>
        public virtual async Task SetDisplayBrightness(Dictionary<PictureModes, PictureDataInfo> currnetData, PictureModes pictureMode)
        {
            // Write one field of pictureMode's entry, pause, then save the entire dictionary. A
            // null dictionary does nothing, and pictureMode must be a key.
            if (currnetData != null)
            {
                /*brightness*/
                SetVCPValue(0x10, (uint)currnetData[pictureMode].Brightness, null);
                await TaskDelay(CommandDelayTime);
                SaveProfileData("Picture", "PictureSettings", currnetData);
            }

        }

        /// <summary>
        /// 设定RGB Gain Value
        /// </summary>
        /// <param name="currnetData"></param>
        /// <param name="pictureMode"></param>
        /// <returns></returns>
        public virtual async Task SetDisplayGainR(Dictionary<PictureModes, PictureDataInfo> currnetData, PictureModes pictureMode)
        {
            // Same pattern as SetDisplayBrightness, with the red gain under 0x16.
            if (currnetData != null)
            {
                /*gainR*/
                SetVCPValue(0x16, (uint)currnetData[pictureMode].GainR, null);
                await TaskDelay(CommandDelayTime);
                SaveProfileData("Picture", "PictureSettings", currnetData);
            }

        }
        /// <summary>
        /// Same pattern, with the green gain under 0x18.
        /// </summary>
        public virtual async Task SetDisplayGainG(Dictionary<PictureModes, PictureDataInfo> currnetData, PictureModes pictureMode)
        {
            if (currnetData != null)
            {
                /*gainG*/
                SetVCPValue(0x18, (uint)currnetData[pictureMode].GainG, null);
                await TaskDelay(CommandDelayTime);
                SaveProfileData("Picture", "PictureSettings", currnetData);
            }

        }

        /// <summary>
        /// Same pattern, with the blue gain under 0x1A.
        /// </summary>
        public virtual async Task SetDisplayGainB(Dictionary<PictureModes, PictureDataInfo> currnetData, PictureModes pictureMode)
        {
            if (currnetData != null)
            {
                /*gainB*/
                SetVCPValue(0x1A, (uint)currnetData[pictureMode].GainB, null);
                await TaskDelay(CommandDelayTime);
                SaveProfileData("Picture", "PictureSettings", currnetData);
            }

        }

        /// <summary>
        /// 讀取當前內存設定值
        /// </summary>
        /// <returns></returns>
        public override async Task<PictureModes> GetCurrentData()
        {
            var displayHandle = await GetTargetDisplayHandle();
            // The VCP code for the mode is looked up per product, and the raw reading is cast
            // straight to PictureModes.
            var pictureMode = MonitorVCPConfiguration.GetPictureData(AccessoryMonitorDefaultConfigHelper.GetPictureCode(_displayProduct), displayHandle);
            if (pictureMode != null)
            {
                return (PictureModes)pictureMode;
            }

            // A failed reading falls back to GetDefaultData from MewPictureControlModel, which
            // queries the display again.
            return GetDefaultData();
        }

        /// <summary>
        /// 獲取當前增強度設定
        /// </summary>
        /// <returns></returns>
        public override async Task<HPEnhanceLevel> GetHPEnhanceLevel()
        {
            // A null reading reports MEDIUM; otherwise the raw value is cast to the enum.
            var hpEnhanceData = MonitorVCPConfiguration.GetHPEnhanceLevelData(await GetTargetDisplayHandle());
            if (hpEnhanceData != null)
            {
                return (HPEnhanceLevel)hpEnhanceData;
            }

            return HPEnhanceLevel.MEDIUM;
        }


        /// <summary>
        /// 复制画面设定值
        /// </summary>
        /// <returns></returns>
        public Dictionary<PictureModes, PictureDataInfo> ClonePictureSettingsData(Dictionary<PictureModes, PictureDataInfo> original)
        {
            // 使用 JSON 序列化和反序列化实现深拷贝
            string json = JsonConvert.SerializeObject(original);
            // A null original serializes to JSON null and comes back as null.
            return JsonConvert.DeserializeObject<Dictionary<PictureModes, PictureDataInfo>>(json);
        }
    }
}
