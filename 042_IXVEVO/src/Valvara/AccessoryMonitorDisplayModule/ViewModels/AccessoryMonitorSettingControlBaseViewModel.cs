/*
 * Applies a change to the adaptive-sync switch: outside a refresh, it saves the switch to the
 * profile, sends it to the model and reapplies MPRT when needed; it then updates the button and
 * feature status.
 */
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using Prism.Regions;

namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.ViewModels;

public partial class AccessoryMonitorSettingControlBaseViewModel : AccessoryMonitorBaseViewModel, INavigationAware
{
    private async Task CommonSettingChanged(object? obj)
    {
        if (!_isRefreshing)
        {
            LoadingStyleChange(true);
            _appliedDataInfo.AdaptiveSyncStatus = AdaptiveSyncSwitch;
            SaveDataToProfile(false, false);
            var setAdaptiveSyncStatusTask = _model.SetAdaptiveSyncStatus(AdaptiveSyncSwitch);
            await setAdaptiveSyncStatusTask;
            // MPRT is resent from the stored value only when supported and adaptive sync is off.
            if (_model.MPRTSupport && AdaptiveSyncSwitch == OnOffSwitch.Off)
            {
                var setMPRTTask = _model.SetMPRT(_appliedDataInfo.MPRTValue);
                await setMPRTTask;
            }

            LoadingStyleChange(false);
        }

        // Set outside the refresh check so the stored status matches the switch on both paths.
        _appliedDataInfo.AdaptiveSyncStatus = AdaptiveSyncSwitch;
        ShowCommonButton();

        await SetFeatureStatus();
    }
}
