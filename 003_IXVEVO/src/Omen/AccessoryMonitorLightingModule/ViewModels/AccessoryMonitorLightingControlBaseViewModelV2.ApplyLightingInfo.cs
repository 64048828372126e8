/*
 * Shows a stored lighting setting on the monitor lighting page: the apply-all-zones toggle, the
 * control view for its mode and the checked mode menu item. ApplyLightingInfo sets _isRefreshing
 * around its work so that ReceivedLightingInfo, called from inside it, does not write the
 * apply-all-zones state back to the model. When ReceivedLightingInfo runs with the flag clear, it
 * does send that state.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using IXVEVO.Omen.AccessoryMonitorLightingModule.Properties;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Model.DataStructure;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.Model.Device;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using Prism.Commands;
using Prism.Regions;

namespace IXVEVO.Omen.AccessoryMonitorLightingModule.ViewModels
{
    public partial class AccessoryMonitorLightingControlBaseViewModelV2 : AccessoryMonitorBaseViewModel, IOmenWindowEventAware
    {
        #region Private Method
        private async void ApplyLightingInfo(AccessoryMonitorLightingInfo info, bool applyAllZonesStatus, bool needNavigate = false)
        {
            // A null or Off setting leaves the page, the flag and the menu unchanged.
            if (info == null || info.Mode == LightingMode.Off)
                return;
            _isRefreshing = true;

            if (_model.ApplyAllZonesSupport)
            {
                ApplyAllZonesLighting = applyAllZonesStatus;
            }

            // The mode's control is reloaded with info.Data only when the mode changes, unless
            // needNavigate forces it.
            if (AppliedMode != info.Mode || needNavigate)
            {
                AppliedMode = info.Mode;

                _regionManager.RequestNavigate(
                    _lightingRegion, _lightingControlList[info.Mode], new NavigationParameters { { "LightingData", info.Data } });
            }

            await ReceivedLightingInfo(info, false);

            foreach (var item in ModeMenuCollection)
            {
                item.MenuChecked = false;
            }
            // Clearing every item first leaves only the item whose MenuData equals the mode's name
            // checked.
            ModeMenuCollection.Where(i => i.MenuData == info.Mode.ToString()).First().MenuChecked = true;
            _isRefreshing = false;
        }

        private async Task ReceivedLightingInfo(AccessoryMonitorLightingInfo data, bool isApplied = false)
        {
            if (!_model.ApplyAllZonesSupport)
                return;
            if (!_isRefreshing)
            {
                // The toggle state is sent under Zone1 only.
                var res = _model.SetApplyAllZones(LightingZone.Zone1, ApplyAllZonesLighting);
                await res;
            }

            // The common button is shown only once a zone is selected.
            if (_currentZone != LightingZone.None)
                ShowCommonButton();
        }
        #endregion
    }
}
