/*
 * Handles user actions from the overlay settings for crosshair color, dynamic crosshair, FPS
 * counter location and color, and timer type, message, color and actions. Most handlers first call
 * CheckIsOSDOpen; if it returns true, they call RefreshSetting with _appliedDataInfo and return
 * without changing anything. Otherwise they update the shared _appliedDataInfo, save it with
 * SaveDataToProfile and send the new value to _model. Timer handlers pass false to
 * SaveDataToProfile and then call ShowCommonButton, while crosshair and FPS handlers pass true.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;
using Prism.Commands;
using Prism.Events;
using System;
using System.Windows;
using System.Windows.Media;
using Application = System.Windows.Application;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using Prism.Regions;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.UI.Common.Converter;
using System.Linq;
using Task = System.Threading.Tasks.Task;
using Brushes = System.Windows.Media.Brushes;
using Image = System.Windows.Controls.Image;
using IMenuItem = IXVEVO.Omen.Core.UI.Common.Models.IMenuItem;
namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.ViewModels
{
    public partial class AccessoryMonitorOverlayControlBaseViewModel : AccessoryMonitorBaseViewModel, INavigationAware
    {
        void ColorButtonClick(string obj)
        {
            // The work is queued on the application dispatcher, so the async lambda can await a
            // delay and still update view state on the UI thread.
            Application.Current.Dispatcher.BeginInvoke(new Action(async () =>
            {
                if (CheckIsOSDOpen())
                {
                    RefreshSetting(_appliedDataInfo);
                    return;
                }

                // Stores the chosen color string so DynamicCrosshairClicked can later find the
                // matching button in CrosshairColorButtonCollection.
                _staticCrosshairColor.MenuData = obj;

                // Picking a static color always turns dynamic crosshair off on the model. The 300
                // ms wait happens only when dynamic crosshair was enabled, before the new color is
                // applied.
                if (_model.DynamicCrosshairSupport)
                {
                    _model.SetDynamicCrosshair(false);
                    if (DynamicCrosshairEnabled)
                    {
                        await Task.Delay(300);
                    }
                    _appliedDataInfo.DynamicCrosshairEnable = DynamicCrosshairEnabled = false;
                }
                // obj must be a color string that BrushConverter turns into a SolidColorBrush; for
                // example, "#FF0000" gives red.
                _appliedDataInfo.CrosshairColor = ((SolidColorBrush)new BrushConverter().ConvertFromString(obj)).Color;
                // The preview gets the color first, then the profile is saved, and only then does
                // the model receive the color.
                MonitorOverlayPreviewVM.CrosshairPreviewControl.SetCrosshairColor(_appliedDataInfo.CrosshairColor);
                SaveDataToProfile(true);
                _model.SetCrosshairColor(_appliedDataInfo.CrosshairColor);
            }));
        }

        public void FPSAreaClick()
        {
            if (CheckIsOSDOpen())
            {
                RefreshSetting(_appliedDataInfo);
                return;
            }
            // The profile is saved only when the preview's selected area differs from the stored
            // location, but the location is sent to the model either way.
            if (MonitorOverlayPreviewVM.FPSCounterLocationControl.GetCurrentFPSSelectArea() != _appliedDataInfo.FpsCounterLocation)
            {
                _appliedDataInfo.FpsCounterLocation = MonitorOverlayPreviewVM.FPSCounterLocationControl.GetCurrentFPSSelectArea();
                SaveDataToProfile(true);
            }

            _model.SetFPSCounterLocation(_appliedDataInfo.FpsCounterLocation);
        }
        /// <summary>
        /// Only resets the preview location; there is no OSD check, profile save or model call.
        /// </summary>
        void CrosshairResetClicked()
        {
            MonitorOverlayPreviewVM.CrosshairPreviewControl.ResetCrosshairLocation();
        }
        public void FPSColorChanged(string obj)
        {
            if (CheckIsOSDOpen())
            {
                RefreshSetting(_appliedDataInfo);
                return;
            }
            // Parses with KBAdvColorConverter.conv, and the result is still cast to
            // SolidColorBrush.
            _appliedDataInfo.FrameRateCounterColor = ((SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(obj)).Color;
            SaveDataToProfile(true);
            _model.SetFPSCounterColor(_appliedDataInfo.FrameRateCounterColor);
        }
        public void TimerColorChanged(string obj)
        {
            if (CheckIsOSDOpen())
            {
                RefreshSetting(_appliedDataInfo);
                return;
            }
            _appliedDataInfo.TimerColor = ((SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(obj)).Color;

            // The model receives the timer color before the profile is saved.
            _model.SetTimerColor(_appliedDataInfo.TimerColor, _appliedDataInfo.TimerType, true);
            SaveDataToProfile(false);
            ShowCommonButton();
        }
        public void SetTimerAction(object obj)
        {
            if (CheckIsOSDOpen())
            {
                RefreshSetting(_appliedDataInfo);
                return;
            }
            // Enum.Parse throws unless obj's string names a TimerAction member. Only Add1Min,
            // Add10Min and Add60Min change TimerMinute and are saved; every action is sent to the
            // model with the current TimerMinute.
            var timeAction = (TimerAction)Enum.Parse(typeof(TimerAction), obj.ToString());
            if (timeAction == TimerAction.Add1Min
                || timeAction == TimerAction.Add10Min
                || timeAction == TimerAction.Add60Min)
            {
                UpdateTimerMinute(timeAction);
                SaveDataToProfile(false);
                ShowCommonButton();
            }
            _model.SetTimerBehavior(timeAction, _appliedDataInfo.TimerType, true, _appliedDataInfo.TimerMinute);
        }
        void TimerTypeChanged(ComboBoxMenuItem obj)
        {
            // Ignores selection changes while _isRefreshing is set, so nothing is sent or saved
            // during a refresh.
            if (_isRefreshing)
            {
                return;
            }
            if (CheckIsOSDOpen())
            {
                RefreshSetting(_appliedDataInfo);
                return;
            }
            var type = (TimerType)Enum.Parse(typeof(TimerType), obj.MenuSelectedItem.MenuData);
            // The second argument is true only for the ED321CURWQHD product. The model is told the
            // type even if it is unchanged, but the profile is saved only on a change.
            _model.SetTimerType(type, _displayProduct == DisplayProductEnum.ED321CURWQHD, true);
            if (type != _appliedDataInfo.TimerType)
            {
                _appliedDataInfo.TimerType = type;
                SaveDataToProfile(false);
            }

            UpdateOverlayConfiguration();
            ShowCommonButton();
        }
        void MessageChanged(ComboBoxMenuItem obj)
        {
            if (_isRefreshing)
            {
                return;
            }
            if (CheckIsOSDOpen())
            {
                RefreshSetting(_appliedDataInfo);
                return;
            }
            // Convert.ToUInt16 throws for non-numeric text or values above 65535; the result is
            // widened to uint.
            uint value = Convert.ToUInt16(obj.MenuSelectedItem.MenuData);
            _model.SetTimerMessage(value, _appliedDataInfo.TimerType, true);
            if (value != _appliedDataInfo.TimerMessageIndex)
            {
                _appliedDataInfo.TimerMessageIndex = value;
                SaveDataToProfile(false);
            }
            ShowCommonButton();
        }
        public void DynamicCrosshairClicked()
        {
            if (CheckIsOSDOpen())
            {
                RefreshSetting(_appliedDataInfo);
                return;
            }
            // Finds the color button matching the stored static color. If none matches, the
            // handler returns before the model or profile is touched.
            var tempItem = CrosshairColorButtonCollection
                                .Where(i => i.MenuData == _staticCrosshairColor.MenuData)
                                .FirstOrDefault();

            if (tempItem == null)
            {
                return;
            }
            // DynamicCrosshairEnabled is read, not inverted, here. The static color button is
            // checked exactly when it is false, and the same value goes to the model and the
            // profile.
            tempItem.MenuChecked = !DynamicCrosshairEnabled;
            _model.SetDynamicCrosshair(DynamicCrosshairEnabled);
            _appliedDataInfo.DynamicCrosshairEnable = DynamicCrosshairEnabled;
            SaveDataToProfile(true);
        }
    }
}
