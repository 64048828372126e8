/*
 * Drives the lighting controls of a monitor accessory through the shared lighting view model base,
 * adding profile and mode handling. A profile change shows a loading state, and its finish reloads
 * the settings on the UI thread. Picking a mode navigates the lighting region to that mode's
 * control. Incoming lighting info is saved only when it differs from what was last applied. The
 * model is reached through dynamic, so its members are resolved at runtime.
 */
using IXVEVO.Omen.AccessoryMonitorLightingModule.Models;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryDisplay;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.Features.Services.Profiles.Common.Storage.Monitor;
using Prism.Regions;
using System;
using System.Threading.Tasks;
using System.Windows;

namespace IXVEVO.Omen.AccessoryMonitorLightingModule.ViewModels;

public class JawaLightingControlViewModel : TurbulenceLightingControlViewModel, IOmenWindowEventAware
{
    public JawaLightingControlViewModel(IRegionManager regionManager, IAnalyticsService analyticsService) : base(regionManager, analyticsService)
    {
        // The module name, region name and preview helper are set here for the base class; the
        // preview helper calls back into UpdatePreviewAnimation.
        _moduleName = GaConstants.ModuleNameJawa;
        _lightingRegion = "JawaLightingRegion";
        _previewHelper = new MonitorLightingPreviewHelper(UpdatePreviewAnimation);

        IsActiveChanged += OnActiveChanged;
    }
    protected override async Task CommonButtonClick(object obj)
    {
        await base.CommonButtonClick(obj);
    }


    protected override void OnProfileChanged()
    {
        // BeginInvoke queues the work on the UI thread and returns at once, so the loading state
        // may show after this method ends.
        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
        {
            LoadingStyleChange(true);
        }));
    }

    protected override void OnProfileChangedFinish()
    {
        // Nothing reloads unless the view is active and the model reports profile support.
        if (IsActive && ((dynamic)_model).ProfileSupport)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(async () =>
            {
                // For duplicate displays, selection resets to the first display, not applied to
                // all, and the combo box is hidden, rebuilt and shown again.
                if (AccessoryDisplayHelper.Instance.IsDeviceDuplicate(_displayProduct))
                {
                    _deviceIndex = 0;
                    _isAppliedToAll = false;
                    ((dynamic)_model).SetDisplayIndex(_deviceIndex);
                    DeviceSelectionVisible = false;
                    DeviceSelectionComboBox = GetDisplaySelectionComboBox();
                    DeviceSelectionVisible = true;
                    ((dynamic)_model).DeviceNotification();
                }
                // Settings refresh first, then the brightness binding reads the current zone's LED
                // brightness.
                await RefreshSetting(GetLastLightingInfo(), true);
                UpdateBrightnessBinding(((dynamic)_model).GetLEDBrightness(_currentZone));
            }));
        }
    }

    protected override async Task ModeMenuClick(string obj)
    {
        var mode = (LightingMode)(System.Enum.Parse(typeof(LightingMode), obj));
        // Choosing the current mode again returns early, with no navigation or save.
        if (CurrentMode == mode)
            return;

        AppliedMode = CurrentMode = mode;

        _regionManager.RequestNavigate(_lightingRegion, _lightingControlList[(LightingMode)(System.Enum.Parse(typeof(LightingMode), obj))], new NavigationParameters()
        {
            { "LightingData", CurrentLightingInfo[CurrentMode].Data }
        });

        // Passing true forces a save, even if the data matches what was applied.
        await ReceivedLightingInfo(CurrentLightingInfo[CurrentMode], true);
    }

    protected override async Task ReceivedLightingInfo(AccessoryMonitorLightingInfo info, bool isModeChange = false)
    {
        bool setConfig = false;
        // While refreshing, setConfig stays false, so nothing is saved. Otherwise a save happens
        // on a mode change or when the serialized Data or Mode differs from the applied info.
        if (!_isRefreshing)
        {
            setConfig = isModeChange ||
                        MonitorStorageHelper.GetJsonString(info.Data) != MonitorStorageHelper.GetJsonString(AppliedLightingInfo[CurrentMode].Data) ||
                        MonitorStorageHelper.GetJsonString(info.Mode) != MonitorStorageHelper.GetJsonString(AppliedLightingInfo[CurrentMode].Mode);
        }

        if (setConfig)
        {
            LoadingStyleChange(true);
        }

        // A clone is stored under AppliedMode before the base class handles the info.
        AppliedLightingInfo[AppliedMode] = info.Clone() as AccessoryMonitorLightingInfo;
        await base.ReceivedLightingInfo(info, isModeChange);

        if (setConfig)
        {
            // The save goes through the SaveSetting common action, and only then is the loading
            // state cleared.
            await CommonButtonClick(CommonButtonAction.SaveSetting.ToString());
            LoadingStyleChange(false);
        }
        await Task.CompletedTask;
    }
}
