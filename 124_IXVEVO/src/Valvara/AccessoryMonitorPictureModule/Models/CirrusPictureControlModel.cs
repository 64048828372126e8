/*
 * Extends JawaPictureControlModel with a configured default mode and enhance levels written to
 * code 0xEE. When profiles are supported, each mode switch is recorded in the profile. After the
 * switch the model waits, applies the enhance level if needed, and can refresh stored brightness
 * and contrast. The VCP write always happens first; the profile steps only run when ProfileSupport
 * is true.
 */
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using static IXVEVO.Omen.Core.Common.Monitor.MonitorVCPConfiguration;
using IXVEVO.Omen.Features.Services.Profiles.Common.Storage.Monitor;

namespace IXVEVO.Omen.AccessoryMonitorPictureModule.Models
{
    public class CirrusPictureControlModel : JawaPictureControlModel
    {
        public CirrusPictureControlModel(string rootName, DisplayProductEnum displayProduct) : base(rootName, displayProduct)
        {
        }

        public override PictureModes GetDefaultData()
        {
            // NONE means nothing cached yet. The first call loads the product's configured
            // default, and later calls return that cached value.
            _defaultData = _defaultData == PictureModes.NONE ? AccessoryMonitorDefaultConfigHelper.PictureDefaultConfiguration(_displayProduct) : _defaultData;
            return _defaultData;
        }

        public override async Task SetHPEnhanceLevel(HPEnhanceLevel level)
        {
            // The enhance level goes to code 0xEE here, not 0xDD as in the base model.
            uint _vcpcode = 0xEE;
            var _value = (uint)level;

            SetVCPValue(_vcpcode, _value);
            SaveProfileData("Picture", "EnhanceLevel", level, false);
            await Task.Delay(CommandDelayTime);
        }

        public override async Task SetPictureData(PictureModes data, HPEnhanceLevel level = HPEnhanceLevel.HIGH)
        {
            uint _vcpcode = 0xDC;
            // Every mode, HP_ENHANCE included, is written to 0xDC, so HP_ENHANCE must have an
            // entry in the map for this product.
            var _value = (uint)_pictureModeData[data];

            SetVCPValue(_vcpcode, _value);
            // Without profile support, only the mode write runs: no delay, no enhance level and no
            // settings refresh.
            if (ProfileSupport)
            {
                SaveProfileData("Picture", "PictureMode", data, false);
                // delay to ensure switch display successfully
                await TaskDelay(CommandDelayTime);
                // SetHPEnhanceLevel already saves EnhanceLevel, so the save on the next line
                // writes the same value a second time.
                if (data == PictureModes.HP_ENHANCE)
                {
                    await SetHPEnhanceLevel(level);
                    SaveProfileData("Picture", "EnhanceLevel", level, false);
                }
                if (IsSettingDataInfo)
                {
                    // Uses the stored DisplayInfo, or a clone of the default settings for the new
                    // mode, so the shared default object is not modified below.
                    var displayInfo = MonitorStorageHelper.GetProfileValue<SettingDataInfo>("Settings", "DisplayInfo", GetProfileRootName(_displayProduct)) ?? AccessoryMonitorDefaultConfigHelper.SettingsDefaultConfiguration(_displayProduct, data).Clone() as SettingDataInfo;
                    // Brightness (0x10) and contrast (0x12) are read back after the switch. A null
                    // result, which includes a value that is not a uint, leaves the stored field
                    // unchanged.
                    var brigthnessResult = (await GetVCPValueAsync(0x10)) as uint?;
                    var contrastResult = (await GetVCPValueAsync(0x12)) as uint?;
                    if (brigthnessResult != null)
                        displayInfo.DisplayBrightness = (int)brigthnessResult.Value;
                    if (contrastResult != null)
                        displayInfo.DisplayContrast = (int)contrastResult.Value;
                    SaveProfileData("Settings", "DisplayInfo", displayInfo, false);
                }
            }
        }
    }
}
