using System;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows;
using IXVEVO.Omen.AccessoryMonitorGearSwitchModule.Models;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Utilities;
using Prism.Commands;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common.Utilities.AppInstallHelper;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using Prism.Events;
using IXVEVO.Omen.Core.UI.Common.Models;

namespace IXVEVO.Omen.AccessoryMonitorGearSwitchModule.ViewModels
{
    /// <summary>
    /// Represents the view model responsible for controlling the aspects monitor's settings.
    /// </summary>
    public partial class MegaDriveGearSwitchControlViewModel : BaseMainViewModel
    {
        #region Private Event
        /// <summary>
        /// Asynchronously updates split-screen settings based on the current viewing mode and input data.
        /// </summary>
        /// <remarks>
        /// This method logs the process of updating split-screen settings and checks if the specified gear switch application is currently running.
        /// If not running, it updates the gear switch on-off status. It then asynchronously fetches and sets the viewing mode and inputs, logging any changes or errors.
        /// </remarks>
        /// <returns>A Task representing the asynchronous operation.</returns>
        private async Task UpdateSplitScreenSettings()
        {
            this.LogInfo($"{this.GetType().Name}, UpdateSplitScreenSettings()");

            // The helper app counts as running when at least one process has its process name;
            // only when none is found is the on-off status refreshed, so a running helper leaves
            // the status unchanged.
            if (Process.GetProcessesByName(AppInstallHelper.GearSwitchAppInstallUtilities.Create().ProcessName).Length == 0)
            {
                await UpdeateGearSwitchOnOffStatus();
            }

            // A null mode skips both setters, so the split-screen view keeps its previous mode and
            // inputs and only an error is logged.
            ViewingModeTypes? mode = await _model.GetViewingMode();
            if (mode != null)
            {
                this.LogInfo($"{this.GetType().Name}, _model.GetViewingMode(), mode = {mode.Value}", "UpdateSplitScreenSettings");
                // Inputs are fetched before either setter runs, so mode and inputs are applied
                // together only after both awaits finish.
                var inputs = await GetInputData(mode.Value);
                this.SetViewingMode(mode.Value);
                this.SetInputs(inputs);
            }
            else
            {
                this.LogError($"{this.GetType().Name}, _model.GetViewingMode() return NULL!", "UpdateSplitScreenSettings");
            }

            // The loading style is cleared on both the null and non-null paths; an exception from
            // any await above skips this line and leaves it unchanged.
            LoadingStyleChange(false);
        }
        #endregion
    }
}
