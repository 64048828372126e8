/*
 * Reloads the picture settings for the selected device and pushes them to the view, but only while
 * device selection is visible and the on-screen display is not open. It reads the default and
 * current picture data and the enhance level from the shared model, then runs optional steps that
 * depend on model flags. It stores the results in fields the rest of the partial class uses, then
 * hands them to RefreshSetting.
 */
using IXVEVO.Omen.AccessoryMonitorPictureModule.ViewModels;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using System;
using System.Threading.Tasks;
using System.Windows.Media.Animation;
using System.Windows;
using System.Windows.Controls;
using Newtonsoft.Json;

#pragma warning disable CS0168, CS0618, CS0414, CS0219, CS8632 //未被使用的变量，不推荐的代码，赋值但从未使用过它的值，从不使用的已赋值变量，可空性注释“?”仅在启用 可空的上下文 的上下文中有意义 
namespace IXVEVO.Omen.AccessoryMonitorPictureModule.ViewModels
{
    public partial class AccessoryMonitorPictureBaseViewModelV2 : AccessoryMonitorBaseViewModel
    {
        private async Task DoRetryDeviceSelectionChanged()
        {
            this.LogInfo($"----------[PICTURE] DoRetryDeviceSelectionChanged----------");
            // If either condition fails, the method returns without touching the loading style or
            // any field.
            if (DeviceSelectionVisible && !CheckIsOSDOpen())
            {
                CheckIsPerformanceModeEnabled();
                // Loading style is turned on here and cleared in the finally block, so an exception
                // in any await below does not leave it on.
                LoadingStyleChange(true);
                try
                {
                    if (_model.NeedCheckFWUpdateAvailable)
                    {
                        // Whether the firmware update confirm dialog shows comes straight from
                        // this check's result.
                        FWUpdateConfirmDialogVM.IsShowConfirmDialog = _model.CheckFWUpdateAvailable();
                    }
                    _defaultData = _model.GetDefaultData();
                    await Task.Delay(80);
                    _appliedData = await _model.GetCurrentData();
                    var enhanceLevel = await _model.GetHPEnhanceLevel();
                    if (_model.SupportUserDefinedMode)
                    {
                        await UserDefinedModeExistCheck();
                    }
                    if (_model.SupportDataByEachMode)
                    {
                        _defaultSettingsData = _model.ClonePictureSettingsData(_model.GetDefaultSettingsData());
                        // The current per-mode settings are looked up from the current data read
                        // above.
                        _appliedSettingsData = await _model.GetCurrentSettingsData(_appliedData);
                    }
                    // When per-mode data is unsupported, _appliedSettingsData keeps whatever value
                    // it held before.
                    RefreshSetting(_appliedData, enhanceLevel, _appliedSettingsData);
                    // A null HDREnable leaves the HDR block page's visibility unchanged.
                    if (HDREnable != null)
                    {
                        HDRBlockPageVisible = (bool)HDREnable;
                    }
                }
                finally
                {
                    LoadingStyleChange(false);
                }
            }
        }
    }
}
