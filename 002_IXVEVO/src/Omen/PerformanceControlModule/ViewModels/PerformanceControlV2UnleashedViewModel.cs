/*
 * Runs the Unleashed-mode power page on top of the base performance-control view model. It holds
 * sliders and toggles whose bounds come from PerformanceControlHelper.PlatformSettings, two
 * dialogs that gate applying them, and a fan-cleaning status panel. A user edit to a slider or
 * toggle enables the Apply button. Values pushed from stored settings or pipe messages go through
 * the UpdateXxxByProgram methods, which raise a per-control flag so the shared change callbacks
 * skip enabling Apply. Applying copies slider values into _currentSettingsV1 and calls
 * _fanControlModel.SendReloadSettings, after an optional disclaimer and, when the load line would
 * change, a reboot prompt.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using IXVEVO.Omen.Core.Common.Analytics;
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Common.PerformanceControl;
using IXVEVO.Omen.Core.Common.PowerControl.Enum;
using IXVEVO.Omen.Core.Common.PowerControl.Struct;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.DataStructure.Structs;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.PerformanceControlModule.Enums;
using IXVEVO.Omen.PerformanceControlModule.Models;
using IXVEVO.Omen.PerformanceControlModule.Properties;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Ioc;
using Prism.Regions;

namespace IXVEVO.Omen.PerformanceControlModule.ViewModels
{
    /// <summary>
    /// Adds the Unleashed mode button, the power-settings tab and the cleaning panel to
    /// PerformanceControlV2ViewModel. It shares _currentSettingsV1, _fanControlModel and
    /// WarningDialog with the base class, and overrides UpdateSettings, ReceivePipeMsg,
    /// OnFanModeClick and UpdateCpuUtilInfo to keep the extra controls in step with the settings
    /// the base class loads.
    /// </summary>
    public class PerformanceControlV2UnleashedViewModel : PerformanceControlV2ViewModel
    {
        /// <summary>
        /// Suffix for the watt sliders' labels and value unit; a platform minimum of 35 becomes the
        /// label "35W".
        /// </summary>
        private const string WATT_UNIT = "W";
        /// <summary>
        /// Suffix for the IccMax slider's labels and value unit, used the same way as WATT_UNIT.
        /// </summary>
        private const string AMPERE_UINT = "A";
        /// <summary>
        /// Value unit of the battery drain slider only; that slider's min and max labels are
        /// written out as literal strings.
        /// </summary>
        private const string PERCENTAGE_UNIT = "%";

        #region TAB 1 ================================================
        private ObservableCollection<MenuItem> _thermalControlSubmenus;
        public ObservableCollection<MenuItem> ThermalControlSubmenus
        {
            get
            {
                // Built on the first read while the field is null: two radio items in one group,
                // with the thermal entry checked. Each item sends its enum name as MenuData
                // through ThermalControlSubmenuButtonCommand, which turns it back into
                // CurrentThermalControlSubmenu.
                _thermalControlSubmenus ??= new ObservableCollection<MenuItem>
                {
                    new MenuItem {MenuName = Resources.Text_ThermalSettings, MenuData = ThermalControlSubmenu.ThermalSettings.ToString(), MenuGroupName = "ThermalControlSubmenuGroupName", MenuChecked = true, MenuEnabled = true, MenuAutomationId = "ThermalControlThermalSettingsRadioButton", MenuCommand = ThermalControlSubmenuButtonCommand},
                    new MenuItem {MenuName = Resources.Text_PowerSettings, MenuData = ThermalControlSubmenu.PowerSettings.ToString(), MenuGroupName = "ThermalControlSubmenuGroupName", MenuChecked = false, MenuEnabled = true, MenuAutomationId = "ThermalControlThermalSettingsRadioButton", MenuCommand = ThermalControlSubmenuButtonCommand},
                };

                return _thermalControlSubmenus;
            }
            // Replacing the collection raises change notification; the lazy build in the getter
            // runs again only if null is assigned.
            set => SetProperty(ref _thermalControlSubmenus, value);
        }

        private DelegateCommand<string> _thermalControlSubmenuButtonCommand;
        /// <summary>
        /// Created on first access and reused, so every submenu item binds to the same command
        /// instance.
        /// </summary>
        public DelegateCommand<string> ThermalControlSubmenuButtonCommand =>
            _thermalControlSubmenuButtonCommand ??= new DelegateCommand<string>(ThermalControlSubmenuButtonHandler);

        protected virtual void ThermalControlSubmenuButtonHandler(string menuData)
        {
            // Enum.Parse throws for any string that is not a ThermalControlSubmenu name. The menu
            // items pass ThermalSettings or PowerSettings, so both parse.
            CurrentThermalControlSubmenu = (ThermalControlSubmenu)Enum.Parse(typeof(ThermalControlSubmenu), menuData);
        }

        private ThermalControlSubmenu _currentThermalControlSubmenu;
        /// <summary>
        /// Holds the enum's zero value until a submenu button is clicked; only
        /// ThermalControlSubmenuButtonHandler sets it in this class.
        /// </summary>
        public ThermalControlSubmenu CurrentThermalControlSubmenu
        {
            get => _currentThermalControlSubmenu;
            set => SetProperty(ref _currentThermalControlSubmenu, value);
        }
        #endregion ======================================================

        private bool _isSurfaceTempWarningVisible;
        /// <summary>
        /// Set by UpdateCpuUtilInfo whenever the IR temperature reaches the overheat threshold, and
        /// cleared when there is no reading.
        /// </summary>
        public bool IsSurfaceTempWarningVisible
        {
            get => _isSurfaceTempWarningVisible;
            set => SetProperty(ref _isSurfaceTempWarningVisible, value);
        }

        private DelegateCommand<object> _surfaceTempWarningCommand;
        public DelegateCommand<object> SurfaceTempWarningCommand => _surfaceTempWarningCommand ??= new DelegateCommand<object>(SurfaceTempWarningClick);

        /// <summary>
        /// Reuses the shared WarningDialog. The cleaning-failure paths in ReceivePipeMsg set its
        /// DialogType to None, so it is set back to Warning here before the dialog is shown.
        /// </summary>
        private void SurfaceTempWarningClick(object obj)
        {
            WarningDialog.DialogType = DialogType.Warning;
            WarningDialog.MenuDescription = Resources.Text_SurfaceTempWarning;
            WarningDialog.MenuVisibility = true;
        }

        #region Tab2 ==================================================
        /// <summary>
        /// Intel platforms label the first limit as power limit 1; on other platforms the same
        /// slider is titled SPPT.
        /// </summary>
        public string TitlePowerLimit1 => PerformanceControlHelper.IsIntelPlatform ? Resources.Text_PowerLimit1 : Resources.Text_SPPT;

        private TooltipControlViewModel _tooltipPowerLimit1;
        /// <summary>
        /// Built once, with the same platform choice as TitlePowerLimit1 deciding which tooltip
        /// text is shown.
        /// </summary>
        public TooltipControlViewModel TooltipPowerLimit1 =>
            _tooltipPowerLimit1 ??= new TooltipControlViewModel(PerformanceControlHelper.IsIntelPlatform ?
                Resources.Text_PowerLimit1Tooltip :
                Resources.Text_SPPTTooltip, PopMsgType.Warning)
            {
                TipButton = { MenuAutomationId = "PerformancecontrolPowerLimit1TipButton" }
            };

        private PowerSettingsSliderMenuItem _powerLimit1Slider;
        /// <summary>
        /// Returns the PL1 slider, building it on first read from the platform's Unleashed min and
        /// max.
        /// </summary>
        public PowerSettingsSliderMenuItem PowerLimit1Slider
        {
            get
            {
                // Bounds are read only when the slider is built, so a later change in
                // PlatformSettings does not reach an existing slider unless a new one is assigned
                // through the setter.
                if (_powerLimit1Slider == null)
                {
                    var minPl1 = PerformanceControlHelper.PlatformSettings.UnleashedModeMinPL1;
                    var maxPl1 = PerformanceControlHelper.PlatformSettings.UnleashedModeMaxPL1;

                    // With a platform min of 35 and max of 115, the labels read "35W" and "115W"
                    // and the value moves in 1 W steps.
                    _powerLimit1Slider = new PowerSettingsSliderMenuItem()
                    {
                        MenuEnabled = true,
                        SliderMinName = $"{minPl1}{WATT_UNIT}",
                        SliderMaxName = $"{maxPl1}{WATT_UNIT}",
                        SliderMinValue = minPl1,
                        SliderMaxValue = maxPl1,
                        SliderTickFrequency = 1,
                        SliderValueUnitName = WATT_UNIT,
                        SliderValueChangedCallback = PowerLimit1SliderValueChanged,
                    };
                }

                return _powerLimit1Slider;
            }
            set => SetProperty(ref _powerLimit1Slider, value);
        }

        /// <summary>
        /// Raised only while UpdatePowerLimit1ByProgram assigns the slider, so
        /// PowerLimit1SliderValueChanged can tell pushed values from user drags.
        /// </summary>
        private bool _updatePowerLimit1ByProgram;
        /// <summary>
        /// Keeps PL2 at or above PL1. If PL2 sits at 90 and PL1 moves to 100, PL2 is raised to 100,
        /// and PL2's own callback then checks PL1 and PL4 in turn.
        /// </summary>
        private void PowerLimit1SliderValueChanged(double value)
        {
            if (PowerLimit2Slider.SliderValue < value)
            {
                // A pushed PL1 value pushes PL2 through its flagged updater as well, so the
                // cascade does not enable Apply; the double is truncated to int on the way.
                if (_updatePowerLimit1ByProgram)
                {
                    UpdatePowerLimit2ByProgram((int)value);
                }
                else
                {
                    // On a user change PL2 is assigned directly, so its callback also treats the
                    // raise as a user edit.
                    PowerLimit2Slider.SliderValue = value;
                }
            }

            // Only user edits mark the power settings dirty; programmatic loads leave Apply as
            // UpdatePowerSettings or ApplyPowerSettings set it.
            if (!_updatePowerLimit1ByProgram)
            {
                IsApplyPowerSettingsButtonEnabled = true;
            }
        }

        /// <summary>
        /// Raises the flag only for the duration of the assignment, so any change callback that
        /// runs before the assignment returns sees it set. The flag is then cleared for later user
        /// edits.
        /// </summary>
        protected void UpdatePowerLimit1ByProgram(int value)
        {
            _updatePowerLimit1ByProgram = true;
            PowerLimit1Slider.SliderValue = value;
            _updatePowerLimit1ByProgram = false;
        }

        private TooltipControlViewModel _tooltipPowerLimit2;
        /// <summary>
        /// Built once on first read, with a fixed automation id on its tip button.
        /// </summary>
        public TooltipControlViewModel TooltipPowerLimit2 =>
            _tooltipPowerLimit2 ??= new TooltipControlViewModel(Resources.Text_PowerLimit2Tooltip, PopMsgType.Warning)
            {
                TipButton = { MenuAutomationId = "PerformancecontrolPowerLimit2TipButton" }
            };

        private PowerSettingsSliderMenuItem _powerLimit2Slider;
        /// <summary>
        /// Returns the PL2 slider, built once from the platform's Unleashed PL2 range in 1 W steps.
        /// </summary>
        public PowerSettingsSliderMenuItem PowerLimit2Slider
        {
            get
            {
                if (_powerLimit2Slider == null)
                {
                    var minPl2 = PerformanceControlHelper.PlatformSettings.UnleashedModeMinPL2;
                    var maxPl2 = PerformanceControlHelper.PlatformSettings.UnleashedModeMaxPL2;

                    _powerLimit2Slider = new PowerSettingsSliderMenuItem()
                    {
                        MenuEnabled = true,
                        SliderMinName = $"{minPl2}{WATT_UNIT}",
                        SliderMaxName = $"{maxPl2}{WATT_UNIT}",
                        SliderMinValue = minPl2,
                        SliderMaxValue = maxPl2,
                        SliderTickFrequency = 1,
                        SliderValueUnitName = WATT_UNIT,
                        SliderValueChangedCallback = PowerLimit2SliderValueChanged
                    };
                }

                return _powerLimit2Slider;
            }
            set => SetProperty(ref _powerLimit2Slider, value);
        }

        /// <summary>
        /// Set only inside UpdatePowerLimit2ByProgram, so PL2's callback can tell pushed values
        /// from user drags.
        /// </summary>
        private bool _updatePowerLimit2ByProgram;
        /// <summary>
        /// Keeps PL1 &lt;= PL2 &lt;= PL4. With PL1 at 80 and PL4 at 150, setting PL2 to 60 lowers
        /// PL1 to 60, and setting PL2 to 170 raises PL4 to 170.
        /// </summary>
        private void PowerLimit2SliderValueChanged(double value)
        {
            // PL1 is pulled down to the new PL2, through the flagged updater when this change was
            // itself pushed by code.
            if (PowerLimit1Slider.SliderValue > value)
            {
                if (_updatePowerLimit2ByProgram)
                {
                    UpdatePowerLimit1ByProgram((int)value);
                }
                else
                {
                    PowerLimit1Slider.SliderValue = value;
                }
            }

            // PL4 is pushed up to the new PL2 under the same rule, which keeps PL4 from ending up
            // below PL2.
            if (PowerLimit4Slider.SliderValue < value)
            {
                if (_updatePowerLimit2ByProgram)
                {
                    UpdatePowerLimit4ByProgram((int)value);
                }
                else
                {
                    PowerLimit4Slider.SliderValue = value;
                }
            }

            // A cascade that started from a user edit elsewhere reaches this callback as a direct
            // assignment, so it still enables Apply here.
            if (!_updatePowerLimit2ByProgram)
            {
                IsApplyPowerSettingsButtonEnabled = true;
            }
        }

        /// <summary>
        /// Same pattern as UpdatePowerLimit1ByProgram. A pushed PL2 value can lower PL1 and raise
        /// PL4 without marking the settings dirty.
        /// </summary>
        protected void UpdatePowerLimit2ByProgram(int value)
        {
            _updatePowerLimit2ByProgram = true;
            PowerLimit2Slider.SliderValue = value;
            _updatePowerLimit2ByProgram = false;
        }

        private TooltipControlViewModel _tooltipPowerLimit4;
        /// <summary>
        /// Built once on first read, with its own tip-button automation id.
        /// </summary>
        public TooltipControlViewModel TooltipPowerLimit4 =>
            _tooltipPowerLimit4 ??= new TooltipControlViewModel(Resources.Text_PowerLimit4Tooltip, PopMsgType.Warning)
            {
                TipButton = { MenuAutomationId = "PerformancecontrolPowerLimit4TipButton" }
            };

        private PowerSettingsSliderMenuItem _powerLimit4Slider;
        /// <summary>
        /// Returns the PL4 slider, built once from the platform's Unleashed PL4 range with watt
        /// labels.
        /// </summary>
        public PowerSettingsSliderMenuItem PowerLimit4Slider
        {
            get
            {
                if (_powerLimit4Slider == null)
                {
                    var minPl4 = PerformanceControlHelper.PlatformSettings.UnleashedModeMinPL4;
                    var maxPl4 = PerformanceControlHelper.PlatformSettings.UnleashedModeMaxPL4;

                    _powerLimit4Slider = new PowerSettingsSliderMenuItem()
                    {
                        MenuEnabled = true,
                        SliderMinName = $"{minPl4}{WATT_UNIT}",
                        SliderMaxName = $"{maxPl4}{WATT_UNIT}",
                        SliderMinValue = minPl4,
                        SliderMaxValue = maxPl4,
                        SliderTickFrequency = 1,
                        SliderValueUnitName = WATT_UNIT,
                        SliderValueChangedCallback = PowerLimit4SliderValueChanged
                    };
                }

                return _powerLimit4Slider;
            }
            set => SetProperty(ref _powerLimit4Slider, value);
        }

        /// <summary>
        /// Set only while UpdatePowerLimit4ByProgram assigns the slider.
        /// </summary>
        private bool _updatePowerLimit4ByProgram;
        /// <summary>
        /// Keeps PL2 at or below PL4, and the chain reaches PL1 through PL2's callback. With PL2 at
        /// 60 and PL1 at 55, moving PL4 to 50 lowers PL2 to 50, and PL2's callback then lowers PL1
        /// to 50.
        /// </summary>
        private void PowerLimit4SliderValueChanged(double value)
        {
            if (PowerLimit2Slider.SliderValue > value)
            {
                if (_updatePowerLimit4ByProgram)
                {
                    UpdatePowerLimit2ByProgram((int)value);
                }
                else
                {
                    PowerLimit2Slider.SliderValue = value;
                }
            }

            if (!_updatePowerLimit4ByProgram)
            {
                IsApplyPowerSettingsButtonEnabled = true;
            }
        }

        /// <summary>
        /// Flagged update for PL4, so pushed values and the PL2 changes they trigger leave Apply
        /// untouched.
        /// </summary>
        protected void UpdatePowerLimit4ByProgram(int value)
        {
            _updatePowerLimit4ByProgram = true;
            PowerLimit4Slider.SliderValue = value;
            _updatePowerLimit4ByProgram = false;
        }

        private TooltipControlViewModel _tooltipIccMax;
        /// <summary>
        /// Built once; the text comes from the IccMax tooltip resource.
        /// </summary>
        public TooltipControlViewModel TooltipIccMax =>
            _tooltipIccMax ??= new TooltipControlViewModel(Resources.Text_IccMaxTooltip, PopMsgType.Warning)
            {
                TipButton = { MenuAutomationId = "PerformancecontrolIccMaxTipButton" }
            };

        private PowerSettingsSliderMenuItem _iccMaxSlider;
        /// <summary>
        /// Returns the current-limit slider in amperes, built once from the platform's Unleashed
        /// IccMax range; unlike the power limits it is not coupled to any other slider.
        /// </summary>
        public PowerSettingsSliderMenuItem IccMaxSlider
        {
            get
            {
                if (_iccMaxSlider == null)
                {
                    var minIccMax = PerformanceControlHelper.PlatformSettings.UnleashedModeMinIccMax;
                    var maxIccMax = PerformanceControlHelper.PlatformSettings.UnleashedModeMaxIccMax;

                    _iccMaxSlider = new PowerSettingsSliderMenuItem()
                    {
                        MenuEnabled = true,
                        SliderMinName = $"{minIccMax}{AMPERE_UINT}",
                        SliderMaxName = $"{maxIccMax}{AMPERE_UINT}",
                        SliderMinValue = minIccMax,
                        SliderMaxValue = maxIccMax,
                        SliderTickFrequency = 1,
                        SliderValueUnitName = AMPERE_UINT,
                        SliderValueChangedCallback = IccMaxSliderValueChanged
                    };
                }

                return _iccMaxSlider;
            }
            set => SetProperty(ref _iccMaxSlider, value);
        }

        /// <summary>
        /// Set only while UpdateIccMaxByProgram assigns the slider.
        /// </summary>
        private bool _updateIccMaxByProgram;
        /// <summary>
        /// Has no coupling to other controls; it only marks the settings dirty on user edits.
        /// </summary>
        private void IccMaxSliderValueChanged(double value)
        {
            if (!_updateIccMaxByProgram)
            {
                IsApplyPowerSettingsButtonEnabled = true;
            }
        }

        /// <summary>
        /// Flagged update used when loading stored settings or algorithm state into the IccMax
        /// slider.
        /// </summary>
        protected void UpdateIccMaxByProgram(int value)
        {
            _updateIccMaxByProgram = true;
            IccMaxSlider.SliderValue = value;
            _updateIccMaxByProgram = false;
        }

        private TooltipControlViewModel _tooltipLoadLine;
        /// <summary>
        /// Built once, holding the load-line tooltip text.
        /// </summary>
        public TooltipControlViewModel TooltipLoadLine =>
            _tooltipLoadLine ??= new TooltipControlViewModel(Resources.Text_LoadLineTooltip, PopMsgType.Warning)
            {
                TipButton = { MenuAutomationId = "PerformancecontrolLoadLineTipButton" }
            };

        private LoadLineSliderMenuItem _loadLineSlider;
        /// <summary>
        /// Returns the load-line slider, which has no unit labels.
        /// </summary>
        public LoadLineSliderMenuItem LoadLineSlider
        {
            get
            {
                // Levels run from 1 to LoadLineSupportLevels. Without load-line support the range
                // falls back to 1..2, and the page does not read or write this slider then.
                return _loadLineSlider ??= new LoadLineSliderMenuItem()
                {
                    MenuEnabled = true,
                    SliderMinValue = 1,
                    SliderMaxValue = PerformanceControlHelper.IsLoadLineSupport ? PerformanceControlHelper.LoadLineSupportLevels : 2,
                    SliderTickFrequency = 1,
                    SliderValueChangedCallback = LoadLineSliderValueChanged
                };
            }
            set => SetProperty(ref _loadLineSlider, value);
        }

        /// <summary>
        /// Set only while UpdateLoadLineByProgram assigns the slider.
        /// </summary>
        private bool _updateLoadLineByProgram;
        /// <summary>
        /// Marks settings dirty on user edits. Whether applying needs a reboot is decided later, in
        /// CheckReboot, by comparing this slider with GetLoadLine.
        /// </summary>
        private void LoadLineSliderValueChanged(double value)
        {
            if (!_updateLoadLineByProgram)
            {
                IsApplyPowerSettingsButtonEnabled = true;
            }
        }

        /// <summary>
        /// Flagged update for the load-line level; it is fed from settings.LoadLine only when that
        /// nullable has a value.
        /// </summary>
        protected void UpdateLoadLineByProgram(int value)
        {
            _updateLoadLineByProgram = true;
            LoadLineSlider.SliderValue = value;
            _updateLoadLineByProgram = false;
        }

        private TooltipControlViewModel _tooltipSurfaceTemp;
        /// <summary>
        /// Built once, holding the surface-temperature tooltip text.
        /// </summary>
        public TooltipControlViewModel TooltipSurfaceTemp =>
            _tooltipSurfaceTemp ??= new TooltipControlViewModel(Resources.Text_SurfaceTempTooltip, PopMsgType.Warning)
            {
                TipButton = { MenuAutomationId = "PerformancecontrolSurfaceTempTipButton" }
            };

        private PowerSettingsSliderMenuItem _surfaceTempSlider;
        /// <summary>
        /// Returns the surface-temperature limit slider, built once from the platform's Unleashed
        /// range.
        /// </summary>
        public PowerSettingsSliderMenuItem SurfaceTempSlider
        {
            get
            {
                if (_surfaceTempSlider == null)
                {
                    var minSurfaceTemp = PerformanceControlHelper.PlatformSettings.UnleashedModeMinSurfaceTemp;
                    var maxSurfaceTemp = PerformanceControlHelper.PlatformSettings.UnleashedModeMaxSurfaceTemp;

                    // Labels and value unit use the localized temperature unit rather than a fixed
                    // constant.
                    _surfaceTempSlider = new PowerSettingsSliderMenuItem()
                    {
                        MenuEnabled = true,
                        SliderMinName = $"{minSurfaceTemp}{Resources.Text_Temperature_Unit}",
                        SliderMaxName = $"{maxSurfaceTemp}{Resources.Text_Temperature_Unit}",
                        SliderMinValue = minSurfaceTemp,
                        SliderMaxValue = maxSurfaceTemp,
                        SliderTickFrequency = 1,
                        SliderValueUnitName = Resources.Text_Temperature_Unit,
                        SliderValueChangedCallback = SurfaceTempSliderValueChanged
                    };
                }

                return _surfaceTempSlider;
            }
            set => SetProperty(ref _surfaceTempSlider, value);
        }

        /// <summary>
        /// Set only while UpdateSurfaceTempByProgram assigns the slider.
        /// </summary>
        private bool _updateSurfaceTempByProgram;
        /// <summary>
        /// Only marks the settings dirty. The chosen value becomes the overheat threshold in
        /// UpdateCpuUtilInfo once it is applied to _currentSettingsV1.
        /// </summary>
        private void SurfaceTempSliderValueChanged(double value)
        {
            if (!_updateSurfaceTempByProgram)
            {
                IsApplyPowerSettingsButtonEnabled = true;
            }
        }

        /// <summary>
        /// Flagged update used for stored settings and algorithm state.
        /// </summary>
        protected void UpdateSurfaceTempByProgram(int value)
        {
            _updateSurfaceTempByProgram = true;
            SurfaceTempSlider.SliderValue = value;
            _updateSurfaceTempByProgram = false;
        }

        private PowerSettingsSliderMenuItem _batteryDrainSlider;
        /// <summary>
        /// Returns the fixed 10% to 40% battery drain slider; it is stored as
        /// PerformanceModeMinimumBatteryValue.
        /// </summary>
        public PowerSettingsSliderMenuItem BatteryDrainSlider
        {
            get
            {
                // The range is fixed and not platform-driven. Steps of 5 give seven positions: 10,
                // 15, 20, 25, 30, 35 and 40, and the reset value of 10 is the lowest.
                _batteryDrainSlider ??= new PowerSettingsSliderMenuItem()
                {
                    MenuEnabled = true,
                    SliderMinName = "10%",
                    SliderMaxName = "40%",
                    SliderMinValue = 10,
                    SliderMaxValue = 40,
                    SliderTickFrequency = 5,
                    SliderValueUnitName = PERCENTAGE_UNIT,
                    SliderValueChangedCallback = BatteryDrainSliderValueChanged
                };

                return _batteryDrainSlider;
            }
            set => SetProperty(ref _batteryDrainSlider, value);
        }

        /// <summary>
        /// Set only while UpdateBatteryDrainByProgram assigns the slider.
        /// </summary>
        private bool _updateBatteryDrainByProgram;
        /// <summary>
        /// Battery drain is written into _currentSettingsV1 only when the platform supports TPP;
        /// this callback only marks the page dirty.
        /// </summary>
        private void BatteryDrainSliderValueChanged(double value)
        {
            if (!_updateBatteryDrainByProgram)
            {
                IsApplyPowerSettingsButtonEnabled = true;
            }
        }

        /// <summary>
        /// Flagged update, grouped with the TPP mode and offset in UpdatePowerSettings and
        /// ReceivePipeMsg.
        /// </summary>
        protected void UpdateBatteryDrainByProgram(int value)
        {
            _updateBatteryDrainByProgram = true;
            BatteryDrainSlider.SliderValue = value;
            _updateBatteryDrainByProgram = false;
        }

        /// <summary>
        /// Suppresses the Apply side effect of the TppMode setter while a stored or reported mode
        /// is loaded.
        /// </summary>
        private bool _updateTppModeByProgram;
        protected void UpdateTppModeByProgram(bool value)
        {
            _updateTppModeByProgram = true;
            TppMode = value;
            _updateTppModeByProgram = false;
        }

        private bool _tppMode;
        /// <summary>
        /// Toggles TPP and drives the toggle label and the TPP slider's enabled state.
        /// </summary>
        public bool TppMode
        {
            get => _tppMode;
            set
            {
                // The label and slider state are updated before the value is stored, and on every
                // set, even when the value is unchanged. Reading TppSlider here builds that slider
                // if it does not exist yet.
                PerformanceModeTppToggleName = value ? Core.UI.Common.Properties.Resources.Text_On_LowerCase : Core.UI.Common.Properties.Resources.Text_Off_LowerCase;
                TppSlider.MenuEnabled = value;
                SetProperty(ref _tppMode, value);

                // Any user-originated set enables Apply, whether or not the value changed.
                if (!_updateTppModeByProgram)
                {
                    IsApplyPowerSettingsButtonEnabled = true;
                }
            }
        }

        private PowerSettingsSliderMenuItem _tppSlider;
        /// <summary>
        /// Returns the TPP slider, whose value is an offset in watts above the platform's minimum.
        /// </summary>
        public PowerSettingsSliderMenuItem TppSlider
        {
            get
            {
                if (_tppSlider == null)
                {
                    var minTppValue = 0;
                    // The slider starts at 0 and spans TppMaxValue minus TppMinValue. With a min
                    // of 10 and a max of 35 it runs from "0W" to "25W" in 5 W steps, and the value
                    // is stored as PerformanceModeTppOffset.
                    var maxTppValue = PerformanceControlHelper.PlatformSettings.TppMaxValue - PerformanceControlHelper.PlatformSettings.TppMinValue;

                    _tppSlider = new PowerSettingsSliderMenuItem()
                    {
                        MenuEnabled = true,
                        SliderMinName = $"{minTppValue}{WATT_UNIT}",
                        SliderMaxName = $"{maxTppValue}{WATT_UNIT}",
                        SliderMinValue = minTppValue,
                        SliderMaxValue = maxTppValue,
                        SliderTickFrequency = 5,
                        SliderValueUnitName = WATT_UNIT,
                        SliderValueChangedCallback = TppSliderValueChanged
                    };
                }

                return _tppSlider;
            }
            set => SetProperty(ref _tppSlider, value);
        }

        /// <summary>
        /// Set only while UpdateTppSliderByProgram assigns the slider.
        /// </summary>
        private bool _updateTppSliderByProgram;
        /// <summary>
        /// Only marks the page dirty. When ChangeTppToDynamicBoost is set, the offset is neither
        /// loaded nor saved, so edits here have no stored effect.
        /// </summary>
        private void TppSliderValueChanged(double value)
        {
            if (!_updateTppSliderByProgram)
            {
                IsApplyPowerSettingsButtonEnabled = true;
            }
        }

        /// <summary>
        /// Flagged update for the TPP offset; it is skipped entirely when ChangeTppToDynamicBoost
        /// is set.
        /// </summary>
        protected void UpdateTppSliderByProgram(int value)
        {
            _updateTppSliderByProgram = true;
            TppSlider.SliderValue = value;
            _updateTppSliderByProgram = false;
        }

        private TooltipControlViewModel _tooltipCtgp;
        /// <summary>
        /// Built once, holding the CTGP tooltip text.
        /// </summary>
        public TooltipControlViewModel TooltipCtgp =>
            _tooltipCtgp ??= new TooltipControlViewModel(Resources.Text_CtgpTooltip, PopMsgType.Warning)
            {
                TipButton = { MenuAutomationId = "PerformancecontrolCtgpTipButton" }
            };

        private bool _updateCtgpModeByProgram;
        /// <summary>
        /// Suppresses the Apply side effect of the CtgpMode setter while a stored or reported value
        /// is loaded.
        /// </summary>
        protected void UpdateCtgpModeByProgram(bool value)
        {
            _updateCtgpModeByProgram = true;
            CtgpMode = value;
            _updateCtgpModeByProgram = false;
        }

        private bool _ctgpMode;
        /// <summary>
        /// Toggle for CTGP; the setter updates the on/off label before storing the value.
        /// </summary>
        public bool CtgpMode
        {
            get => _ctgpMode;
            set
            {
                CtgpToggleName = value ? Core.UI.Common.Properties.Resources.Text_On_LowerCase : Core.UI.Common.Properties.Resources.Text_Off_LowerCase;
                SetProperty(ref _ctgpMode, value);

                // As with TppMode, a user set enables Apply even if the value is the same.
                if (!_updateCtgpModeByProgram)
                {
                    IsApplyPowerSettingsButtonEnabled = true;
                }
            }
        }

        private string _ctgpToggleName;
        /// <summary>
        /// Lower-case on/off text shown next to the CTGP toggle, written only by the CtgpMode
        /// setter.
        /// </summary>
        public string CtgpToggleName
        {
            get => _ctgpToggleName;
            set => SetProperty(ref _ctgpToggleName, value);
        }

        /// <summary>
        /// Records which flow is in progress: true after Reset, false after Apply. CheckReboot and
        /// RebootDialogButtonHandler read it later, once a dialog has been answered.
        /// </summary>
        bool _isResetPowerSettings;

        private DelegateCommand _resetPowerSettingsCommand;
        /// <summary>
        /// Lazily created command bound to the reset button.
        /// </summary>
        public DelegateCommand ResetPowerSettingsCommand => _resetPowerSettingsCommand ??= new DelegateCommand(ResetPowerSettingsClick);

        /// <summary>
        /// Reset skips the disclaimer and goes straight to the reboot check, which compares
        /// DefaultLoadLine with the current load line.
        /// </summary>
        private void ResetPowerSettingsClick()
        {
            _isResetPowerSettings = true;
            CheckReboot();
        }

        /// <summary>
        /// Writes the platform defaults into the sliders as plain assignments, not flagged updates,
        /// so the PL coupling callbacks run and Apply is enabled until ApplyPowerSettings disables
        /// it at the end. PL1 is set before PL2 and PL4, so PL1's default may briefly raise PL2
        /// before PL2's own default is assigned.
        /// </summary>
        private void ResetPowerSettings()
        {
            if (PerformanceControlHelper.IsPowerLimit1Support)
            {
                PowerLimit1Slider.SliderValue = PerformanceControlHelper.PlatformSettings.UnleashedModeDefaultPL1;
            }
            if (PerformanceControlHelper.IsPowerLimit2Support)
            {
                PowerLimit2Slider.SliderValue = PerformanceControlHelper.PlatformSettings.UnleashedModeDefaultPL2;
            }
            if (PerformanceControlHelper.IsPowerLimit4Support)
            {
                PowerLimit4Slider.SliderValue = PerformanceControlHelper.PlatformSettings.UnleashedModeDefaultPL4;
            }
            if (PerformanceControlHelper.IsIccMaxSupport)
            {
                IccMaxSlider.SliderValue = PerformanceControlHelper.PlatformSettings.UnleashedModeDefaultIccMax;
            }
            if (PerformanceControlHelper.IsLoadLineSupport)
            {
                LoadLineSlider.SliderValue = PerformanceControlHelper.DefaultLoadLine;
            }
            if (PerformanceControlHelper.IsSurfaceTempSupport)
            {
                SurfaceTempSlider.SliderValue = PerformanceControlHelper.PlatformSettings.UnleashedModeDefaultSurfaceTemp;
            }
            if (PerformanceControlHelper.IsTppSupport)
            {
                // Battery drain goes back to 10, the bottom of its fixed range.
                BatteryDrainSlider.SliderValue = 10;
                TppMode = PerformanceControlHelper.PlatformSettings.TppDefualtMode;
                if (!PerformanceControlHelper.ChangeTppToDynamicBoost)
                    TppSlider.SliderValue = PerformanceControlHelper.DefaultConcurrentTdp - _fanControlModel.TppMinValue;
            }
            if (PerformanceControlHelper.IsCtgpModeSupport)
            {
                // Expects the platform to supply a default whenever CTGP is supported; reading
                // Value on an empty nullable throws.
                CtgpMode = PerformanceControlHelper.PlatformSettings.UnleashedModeDefaultCtgp!.Value;
            }

            // Pushes the defaults just written through the same save and reload path as a normal
            // apply.
            ApplyPowerSettings();
        }

        private bool _isApplyPowerSettingsButtonEnabled;
        /// <summary>
        /// Enabled by user edits in the change callbacks, and disabled by ApplyPowerSettings and at
        /// the start of UpdatePowerSettings.
        /// </summary>
        public bool IsApplyPowerSettingsButtonEnabled
        {
            get => _isApplyPowerSettingsButtonEnabled;
            set => SetProperty(ref _isApplyPowerSettingsButtonEnabled, value);
        }

        private DelegateCommand _applyPowerSettingsCommand;
        /// <summary>
        /// Lazily created command bound to the apply button.
        /// </summary>
        public DelegateCommand ApplyPowerSettingsCommand => _applyPowerSettingsCommand ??= new DelegateCommand(ApplyPowerSettingsClick);

        /// <summary>
        /// Apply flow: show the disclaimer unless the user has opted out, then check whether the
        /// new load line needs a reboot.
        /// </summary>
        private void ApplyPowerSettingsClick()
        {
            // Clears the reset flag so a later reboot-dialog answer applies the slider values
            // rather than the defaults.
            _isResetPowerSettings = false;

            if (_currentSettingsV1.DontShowUnleashedModeDisclaimerAgain)
            {
                CheckReboot();
            }
            else
            {
                // The dialog's Ok handler continues to CheckReboot; Cancel only hides it and
                // leaves the edits pending.
                DisclaimerDialog.MenuVisibility = true;
            }
        }

        /// <summary>
        /// Picks the comparison for the current flow. A reset compares DefaultLoadLine, and an
        /// apply compares the slider with the live load line. If they differ, the reboot dialog is
        /// shown and saving waits for its answer; otherwise the reboot banner is hidden and the
        /// settings are saved at once.
        /// </summary>
        private void CheckReboot()
        {
            if (_isResetPowerSettings)
            {
                if (NeedRebootForDefaultSettings)
                {
                    RebootDialog.DialogContent.MenuVisibility = true;
                }
                else
                {
                    IsRebootWarningVisible = false;
                    ResetPowerSettings();
                }
            }
            else
            {
                if (NeedRebootForSliderValues)
                {
                    RebootDialog.DialogContent.MenuVisibility = true;
                }
                else
                {
                    IsRebootWarningVisible = false;
                    ApplyPowerSettings();
                }
            }
        }

        /// <summary>
        /// Copies each supported control into the shared _currentSettingsV1, truncating slider
        /// doubles to int; with 1 W ticks the values are whole numbers already. Unsupported
        /// features keep their previous stored values. It then asks _fanControlModel to reload the
        /// settings and disables Apply.
        /// </summary>
        private void ApplyPowerSettings()
        {
            if (PerformanceControlHelper.IsPowerLimit1Support)
            {
                _currentSettingsV1.PowerLimit1 = (int)PowerLimit1Slider.SliderValue;
            }
            if (PerformanceControlHelper.IsPowerLimit2Support)
            {
                _currentSettingsV1.PowerLimit2 = (int)PowerLimit2Slider.SliderValue;
            }
            if (PerformanceControlHelper.IsPowerLimit4Support)
            {
                _currentSettingsV1.PowerLimit4 = (int)PowerLimit4Slider.SliderValue;
            }
            if (PerformanceControlHelper.IsIccMaxSupport)
            {
                _currentSettingsV1.IccMax = (int)IccMaxSlider.SliderValue;
            }
            if (PerformanceControlHelper.IsLoadLineSupport)
            {
                _currentSettingsV1.LoadLine = (int)LoadLineSlider.SliderValue;
            }
            if (PerformanceControlHelper.IsSurfaceTempSupport)
            {
                _currentSettingsV1.SurfaceTemp = (int)SurfaceTempSlider.SliderValue;
            }
            if (PerformanceControlHelper.IsTppSupport)
            {
                _currentSettingsV1.PerformanceModeMinimumBatteryValue = (int)BatteryDrainSlider.SliderValue;
                _currentSettingsV1.PerformanceModeTppMode = TppMode;
                // The TPP offset is stored only when the slider is in use, matching how
                // UpdatePowerSettings loads it.
                if (!PerformanceControlHelper.ChangeTppToDynamicBoost)
                    _currentSettingsV1.PerformanceModeTppOffset = (int)TppSlider.SliderValue;
            }
            if (PerformanceControlHelper.IsCtgpModeSupport)
            {
                _currentSettingsV1.CtgpMode = CtgpMode;
            }
            // The second argument follows PL1 support.
            _fanControlModel.SendReloadSettings(true, PerformanceControlHelper.IsPowerLimit1Support);
            IsApplyPowerSettingsButtonEnabled = false;
        }
        #endregion ======================================================

        #region Disclaimer Dialog
        private AlertDialogMenuItem _disclaimerDialog;
        /// <summary>
        /// Built once: the description joins several resource strings with line breaks, and the
        /// dialog has Ok, Cancel and a don't-show-again checkbox. Both handlers are wired through
        /// MenuCommand and MenuObjCommand.
        /// </summary>
        public AlertDialogMenuItem DisclaimerDialog => _disclaimerDialog ??= new AlertDialogMenuItem()
        {
            DialogType = DialogType.Alert,
            MenuDescription = Resources.Text_UnleashedModeDisclaimerDialogDescription1 +
            "\n\n" + Resources.Text_ExtremeModeDialogDescription2 +
            "\n" + Resources.Text_ExtremeModeDialogDescription3 +
            "\n" + Resources.Text_ExtremeModeDialogDescription4 +
            "\n" + Resources.Text_ExtremeModeDialogDescription5 +
            "\n" + Resources.Text_ExtremeModeDialogDescription6 +
            "\n\n" + Resources.Text_ExtremeModeDialogDescription7 +
            "\n" + Resources.Text_ExtremeModeDialogDescription8 +
            "\n" + Resources.Text_ExtremeModeDialogDescription9,
            MenuWidth = 600,
            MenuVisibility = false,
            MenuCommand = DisclaimerDialogButtonCommand,
            MenuObjCommand = DisclaimerDontShowAgainButtonCommand,
            MenuAutomationId = "UnleashedModeDisclaimerOkButton",
            MenuAutomationId2 = "UnleashedModeDisclaimerCancelButton",
            HasCancelButton = true,
            HasDontShowAgainCheckbox = true
        };

        private DelegateCommand<string> _disclaimerDialogButtonCommand;
        /// <summary>
        /// Lazily created command carrying the name of the pressed button.
        /// </summary>
        public DelegateCommand<string> DisclaimerDialogButtonCommand =>
            _disclaimerDialogButtonCommand ??= new DelegateCommand<string>(DisclaimerDialogButtonHandler);

        /// <summary>
        /// Hides the dialog for any button. Only Ok continues to CheckReboot, and
        /// _isResetPowerSettings is false there because only ApplyPowerSettingsClick opens this
        /// dialog.
        /// </summary>
        protected virtual void DisclaimerDialogButtonHandler(string buttonAction)
        {
            DisclaimerDialog.MenuVisibility = false;
            if (buttonAction == CommonButtonAction.Ok.ToString())
            {
                CheckReboot();
            }
        }

        private DelegateCommand<object> _disclaimerDontShowAgainButtonCommand;
        /// <summary>
        /// Lazily created command that receives the checkbox control itself as its parameter.
        /// </summary>
        public DelegateCommand<object> DisclaimerDontShowAgainButtonCommand =>
            _disclaimerDontShowAgainButtonCommand ??= new DelegateCommand<object>(DisclaimerDontShowAgainButtonHandler);

        /// <summary>
        /// Stores the checkbox state on _currentSettingsV1 immediately. ApplyPowerSettingsClick
        /// reads it on the next click to skip the disclaimer.
        /// </summary>
        protected virtual void DisclaimerDontShowAgainButtonHandler(object obj)
        {
            var checkBox = obj as System.Windows.Controls.CheckBox;
            _currentSettingsV1.DontShowUnleashedModeDisclaimerAgain = (bool)checkBox!.IsChecked!;
        }

        #endregion Disclaimer

        #region Reboot Dialog
        /// <summary>
        /// True when load-line control exists and the platform default differs from the live level;
        /// used by the reset flow.
        /// </summary>
        private bool NeedRebootForDefaultSettings
        {
            get => PerformanceControlHelper.IsLoadLineSupport &&
                !(PerformanceControlHelper.DefaultLoadLine == PerformanceControlHelper.GetLoadLine());
        }

        /// <summary>
        /// True when the slider's level differs from the live one; used by the apply flow. A slider
        /// at 3 with GetLoadLine returning 2 needs a reboot.
        /// </summary>
        private bool NeedRebootForSliderValues
        {
            get => PerformanceControlHelper.IsLoadLineSupport
                    && !(LoadLineSlider.SliderValue == PerformanceControlHelper.GetLoadLine());
        }

        /// <summary>
        /// Compares the saved level with the live one; used on navigation to decide whether a
        /// reboot is still pending.
        /// </summary>
        private bool NeedRebootForCurrentSettings
        {
            get => PerformanceControlHelper.IsLoadLineSupport &&
                !(_currentSettingsV1.LoadLine == PerformanceControlHelper.GetLoadLine());
        }

        private CommonConfirmDialogViewModel _rebootDialog;
        /// <summary>
        /// Built once. The dialog is created first and then customised with a blue header, a
        /// warning icon and reboot text.
        /// </summary>
        public CommonConfirmDialogViewModel RebootDialog
        {
            get
            {
                if (_rebootDialog == null)
                {
                    _rebootDialog = new CommonConfirmDialogViewModel()
                    {
                        CallbackCommand = new DelegateCommand<string>(RebootDialogButtonHandler)
                    };

                    (_rebootDialog.HeaderItem as CommonConfirmDialogHeaderViewModel)!.HeaderBackgroundType = HeaderBackgroundTypes.HeaderBlueGround;
                    _rebootDialog.HeaderItem.MenuData = "/IXVEVO.Omen.Core.UI.Common;component/Assets/2023-Icons/2023-Warrning.png";
                    _rebootDialog.HeaderItem.MenuName = Core.UI.Common.Properties.Resources.Text_Warning_Capital;

                    _rebootDialog.DialogContent.MenuName = IXVEVO.Omen.PerformanceControlModule.Properties.Resources.Text_RebootDescription;
                    // Relabels the second button as "reboot now" and adds a "reboot later" button
                    // carrying the Cancel action, unless there are already three buttons. Both
                    // buttons call RebootDialogButtonHandler.
                    if (_rebootDialog.ButtonCollection.Count != 3)
                    {
                        _rebootDialog.ButtonCollection[1].MenuName = Core.UI.Common.Properties.Resources.Text_REBOOT_NOW_UPPER;
                        _rebootDialog.ButtonCollection.Add(new MenuItem()
                        {
                            MenuName = Core.UI.Common.Properties.Resources.Text_REBOOT_LATER_UPPER,
                            MenuData = CommonButtonAction.Cancel.ToString(),
                            MenuStyle = System.Windows.Application.Current?.Resources["StyleBIOSOCApplyButton"] as Style,
                            MenuCommand = new DelegateCommand<string>(RebootDialogButtonHandler),
                            MenuVisibility = true
                        });
                    }

                    _rebootDialog.TextBorderMaxWidth = 600;
                }
                return _rebootDialog;
            }
        }

        /// <summary>
        /// Close dismisses the dialog without saving anything. Any other button first saves, either
        /// the defaults or the slider values depending on _isResetPowerSettings. "Reboot later"
        /// (Cancel) then shows the pending-reboot banner, and any remaining action reboots at once,
        /// so settings are always saved before the reboot request.
        /// </summary>
        private void RebootDialogButtonHandler(string obj)
        {
            if (obj != CommonButtonAction.Close.ToString())
            {
                if (_isResetPowerSettings)
                {
                    ResetPowerSettings();
                }
                else
                {
                    ApplyPowerSettings();
                }

                if (obj == CommonButtonAction.Cancel.ToString())
                {
                    IsRebootWarningVisible = true;
                }
                else
                {
                    UtilitySingleton.Instance.RebootSystem();
                }
            }
            // Hidden in every case, including after a reboot has been requested.
            RebootDialog.DialogContent.MenuVisibility = false;
        }
        #endregion

        #region Reboot Warning Dialog
        private bool _isRebootWarningVisible;
        /// <summary>
        /// Banner telling the user that a reboot is pending. CheckReboot clears it, "reboot later"
        /// sets it, and OnNavigatedTo recomputes it from the saved load line.
        /// </summary>
        public bool IsRebootWarningVisible
        {
            get => _isRebootWarningVisible;
            set => SetProperty(ref _isRebootWarningVisible, value);
        }

        private DelegateCommand _rebootButtonCommand;
        public DelegateCommand RebootButtonCommand =>
                _rebootButtonCommand ?? (_rebootButtonCommand = new DelegateCommand(RebootButtonClick));

        /// <summary>
        /// The banner's reboot button, which requests a reboot directly without saving anything
        /// further.
        /// </summary>
        private void RebootButtonClick()
        {
            UtilitySingleton.Instance.RebootSystem();
        }

        private DelegateCommand _rebootWarningCloseCommand;
        public DelegateCommand RebootWarningCloseCommand =>
                _rebootWarningCloseCommand ?? (_rebootWarningCloseCommand = new DelegateCommand(RebootWarningCloseClick));

        /// <summary>
        /// Only hides the banner; the pending load-line change stays saved.
        /// </summary>
        private void RebootWarningCloseClick()
        {
            IsRebootWarningVisible = false;
        }
        #endregion

        #region CleanCreek
        private bool _updateIsAutoCleanCreekDisabledByProgram;
        /// <summary>
        /// Loads the stored value without sending a reload, which the setter would otherwise do for
        /// user changes.
        /// </summary>
        protected void UpdateIsAutoCleanCreekDisabledByProgram(bool value)
        {
            _updateIsAutoCleanCreekDisabledByProgram = true;
            IsAutoCleanCreekDisabled = value;
            _updateIsAutoCleanCreekDisabledByProgram = false;
        }

        private bool _isAutoCleanCreekDisabled;
        public bool IsAutoCleanCreekDisabled
        {
            get => _isAutoCleanCreekDisabled;
            // Unlike the power sliders, this toggle takes effect at once. It writes to
            // _currentSettingsV1 and, for user changes, sends a reload, without using Apply.
            set
            {
                _currentSettingsV1.IsAutoCleanCreekDisabled = value;
                SetProperty(ref _isAutoCleanCreekDisabled, value);

                if (!_updateIsAutoCleanCreekDisabledByProgram)
                {
                    _fanControlModel.SendReloadSettings(true, false);
                }
            }
        }

        /// <summary>
        /// Assigned once in the constructor rather than built lazily like the other tooltips.
        /// </summary>
        public TooltipControlViewModel TooltipCleanCreek { get; set; }

        private DelegateCommand<object> _manualCleanCreekCommand;

        public DelegateCommand<object> ManualCleanCreekCommand =>
            _manualCleanCreekCommand ??= new DelegateCommand<object>(ManualCleanCreekButtonHandler);

        /// <summary>
        /// Only starts the run. Progress and completion arrive later as CleanCreekReport pipe
        /// messages, which move ManualCleanCreekState.
        /// </summary>
        private void ManualCleanCreekButtonHandler(object obj)
        {
            _fanControlModel.SendManualCleanCreek();
        }

        private Visibility _cleanCreekStartButtonVisibility;
        public Visibility CleanCreekStartButtonVisibility
        {
            get => _cleanCreekStartButtonVisibility;
            set => SetProperty(ref _cleanCreekStartButtonVisibility, value);
        }

        private Visibility _cleanCreekCompleteButtonVisibility;
        public Visibility CleanCreekCompleteButtonVisibility
        {
            get => _cleanCreekCompleteButtonVisibility;
            set => SetProperty(ref _cleanCreekCompleteButtonVisibility, value);
        }

        private Visibility _cleanCreekProgressBarVisibility;
        public Visibility CleanCreekProgressBarVisibility
        {
            get => _cleanCreekProgressBarVisibility;
            set => SetProperty(ref _cleanCreekProgressBarVisibility, value);
        }

        private CleanCreekStatus _manualCleanCreekState;

        /// <summary>
        /// Setting the state shows exactly one of start button, progress bar and done button. Ready
        /// and Done also reset the progress to 0, while InProgress keeps it for the pipe handler to
        /// update. Only the derived properties raise change notifications; the state field is
        /// stored last without one.
        /// </summary>
        public CleanCreekStatus ManualCleanCreekState
        {
            get => _manualCleanCreekState;

            set
            {
                switch (value)
                {
                    case CleanCreekStatus.ReverseFanReady:
                        CleanCreekStartButtonVisibility = Visibility.Visible;
                        CleanCreekProgressBarVisibility = Visibility.Hidden;
                        CleanCreekCompleteButtonVisibility = Visibility.Hidden;
                        CleanCreekProgressBarValue = 0;
                        break;
                    case CleanCreekStatus.ReverseFanInProgress:
                        CleanCreekStartButtonVisibility = Visibility.Hidden;
                        CleanCreekProgressBarVisibility = Visibility.Visible;
                        CleanCreekCompleteButtonVisibility = Visibility.Hidden;
                        break;
                    case CleanCreekStatus.ReverseFanDone:
                        CleanCreekStartButtonVisibility = Visibility.Hidden;
                        CleanCreekProgressBarVisibility = Visibility.Hidden;
                        CleanCreekCompleteButtonVisibility = Visibility.Visible;
                        CleanCreekProgressBarValue = 0;
                        break;
                    // Other statuses are stored, but the visibilities are left as they were.
                    default:
                        break;
                }

                _manualCleanCreekState = value;
            }
        }


        private double _cleanCreekProgressBarValue = 0;

        public double CleanCreekProgressBarValue
        {
            get => _cleanCreekProgressBarValue;
            set => SetProperty(ref _cleanCreekProgressBarValue, value);
        }
        #endregion

        /// <summary>
        /// Builds the cleaning tooltip and sets the Ready state, so the start button is visible and
        /// the progress bar hidden before any report arrives.
        /// </summary>
        public PerformanceControlV2UnleashedViewModel(IFanControlModel fanControlModel) : base(fanControlModel)
        {
            TooltipCleanCreek = new TooltipControlViewModel(Resources.Text_CleanCreekToolTip, PopMsgType.Warning)
            {
                TipButton = { MenuAutomationId = "PerformancecontrolCleanCreekTipButton" }
            };

            ManualCleanCreekState = CleanCreekStatus.ReverseFanReady;
        }

        /// <summary>
        /// Pushes a settings object into the controls through the flagged updaters, so loading
        /// never enables Apply. With saveLocalSettings the same values are also copied into
        /// _currentSettingsV1. Nullable load-line and TPP-offset values are skipped when empty,
        /// which leaves those sliders unchanged.
        /// </summary>
        private void UpdatePowerSettings(PerformanceControlSettingsV1 settings, bool saveLocalSettings = false)
        {
            // Cleared first, so a load discards any pending user edits from the Apply button's
            // point of view.
            IsApplyPowerSettingsButtonEnabled = false;

            if (PerformanceControlHelper.IsPowerLimit1Support)
            {
                // PL1 is pushed before PL2 and PL4. With PL2 showing 90, a stored PL1 of 100 first
                // raises PL2 to 100, and PL2 then takes its own stored value.
                UpdatePowerLimit1ByProgram(settings.PowerLimit1);
                if (saveLocalSettings)
                {
                    _currentSettingsV1.PowerLimit1 = settings.PowerLimit1;
                }
            }
            if (PerformanceControlHelper.IsPowerLimit2Support)
            {
                UpdatePowerLimit2ByProgram(settings.PowerLimit2);
                if (saveLocalSettings)
                {
                    _currentSettingsV1.PowerLimit2 = settings.PowerLimit2;
                }
            }
            if (PerformanceControlHelper.IsPowerLimit4Support)
            {
                UpdatePowerLimit4ByProgram(settings.PowerLimit4);
                if (saveLocalSettings)
                {
                    _currentSettingsV1.PowerLimit4 = settings.PowerLimit4;
                }
            }
            if (PerformanceControlHelper.IsIccMaxSupport)
            {
                UpdateIccMaxByProgram(settings.IccMax);
                if (saveLocalSettings)
                {
                    _currentSettingsV1.IccMax = settings.IccMax;
                }
            }
            if (PerformanceControlHelper.IsLoadLineSupport)
            {
                if (settings.LoadLine.HasValue)
                {
                    UpdateLoadLineByProgram(settings.LoadLine.Value);
                    if (saveLocalSettings)
                    {
                        _currentSettingsV1.LoadLine = settings.LoadLine;
                    }
                }
            }
            if (PerformanceControlHelper.IsSurfaceTempSupport)
            {
                UpdateSurfaceTempByProgram(settings.SurfaceTemp);
                if (saveLocalSettings)
                {
                    _currentSettingsV1.SurfaceTemp = settings.SurfaceTemp;
                }
            }
            if (PerformanceControlHelper.IsTppSupport)
            {
                UpdateBatteryDrainByProgram(settings.PerformanceModeMinimumBatteryValue);
                if (saveLocalSettings)
                {
                    _currentSettingsV1.PerformanceModeMinimumBatteryValue = settings.PerformanceModeMinimumBatteryValue;
                }
                UpdateTppModeByProgram(settings.PerformanceModeTppMode);
                if (saveLocalSettings)
                {
                    _currentSettingsV1.PerformanceModeTppMode = settings.PerformanceModeTppMode;
                }
                if (!PerformanceControlHelper.ChangeTppToDynamicBoost)
                {
                    if (settings.PerformanceModeTppOffset.HasValue)
                    {
                        UpdateTppSliderByProgram(settings.PerformanceModeTppOffset.Value);
                        if (saveLocalSettings)
                        {
                            _currentSettingsV1.PerformanceModeTppOffset = settings.PerformanceModeTppOffset;
                        }
                    }
                }
            }
            if (PerformanceControlHelper.IsCtgpModeSupport)
            {
                UpdateCtgpModeByProgram(settings.CtgpMode);
                if (saveLocalSettings)
                {
                    _currentSettingsV1.CtgpMode = settings.CtgpMode;
                }
            }
        }

        /// <summary>
        /// Builds the four mode buttons (Eco, Balanced, Performance, Unleashed) in one radio group.
        /// Icons come from application resources as strings, and descriptions come from
        /// SupportModeDescriptions. Only the Default button gets true as its second argument, and
        /// only Eco gets a custom submenu style.
        /// </summary>
        public override ObservableCollection<FanModeButton<PerformanceMode>> GetFanModeCollection()
        {
            var dict = PerformanceControlHelper.SupportModeDescriptions;

            var ecoModeButton = CreateFanModeButton(PerformanceMode.Eco, false, Core.Common.Properties.Resources.Text_ECO, dict[PerformanceModeOnUI.Eco],
                ((ImageSource)Application.Current.FindResource("EcoModeIcon_unselected")).ToString(),
                ((ImageSource)Application.Current.FindResource("EcoModeIcon_selected")).ToString(),
                ((ImageSource)Application.Current.FindResource("EcoModeIcon_disabled")).ToString(),
                group: "FanModeBtn",
                isEnabled: true,
                automationId: "PerformancecontrolPowerEcoButton", subMenuItemStyle: Application.Current.Resources["PerformanceControlFanModeSubMenuEcoModeCheckbox"] as Style);

            var defaultModeButton = CreateFanModeButton(PerformanceMode.Default, true, Core.Common.Properties.Resources.Text_Balanced, dict[PerformanceModeOnUI.Balanced],
                ((ImageSource)Application.Current.FindResource("DefaultModeIcon_unselected")).ToString(),
                ((ImageSource)Application.Current.FindResource("DefaultModeIcon_selected")).ToString(),
                ((ImageSource)Application.Current.FindResource("DefaultModeIcon_disabled")).ToString(),
                group: "FanModeBtn",
                isEnabled: true,
            automationId: "PerformancecontrolPowerBalancedButton");

            var performanceModeButton = CreateFanModeButton(PerformanceMode.Performance, false, Core.Common.Properties.Resources.Text_Performance, dict[PerformanceModeOnUI.Performance],
                ((ImageSource)Application.Current.FindResource("PerformanceModeIcon_unselected")).ToString(),
                ((ImageSource)Application.Current.FindResource("PerformanceModeIcon_selected")).ToString(),
                ((ImageSource)Application.Current.FindResource("PerformanceModeIcon_disabled")).ToString(),
                group: "FanModeBtn",
                isEnabled: true,
            automationId: "PerformancecontrolPowerPerformanceButton");

            // The Unleashed button uses the Extreme description and the Extreme icons.
            var unleashedModeButton = CreateFanModeButton(PerformanceMode.Unleashed, false, Core.Common.Properties.Resources.Text_Unleashed, dict[PerformanceModeOnUI.Extreme],
                ((ImageSource)Application.Current.FindResource("ExtremeModeIcon_unselected")).ToString(),
                ((ImageSource)Application.Current.FindResource("ExtremeModeIcon_selected")).ToString(),
                ((ImageSource)Application.Current.FindResource("ExtremeModeIcon_disabled")).ToString(),
                group: "FanModeBtn",
                isEnabled: true,
            automationId: "PerformancecontrolPowerUnleashedButton");

            var fanModeCollection = new ObservableCollection<FanModeButton<PerformanceMode>>
                {
                    ecoModeButton,
                    defaultModeButton,
                    performanceModeButton,
                    unleashedModeButton,
                };

            return fanModeCollection;
        }

        /// <summary>
        /// Adds an Unleashed line after the base text, using the same Extreme description as the
        /// mode button.
        /// </summary>
        public override string PowerModeString => base.PowerModeString + $"\n\n {Core.Common.Properties.Resources.Text_Unleashed} - {PerformanceControlHelper.SupportModeDescriptions[PerformanceModeOnUI.Extreme]}";

        /// <summary>
        /// After the base class handles the click, the power controls are reloaded from the current
        /// settings whenever the resulting mode is Unleashed, with no local save because the source
        /// is _currentSettingsV1 itself.
        /// </summary>
        protected override void OnFanModeClick(object obj)
        {
            base.OnFanModeClick(obj);
            // Always update when Unleashed mode
            if (_currentSettingsV1.Mode == PerformanceMode.Unleashed)
            {
                UpdatePowerSettings(_currentSettingsV1);
            }
        }

        /// <summary>
        /// Applies the mode and fan fields through the base class, then loads the power controls
        /// and saves them locally, then the cleaning toggle if supported.
        /// </summary>
        protected override void UpdateSettings(PerformanceControlSettingsV1 settings)
        {
            ApplySettings(settings.Mode, settings.ThermalControl, settings.FanSpeed, settings.CustomFanCurve,
                settings.PerformanceModeTppMode, settings.PerformanceModeTppOffset, settings.PerformanceModeMinimumBatteryValue);

            UpdatePowerSettings(settings, true);

            if (PerformanceControlHelper.IsCleanCreekSupport)
            {
                UpdateIsAutoCleanCreekDisabledByProgram(settings.IsAutoCleanCreekDisabled);
            }
        }

        /// <summary>
        /// On Unleashed-capable platforms, shows the IR surface temperature and colours it. A
        /// reading of -1 means no reading, which gives the normal colour and hides the warning.
        /// Otherwise a reading at or above the threshold shows the overheating colour and the
        /// warning, and a lower reading shows the warning colour.
        /// </summary>
        protected override async Task UpdateCpuUtilInfo()
        {
            if (PerformanceControlHelper.IsUnleashedModeSupport)
            {
                ((MenuItem)_cpuUtilInfo).MenuData = _irTempData.TemperatureString;
                if (_irTempData.TemperatureInt == -1)
                {
                    _cpuUtilInfo.MenuForeground = SystemPerformanceHelper.TemeratureColor[TemperatureState.Normal];
                    IsSurfaceTempWarningVisible = false;
                }
                else
                {
                    var overheatThreshold = 100;
                    // In Unleashed mode with a positive surface limit, the user's limit is the
                    // threshold. With SurfaceTemp 48, a reading of 50 gives the overheating colour
                    // and a reading of 47 the warning colour.
                    if (PerformanceControlHelper.IsSurfaceTempSupport && _currentSettingsV1.Mode == PerformanceMode.Unleashed && _currentSettingsV1.SurfaceTemp > 0)
                    {
                        overheatThreshold = _currentSettingsV1.SurfaceTemp;
                    }
                    else
                    {
                        // Otherwise the platform threshold for the sensor that matches the current
                        // mode is used.
                        var sensorIndex = PerformanceControlHelper.GetIrSensorIndex(_currentSettingsV1.Mode);
                        overheatThreshold = PerformanceControlHelper.PlatformSettings.IrOverheatThreshold[sensorIndex];
                    }
                    var bOverThreshold = _irTempData.TemperatureInt >= overheatThreshold;
                    _cpuUtilInfo.MenuForeground = bOverThreshold ? SystemPerformanceHelper.TemeratureColor[TemperatureState.Overheating] : SystemPerformanceHelper.TemeratureColor[TemperatureState.Warning];
                    IsSurfaceTempWarningVisible = bOverThreshold;
                }
            }
            else
            {
                // Platforms without Unleashed support keep the base CPU-utilisation display.
                await base.UpdateCpuUtilInfo();
            }
        }

        protected override void ReceivePipeMsg(object obj)
        {
            // Casts the received message and reads its PerformanceControlMsg payload; Data is
            // expected to hold a JSON string.
            var data = (obj as Core.Common.PipeUtility.PerseusRevMsg).SendParameter as PerformanceControlMsg;

            switch (data.Command)
            {
                case (int)Core.Common.Enums.PerformanceControlCmd.AlgorithmState:
                    // Algorithm-reported limits are shown only outside Eco and Unleashed, so they
                    // do not overwrite user-edited Unleashed values. They are pushed through the
                    // flagged updaters, so Apply stays as it was.
                    if ((_currentSettingsV1.Mode != PerformanceMode.Eco) &&
                        _currentSettingsV1.Mode != PerformanceMode.Unleashed)
                    {
                        var state = JsonConvert.DeserializeObject<AlgorithmState>(data.Data as string);
                        if (PerformanceControlHelper.IsPowerLimit1Support)
                        {
                            UpdatePowerLimit1ByProgram(state.PowerLimit1);
                        }
                        if (PerformanceControlHelper.IsPowerLimit2Support)
                        {
                            UpdatePowerLimit2ByProgram(state.PowerLimit2);
                        }
                        if (PerformanceControlHelper.IsPowerLimit4Support)
                        {
                            UpdatePowerLimit4ByProgram(state.PowerLimit4);
                        }
                        if (PerformanceControlHelper.IsIccMaxSupport)
                        {
                            UpdateIccMaxByProgram(state.IccMax);
                        }
                        if (PerformanceControlHelper.IsLoadLineSupport)
                        {
                            UpdateLoadLineByProgram(state.LoadLine);
                        }
                        if (PerformanceControlHelper.IsSurfaceTempSupport)
                        {
                            UpdateSurfaceTempByProgram(state.SurfaceTemp);
                        }
                        if (PerformanceControlHelper.IsTppSupport)
                        {
                            UpdateBatteryDrainByProgram(state.PerformanceModeMinimumBatteryValue);
                            UpdateTppModeByProgram(state.PerformanceModeTppMode);
                            if (!PerformanceControlHelper.ChangeTppToDynamicBoost)
                                UpdateTppSliderByProgram(state.PerformanceModeTppOffset);
                        }
                        if (PerformanceControlHelper.IsCtgpModeSupport)
                        {
                            UpdateCtgpModeByProgram(state.CtgpMode);
                        }
                    }
                    break;
                // Cleaning reports are handled only on platforms with that feature; on other
                // platforms the message is dropped without reaching the base class.
                case (int)Core.Common.Enums.PerformanceControlCmd.CleanCreekReport:
                    if (PerformanceControlHelper.IsCleanCreekSupport)
                    {
                        var report = JsonConvert.DeserializeObject<CleanCreekReport>(data.Data as string);
                        // An in-progress report switches the panel to the progress bar and copies
                        // the reported progress.
                        if (report.ManualCleanCreekStatus == CleanCreekStatus.ReverseFanInProgress)
                        {
                            ManualCleanCreekState = CleanCreekStatus.ReverseFanInProgress;
                            CleanCreekProgressBarValue = report.CleanCreekProgress;
                        }
                        else if (report.ManualCleanCreekStatus == CleanCreekStatus.ReverseFanDone)
                        {
                            switch (report.ManualCleanCreekCriterion)
                            {
                                case CleanCreekCriterion.OK:
                                    {
                                        // Done-OK is acted on only after an in-progress state was
                                        // seen, so a repeated done report does not restart the
                                        // reset timer.
                                        if (ManualCleanCreekState == CleanCreekStatus.ReverseFanInProgress)
                                        {
                                            ManualCleanCreekState = CleanCreekStatus.ReverseFanDone;
                                            // After five seconds the panel returns to Ready. This
                                            // runs on a background task so the message handler
                                            // returns immediately.
                                            Task.Run(async () =>
                                            {
                                                await Task.Delay(5000);
                                                ManualCleanCreekState = CleanCreekStatus.ReverseFanReady;
                                            });
                                        }
                                    }
                                    break;
                                // All three failure criteria return the panel to Ready and show
                                // the shared warning dialog with the overheat text.
                                case CleanCreekCriterion.OverheatFailure:
                                case CleanCreekCriterion.TimeoutFailure:
                                case CleanCreekCriterion.ProgressFailure:
                                    ManualCleanCreekState = CleanCreekStatus.ReverseFanReady;
                                    WarningDialog.DialogType = DialogType.None;
                                    WarningDialog.DialogTitle = Resources.Text_FanCleanerUnableToProceed;
                                    WarningDialog.MenuDescription = Resources.Text_ManualCleanCreekOverheatWarning;
                                    WarningDialog.MenuVisibility = true;
                                    break;
                                // The DC-mode error shows the same dialog title with the DC
                                // warning text.
                                case CleanCreekCriterion.ErrorDcMode:
                                    ManualCleanCreekState = CleanCreekStatus.ReverseFanReady;
                                    WarningDialog.DialogType = DialogType.None;
                                    WarningDialog.DialogTitle = Resources.Text_FanCleanerUnableToProceed;
                                    WarningDialog.MenuDescription = Resources.Text_ManualCleanCreekDcWarning;
                                    WarningDialog.MenuVisibility = true;
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                    break;
                default:
                    // Commands not handled here go to the base class.
                    base.ReceivePipeMsg(obj);
                    break;
            }
        }

        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            base.OnNavigatedTo(navigationContext);
            // Runs after the base navigation logic and shows the pending-reboot banner when the
            // saved load line differs from the live one.
            IsRebootWarningVisible = NeedRebootForCurrentSettings;
        }
    }
}
