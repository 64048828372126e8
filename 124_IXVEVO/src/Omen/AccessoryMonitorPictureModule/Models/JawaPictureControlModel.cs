/*
 * Picture control for a display whose mode and enhance level are mirrored into the monitor profile
 * under the "Picture" section. Each write saves there, and the current mode and level are read
 * back from the profile, not from the display. The default mode comes from a single display
 * reading and is then cached in _defaultData. Reset either replays the default through
 * SetPictureData or, when IsResetByManually is false, sends one VCP write and then records the
 * defaults in the profile.
 */
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using System;
using System.Threading.Tasks;
using IXVEVO.Omen.Features.Services.Profiles.Common.Storage.Monitor;
using IXVEVO.Omen.Core.Common.Monitor;

namespace IXVEVO.Omen.AccessoryMonitorPictureModule.Models
{
    public class JawaPictureControlModel : TurbulencePictureControlModel
    {
        protected PictureModes _defaultData;

        public JawaPictureControlModel(string rootName, DisplayProductEnum displayProduct)
            : base(displayProduct)
        {
        }

        /// <summary>
        /// 設定 Picture Data
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public override async Task SetPictureData(PictureModes data, HPEnhanceLevel level = HPEnhanceLevel.MEDIUM)
        {
            // The base class writes to the display first. If that write throws, the await passes
            // the exception on before the profile is touched, so the stored values stay as they
            // were.
            await base.SetPictureData(data, level);
            SaveProfileData("Picture", "PictureMode", data);
            // The level is stored only for HP_ENHANCE. A level saved earlier therefore survives
            // switching to another mode and back.
            if (data == PictureModes.HP_ENHANCE)
            {
                SaveProfileData("Picture", "EnhanceLevel", level);
            }
        }

        /// <summary>
        /// 讀取當前內存設定值
        /// </summary>
        /// <returns></returns>
        public override async Task<PictureModes> GetCurrentData()
        {
            var data = MonitorStorageHelper.GetProfileValue<PictureModes>("Picture", "PictureMode", GetProfileRootName(_displayProduct), null);
            // PictureModes.NONE means nothing is stored yet, so the display's default mode is
            // reported instead.
            if (data == PictureModes.NONE)
            {
                return await Task.FromResult(GetDefaultData());
            }

            return await Task.FromResult(data);
        }

        /// <summary>
        /// 獲取當前增強度設定
        /// </summary>
        /// <returns></returns>
        public override async Task<HPEnhanceLevel> GetHPEnhanceLevel()
        {

            var data = MonitorStorageHelper.GetProfileValue<HPEnhanceLevel>("Picture", "EnhanceLevel", GetProfileRootName(_displayProduct), null);
            // A zero level is handled like a missing entry and reported as MEDIUM.
            if (data == default(HPEnhanceLevel))
            {
                return await Task.FromResult(HPEnhanceLevel.MEDIUM);
            }

            return await Task.FromResult(data);
        }

        public override PictureModes GetDefaultData()
        {
            // The default is worked out once per instance and cached; PictureModes.NONE marks it
            // as not yet computed.
            if (_defaultData != PictureModes.NONE)
            {
                return _defaultData;
            }

            // `as uint?` yields null when the reading is missing or is not a uint, so both cases
            // fall to GAMING. Only an exact 0 picks VIVID.
            var value = MonitorVCPConfiguration.GetVCPValue(GetConnectedDisplay(), 0xDE) as uint?;
            if (value.HasValue && value.Value == 0)
            {
                _defaultData = PictureModes.VIVID;
            }
            else
            {
                _defaultData = PictureModes.GAMING;
            }

            return _defaultData;
        }

        /// <summary>
        /// Device reset to default action
        /// </summary>
        public override async Task ResetDeviceToDefault(HPEnhanceLevel level = HPEnhanceLevel.MEDIUM)
        {
            // The manual path goes through SetPictureData, which saves the mode and, only for
            // HP_ENHANCE, the level. The step below stores MEDIUM for every other default mode.
            if (IsResetByManually)
            {
                var defaultValue = GetDefaultData();
                await SetPictureData(defaultValue, level);
                if (defaultValue != PictureModes.HP_ENHANCE)
                {
                    SaveProfileData("Picture", "EnhanceLevel", HPEnhanceLevel.MEDIUM);
                }
            }
            else
            {
                // This path sends one write of 0x08 with value 1 and pauses 350 ms before
                // rewriting the profile. No mode is written to the display, the level argument
                // plays no part, and MEDIUM is stored.
                SetVCPValue(0x08, 0x01, null);
                await TaskDelay(350);
                SaveProfileData("Picture", "PictureMode", GetDefaultData());
                SaveProfileData("Picture", "EnhanceLevel", HPEnhanceLevel.MEDIUM);
            }

        }

        /// <summary>
        /// Same display write as the Turbulence base (the enum's numeric value under 0xDD), but it
        /// also saves the level, so GetHPEnhanceLevel, which reads the profile, reports it.
        /// </summary>
        public override async Task SetHPEnhanceLevel(HPEnhanceLevel level)
        {
            uint code = 0xDD;
            var lev = (uint)level;
            SetVCPValue(code, lev, null);
            SaveProfileData("Picture", "EnhanceLevel", level);
            await Task.Delay(CommandDelayTime);
        }
    }
}
