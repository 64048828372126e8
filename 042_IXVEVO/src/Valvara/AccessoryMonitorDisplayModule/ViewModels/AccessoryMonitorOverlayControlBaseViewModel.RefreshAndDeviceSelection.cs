/*
 * Rebuilds the overlay settings screen from an OverlayDataInfo and reloads it when the selected
 * device changes. DeviceSelectionChanged passes control to DoRetryDeviceSelectionChanged. That
 * method reads the configuration from _model into _appliedDataInfo and calls RefreshSetting, which
 * pushes the values into the switches, color and style buttons, timer combo boxes and preview. It
 * then calls ShowCommonButton, which enables Reset only when the applied data differs from the
 * defaults. Timer fields are touched only when _model.GameTimerSupport is set, and
 * UpdateTimerMinute changes _appliedDataInfo.TimerMinute in place.
 */
using Prism.Commands;
using Prism.Regions;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using IXVEVO.Omen.AccessoryMonitorDisplayModule.Models;
using IXVEVO.Omen.AccessoryMonitorDisplayModule.Properties;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;

namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.ViewModels;

public partial class AccessoryMonitorOverlayControlBaseViewModel : AccessoryMonitorBaseViewModel, INavigationAware
{
    #region General function

    /// <summary>
    /// Makes one item per entry in _colorList, each using the radio button style. MenuData holds
    /// the color string, and every item gets its own DelegateCommand that wraps the same action.
    /// </summary>
    protected virtual ObservableCollection<IMenuItem> GetColorButtonCollection(string groupName, Action<string> action)
    {
        var coll = new ObservableCollection<IMenuItem>();

        foreach (var c in _colorList)
        {
            coll.Add(new MenuItem()
            {
                MenuCommand = new DelegateCommand<string>(action),
                MenuData = c,
                MenuStyle = AccessoryMonitorDisplayHelper.ResourceDictionary["ColorSelectionRadioButtonStyle"] as Style,
                MenuGroupName = groupName
            });
        }

        return coll;
    }

    /// <summary>
    /// Brings preview visibility in line with the current switch values. The countdown setting is
    /// shown only when the applied timer type is Countdown.
    /// </summary>
    protected virtual void UpdateOverlayConfiguration()
    {
        MonitorOverlayPreviewVM.FPSCounterLocationControl.FPSCounterVisible = FPSCounterSwitch == OnOffSwitch.On;
        MonitorOverlayPreviewVM.CrosshairPreviewControl.CrosshairVisible = CrosshairOverlaySwitch == OnOffSwitch.On;

        if (_model.GameTimerSupport)
        {
            MonitorOverlayPreviewVM.GameTimerControl.GameTimerVisible = GameTimerSwitch == OnOffSwitch.On;
            MonitorOverlayPreviewVM.GameTimerControl.CountdownSettingVisible = _appliedDataInfo.TimerType == TimerType.Countdown;
        }
    }

    protected virtual void RefreshSetting(OverlayDataInfo dataInfo)
    {
        // The body is queued on the UI dispatcher rather than run inline. Callers such as
        // DoRetryDeviceSelectionChanged continue before the controls have been rewritten.
        Application.Current.Dispatcher.BeginInvoke(() =>
        {
            var isCurrentPidSelectedEndGame = false;
            // Set for the duration of the writes below and cleared as the last step of the lambda.
            _isRefreshing = true;
            FPSCounterSwitch = dataInfo.FpsCounterStatus;
            CrosshairOverlaySwitch = dataInfo.CrosshairOverlayStatus;

            //reset crosshair color setting to un-checked.
            foreach (MenuItem tempItem in CrosshairColorButtonCollection)
            {
                tempItem.MenuChecked = false;
            }
            // Dynamic crosshair is turned on only if the stored flag is true and IsDCMAvailable is
            // true after CheckDCMAvailable. For example, a stored true with DCM unavailable leaves
            // it off, and the stored static color is checked instead.
            if (_model.DynamicCrosshairSupport)
            {
                CheckDCMAvailable();
                DynamicCrosshairEnabled = dataInfo.DynamicCrosshairEnable && IsDCMAvailable;
                if (DynamicCrosshairEnabled && IsDCMAvailable)
                    isCurrentPidSelectedEndGame = true;
            }

            // First() throws if no color button's MenuData matches the stored color name. With
            // dynamic crosshair on, every color button stays unchecked.
            if (!isCurrentPidSelectedEndGame)
                CrosshairColorButtonCollection.Where(i => i.MenuData == dataInfo.CrosshairColor.ToString()).First().MenuChecked = true;

            // Keeps the stored static color even when dynamic crosshair left no button checked.
            _staticCrosshairColor.MenuData = dataInfo.CrosshairColor.ToString();

            //Set crosshair selected result from record
            for (int index = 0; index < CrosshairStyleButtonCollection.Count; index++)
            {
                // Each style button's MenuData must parse as a CrosshairStyle name. Its checked
                // state comes from CrosshairStyleTable, and First() throws if that style has no
                // entry.
                var crosshairStyle = (CrosshairStyle)Enum.Parse(typeof(CrosshairStyle), CrosshairStyleButtonCollection[index].MenuData);
                CrosshairStyleButtonCollection[index].MenuChecked = dataInfo.CrosshairStyleTable.Where(p => p.Key == crosshairStyle).First().Value;
            }

            foreach (MenuItem tempItem in FPSCounterColorButtonCollection)
            {
                tempItem.MenuChecked = false;
            }

            // Same pattern as the crosshair colors: clear all, then check the single match, which
            // must exist.
            FPSCounterColorButtonCollection.Where(i => i.MenuData == dataInfo.FrameRateCounterColor.ToString()).First().MenuChecked = true;

            if (_model.GameTimerSupport)
            {
                GameTimerSwitch = dataInfo.TimerStatus;

                // Timer Option
                UpdateTimerType(dataInfo.TimerType);

                // Timer Setting
                foreach (MenuItem tempItem in TimerColorButtonCollection)
                {
                    tempItem.MenuChecked = false;
                }

                TimerColorButtonCollection.Where(i => i.MenuData == dataInfo.TimerColor.ToString()).First().MenuChecked = true;

                UpdateTimerMessage(dataInfo.TimerMessageIndex);
                TimerPeriod = string.Format(Resources.Text_Minutes, dataInfo.TimerMinute);
            }

            // preview
            MonitorOverlayPreviewVM.FPSCounterLocationControl.FPSCounterVisible = dataInfo.FpsCounterStatus == OnOffSwitch.On;
            // The location enum is passed to the preview as its integer value.
            MonitorOverlayPreviewVM.FPSCounterLocationControl.SetFPSSelectArea((int)dataInfo.FpsCounterLocation);

            MonitorOverlayPreviewVM.CrosshairPreviewControl.CrosshairVisible = dataInfo.CrosshairOverlayStatus == OnOffSwitch.On;
            MonitorOverlayPreviewVM.CrosshairPreviewControl.SetCrosshairColor(dataInfo.CrosshairColor);

            // Reads the MenuChecked values set by the earlier loop, so the preview shows the same
            // styles as the buttons.
            for (int index = 0; index < CrosshairStyleButtonCollection.Count; index++)
            {
                var crosshairStyle = (CrosshairStyle)Enum.Parse(typeof(CrosshairStyle), CrosshairStyleButtonCollection[index].MenuData);
                MonitorOverlayPreviewVM.CrosshairPreviewControl.SetCrosshairStyle(crosshairStyle, CrosshairStyleButtonCollection[index].MenuChecked);
            }

            // Position is applied last, after visibility, color and styles.
            MonitorOverlayPreviewVM.CrosshairPreviewControl.InitialCrosshairPosition(dataInfo.Position_X, dataInfo.Position_Y);

            _isRefreshing = false;
        });
    }

    protected void ShowCommonButton()
    {
        // Uses whatever equality OverlayDataInfo defines. Reset is disabled while the applied data
        // equals _defaultConfiguration.
        var resetEnabled = !_appliedDataInfo.Equals(_defaultConfiguration);

        CommonButtonDataContext.ResetButton.MenuEnabled = resetEnabled;
    }

    void UpdateTimerMessage(uint timerMessageIndex)
    {
        var comboBox = (ComboBoxMenuItem)MessageComboBox;
        // MenuData is converted with Convert.ToUInt16 and compared to the index. If no item
        // matches, the current selection is left as is.
        var message = comboBox.MenuItemsSource.Where(i => Convert.ToUInt16(i.MenuData) == timerMessageIndex).FirstOrDefault();

        if (message != null)
        {
            comboBox.MenuSelectedItem = message;
        }
    }

    void UpdateTimerType(TimerType timerType)
    {
        var comboBox = (ComboBoxMenuItem)TimerComboBox;
        // Matches by enum name. If no item matches, the selection is unchanged.
        var message = comboBox.MenuItemsSource.Where(i => i.MenuData == timerType.ToString()).FirstOrDefault();

        if (message != null)
        {
            comboBox.MenuSelectedItem = message;
        }
    }

    /// <summary>
    /// Steps the timer by one minute below 5 and by five from 5 up, capped at 120 and floored at 1.
    /// For example, 4 goes to 5, 5 to 10 and 115 to 120 when adding. When subtracting, 10 goes to 5
    /// and 5 to 4. A value of 0 is not changed by adding.
    /// </summary>
    void UpdateTimerMinute(TimerAction timerAction)
    {
        switch (timerAction)
        {
            case TimerAction.AddPeriod:
                {
                    // At the cap it returns before TimerPeriod is reformatted.
                    if (_appliedDataInfo.TimerMinute == 120)
                        return;

                    if (_appliedDataInfo.TimerMinute > 0 && _appliedDataInfo.TimerMinute < 5)
                    {
                        _appliedDataInfo.TimerMinute++;
                    }
                    else if (_appliedDataInfo.TimerMinute >= 5)
                    {
                        _appliedDataInfo.TimerMinute += 5;
                    }
                    break;
                }
            case TimerAction.SubtractPeriod:
                {
                    if (_appliedDataInfo.TimerMinute == 1)
                        return;

                    if (_appliedDataInfo.TimerMinute > 0 && _appliedDataInfo.TimerMinute <= 5)
                    {
                        _appliedDataInfo.TimerMinute--;
                    }
                    else if (_appliedDataInfo.TimerMinute > 5)
                    {
                        _appliedDataInfo.TimerMinute -= 5;
                    }
                    break;
                }
        }
        // Reached for every action that does not return early, including actions other than add
        // and subtract.
        TimerPeriod = string.Format(Resources.Text_Minutes, _appliedDataInfo.TimerMinute);
    }

    /// <summary>
    /// Count the longest string length from combo box item and fit it to combo box dropdown width(separate from combo).
    /// </summary>
    protected int CountingMaxLengthOfCombo(ComboBoxMenuItem comboObj)
    {
        // A floor of 19 characters. The result is the longest MenuName length, but at least 19,
        // times 11. For example, a longest name of 25 gives 275, and names all shorter than 19
        // give 209.
        int maxLength = 19;

        foreach (var item in comboObj.MenuItemsSource)
        {
            int length = item.MenuName.Length;

            if (length > maxLength)
                maxLength = length;

        }

        return maxLength * 11;
    }

    protected async override void DeviceSelectionChanged(ComboBoxMenuItem obj)
    {
        // Nothing happens, not even the base handling, while the device selector is hidden.
        if (!DeviceSelectionVisible)
        {
            return;
        }

        base.DeviceSelectionChanged(obj);

        await DoRetryDeviceSelectionChanged(obj);
    }

    public async override Task DoRetryDeviceSelectionChanged(ComboBoxMenuItem obj)
    {
        this.LogInfo($"----------[OVERLAY] DoRetryDeviceSelectionChanged----------");
        // Also stops when CheckIsOSDOpen reports true for the DeviceSelection warning type. In
        // that case the loading style is never switched on.
        if (!DeviceSelectionVisible || CheckIsOSDOpen(null, OSDOpenWarningType.DeviceSelection))
            return;

        LoadingStyleChange(true);

        if (_model.NeedCheckFWUpdateAvailable)
        {
            // The confirm dialog visibility follows the result of CheckFWUpdateAvailable, and is
            // checked only when the model asks for it.
            FWUpdateConfirmDialogVM.IsShowConfirmDialog = _model.CheckFWUpdateAvailable();
        }

        // Replaces the applied data with the selected device's configuration before the screen is
        // refreshed from it.
        _appliedDataInfo = _model.GetOverlayConfiguration();
        RefreshSetting(_appliedDataInfo);
        ShowCommonButton();
        LoadingStyleChange(false);
        // The method has no other await, so it completes synchronously once the steps above
        // return.
        await Task.CompletedTask;
    }
    #endregion
}
