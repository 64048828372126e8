/*
 * Reloads the picture page on a navigation retry: it stops early if the OSD check reports open,
 * otherwise shows a loading state, reads default and current data from _model, refreshes the
 * settings and frame, then clears the loading state.
 */
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.UI.Common.ViewModels;

namespace IXVEVO.Omen.AccessoryMonitorPictureModule.ViewModels
{
    /// <summary>
    /// Monitor Picture Base View Model
    /// </summary>
    public partial class AccessoryMonitorPictureBaseViewModelV2 : AccessoryMonitorBaseViewModel
    {
        public override async Task DoRetryNavigatedTo()
        {
            this.LogInfo($"----------[PICTURE] DoRetryNavigatedTo----------");
            // Returns before loading starts, so there is no loading state to undo.
            if (CheckIsOSDOpen(null, OSDOpenWarningType.Navigate))
                return;
            CheckIsPerformanceModeEnabled(null);
            LoadingStyleChange(true);

            if (_model.NeedCheckFWUpdateAvailable)
                FWUpdateConfirmDialogVM.IsShowConfirmDialog = _model.CheckFWUpdateAvailable();

            _defaultData = _model.GetDefaultData();
            await Task.Delay(80);
            _appliedData = await _model.GetCurrentData();
            var enhanceLevel = await _model.GetHPEnhanceLevel();

            if (_model.SupportUserDefinedMode)
                await UserDefinedModeExistCheck();

            // When per-mode data is unsupported, the earlier _appliedSettingsData value is passed
            // on to RefreshSetting.
            if (_model.SupportDataByEachMode)
            {
                _defaultSettingsData = _model.ClonePictureSettingsData(_model.GetDefaultSettingsData());
                _appliedSettingsData = (await _model.GetCurrentSettingsData(_appliedData));
            }

            RefreshSetting(_appliedData, enhanceLevel, _appliedSettingsData);

            RefreshFrame(null);

            // A null HDREnable leaves HDRBlockPageVisible unchanged.
            if (HDREnable.HasValue)
                HDRBlockPageVisible = HDREnable.Value;
            LoadingStyleChange(false);
        }
    }
}
