/*
 * Keeps the monitor lighting view's zone selection in step across two controls, a pair of grouped
 * zone buttons and a zone combo box, and reloads lighting settings when the zone, the apply-all
 * option or the active profile changes. A button click only sets the combo box index. The combo
 * handler records the zone, retitles the apply-all text, refreshes settings, re-checks the
 * matching button and rebinds brightness. Profile changes show a loading style on the UI
 * dispatcher until the finish callback refreshes and clears it. Restoring or minimizing the window
 * replays or stops preview animation for lighting sets in system preview mode.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Structs;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.UI.Common.Enums.AccessoryLighting;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.Core.UI.Common.Views;
using IXVEVO.Omen.AccessoryMonitorLightingModule.Views;
using IXVEVO.Omen.AccessoryMonitorLightingModule.Properties;

namespace IXVEVO.Omen.AccessoryMonitorLightingModule.ViewModels
{
    public partial class AccessoryMonitorLightingControlBaseViewModelV2 : AccessoryMonitorBaseViewModel, IOmenWindowEventAware
    {
        /// <summary>
        /// Button order matters: index 0 is Ambient and index 1 is Corner, matching the combo box
        /// indices used by ZoneButtonClick and LightingZoneChanged. Only the button whose zone
        /// equals DefaultZone starts checked.
        /// </summary>
        protected virtual ObservableCollection<IMenuItem> GetZoneButtonCollection()
        {
            string buttonGroup = "MonitorZoneButton";
            var _collection = new ObservableCollection<IMenuItem>() {
                new MenuItem { MenuName = "1", MenuCommand = ZoneButtonClickCommand, MenuData = LightingZone.Ambient.ToString(),
                    MenuStyle = GetZoneButtonStyle(_displayProduct, LightingZone.Ambient), MenuGroupName = buttonGroup, MenuChecked = (DefaultZone== LightingZone.Ambient)?true:false},
                new MenuItem { MenuName = "2", MenuCommand = ZoneButtonClickCommand, MenuData = LightingZone.Corner.ToString(),
                    MenuStyle = GetZoneButtonStyle(_displayProduct, LightingZone.Corner), MenuGroupName =  buttonGroup, MenuChecked = (DefaultZone== LightingZone.Corner)?true:false},
            };
            // With apply-all support, the checked button picks the label: copy-ambient text for
            // Ambient, apply-all text otherwise. If DefaultZone is neither zone, no button is
            // checked and the label is left unchanged.
            if (_model.ApplyAllZonesSupport)
            {
                foreach (var item in _collection)
                {
                    if (item.MenuChecked)
                    {
                        ApplyAllZoneStr = item.MenuData == LightingZone.Ambient.ToString() ? Resources.Text_CopyAmbientZone : Resources.Text_ApplyAllZones;
                    }
                }
     
            }
            return _collection;
        }


        private async Task LightingZoneChanged(ComboBoxMenuItem obj)
        {

            // A _currentZone of None marks the first selection. That call only records the zone
            // and label, and skips the refresh and the button sync.
            var init = _currentZone == LightingZone.None;
            // Any index other than 0 maps to Corner.
            _currentZone = obj.MenuSelectedIndex == 0 ? LightingZone.Ambient : LightingZone.Corner;

            ApplyAllZoneStr = _currentZone == LightingZone.Ambient ? Resources.Text_CopyAmbientZone : Resources.Text_ApplyAllZones;
            if (init)
            {
                return;
            }
            // update current lighting setting
            await RefreshSetting(AppliedLightingInfo[AppliedMode], ApplyAllZonesLighting, true);

            // Unchecking every button and then checking the one at the combo index keeps exactly
            // one button checked. This relies on the buttons using the same 0/1 order as the combo
            // box.
            foreach (var zoneBtn in ZoneButtonCollection)
            {
                zoneBtn.MenuChecked = false;
            }
            ZoneButtonCollection[obj.MenuSelectedIndex].MenuChecked = true;


            UpdateBrightnessBinding(_model.GetLEDBrightness(_currentZone));

            ShowCommonButton();
        }
        protected void UpdateBrightnessBinding(BrightnessLevel level)
        {
            // The flag is cleared first, so anything reading it while BrightnessLevel is assigned
            // sees false.
            _canSetBrightness = false;
            BrightnessLevel = level;
        }

        private void ZoneButtonClick(string obj)
        {
            // For example, "Corner" parses to Corner and sets index 1, and any zone other than
            // Ambient also gives 1. A string that is not a LightingZone name makes Enum.Parse
            // throw.
            var currentIndex = (LightingZone)Enum.Parse(typeof(LightingZone), (obj.ToString()));
            (LightingZoneComboBox as ComboBoxMenuItem).MenuSelectedIndex = (currentIndex == LightingZone.Ambient) ? 0 : 1;
        }
        /// <summary>
        /// Unlike a zone change, this refresh omits the third argument.
        /// </summary>
        protected virtual async Task ApplyAllZonesLightingValueChanged(string obj)
        {
            // for other case
            await RefreshSetting(AppliedLightingInfo[AppliedMode], ApplyAllZonesLighting);
        }
        public virtual void WindowStateChange(WindowState state)
        {
            var canShowPreview = true;
            // The method acts only if at least one lighting set is in SystemPreview mode.
            // Otherwise it returns without looking at the state.
            foreach (var item in LightingInfoDataSet.Values)
            {
                if (item.AppliedMode == LightingMode.SystemPreview)
                {
                    canShowPreview= false;
                }
            }
            if (canShowPreview)
            {
                return;
            }
            // Restoring to Normal replays each such set's preview from its SystemPreview info, and
            // minimizing stops their animation. Maximized is ignored.
            switch (state)
            {
                case System.Windows.WindowState.Normal:
                    foreach (var item in LightingInfoDataSet.Values)
                    {
                        if (item.AppliedMode == LightingMode.SystemPreview)
                        {
                            item.UpdateLightingPreview(item.AppliedLightingInfo[LightingMode.SystemPreview]);
                        }
                    }
                    break;
                case System.Windows.WindowState.Minimized:
                    foreach (var item in LightingInfoDataSet.Values)
                    {
                        if (item.AppliedMode == LightingMode.SystemPreview)
                        {
                            item.StopAnimation();
                        }
                    }
                    break;
            }
        }
        public bool IsBlockWindowClose(OmenWindowCloseArgs args)
        {
            // This view model never blocks the window from closing.
            return false;
        }
        protected override void OnProfileChanged()
        {
            this.LogInfo($"----------[LIGHTING] OnProfileChanged----------");
            // Only an active view with profile support shows the loading style. BeginInvoke queues
            // that change on the application's UI dispatcher.
            if (IsActive && _model.ProfileSupport)
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    LoadingStyleChange(true);
                }));
            }
        }
        protected override void OnProfileChangedFinish()
        {
            if (IsActive && _model.ProfileSupport)
            {
                // The queued lambda sends an event named after the current zone, such as
                // HandleProfileChangedFinish-Ambient. It then waits 200 ms, refreshes the settings
                // and rebinds brightness. Clearing the loading style comes last, so it stays
                // visible until the refresh is done.
                Application.Current.Dispatcher.BeginInvoke(new Action(async () =>
                {
                    var scenarioName = "HandleProfileChangedFinish-" + _currentZone;
                    SendCustomGAEvent(scenarioName);
                    await Task.Delay(200);
                    await RefreshSetting(AppliedLightingInfo[AppliedMode], ApplyAllZonesLighting);
                    UpdateBrightnessBinding(_model.GetLEDBrightness(_currentZone));
                    LoadingStyleChange(false);
                }));
            }
        }
        protected override void ReceiveMessage(object msg)
        {
            if (!IsActive)
                return;
            // The cast yields null for messages that are not PerseusRevMsg, which then go to the
            // base handler; a null SendParameter makes ToString throw.
            if((msg as PerseusRevMsg)?.SendParameter.ToString() == "LightingRefresh")
            {
                // A LightingRefresh message retries navigation only when profiles are unsupported.
                // With profile support it is consumed without action and never reaches the base
                // handler.
                if (_model.ProfileSupport == false)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(async () =>
                    {
                        await DoRetryNavigatedTo();
                    }));    
                }
            }
            else
            {
                base.ReceiveMessage(msg);
            }
        }
    }
}
