using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.Model.Device;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using Prism.Regions;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using MessageBox = System.Windows.MessageBox;
namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.ViewModels
{
    public partial class AccessoryMonitorSettingControlBaseViewModel : AccessoryMonitorBaseViewModel, INavigationAware
    {
        protected override void OnProfileChangedFinish()
        {
            this.LogInfo($"----------[SETTING] OnProfileChangedFinish----------");
            // The refresh only runs when this page is active and the model supports profiles.
            if (IsActive && _model.ProfileSupport)
            {
                // The refresh is queued on the UI dispatcher so it can touch bound properties.
                // BeginInvoke does not wait for it to finish.
                Application.Current.Dispatcher.BeginInvoke(new Action(async () => { await DoRetryNavigatedTo(); }));
            }
        }

        private async Task CommonButtonClick(object obj)
        {
            this.LogInfo($"CommonButtonClick:{obj},DisplayBrightness:{DisplayBrightness},DisplayContrast:{DisplayContrast}," +
                $"ResponseTime:{ResponseTime}");
            switch (obj.ToString())
            {
                case "Brightness":
                    // While the monitor's own menu is open, the slider is reset to the last
                    // applied value instead of being sent, which keeps the view in line with the
                    // hardware.
                    if (CheckIsOSDOpen())
                    {
                        RefreshSetting(_appliedDataInfo);
                        break;
                    }
                    // The profile is saved only when the value actually changed, but the value is
                    // sent to the monitor on every click. The false argument keeps the common
                    // button hidden, unlike the mouse-up path.
                    if (DisplayBrightness != _appliedDataInfo.DisplayBrightness)
                    {
                        _appliedDataInfo.DisplayBrightness = DisplayBrightness;
                        SaveDataToProfile(false);
                    }
                    _model.SetDisplayBrightness(DisplayBrightness);
                    break;
                case "Contrast":
                    if (CheckIsOSDOpen())
                    {
                        RefreshSetting(_appliedDataInfo);
                        break;
                    }
                    if (DisplayContrast != _appliedDataInfo.DisplayContrast)
                    {
                        _appliedDataInfo.DisplayContrast = DisplayContrast;
                        SaveDataToProfile(false);
                    }
                    _model.SetDisplayContrast(DisplayContrast);
                    break;
                case "ResponseTime":
                    if (CheckIsOSDOpen())
                    {
                        RefreshSetting(_appliedDataInfo);
                        break;
                    }
                    if (ResponseTime != _appliedDataInfo.ResponseTime)
                    {
                        _appliedDataInfo.ResponseTime = ResponseTime;
                        SaveDataToProfile(false);
                    }
                    _model.SetResponseTime(ResponseTime);
                    break;
                default:
                    break;
            }
        }

        private void MouseUp(object obj)
        {
            // The on-screen menu check comes before the switch here, so the reset applies to every
            // argument, including unknown ones.
            if (CheckIsOSDOpen())
            {
                RefreshSetting(_appliedDataInfo);
                return;
            }
            switch (obj.ToString())
            {
                case "Brightness":
                    if (DisplayBrightness != _appliedDataInfo.DisplayBrightness)
                    {
                        _appliedDataInfo.DisplayBrightness = DisplayBrightness;
                        // Passing true makes the common button appear once a slider drag is
                        // released.
                        SaveDataToProfile(true);
                    }
                    _model.SetDisplayBrightness(DisplayBrightness);
                    break;
                case "Contrast":
                    if (DisplayContrast != _appliedDataInfo.DisplayContrast)
                    {
                        _appliedDataInfo.DisplayContrast = DisplayContrast;
                        SaveDataToProfile(true);
                    }
                    _model.SetDisplayContrast(DisplayContrast);
                    break;
                case "ResponseTime":
                    if (ResponseTime != _appliedDataInfo.ResponseTime)
                    {
                        _appliedDataInfo.ResponseTime = ResponseTime;
                        SaveDataToProfile(true);
                    }
                    _model.SetResponseTime(ResponseTime);
                    break;
                default:
                    break;
            }

        }

        private void OnShadowVisionCheckedCommand(object obj)
        {
            ShadowBoostingSwitch = IsCheckedShadowVision ? OnOffSwitch.On : OnOffSwitch.Off;
        }

        private void OnEdgePrecisionCheckedCommand(object obj)
        {
            EdgeEnhancementSwitch = IsCheckedEdgePrecision ? OnOffSwitch.On : OnOffSwitch.Off;
        }

        private void OnAdaptiveSyncCheckedCommand(object obj)
        {
            AdaptiveSyncSwitch = IsCheckedAdaptiveSync ? OnOffSwitch.On : OnOffSwitch.Off;
            // This is fire-and-forget on the thread pool, so the checkbox handler returns at once.
            // Any exception inside is not observed here.
            Task.Run(async () => { await CommonSettingChanged(null); });
        }

#if OTHER_VERSION_042 // newer version: needs AdaptiveSyncSetting, ErrorCode and a SetAdaptiveSync result, which no file holds; built sibling: CommonSettingChanged (Valvara/.../AccessoryMonitorSettingControlBaseViewModel.cs)
        private async Task AdaptiveSyncValueChanged(RoutedPropertyChangedEventArgs<double>? obj)
        {
            this.LogInfo($"----------[SETTING] AdaptiveSyncValueChanged----------");
            SaveDataToProfile(true, true);
            // Changes raised while a refresh is loading values are not written back to the
            // monitor.
            if (_isRefreshing) { return; }
            // While the on-screen menu is open, nothing is sent to the monitor and the applied
            // data is left untouched.
            if (CheckIsOSDOpen())
            {
                return;
            }

            // This is captured before the applied data is overwritten, because it is the only copy
            // left for the rollback below.
            var previousAdaptiveSyncValue = _appliedDataInfo.AdaptiveSyncStatus;
            _appliedDataInfo.AdaptiveSyncStatus = AdaptiveSyncSwitch;
            SaveDataToProfile(true);

            // Without an AdaptiveSyncSetting instance, the new value stays saved to the profile
            // but is neither announced nor applied to the monitor.
            if (AdaptiveSyncSetting.Instance == null)
            {
                return;
            }

            AdaptiveSyncSetting.InvokeAdaptiveSyncChanged();

            // The hardware write runs on a worker thread. If it reports anything other than
            // Success, the applied data and the bound switch both go back to the value captured
            // beforehand. The profile is then re-saved, listeners are notified again and the view
            // is refreshed, so the UI, the profile and the monitor agree again.
            var ret = await Task.Run(() => _model.SetAdaptiveSync(_appliedDataInfo.AdaptiveSyncStatus));
            if (ret.ErrorCode != (int)ErrorCode.Success)
            {
                this.LogError($"SetAdaptiveSync Fail,{ret.ErrorCode}");
                _appliedDataInfo.AdaptiveSyncStatus = previousAdaptiveSyncValue;
                AdaptiveSyncSwitch = previousAdaptiveSyncValue;

                SaveDataToProfile(true);
                AdaptiveSyncSetting.InvokeAdaptiveSyncChanged();
                RefreshSetting(_appliedDataInfo);
            }
        }
#endif

        protected async override void DeviceSelectionChanged(ComboBoxMenuItem obj)
        {
            this.LogInfo($"----------[SETTING] DeviceSelectionChanged----------");
            // Selection events that arrive while the device selector is hidden are ignored.
            if (!DeviceSelectionVisible)
            {
                return;
            }
            base.DeviceSelectionChanged(obj);

            await DoRetryDeviceSelectionChanged(obj);
        }

#if OTHER_VERSION_042 // newer version: RefreshModel exists in no file; built sibling: DoRetryDeviceSelectionChanged() in .DoRetryDeviceSelectionChanged.cs
        public async override Task DoRetryDeviceSelectionChanged(ComboBoxMenuItem obj)
        {
            RefreshModel();
        }
#else
        public override Task DoRetryDeviceSelectionChanged(ComboBoxMenuItem obj) => DoRetryDeviceSelectionChanged();
#endif

        protected override void ReceivedHDRStatusEvent(Dictionary<IntPtr, OnOffSwitch> dictionary)
        {
            base.ReceivedHDRStatusEvent(dictionary);
            SetFeatureStatus();
        }

#if OTHER_VERSION_042 // newer version: needs Result<DisplayInfo>, ErrorCode, FeatureLimitation, which no file holds; built sibling: FeatureLimitationCheck(bool onlyForFreq = false) in .DeviceChangedAndFeatureLimitation.cs
        protected virtual async Task FeatureLimitationCheck(bool isProfile)
        {
            this.LogInfo($"----------[SETTING] FeatureLimitationCheck {isProfile}----------");
            // A profile-driven check always runs again. Any other call runs only once per view
            // model, and the flag is set before the await so a second caller returns early.
            if (!isProfile && hasFeatureLimitationCheckDone)
            {
                this.LogInfo($"----------[SETTING] FeatureLimitationCheck {isProfile} Has Done----------");
                return;
            }
            hasFeatureLimitationCheckDone = true;
            var ret = await _model.GetDisplayInfo();
            // A null result fails here as well as an error code, so the casts below never see a
            // null.
            if (ret == null || ret.ErrorCode != (int)ErrorCode.Success)
            {
                this.LogError($"FeatureLimitationCheck GetDisplayInfo:{ret?.ErrorCode}--{ret?.Message}--{ret?.RetData}");
                return;
            }
            // A result of another type or with no data ends the check silently.
            if (ret is Result<DisplayInfo> result && result.RetData != null)
            {
                if (result.RetData.FeaturesSupport == null)
                {
                    this.LogError($"FeaturesSupport Is Null");
                    return;
                }
                if (result.RetData.FeaturesSupport.ShadowBoostingSupport != FeatureLimitation.Shadow)
                {
                    this.LogInfo($"set FeatureLimitation.Shadow");
                    _model.SetDisplayShadowBoosting(_appliedDataInfo.ShadowBoostingStatus);
                }
                if (result.RetData.FeaturesSupport.EdgeEnhancementSupport != FeatureLimitation.Edge)
                {
                    this.LogInfo($"set FeatureLimitation.Edge");
                    _model.SetDisplayEdgeEnhancement(_appliedDataInfo.EdgeEnhancementStatus);
                }
                if (result.RetData.FeaturesSupport.AdaptiveSyncSupport != FeatureLimitation.AdaptiveSync)
                {
                    this.LogInfo($"set FeatureLimitation.AdaptiveSync");
                    _model.SetAdaptiveSync(_appliedDataInfo.AdaptiveSyncStatus);
                }

            }
        }
#endif

#if OTHER_VERSION_042 // newer version: needs Result<DisplayInfo>, ErrorCode, Messages, Constants.AccessoryType, which no file holds; built sibling: HandleItemClick in .RenameInputItemClick.cs (RenameInputsSelectedChangeCommand)
        private async Task RenameInputsChanged(ComboBoxMenuItem obj)
        {
            // The IsDefined check rejects integer values cast to the enum that have no named
            // member.
            if (obj == null || obj.MenuData is not RenameInputTypes type || !Enum.IsDefined(typeof(RenameInputTypes), type))
            {
                this.LogError($"[OSD] Invalid input type for renaming: {current_rename_input_type}");
                return;
            }
            current_rename_input_type = type;
            Result<DisplayInfo> ret = null;
            string err_msg = "";
            var AccessoryType = string.Empty;
            if (_model.CurrentAccessoryInfo is AccessoryInfo info)
            {
                AccessoryType = info.AccessoryType;
            }
            switch (current_rename_input_type)
            {
                case RenameInputTypes.DisplayPort:
                    ret = await _model.GetDisplayInfo();
                    err_msg = Messages.AccessMonitorOSD_RenameDPFail;
                    break;
                case RenameInputTypes.USB_C1_Video:
                    ret = await _model.GetUsbcInfo();
                    err_msg = Messages.AccessMonitorOSD_RenameUSB_CFail;
                    break;
                case RenameInputTypes.HDMI1:
                    // On an HP_DS2200, HDMI renaming is reported as unsupported and a failure
                    // message is prepared. Other models only get a warning. In both cases the HDMI
                    // info is still read.
                    if (AccessoryType == IXVEVO.Omen.Core.Common.Constants.AccessoryType.HP_DS2200)
                    {
                        MessageBox.Show(Messages.AccessMonitor_RenameHDMI_Fail, Messages.SettingWarning_Title, MessageBoxButton.OK, MessageBoxImage.Information);
                        err_msg = Messages.AccessMonitorOSD_RenameHDMIFail;
                    }
                    else
                    {
                        MessageBox.Show(Messages.AccessOthersMonitor_RenameHDMI_Warning, Messages.SettingWarning_Title, MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                    ret = await _model.GetHdmiInfo();
                    break;
            }
            // A null result compares unequal to Success, so a missing result takes this branch as
            // well. An enum case that is not handled leaves the result null and ends here.
            if (ret?.ErrorCode != (int)ErrorCode.Success || ret?.RetData is null)
            {
                this.LogError($"[OSD] Failed to get display info by type:{current_rename_input_type},{ret?.ErrorCode},{err_msg}");
                return;
            }
            // Both combo boxes are moved to the same input type before the header text is filled
            // in.
            UpdateRenameInputComboBox(DisplayInput, current_rename_input_type);
            UpdateRenameInputComboBox(RenameInput, current_rename_input_type);
            if (ret?.ErrorCode == (int)ErrorCode.Success && ret.RetData is DisplayInfo displayInfo &&
                current_rename_input_type == RenameInputTypes.DisplayPort)
            {
                // The header shows the name stored on the monitor for the chosen input.
                RenameInput.MenuSelectedItem.MenuHeaderText = displayInfo.DisplayPortCustomName;
            }
            else if (ret?.ErrorCode == (int)ErrorCode.Success && ret.RetData is UsbTypeCInfo usbTypeCInfo &&
                current_rename_input_type == RenameInputTypes.USB_C1_Video)
            {
                RenameInput.MenuSelectedItem.MenuHeaderText = usbTypeCInfo.USB_C_CustomName;
            }
            else if (ret?.ErrorCode == (int)ErrorCode.Success && ret.RetData is HdmiInfo hdmiInfo &&
                current_rename_input_type == RenameInputTypes.HDMI1)
            {
                RenameInput.MenuSelectedItem.MenuHeaderText = hdmiInfo.HDMI_CustomName;
            }
        }
#endif

        private void SaveDataToProfile(bool refreshCommonButton, bool showProfilePublish = false)
        {
            // The applied data is always saved. The profile-saved event is published only when it
            // is asked for, no refresh is in progress and profiles are supported.
            _model.SaveProfileData("Settings", "DisplayInfo", _appliedDataInfo, true);
            if (showProfilePublish && !_isRefreshing && _model.ProfileSupport)
            {
                OmenPubSubEventBase<ProfileSettingsSavedEvent>.Instance.Publish();
            }
            if (refreshCommonButton)
            {
                ShowCommonButton();
            }
        }

        private void UpdateRenameInputComboBox(ComboBoxMenuItem comboBox, RenameInputTypes type)
        {
            // Enum.Parse throws if an item's MenuData is not a name in RenameInputTypes. If no
            // item matches, the current selection is kept.
            var item = comboBox.MenuItemsSource.Where(
                i => (RenameInputTypes)Enum.Parse(typeof(RenameInputTypes), i.MenuData) == type)
                .FirstOrDefault();
            if (item != null)
            {
                comboBox.MenuSelectedItem = item;
            }
        }
    }
}
