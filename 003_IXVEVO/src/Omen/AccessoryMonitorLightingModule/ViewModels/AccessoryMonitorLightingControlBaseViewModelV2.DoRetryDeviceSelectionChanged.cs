/*
 * Retries a lighting device selection by reloading the current zone's brightness and settings
 * behind a loading indicator, checking for firmware updates first when the model asks for it.
 */
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.UI.Common.ViewModels;

namespace IXVEVO.Omen.AccessoryMonitorLightingModule.ViewModels;

public partial class AccessoryMonitorLightingControlBaseViewModelV2 : AccessoryMonitorBaseViewModel, IOmenWindowEventAware
{
    public async Task DoRetryDeviceSelectionChanged()
    {
        this.LogInfo($"----------[LIGHTING] DoRetryDeviceSelectionChanged----------");
        // Without this, the method does nothing at all.
        if (DeviceSelectionVisible && !CheckIsOSDOpen())
        {
            LoadingStyleChange(true);
            try
            {
                if (_model.NeedCheckFWUpdateAvailable)
                {
                    // The dialog shows whatever the check returns, and keeps its old state when no
                    // check is needed.
                    FWUpdateConfirmDialogVM.IsShowConfirmDialog = _model.CheckFWUpdateAvailable();
                }

                // Brightness is bound before the settings refresh is awaited.
                this.UpdateBrightnessBinding(_model.GetLEDBrightness(_currentZone));
                // If RefreshSetting throws, the loading style is still cleared, because
                // LoadingStyleChange(false) runs in the finally block.
                await this.RefreshSetting(this.GetLastLightingInfo(), _model.GetApplyAllZonesReg(), true);
            }
            finally
            {
                LoadingStyleChange(false);
            }
        }
    }
}
