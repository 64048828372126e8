/*
 * Recomputes which monitor settings may be enabled when a display accessory changes. DeviceChanged
 * ignores other devices, passes the event to the base class, and, while the view is active,
 * reloads the applied configuration, rechecks feature limits and refreshes the settings before
 * updating feature status. FeatureLimitationCheck reads _appliedDataInfo, so it must run after
 * that is loaded.
 */
using Microsoft.CSharp.RuntimeBinder;
using Prism.Regions;
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.MessageHook.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.Features.Services.Profiles.Common;
using CommonEnums = IXVEVO.Omen.Core.Model.DataStructure.Enums;
using MonitorEnums = IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;

namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.ViewModels
{
    public partial class AccessoryMonitorSettingControlBaseViewModel : AccessoryMonitorBaseViewModel, INavigationAware
    {
        protected override async void DeviceChanged(DeviceChangeEventObject obj)
        {
            this.LogInfo($"----------[SETTING] DeviceChanged----------");
            // Returning here also skips the base handling and SetFeatureStatus.
            if (obj.Type != DeviceType.Display ||
                !DeviceModel.Instance.IsAccessoryAttached(DisplayProductConvertAccessoryType(_displayProduct)))
            {
                this.LogInfo($"Not a display device or not found attached");
                return;
            }
            base.DeviceChanged(obj);

            if (IsActive)
            {
                _appliedDataInfo = await _model.GetDisplayConfiguration();

                await FeatureLimitationCheck();

                RefreshSetting(_appliedDataInfo);
            }

            // This runs whether or not the view is active.
            await SetFeatureStatus();
        }

        protected async Task FeatureLimitationCheck(bool onlyForFreq = false)
        {
            // An ON adaptive sync disables MPRT even when the model allows it.
            MPRTEnable = !await _model.GetMPRTDisabled() && _appliedDataInfo.AdaptiveSyncStatus != CommonEnums.OnOffSwitch.ON;

            // With HDREnable null, IntensityEnable and HDRBlockEnable keep their previous values.
            if (HDREnable != null)
            {
                // For example, MPRT enabled at Off with HDR off enables intensity, while HDR on
                // always disables it.
                IntensityEnable = (!MPRTEnable || MPRTValue == MonitorEnums.MPRTLevel.Off) && HDREnable.Value == false;

                HDRBlockEnable = !HDREnable.Value;
            }
        }
    }
}
