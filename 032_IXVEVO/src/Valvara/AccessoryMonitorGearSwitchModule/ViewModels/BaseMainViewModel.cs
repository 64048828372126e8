/*
 * Base view model for the gear switch monitor page, tying navigation, device events, profile
 * events and display selection to one refresh routine. Each entry point first checks its
 * preconditions, such as the serial number, an open OSD, the device type or whether the view is
 * active. It then shows loading, optionally re-checks firmware, and hands the model's
 * AppliedDataInfo to the virtual RefreshSetting. Subclasses supply Initialize and RefreshSetting.
 * Profile handlers queue their work on the WPF dispatcher.
 */
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.MessageHook.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryDisplay;
using IXVEVO.Omen.Core.UI.Common.Consts.AccessoryGA;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using Prism.Events;
using Prism.Regions;
using System;

using System.Threading.Tasks;
using System.Windows;

namespace IXVEVO.Omen.AccessoryMonitorGearSwitchModule.ViewModels
{
    /// <summary>
    /// The view model base class to define all the common interaction methods between the Slider Style App and the backend system.
    /// </summary>
    public class BaseMainViewModel : AccessoryMonitorBaseViewModel, INavigationAware, Prism.IActiveAware
    {
        #region Constructors

        /// <summary>
        /// The default class constructor
        /// </summary>
        public BaseMainViewModel()
        {
            // Because this is a virtual call from the constructor, a subclass override runs before
            // that subclass's own constructor body.
            Initialize();
        }

        /// <summary>
        /// Optional method to initialize the instance.
        /// </summary>
        public virtual void Initialize()
        {

        }
        public override async void OnNavigatedTo(NavigationContext navigationContext)
        {
            this.LogInfo($"----------[GEAR SWITCH] OnNavigatedTo----------");
            // With no serial number the method stops here, so neither the retry nor the view
            // tracking event happens.
            if (!_model.CheckSerialNumberExist())
            {
                this.LogInfo($"{_displayProduct} {_deviceIndex} SerialNumber is empty.");
                return;
            }

            // Retry do EC and read DDC data.
            await DoRetryNavigatedTo();

            // The retry awaits only completed tasks, so it has already finished by the time the
            // view event is sent.
            SendTrackViewEvent(GaConstants.AccessoryMonitorGearSwitchModuleNameView);
        }

        public async override Task DoRetryNavigatedTo()
        {
            this.LogInfo($"----------[GEAR SWITCH] DoRetryNavigatedTo----------");

            // This returns before the loading style is turned on, so there is no loading state
            // left to undo.
            if (CheckIsOSDOpen()) //IsNavigatedTo OSD warning will reset deice selection
            {
                this.LogInfo($"{GetType().Name}, OSD is opened.");
                return;
            }
            CheckIsPerformanceModeEnabled();

            // Loading.
            LoadingStyleChange(true);

            // Some models need to check firmware update.
            if (_model.NeedCheckFWUpdateAvailable)
            {
                // The flag is overwritten on every navigation, so a dialog raised earlier is
                // hidden again when no update is found now.
                FWUpdateConfirmDialogVM.IsShowConfirmDialog = _model.CheckFWUpdateAvailable();
            }

            // This passes null because the retry has no navigation context of its own. It runs
            // before RefreshSetting reads AppliedDataInfo.
            base.OnNavigatedTo(null);

            // Update Setting UI display.
            RefreshSetting(_model.AppliedDataInfo);

            LoadingStyleChange(false);

            // The method has no real awaits, so it runs synchronously and returns a completed
            // task.
            await Task.CompletedTask;
        }

        public override void OnNavigatedFrom(NavigationContext navigationContext)
        {
            this.LogInfo($"----------[GEAR SWITCH] OnNavigatedFrom----------");
            base.OnNavigatedFrom(navigationContext);
        }
        #endregion

        /// <summary>
        /// Empty hook that subclasses override to push GearSwitchDataInfo into their controls. It
        /// is called from navigation, device change, profile finish and device selection.
        /// </summary>
        protected virtual void RefreshSetting(GearSwitchDataInfo dataInfo)
        {

        }

        protected override async void DeviceChanged(DeviceChangeEventObject obj)
        {
            this.LogInfo($"----------[GEAR SWITCH] DeviceChanged----------");

            // The event is ignored, leaving the view untouched, when it is not about a display or
            // when the accessory for this product is not attached.
            if (obj.Type != DeviceType.Display || !DeviceModel.Instance.IsAccessoryAttached(DisplayProductConvertAccessoryType(_displayProduct)))
            {
                this.LogInfo("Not a display device or not found attached");
                return;
            }

            base.DeviceChanged(obj);

            // An inactive view skips the refresh here and picks up the data on its next
            // navigation.
            if (IsActive)
            {
                RefreshSetting(_model.AppliedDataInfo);
            }
            await Task.CompletedTask;
        }

        protected override void OnProfileChanged()
        {
            this.LogInfo($"----------[GEAR SWITCH] OnProfileChanged----------");
            if (IsActive && _model.ProfileSupport)
            {
                // BeginInvoke only queues the work, so the loading style switches on after this
                // handler has returned.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    LoadingStyleChange(true);
                }));
            }
        }

        protected override void OnProfileChangedFinish()
        {
            this.LogInfo($"----------[GEAR SWITCH] OnProfileChangedFinish----------");
            if (IsActive && _model.ProfileSupport)
            {
                // The async lambda becomes an async void Action, and the dispatcher does not wait
                // for it.
                Application.Current.Dispatcher.BeginInvoke(new Action(async () =>
                {
                    //on profile change, just update display selection combo box
                    if (AccessoryDisplayHelper.Instance.IsDeviceDuplicate(_displayProduct))
                    {
                        // For duplicate products this resets to the first display and clears
                        // apply-to-all before the combo box is rebuilt.
                        _deviceIndex = 0;
                        _isAppliedToAll = false;
                        _model.SetDisplayIndex(_deviceIndex);
                        // The selection is hidden while the combo box is replaced, so
                        // DeviceSelectionChanged returns early for any change raised meanwhile.
                        DeviceSelectionVisible = false;
                        DeviceSelectionComboBox = GetDisplaySelectionComboBox();
                        DeviceSelectionVisible = true;

                        _model.DeviceNotification();
                    }

                    RefreshSetting(_model.AppliedDataInfo);

                    await Task.CompletedTask;
                }));

            }
        }

        protected override async void DeviceSelectionChanged(Core.UI.Common.Models.ComboBoxMenuItem obj)
        {
            this.LogInfo($"----------[GEAR SWITCH] DeviceSelectionChanged----------");

            // Selection events are dropped while the selector is hidden, for example during the
            // rebuild in OnProfileChangedFinish.
            if (!DeviceSelectionVisible)
            {
                return;
            }

            base.DeviceSelectionChanged(obj);

            await DoRetryDeviceSelectionChanged(obj);
        }

        public override async Task DoRetryDeviceSelectionChanged(Core.UI.Common.Models.ComboBoxMenuItem obj)
        {
            this.LogInfo($"----------[GEAR SWITCH] DoRetryDeviceSelectionChanged----------");
            // Both checks are repeated because this public method can also be called directly, not
            // only from DeviceSelectionChanged.
            if (!DeviceSelectionVisible || CheckIsOSDOpen(null, OSDOpenWarningType.DeviceSelection))
            {
                return;
            }

            CheckIsPerformanceModeEnabled();

            // Loading.
            LoadingStyleChange(true);

            // Need re-check FW update available when switch to different Monitor.
            if (_model.NeedCheckFWUpdateAvailable)
            {
                FWUpdateConfirmDialogVM.IsShowConfirmDialog = _model.CheckFWUpdateAvailable();
            }

            // Update Setting UI display.
            RefreshSetting(_model.AppliedDataInfo);

            LoadingStyleChange(false);
            await Task.CompletedTask;
        }

        /// <summary>
        /// The ProfileSettingsSavedEvent is published only when showProfilePublish is true and the
        /// model supports profiles; with the default false, nothing is published.
        /// </summary>
        private void SaveDataToProfile(bool refreshCommonButton, bool showProfilePublish = false)
        {
            if (showProfilePublish && _model.ProfileSupport)
            {
                OmenPubSubEventBase<ProfileSettingsSavedEvent>.Instance.Publish();
            }
        }
    }
}
