/*
 * Re-runs the monitor lighting page's navigation setup: when profiles are unsupported it first
 * checks whether the on-screen display is open, may raise the firmware update confirmation,
 * subscribes to lighting broadcasts, then refreshes settings and brightness from the model. The
 * subscription is made before the awaited refresh, so lighting info published during the refresh
 * can already reach ReceivedLightingInfoCommand. Without profile support, the loading style
 * changes are paired around the whole sequence.
 */
using System;
using System.Collections.Concurrent;
using System.Windows;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using Prism.Events;
using IXVEVO.Omen.Core.Common.Events;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.AccessoryMonitorLightingModule.Models;
using Prism.Commands;
using System.Windows.Interop;
using System.Windows.Controls;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.Device.Enums;
using IXVEVO.Omen.Core.UI.Common.Extensions;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.AccessoryMonitorLightingModule.Views;

namespace IXVEVO.Omen.AccessoryMonitorLightingModule.ViewModels
{
    public partial class AccessoryMonitorLightingControlBaseViewModelV2 : AccessoryMonitorBaseViewModel, IOmenWindowEventAware
    {
        private async Task DoRetryNavigatedTo(EventArgs eventArgs)
        {
            this.LogInfo("----------[LIGHTING] DoRetryNavigatedTo----------");
            if (_model.ProfileSupport == false)
            {
                // An open OSD ends the method here, resetting the loading style; no subscription
                // or refresh happens.
                if (CheckIsOSDOpen(null, Core.Model.DataStructure.AccessoryMonitor.Enums.OSDOpenWarningType.OSDOpenToBlockSaveProfile))
                {
                    LoadingStyleChange(false);
                    return;
                }
                else
                    LoadingStyleChange();
            }

            if (_model.NeedCheckFWUpdateAvailable)
            {
                // The check's result is assigned directly, so this can also clear the dialog flag.
                FWUpdateConfirmDialogVM.IsShowConfirmDialog = _model.CheckFWUpdateAvailable();
            }

            EventSubscribeHelper.Subscribe(
                OmenPubSubEventBase<AccessoryMonitorLightingEvents, AccessoryMonitorLightingInfo>.Instance,
                ReceivedLightingInfoCommand, ThreadOption.PublisherThread, false,
                (info) => info.Broadcaster == Core.Model.DataStructure.AccessoryMonitor.Enums.Broadcaster.AccessoryMonitor);
            
            await RefreshSetting(GetLastLightingInfo(), _model.GetApplyAllZonesReg(), true);

            LightStudioDataContext?.UpdateVisibility();
            
            UpdateBrightnessBinding(_model.GetLEDBrightness(_currentZone));
            LoadDataRelatedInit(null);
            // Matches the earlier call, so loading is cleared only after the data load finishes.
            if (_model.ProfileSupport == false)
                LoadingStyleChange(false);
        }
    }
}
