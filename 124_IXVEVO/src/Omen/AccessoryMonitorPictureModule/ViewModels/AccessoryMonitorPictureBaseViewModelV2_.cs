/*
 * Switches the monitor's picture mode from a mode name. It skips the change while the on-screen
 * display is open or when that mode is already applied. Otherwise it sends the mode and enhance
 * level to the model, and when settings are kept per mode it refreshes brightness and RGB gains.
 * The whole switch runs inside a loading style.
 */
using System;
using IXVEVO.Omen.Features.Services.Profiles.Common;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;
using System.Linq;
using IXVEVO.Omen.Core.UI.Common;
using System.Threading.Tasks;

namespace IXVEVO.Omen.AccessoryMonitorPictureModule.ViewModels
{
    public partial class AccessoryMonitorPictureBaseViewModelV2 : AccessoryMonitorBaseViewModel
    {
        public async void RefreshSetting(string obj)
        {
            // While the OSD is open, the menu check goes back to the applied mode, so the menu
            // shows no switch.
            if(CheckIsOSDOpen()) {
                ModeMenuCollection.Where((i) => i.MenuData.ToString() == _appliedData.ToString()).First().MenuChecked = true;
                return;
            }

            // Enum.Parse throws if obj is not a PictureModes name.
            PictureModes beforeApplied = (PictureModes)Enum.Parse(typeof(PictureModes), obj);

            if (_appliedData == beforeApplied) return;
            LoadingStyleChange(true);

            ShowModeDetail(beforeApplied);

            _appliedData = beforeApplied;

            await _model.SetPictureData(_appliedData, EnhanceLevel);

            if (_model.SupportDataByEachMode)
            {
                if (!_model.ProfileSupport)
                {
                    // Without profile support, this waits one second after setting the mode, then
                    // reads that mode's settings back.
                    await Task.Delay(1000);
                    _appliedSettingsData = await _model.GetCurrentSettingsData(_appliedData);
                }

                DisplayBrightness = _appliedSettingsData[_appliedData].Brightness;
                DisplayGainR = _appliedSettingsData[_appliedData].GainR;
                DisplayGainG = _appliedSettingsData[_appliedData].GainG;
                DisplayGainB = _appliedSettingsData[_appliedData].GainB;

                // With profile support, the cached per-mode settings are sent back to the monitor.
                if (_model.ProfileSupport)
                {
                    await _model.SetPictureSettingsData(_appliedSettingsData[_appliedData]);
                }
                else if(_appliedData == PictureModes.Custom){
                    var hpEnhanceLevel = await _model.GetHPEnhanceLevel();
                    // For Custom mode, the overload receives the device enhance level.
                    RefreshSetting(_appliedData, hpEnhanceLevel, _appliedSettingsData);
                }
            }

            SetCommonButtonStatus();
            LoadingStyleChange(false);
        }
    }
}
