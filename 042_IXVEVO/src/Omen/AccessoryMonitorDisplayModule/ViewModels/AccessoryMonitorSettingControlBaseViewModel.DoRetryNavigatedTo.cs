using Prism.Ioc;
using Prism.Regions;
using System;
using System.Linq;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.DataStructure;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.Core.Model.Device;
using IXVEVO.Omen.Core.UI.Common.Controls;
using System.Windows;
using IXVEVO.Omen.Core.Common;
using Microsoft;

namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.ViewModels
{
    public partial class AccessoryMonitorSettingControlBaseViewModel : AccessoryMonitorBaseViewModel, INavigationAware
    {
        /// <summary>
        /// Re-runs the page setup when the settings view is shown again. If the monitor's on-screen
        /// menu is open, nothing is loaded and the loading state is never turned on.
        /// </summary>
        private async Task DoRetryNavigatedTo(NavigationContext navigationContext)
        {
            this.LogInfo($"----------[SETTING] DoRetryNavigatedTo----------");
            if (CheckIsOSDOpen()) { return; }
            LoadingStyleChange(true);
            // The update prompt is decided before the configuration is read, so the dialog flag is
            // set even if a later await throws.
            if (this._model.NeedCheckFWUpdateAvailable)
            {
                FWUpdateConfirmDialogVM.IsShowConfirmDialog = this._model.CheckFWUpdateAvailable();
            }

            //set values got from _model
            _appliedDataInfo = await this._model.GetDisplayConfiguration();

            //check if need dim featureControl
            await FeatureLimitationCheck(false);

            // Controls are refreshed only after the limitation check, so the feature dimming is
            // already applied to the values being shown.
            RefreshSetting(_appliedDataInfo);
            ShowCommonButton();
#if OTHER_VERSION_042 // ShowFactory exists in no file
            this.ShowFactory(null);
#endif

            // The loading state stays on until feature status is set; an exception before this
            // point leaves it on.
            await SetFeatureStatus();
            //disable refresh loading
            LoadingStyleChange(false);
        }
    }
}
