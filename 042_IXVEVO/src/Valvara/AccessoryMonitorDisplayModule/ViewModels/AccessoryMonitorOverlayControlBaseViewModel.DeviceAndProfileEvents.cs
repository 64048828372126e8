using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Features.Services.Profiles;
using Prism.Regions;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.PipeUtility;
using Prism.Commands;
using System;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.DataStructure;
using System.Windows;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryDisplay;
using IXVEVO.Omen.Core.UI.Common.ViewModels;


namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.ViewModels
{
    public partial class AccessoryMonitorOverlayControlBaseViewModel : AccessoryMonitorBaseViewModel,
        INavigationAware
    {
        protected override void DeviceChanged(DeviceChangeEventObject obj)
        {
            this.LogInfo($"----------[OVERLAY] DeviceChanged----------",
                nameof(DeviceChanged));
            // Ignores non-display device events, and display events when this view's product has
            // no attached accessory, so the base class is not notified of them either.
            if (obj.Type != IXVEVO.Omen.Core.Common.MessageHook.Enums.DeviceType.Display ||
                !DeviceModel.Instance.IsAccessoryAttached(DisplayProductConvertAccessoryType(_displayProduct)))
            {
                this.LogInfo($"Not a display device or not found attached",
                    nameof(DeviceChanged));
                return;
            }

            base.DeviceChanged(obj);
            if (IsActive)
            {
                _appliedDataInfo = _model.GetOverlayConfiguration();
                RefreshSetting(_appliedDataInfo);
            }
        }

        protected override void OnProfileChanged()
        {
            this.LogInfo($"----------[OVERLAY] OnProfileChanged----------",
                nameof(OnProfileChanged));
            if (IsActive && _model.ProfileSupport)
            {
                // Queued on the UI thread because profile events can arrive from another thread.
                Application.Current.Dispatcher.BeginInvoke(new Action(() => { LoadingStyleChange(true); }));
            }
        }

        protected override void OnProfileChangedFinish()
        {
            this.LogInfo($"----------[OVERLAY] OnProfileChangedFinish----------",
                nameof(OnProfileChangedFinish));
            if (IsActive && _model.ProfileSupport)
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // With several identical monitors the selection goes back to the first one and
                    // applied-to-all is cleared, before the configuration is read, so the read
                    // targets index 0.
                    if (AccessoryDisplayHelper.Instance.IsDeviceDuplicate(_displayProduct))
                    {
                        _deviceIndex = 0;
                        _isAppliedToAll = false;
                        _model.SetDisplayIndex(_deviceIndex);
                        // Hiding the selector before the combo box is replaced and showing it
                        // again afterwards makes the view rebuild it.
                        DeviceSelectionVisible = false;
                        DeviceSelectionComboBox = GetDisplaySelectionComboBox();
                        DeviceSelectionVisible = true;
                        _model.DeviceNotification();
                    }

                    _appliedDataInfo = _model.GetOverlayConfiguration();
                    RefreshSetting(_appliedDataInfo);
                    ShowCommonButton();
                }));
            }
        }

        protected override void ReceiveMessage(object msg)
        {
            // A "Refresh" message is handled here and never reaches the base handler. The cast
            // yields null for messages that are not PerseusRevMsg, which then go to the base
            // handler.
            if ((msg as PerseusRevMsg)?.SendParameter.ToString() == "Refresh")
            {
                // With profile support the refresh takes the same path as a finished profile
                // change, which does nothing while the view is inactive.
                if (_model.ProfileSupport)
                {
                    OnProfileChangedFinish();
                    return;
                }

                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (AccessoryDisplayHelper.Instance.IsDeviceDuplicate(_displayProduct))
                    {
                        _deviceIndex = 0;
                        _isAppliedToAll = false;
                        _model.SetDisplayIndex(_deviceIndex);
                        DeviceSelectionVisible = false;
                        DeviceSelectionComboBox = GetDisplaySelectionComboBox();
                        DeviceSelectionVisible = true;
                        _model.DeviceNotification();
                    }

                    _appliedDataInfo = _model.GetOverlayConfiguration();
                    RefreshSetting(_appliedDataInfo);
                    ShowCommonButton();
                }));

                return;
            }

            base.ReceiveMessage(msg);
        }

#if OTHER_VERSION_042 // newer version, called by nothing: needs _mode, OverlaySetting, DisplayProduct_SetOverlayConfiguration, CommonButtonVisible, ActionButtonType, which no file holds; built siblings: GoDefaultButtonClickAsync (.ResetToDefault.cs) and crosshairStyle_CheckChanged (.CrosshairStyleChanged.cs)
        private async Task CommonButtonClick(object obj)
        {
            // Only a false flag counts as cancel. In the game modes, cancel reloads the applied
            // configuration instead of writing it.
            if (obj is bool && (bool)obj == false &&
                (_mode == OverlaySetting.OverlayMode.GameSync || _mode == OverlaySetting.OverlayMode.GameCustom))
            {
                _appliedDataInfo = _model.GetOverlayConfiguration();
                RefreshSetting(_appliedDataInfo);
                return;
            }

            await DisplayProduct_SetOverlayConfiguration();
        }

        protected virtual async void StyleButtonClick(string obj)
        {
            // A non-Normal style in GameCustom mode offers only Apply. Every other case offers
            // Apply and Cancel.
            if (_mode == OverlaySetting.OverlayMode.GameCustom && obj != "Normal")
            {
                CommonButtonVisible = ActionButtonType.APPLY;
            }
            else
            {
                CommonButtonVisible = ActionButtonType.APPLY_CANCEL;
            }
        }
#endif
    }
}
