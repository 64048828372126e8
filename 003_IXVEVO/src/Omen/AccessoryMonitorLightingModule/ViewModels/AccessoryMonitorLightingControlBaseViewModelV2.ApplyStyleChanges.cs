using System;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.Features.Services.Profiles.Common.Storage.Monitor;

namespace IXVEVO.Omen.AccessoryMonitorLightingModule.ViewModels
{
    public partial class AccessoryMonitorLightingControlBaseViewModelV2 : AccessoryMonitorBaseViewModel, IOmenWindowEventAware
    {
        /// <summary>
        /// Applies one style to the current zone, or restores the last settings while the on-screen
        /// menu is open. The device is written only when something changed, but the previews and
        /// AppliedLightingInfo are updated on every call.
        /// </summary>
        public async Task ApplyStyleChanges(AccessoryMonitorLightingInfo info, bool isModeChange)
        {
            bool isApply = false;
            // During a refresh isApply stays false, so nothing is sent to the device and only the
            // previews and AppliedLightingInfo are updated.
            if (!_isRefreshing)
            {
                if (_model.OSDOpenCheckSupport && CheckIsOSDOpen())
                {
                    // The OSD is open, so the chosen style is dropped and the last lighting info
                    // is reapplied, with nothing else updated.
                    await RefreshSetting(GetLastLightingInfo(), _model.GetApplyAllZonesReg(), true);
                    return;
                }

                // Data and Mode are compared by their JSON text, so a copy with equal values
                // counts as unchanged. A mode change always applies.
                isApply = isModeChange || MonitorStorageHelper.GetJsonString(info.Data) !=
                    MonitorStorageHelper.GetJsonString(AppliedLightingInfo[AppliedMode].Data) ||
                    MonitorStorageHelper.GetJsonString(info.Mode) !=
                    MonitorStorageHelper.GetJsonString(AppliedLightingInfo[AppliedMode].Mode);
            }

            if (isApply)
            {
                // Show loading effect.
                LoadingStyleChange(true);
                try
                {
                    await _model.SetDisplayLightingInfo(info, _currentZone);
                }
                catch
                {
                    LoadingStyleChange(false);
                    throw;
                }

                if (!_model.ProfileSupport)
                {
                    // Update LED Brightness binding.
                    UpdateBrightnessBinding(_model.GetLEDBrightness(_currentZone));
                }
            }

            // Update the LightingPreview for all of the button states.
            UpdateBreathingPreviewColor(_currentZone, info);

            // Update Lighting Button
            LightingInfoDataSet[_currentZone].UpdateLightingPreview(info);

            // Update the AppliedLightingInfo.
            AppliedLightingInfo[AppliedMode] = info.Clone() as AccessoryMonitorLightingInfo;

            // Update the btn style.
            ShowCommonButton();

            // Hide Loadding effect.
            if (isApply)
            {
                // This pairs with the LoadingStyleChange(true) above. A throwing SetDisplayLightingInfo
                // clears the loading state before the exception is passed on.
                LoadingStyleChange(false);
            }

            await Task.CompletedTask;
        }
    }
}
