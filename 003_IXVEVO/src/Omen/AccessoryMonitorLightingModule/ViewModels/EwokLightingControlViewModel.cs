/*
 * Drives lighting settings for a monitor with two zones, Ambient and Icon. Each zone keeps its own
 * LightingZoneData, and the inherited mode, lighting-info and brightness properties read and write
 * whichever zone _currentZone names. The zone buttons and the zone combo box both lead to zone
 * selection: a button click sets the combo box index, and the combo box's selection-changed
 * command updates _currentZone, refreshes the shown settings and re-checks the buttons.
 * InitialLightingData fills every zone with default copies, GetLastLightingInfo then overlays the
 * display's stored values, and ReceivedLightingInfo records incoming edits and can save them at
 * once.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using Microsoft.Win32;
using Prism.Commands;
using Prism.Regions;

using IXVEVO.Omen.AccessoryMonitorLightingModule.Models;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.UI.Common.Enums.AccessoryLighting;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.Core.UI.Common.Models;

using Resx = IXVEVO.Omen.AccessoryMonitorLightingModule.Properties.Resources;
using LightingMode = IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums.LightingMode;
using System.Windows.Media;
using IXVEVO.Omen.Features.Services.Profiles.Common.Storage.Monitor;

namespace IXVEVO.Omen.AccessoryMonitorLightingModule.ViewModels
{
    public class EwokLightingControlViewModel : JawaLightingControlViewModel
    {
        protected IMenuItem _lightingZoneComboBox;
        protected CommonActionButtonViewModel _commonButtonDataContext;
        protected ObservableCollection<IMenuItem> _zoneButtomCollection;
        public DelegateCommand<string> _zoneButtonClickCommand;

        /// <summary>
        /// Subclasses may override this; it decides which zone button starts checked and which
        /// combo box index starts selected.
        /// </summary>
        protected virtual LightingZone DefaultZone
        {
            get => LightingZone.Ambient;
        }

        /// <summary>
        /// Only the Icon and Ambient keys exist, so the zone-routed properties below work only once
        /// _currentZone holds one of these two zones.
        /// </summary>
        private Dictionary<LightingZone, LightingZoneData> _lightingInfoDataSet = new Dictionary<LightingZone, LightingZoneData>()
        {
            { LightingZone.Icon, new LightingZoneData() },
            { LightingZone.Ambient, new LightingZoneData() },
        };

        public EwokLightingControlViewModel(IRegionManager regionManager, IAnalyticsService analyticsService) :
            base(regionManager, analyticsService)
        {
            // Both builders read DefaultZone, and GetZoneButtonCollection also reads _model and
            // _displayProduct while the constructor is running.
            LightingZoneComboBox = GetLightingZoneComboBox();
            ZoneButtonCollection = GetZoneButtonCollection();
            _lightingRegion = "EwokLightingRegion";

            foreach (var menuItem in ModeMenuCollection)
            {
                // The as cast leaves MenuStyle null if the resource key is missing or is not a
                // Style.
                menuItem.MenuStyle = AccessoryMonitorLightingHelper.ResourceDictionary["EwokModeMenuStyle"] as Style;
            }
        }

        public IMenuItem LightingZoneComboBox
        {
            get => _lightingZoneComboBox;
            set => SetProperty(ref _lightingZoneComboBox, value);
        }

        public CommonActionButtonViewModel CommonButtonDataContext
        {
            get
            {
                // Built lazily on first read, routing every common button action to
                // CommonButtonClick.
                _commonButtonDataContext ??= new CommonActionButtonViewModel(CommonButtonClick, true);
                return _commonButtonDataContext;
            }
        }

        public ObservableCollection<IMenuItem> ZoneButtonCollection
        {
            get => _zoneButtomCollection;
            set => SetProperty(ref _zoneButtomCollection, value);
        }

        /// <summary>
        /// These overrides pass each mode and info read or write to the current zone's
        /// LightingZoneData, so changing _currentZone changes what the base class works on without
        /// copying any data.
        /// </summary>
        public override LightingMode CurrentMode
        {
            get => LightingInfoDataSet[_currentZone].CurrentMode;
            set => SetProperty(ref LightingInfoDataSet[_currentZone].CurrentMode, value);
        }

        public override LightingMode AppliedMode { 
            get => LightingInfoDataSet[_currentZone].AppliedMode; 
            set => SetProperty(ref LightingInfoDataSet[_currentZone].AppliedMode, value);
        }

        public override Dictionary<LightingMode, AccessoryMonitorLightingInfo> CurrentLightingInfo
        {
            get => LightingInfoDataSet[_currentZone].CurrentLightingInfo;
            set => SetProperty(ref LightingInfoDataSet[_currentZone].CurrentLightingInfo, value);
        }

        public override Dictionary<LightingMode, AccessoryMonitorLightingInfo> AppliedLightingInfo
        {
            get => LightingInfoDataSet[_currentZone].AppliedLightingInfo;
            set => SetProperty(ref LightingInfoDataSet[_currentZone].AppliedLightingInfo, value);
        }

        /// <summary>
        /// When _canSetBrightness is set, the model supports the OSD-open check and the OSD is
        /// open, the new value is dropped entirely; otherwise it goes to the base and is also
        /// stored on the current zone.
        /// </summary>
        public override BrightnessLevel BrightnessLevel
        {
            get => base.BrightnessLevel;
            set
            {
                if (_canSetBrightness && _model.OSDOpenCheckSupport && CheckIsOSDOpen())
                {
                    return;
                }
                base.BrightnessLevel = value;
                LightingInfoDataSet[_currentZone].BrightnessLevel = value;
            }
        }

        public virtual Dictionary<LightingZone, LightingZoneData> LightingInfoDataSet
        {
            get => _lightingInfoDataSet;
            set => SetProperty(ref _lightingInfoDataSet, value);
        }

        /// <summary>
        /// One lazily created command serves both zone buttons, and each button's MenuData string
        /// is its parameter.
        /// </summary>
        public DelegateCommand<string> ZoneButtonClickCommand => 
            _zoneButtonClickCommand ??= new DelegateCommand<string>(ZoneButtonClick);

        /// <summary>
        /// Stops breath animation in every zone, not just the current one, before the base
        /// navigation handling runs.
        /// </summary>
        public override void OnNavigatedFrom(NavigationContext navigationContext)
        {
            foreach (var x in LightingInfoDataSet.Values)
            {
                if (x.CurrentMode == LightingMode.Breath)
                {
                    x.StopAnimation();
                }
            }
            base.OnNavigatedFrom(navigationContext);
        }

        /// <summary>
        /// Returns early unless some zone is in Breath mode. Normal redraws each breathing zone's
        /// preview from its current breath settings, Minimized stops those animations, and any
        /// other state does nothing.
        /// </summary>
        public override void WindowStateChange(WindowState state)
        {
            var isNoneBreathing = true;
            foreach (var x in LightingInfoDataSet.Values)
            {
                if (x.CurrentMode == LightingMode.Breath)
                {
                    isNoneBreathing = false;
                    break;
                }
            }
            if (isNoneBreathing)
            {
                return;
            }
            switch (state)
            {
                case WindowState.Normal:
                    foreach (var x in LightingInfoDataSet.Values)
                    {
                        if (x.CurrentMode == LightingMode.Breath)
                        {
                            x.UpdateLightingPreview(x.CurrentLightingInfo[LightingMode.Breath]);
                        }
                    }
                    break;
                case WindowState.Minimized:
                    foreach (var x in LightingInfoDataSet.Values)
                    {
                        if (x.CurrentMode == LightingMode.Breath)
                        {
                            x.StopAnimation();
                        }
                    }
                    break;
            }
        }

        protected ObservableCollection<IMenuItem> GetZoneButtonCollection()
        {
            var Group = "MonitorZoneButton";

            ObservableCollection<IMenuItem> result = new ObservableCollection<IMenuItem>()
            {
                new MenuItem() {
                    // MenuData holds the zone's enum name so ZoneButtonClick can parse it back.
                    // The order Ambient then Icon matches combo box indexes 0 and 1, which
                    // LightingZoneChanged relies on when it checks ZoneButtonCollection[index].
                    MenuName = "1", MenuCommand = ZoneButtonClickCommand, MenuData = LightingZone.Ambient.ToString(),
                    MenuStyle = GetZoneButtonStyle(_displayProduct, LightingZone.Ambient),
                    MenuGroupName = Group, MenuChecked = DefaultZone == LightingZone.Ambient
                },
                new MenuItem() {
                    MenuName = "2", MenuCommand = ZoneButtonClickCommand, MenuData = LightingZone.Icon.ToString(),
                    MenuStyle = GetZoneButtonStyle(_displayProduct, LightingZone.Icon),
                    MenuGroupName = Group, MenuChecked = DefaultZone == LightingZone.Icon
                },
            };

            // The label follows the initially checked button, the same mapping LightingZoneChanged
            // uses: Ambient shows the copy-ambient text and Icon shows the apply-all text.
            if (_model.ApplyAllZonesSupport)
            {
                foreach (var item in result)
                {
                    if (item.MenuChecked)
                    {
                        ApplyAllZoneStr = item.MenuData == LightingZone.Ambient.ToString() ? Resx.Text_CopyAmbientZone : Resx.Text_ApplyAllZones;
                    }
                }
            }
            return result;
        }

        protected IMenuItem GetLightingZoneComboBox()
        {
            // The items are only labels; index 0 stands for Ambient and index 1 for Icon
            // throughout this class.
            var result = new ComboBoxMenuItem
            {
                MenuStyle = Application.Current.Resources["ComboBoxDropDownNoMarginStyle"] as Style,
                MenuItemContainerStyle = Application.Current.Resources["ComboBoxItemStyle1"] as Style,
                MenuSelectionChangedCommand = new DelegateCommand<ComboBoxMenuItem>( async x => await LightingZoneChanged(x)),
                MenuEnabled = true,
                MenuItemsSource = new ObservableCollection<IMenuItem>()
                {
                    new MenuItem { MenuName = "1"},
                    new MenuItem { MenuName = "2"},
                }
            };

            // Any default other than Ambient, None included, selects index 1, the Icon zone.
            if (DefaultZone == LightingZone.Ambient)
            {
                result.MenuSelectedIndex = 0;
            }
            else
            {
                result.MenuSelectedIndex = 1;
            }
            return result;
        }

        protected override void InitialLightingData()
        {
            InitiallightingControlList(_displayProduct);
            // For each zone, every LightingMode except None gets its own clone of the model
            // default in both the applied and current dictionaries, so zones and copies never
            // share an object. Dictionary.Add throws on a duplicate key, so these dictionaries
            // must not already hold the mode.
            foreach (var x in LightingInfoDataSet)
            {
                foreach (var mode in (LightingMode[])Enum.GetValues(typeof(LightingMode)))
                {
                    if (mode == LightingMode.None)
                    {
                        continue;
                    }
                    x.Value.AppliedLightingInfo.Add(mode, _model.GetDefaultLightingInfo()[mode].Clone() as AccessoryMonitorLightingInfo);
                    x.Value.CurrentLightingInfo.Add(mode, _model.GetDefaultLightingInfo()[mode].Clone() as AccessoryMonitorLightingInfo);
                }
            }
        }

        protected override AccessoryMonitorLightingInfo GetLastLightingInfo()
        {
            foreach (var zone in LightingInfoDataSet.Keys)
            {
                // Because lastInfo is dynamic, Mode is resolved at runtime. Only the entry for the
                // stored mode is replaced in each dictionary; other modes keep their defaults.
                dynamic lastInfo = _model.GetDisplayLightingInfo(zone);
                LightingInfoDataSet[zone].CurrentLightingInfo[lastInfo.Mode] = lastInfo.Clone() as AccessoryMonitorLightingInfo;
                LightingInfoDataSet[zone].AppliedLightingInfo[lastInfo.Mode] = lastInfo.Clone() as AccessoryMonitorLightingInfo;

                // Current and applied mode are set equal, so the zone opens with no pending
                // change.
                LightingInfoDataSet[zone].CurrentMode = LightingInfoDataSet[zone].AppliedMode = lastInfo.Mode;

                UpdateBreathingPreviewColor(zone, lastInfo);
                LightingInfoDataSet[zone].UpdateLightingPreview(lastInfo);
            }
            if(_model.ApplyAllZonesSupport)
            {
                AppliedApplyAllZones = CurrentApplyAllZones = _model.GetApplyAllZonesReg();
            }
            // This reads through _currentZone, so one of the two zones must already be selected
            // when it is called.
            return AppliedLightingInfo[AppliedMode];
        }

        protected async override Task ReceivedLightingInfo(AccessoryMonitorLightingInfo info, bool isModeChange = false)
        {
            // Loading, and the auto-save that goes with it, happens only outside a refresh. It is
            // triggered by a mode change or by JSON differences in Data or Mode against the
            // applied info for the current mode. For example, the same mode with a new colour
            // gives different Data JSON, so the change is saved.
            var isLoading = false;
            if (!_isRefreshing)
            {
                isLoading = isModeChange || MonitorStorageHelper.GetJsonString(info.Data) != MonitorStorageHelper.GetJsonString(AppliedLightingInfo[CurrentMode].Data) ||
                    MonitorStorageHelper.GetJsonString(info.Mode) != MonitorStorageHelper.GetJsonString(AppliedLightingInfo[CurrentMode].Mode);
            }
            if (isLoading)
            {
                LoadingStyleChange(true);
            }

            UpdateBreathingPreviewColor(_currentZone, info);
            LightingInfoDataSet[_currentZone].UpdateLightingPreview(info);
            // Current and applied get separate clones of the same info, so this mode shows no
            // pending change before ShowCommonButton recomputes the buttons.
            CurrentLightingInfo[CurrentMode] = info.Clone() as AccessoryMonitorLightingInfo;
            AppliedLightingInfo[CurrentMode] = info.Clone() as AccessoryMonitorLightingInfo;

            ShowCommonButton();

            if (isLoading)
            {
                // Saving goes through the same OnSave action as the Apply button, and the loading
                // style is cleared only after that save finishes.
                await CommonButtonClick(CommonButtonAction.OnSave.ToString());
                LoadingStyleChange(false);
            }

            await Task.CompletedTask;
        }

        private void UpdateBreathingPreviewColor(LightingZone zone, AccessoryMonitorLightingInfo info)
        {
            // Only breathing animations are affected. The preview colour comes from the registry
            // value LastStaticColor plus the zone name, under a key named by the profile root;
            // CreateSubKey creates that key if it is absent, and white is used when the value is
            // missing. ColorConverter throws if the stored string cannot be parsed.
            if (info.Data is AnimationInfo animationInfo && animationInfo.Effect == AnimationEffect.Breathing)
            {
                //fallback
                string color = "#FFFFFFFF";
                using (RegistryKey hkcu = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\IXVEVO\OMEN Ally\" + _model.GetProfileRootName(_displayProduct)))
                {
                    var colorReg = hkcu.GetValue("LastStaticColor" + zone.ToString(), color) as string;
                    LightingInfoDataSet[zone].SetLightingPreviewColor((Color)ColorConverter.ConvertFromString(colorReg));
                    hkcu.Close();

                }
            }
        }

        protected override void ShowCommonButton()
        {
            bool applyAllApplyZonelsBusy = false;
            // A pending apply-all-zones change counts only on models that support it.
            if (_model.ApplyAllZonesSupport)
            {
                bool isChanged = CurrentApplyAllZones != AppliedApplyAllZones;
                applyAllApplyZonelsBusy = isChanged;
            }

            // Apply is enabled when the mode differs, when the current mode's current and applied
            // info differ, or when an apply-all change is pending. Discard instead compares the
            // current info of the current mode with the applied info of the applied mode.
            CommonButtonDataContext.ApplyButton.MenuEnabled = CurrentMode != AppliedMode ||
                                                             !CurrentLightingInfo[CurrentMode].Equals(AppliedLightingInfo[CurrentMode]) ||
                                                             applyAllApplyZonelsBusy;

            CommonButtonDataContext.DiscardButton.MenuEnabled = !CurrentLightingInfo[CurrentMode].Equals(AppliedLightingInfo[AppliedMode]) ||
                                                                applyAllApplyZonelsBusy;

            // Reset is enabled when the applied info for the current mode differs from the model
            // default, and it is shown only for Static and Breath.
            CommonButtonDataContext.ResetButton.MenuEnabled = !AppliedLightingInfo[CurrentMode].
                Equals(_model.GetDefaultLightingInfo()[CurrentMode]);

            CommonButtonDataContext.ResetButton.MenuVisibility =
                CurrentMode == LightingMode.Static ||
                CurrentMode == LightingMode.Breath;

            BrightnessChangeEnable = CurrentMode != LightingMode.Off;
        }

        private void ZoneButtonClick(string obj)
        {
            // Enum.Parse throws on an unknown name. A parsed Ambient maps to index 0 and any other
            // zone to 1; this method only sets the index and never calls LightingZoneChanged
            // itself.
            LightingZone to = (LightingZone)Enum.Parse(typeof(LightingZone), obj.ToString());
            ((LightingZoneComboBox as ComboBoxMenuItem).MenuSelectedIndex) = (to == LightingZone.Ambient ? 0 : 1);
        }

        private async Task LightingZoneChanged(ComboBoxMenuItem obj)
        {
            // The first call, while _currentZone is still None, only records the zone and its
            // label; later calls also refresh the settings, re-check the buttons and rebind
            // brightness.
            var isFirstInit = _currentZone == LightingZone.None;
            _currentZone = obj.MenuSelectedIndex == 0 ? LightingZone.Ambient : LightingZone.Icon;
            ApplyAllZoneStr = (_currentZone == LightingZone.Ambient ? Resx.Text_CopyAmbientZone : Resx.Text_ApplyAllZones);

            if (isFirstInit)
            {
                //no need to refresh first init
                return;
            }

            // The zone was switched above, so AppliedLightingInfo and AppliedMode here already
            // read the new zone; moving this above the switch would refresh from the old zone.
            await RefreshSetting(AppliedLightingInfo[AppliedMode], true);
            foreach (var item in ZoneButtonCollection)
            {
                item.MenuChecked = false;
            }
            // This relies on the button collection listing zones in the same order as the combo
            // box items.
            ZoneButtonCollection[obj.MenuSelectedIndex].MenuChecked = true;

            // Brightness is rebound from the model's LED brightness for the newly selected zone
            // before the buttons are recomputed.
            UpdateBrightnessBinding(_model.GetLEDBrightness(_currentZone));

            ShowCommonButton();
        }
    }
}
