using System;
using System.Threading.Tasks;
using IXVEVO.Omen.AccessoryMonitorLightingModule.Models;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.MessageHook.Enums;
using IXVEVO.Omen.Core.UI.Common.ViewModels;

namespace IXVEVO.Omen.AccessoryMonitorLightingModule.ViewModels
{
    /// <summary>
    /// The action wrappers and page commands that DoRetryNavigatedTo (V2.cs) and CommonButtonClick
    /// (V2.CommonButtons) call.
    /// </summary>
    public partial class AccessoryMonitorLightingControlBaseViewModelV2
    {
        /// <summary>
        /// False while DoRetryNavigatedTo loads the monitor's settings, true once they are shown.
        /// </summary>
        private bool _isInitialized;

        /// <summary>
        /// Runs a page action for a device of the given type. A device that is not connected ends
        /// the action: the loading state is cleared and the reason is logged.
        /// </summary>
        protected async Task CallErrorHandlerActionAsync(Func<Task> action, DeviceType deviceType)
        {
            try
            {
                await action();
            }
            catch (DeviceNotConnectedException ex)
            {
                LoadingStyleChange(false);
                this.LogError($"{deviceType} device not connected: {ex.Message}");
            }
        }

        /// <summary>
        /// Shows the loading state while the action runs and clears it afterwards, also when the
        /// action throws.
        /// </summary>
        protected async Task BusyIndicateActionAsync(Func<Task> action)
        {
            LoadingStyleChange(true);
            try
            {
                await action();
            }
            finally
            {
                LoadingStyleChange(false);
            }
        }

        /// <summary>
        /// Queries the on-screen-menu state of the model's monitor again; true while it is open.
        /// </summary>
        protected Task<bool> CheckSupportIndicator(dynamic model)
        {
            return Task.FromResult(model != null && (bool)model.OSDOpenCheckSupport && CheckIsOSDOpen());
        }

        /// <summary>
        /// Writes the page's applied settings of the current mode to the monitor (the model also
        /// stores them in the profile).
        /// </summary>
        private async Task ApplyPageSettings()
        {
            await _model.SetDisplayLightingInfo(AppliedLightingInfo[AppliedMode], _currentZone);
        }

        /// <summary>
        /// Keeps the page's settings by applying them, without waiting for the monitor.
        /// </summary>
        private void SavePageSettings()
        {
            _ = ApplyPageSettings();
        }
    }
}
