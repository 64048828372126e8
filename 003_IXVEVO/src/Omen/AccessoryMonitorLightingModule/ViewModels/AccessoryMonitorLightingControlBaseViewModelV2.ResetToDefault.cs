/*
 * Handles the reset-to-default button for the applied lighting mode. Unless an open on-screen
 * display blocks it, the handler puts the model's default lighting for that mode into the view
 * state, resets the device for the current zone, refreshes the bindings, and reports an analytics
 * event.
 */
using CommonButtonAction = IXVEVO.Omen.Core.UI.Common.Enums.CommonButtonAction;
using IXVEVO.Omen.AccessoryMonitorLightingModule.Models;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.UI.Common.Enums.AccessoryLighting;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using System;

namespace IXVEVO.Omen.AccessoryMonitorLightingModule.ViewModels;

public partial class AccessoryMonitorLightingControlBaseViewModelV2 : AccessoryMonitorBaseViewModel, IOmenWindowEventAware
{
    private async void OnResetToDefaultClickedHandler(object obj)
    {
        // Enum.Parse throws if obj's text is not a CommonButtonAction member name.
        var type = (CommonButtonAction)Enum.Parse(typeof(CommonButtonAction), obj.ToString());

        var gaEvent = string.Empty;

        if (type == CommonButtonAction.ResetToDefault)
        {
            if (_model.OSDOpenCheckSupport && CheckIsOSDOpen())
            {
                // Leaves before the analytics call, so no event is sent.
                return;
            }

            LoadingStyleChange(true);
            AppliedLightingInfo[AppliedMode] = _model.GetDefaultLightingInfo()[AppliedMode].Clone() as AccessoryMonitorLightingInfo;
            if (_model.ApplyAllZonesSupport)
            {
                await _model.SetApplyAllZones(LightingZone.ApplyAllZones, false);
            }
            await _model.ResetDeviceToDefault(_model.GetDefaultLightingInfo()[AppliedMode], _currentZone);
            RefreshSetting(_model.GetDefaultLightingInfo()[AppliedMode], false, true);
            UpdateBrightnessBinding(BrightnessLevel.Medium);
            ShowCommonButton();

            gaEvent = GaConstants.ActionResetToDefaultClicked;
            LoadingStyleChange(false);
        }

        // For any action other than ResetToDefault, gaEvent is still empty when it is sent.
        SendCustomGAEvent(gaEvent);
    }
}
