/*
 * Backs the performance control page. User choices of power mode, thermal mode, manual fan speed,
 * custom fan curve, and TPP and minimum-battery options are written into the shared
 * _currentSettingsV1 object, and then _fanControlModel is asked to reload them. Settings pushed
 * from elsewhere arrive through UpdateSettings and pass through ApplySettings, which sets each
 * property through an UpdateXByProgram helper; the helper's flag lets the setter store the value
 * without sending a reload or analytics. Slider drags hold back reloads until the drag completes.
 * The custom fan curve keeps RPM tables and percentage UI tables in step and rebuilds graph points
 * after each edit. Pipe messages and power broadcasts drive the performance-limit warning flags.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.PowerControl;
using IXVEVO.Omen.Core.Common.PowerControl.Enum;
using IXVEVO.Omen.Core.Common.PowerControl.Struct;
using IXVEVO.Omen.Core.Common.Properties;
using IXVEVO.Omen.Core.Model.DataStructure.Structs;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.PerformanceControlModule.Enums;
using IXVEVO.Omen.PerformanceControlModule.Models;
using Prism.Commands;
using Prism.Regions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using PowerLineStatus = System.Windows.Forms.PowerLineStatus;
using SystemInformation = System.Windows.Forms.SystemInformation;

namespace IXVEVO.Omen.PerformanceControlModule.ViewModels
{
    /// <summary>
    /// Relies on the base class for _fanControlModel, FanModeCollection, WarningDialog,
    /// FanCurveTemperature, IsInEcoMode and the MaxFanMode backing fields. The overrides below hook
    /// into the base class's navigation, pipe-message, power-event and settings-subscription flow.
    /// </summary>
    public class PerformanceControlV2ViewModel : PerformanceControlViewModel
    {
        /// <summary>
        /// Win32 power broadcast message and its power-status-change event code, matched together
        /// in OnPowerEventHandler to react to AC/battery switches.
        /// </summary>
        private const int WM_POWERBROADCAST = 0x0218;
        private const int PBT_APMPOWERSTATUSCHANGE = 0x000A;

        #region fanmode
        
        /// <summary>
        /// Working settings object. Every user action writes into it before calling
        /// SendReloadSettings, and its ValueChanged event is forwarded to SaveSettings by
        /// OnValueChanged.
        /// </summary>
        protected PerformanceControlSettingsV1 _currentSettingsV1;
        private CommonActionButtonViewModel _commonButtonDataContext;
        /// <summary>
        /// Created lazily on first binding. Only the reset entry stays usable: apply and discard
        /// are hidden, and CommonButtonClick only acts on Reset.
        /// </summary>
        public CommonActionButtonViewModel CommonButtonDataContext
        {
            get
            {
                if (_commonButtonDataContext == null)
                {
                    _commonButtonDataContext = new CommonActionButtonViewModel(CommonButtonClick);
                    _commonButtonDataContext.ResetButton.MenuEnabled = true;
                    _commonButtonDataContext.ResetButton.MenuAutomationId = "PerformanceResetButton";
                    _commonButtonDataContext.ApplyButton.MenuVisibility = false;
                    _commonButtonDataContext.DiscardButton.MenuVisibility = false;
                }

                return _commonButtonDataContext;
            }
        }

        #endregion

        #region thermalmode

        private ThermalControl _thermalMode = ThermalControl.OS_DEFAULT;
        /// <summary>
        /// The setter calls OnThermalModeClick on every assignment, even when SetProperty sees no
        /// change, so reassigning the same mode still rewrites the settings and, for user changes,
        /// sends a reload.
        /// </summary>
        public ThermalControl ThermalMode
        {
            get => _thermalMode;
            set
            {
                SetProperty(ref _thermalMode, value);
                OnThermalModeClick(_thermalMode);
            }
        }

        private bool _updateThermalModeByProgram;
        /// <summary>
        /// Shared pattern for all UpdateXByProgram helpers: the flag is raised around the
        /// assignment so the setter stores the value in the settings but skips SendReloadSettings
        /// and analytics. It is reset right after, so later UI assignments count as user changes
        /// again.
        /// </summary>
        protected void UpdateThermalModeByProgram(ThermalControl value)
        {
            _updateThermalModeByProgram = true;
            ThermalMode = value;
            _updateThermalModeByProgram = false;
        }

        #endregion

        #region fan speed slider

        /// <summary>
        /// True between thumb drag start and completion. While it is set, FanSpeedSliderValue
        /// changes only update the UI value.
        /// </summary>
        private bool IsDragStarted { get; set; }

        private DelegateCommand<object> _onDragStartedCommand;
        /// <summary>
        /// Thumb Drag Started
        /// </summary>
        public DelegateCommand<object> OnDragStartedCommand => _onDragStartedCommand ??
            (_onDragStartedCommand = new DelegateCommand<object>(OnDragStarted));

        /// <summary>
        /// Thumb Drag Started
        /// </summary>
        /// <param name="obj"></param>
        private void OnDragStarted(object obj)
        {
            IsDragStarted = true;
        }

        private DelegateCommand<object> _onDragCompletedCommand;
        /// <summary>
        /// Thumb Drag Completed
        /// </summary>
        public DelegateCommand<object> OnDragCompletedCommand => _onDragCompletedCommand ??
            (_onDragCompletedCommand = new DelegateCommand<object>(OnDragCompleted));

        /// <summary>
        /// Thumb Drag Completed
        /// </summary>
        /// <param name="obj"></param>
        private void OnDragCompleted(object obj)
        {
            IsDragStarted = false;
            // Pushes the final slider value once the drag ends, because every intermediate value
            // was held back while IsDragStarted was true.
            OnSliderValueChange(FanSpeedSliderValue);
        }

        private int _fanSpeedSliderValue = 50;
        public int FanSpeedSliderValue
        {
            get => _fanSpeedSliderValue;
            set
            {
                // Manually increased the minimum of slider to 50
                var tempValue = value;
                // Enforces the half-range floor. For example, an assignment of 30 becomes 50 while
                // IsManualFanSliderHalfDisabled is true, and 30 is kept otherwise.
                if (IsManualFanSliderHalfDisabled && tempValue < 50)
                {
                    tempValue = 50;
                }
                SetProperty(ref _fanSpeedSliderValue, tempValue);
                // Outside a drag, each change (keyboard, click or program) goes straight to
                // OnSliderValueChange. During a drag, OnDragCompleted sends it instead.
                if (!IsDragStarted)
                {
                    OnSliderValueChange(_fanSpeedSliderValue);
                }
            }
        }
        private bool _updateFanSpeedSliderValueByProgram;
        /// <summary>
        /// Used by ApplySettings, OnFanModeClick and IsPerformanceMode so that the settings
        /// FanSpeed is updated without a separate reload.
        /// </summary>
        protected void UpdateFanSpeedSliderValueByProgram(int value)
        {
            _updateFanSpeedSliderValueByProgram = true;
            FanSpeedSliderValue = value;
            _updateFanSpeedSliderValueByProgram = false;
        }
        #endregion

        #region fan mode button
        private bool _isPerformanceMode;
        public bool IsPerformanceMode
        {
            get => _isPerformanceMode;
            set
            {
                // Block for Non-Xgm devices
                if (PowerControlHelper.IsSwFanControlSupport)
                {
                    // With unleashed mode support the slider is never half disabled. Otherwise the
                    // lower half is disabled exactly when performance mode is on.
                    IsManualFanSliderHalfDisabled = PerformanceControlHelper.IsUnleashedModeSupport ? false : value;

                    // Keep manual speed control of fan greater than 50 for PGs if mode is changed.
                    if (IsManualFanSliderHalfDisabled && FanSpeedSliderValue < 50)
                    {
                        // Raises an existing value below 50 to the new floor through the program
                        // path, so the stored FanSpeed follows without triggering its own reload.
                        UpdateFanSpeedSliderValueByProgram(50);
                    }

                    SetProperty(ref _isPerformanceMode, value);
                }
            }
        }

        private bool _isManualFanSliderHalfDisabled;
        public bool IsManualFanSliderHalfDisabled
        {
            get { return _isManualFanSliderHalfDisabled; }
            set
            {
                SetProperty(ref _isManualFanSliderHalfDisabled, value);
            }
        }

        /// <summary>
        /// Hidden, unlike Collapsed, keeps the slider's layout space, so the page layout stays the
        /// same whether or not the slider is shown.
        /// </summary>
        public Visibility IsShowFanSpeed
        {
            get
            {
                // XGM does not really have a fan speed slider, but this was the simplest way different way to show different views for XGMs and PGs.
                return PowerControlHelper.IsSwFanControlSupport ? Visibility.Visible : Visibility.Hidden;
            }
        }

        private PerformanceMode _modeButton;
        public PerformanceMode ModeButton
        {
            get
            {
                // PERFORMANCE2 and ECO are returned unchanged. Any other stored value is ANDed
                // with PERFORMANCE, so only the bits it shares with PERFORMANCE survive.
                // SetPowerMode and the button check in ApplySettings compare against this masked
                // value.
                var tempModeButton = _modeButton;
                if (tempModeButton == PerformanceMode.PERFORMANCE2 || tempModeButton == PerformanceMode.ECO)
                {
                    return _modeButton;
                }
                else //remove some bit for compatibility
                {
                    return _modeButton & PerformanceMode.PERFORMANCE;
                }
            }
            set
            {
                SetProperty(ref _modeButton, value);
            }
        }
        #endregion

        #region custom fan curve

        private bool _isCustomFanCurveEnable;
        public bool IsCustomFanCurveEnable
        {
            get { return _isCustomFanCurveEnable; }
            set
            {
                // True only when the value actually changes. Setting the same value twice does not
                // call OnCustomFanCurveEnableChange again.
                var isChecked = _isCustomFanCurveEnable != value;
                SetProperty(ref _isCustomFanCurveEnable, value);
                if (isChecked)
                {
                    OnCustomFanCurveEnableChange(_isCustomFanCurveEnable);
                }
            }
        }
        private bool _updateIsCustomFanCurveEnableByProgram;
        protected void UpdateIsCustomFanCurveEnableByProgram(bool value)
        {
            _updateIsCustomFanCurveEnableByProgram = true;
            IsCustomFanCurveEnable = value;
            _updateIsCustomFanCurveEnableByProgram = false;
        }

        private ObservableCollection<CustomFanCurveLineData> _customFanCurveLineDataCollection;
        public ObservableCollection<CustomFanCurveLineData> CustomFanCurveLineDataCollection
        {
            get => _customFanCurveLineDataCollection;
            set => SetProperty(ref _customFanCurveLineDataCollection, value);
        }

        private PointCollection _lineDataPoints;
        public PointCollection LineDataPoints
        {
            // Created on first read so bindings never see null before UpdateCustomFanCurveLineData
            // assigns the first real point set.
            get => _lineDataPoints ?? (_lineDataPoints = new PointCollection());
            set => SetProperty(ref _lineDataPoints, value);
        }

        /// <summary>
        /// Graph size used when turning curve percentages into points: y is flipped over the 260
        /// height, and the last point is stretched to the 261 width.
        /// </summary>
        public double LineGraphWidth => 261;
        public double LineGraphHeight => 260;

        private DelegateCommand<object> _lineDataDragCompletedCommand;
        public DelegateCommand<object> LineDataDragCompletedCommand => _lineDataDragCompletedCommand ??
            (_lineDataDragCompletedCommand = new DelegateCommand<object>(LineDataDragCompleted));

        private DelegateCommand<object> _resetButtonCommand;
        public DelegateCommand<object> ResetButtonCommand => _resetButtonCommand ??
            (_resetButtonCommand = new DelegateCommand<object>(ResetButtonHandler));

        private ComboBoxMenuItem _referenceTempComboBox;
        public ComboBoxMenuItem ReferenceTempComboBox
        {
            get
            {
                // Built once. Items hold the ReferenceTemp name as MenuData so
                // SelectedReferenceTemp can parse it back. The chassis (IR) entry exists only when
                // unleashed mode is supported.
                if (_referenceTempComboBox == null)
                {
                    _referenceTempComboBox = new ComboBoxMenuItem
                    {
                        MenuName = "",
                        MenuStyle = Application.Current.Resources["CategoryComboBoxStyle"] as Style,
                        MenuItemContainerStyle = Application.Current.Resources["CategoryComboBoxItemStyle"] as Style,
                        MenuSelectionChangedCommand = new DelegateCommand<ComboBoxMenuItem>(OnReferenceTempChange),
                        MenuEnabled = true,
                        MenuVisibility = true
                    };
                    _referenceTempComboBox.MenuItemsSource = new ObservableCollection<IMenuItem>();
                    _referenceTempComboBox.MenuItemsSource.Add(new IXVEVO.Omen.Core.UI.Common.Models.MenuItem { MenuName = "CPU", MenuData = ReferenceTemp.CPU.ToString() });
                    _referenceTempComboBox.MenuItemsSource.Add(new IXVEVO.Omen.Core.UI.Common.Models.MenuItem { MenuName = "GPU", MenuData = ReferenceTemp.GPU.ToString() });

                    if (PerformanceControlHelper.IsUnleashedModeSupport)
                    {
                        _referenceTempComboBox.MenuItemsSource.Add(new IXVEVO.Omen.Core.UI.Common.Models.MenuItem { MenuName = IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_Chassis, MenuData = ReferenceTemp.IR.ToString() });
                    }
                    // Starts on CPU, the first item, so the curve shows the CPU table until the
                    // user picks another source.
                    _referenceTempComboBox.MenuSelectedIndex = 0;
                }
                return _referenceTempComboBox;
            }
        }

        /// <summary>
        /// Switching the reference source rebuilds the slider rows and graph from that source's
        /// tables. The 90-degree lower bound is then reapplied, because only the selected source's
        /// boundary list was updated before.
        /// </summary>
        protected virtual void OnReferenceTempChange(ComboBoxMenuItem menuItem)
        {
            UpdateCustomFanCurveLineData(_currentSettingsV1.CustomFanCurve);
            UpdateLowerBoundDataAt90Degree();
        }

        private ReferenceTemp SelectedReferenceTemp
        {
            // Maps the selected combo item back to the enum by parsing the MenuData string written
            // with ToString when the items were created.
            get => (ReferenceTemp)Enum.Parse(typeof(ReferenceTemp), ReferenceTempComboBox.MenuItemsSource[ReferenceTempComboBox.MenuSelectedIndex].MenuData);
        }
        #endregion

        #region Tooltips

        public TooltipControlViewModel TooltipPerformanceMode { get; set; }

        public TooltipControlViewModel TooltipThermalControl { get; set; }

        public TooltipControlViewModel TooltipFanSpeed { get; set; }

        public TooltipControlViewModel TooltipPowerMode { get; set; }

        public TooltipControlViewModel TooltipDynamicFanCurve { get; set; }

        public TooltipControlViewModel TooltipReferenceTemp { get; set; }

        public virtual string PowerModeString
        {
            get
            {
                // Builds the power mode tooltip from the supported mode descriptions: ECO,
                // Balanced and Performance entries, separated by blank lines. It is read once in
                // the constructor for TooltipPowerMode.
                var list = PerformanceControlHelper.SupportModeDescriptions;

                string stringTip = "";

                stringTip += Resources.Text_ECO + " - " + list[PerformanceModeOnUI.ECO] + "\n\n ";

                stringTip += Resources.Text_Balanced + " - " + list[PerformanceModeOnUI.Balanced] + " \n\n ";

                stringTip += Resources.Text_Performance + " - " + list[PerformanceModeOnUI.Performance];

                return stringTip;
            }
        }

        #endregion

        #region Hotkey
        public Visibility HotkeyTextVisibility => PerformanceControlHelper.IsHotkeySupport ? Visibility.Visible : Visibility.Collapsed;
        /// <summary>
        /// The hotkey button is collapsed regardless of hardware support. Only the hint text
        /// follows IsHotkeySupport.
        /// </summary>
        public Visibility HotkeyButtonVisibility => Visibility.Collapsed;

        private DelegateCommand<object> _hotkeyButtonCommand;
        public DelegateCommand<object> HotkeyButtonCommand => _hotkeyButtonCommand ??
            (_hotkeyButtonCommand = new DelegateCommand<object>(HotkeyButtonHandler));

        private void HotkeyButtonHandler(object obj)
        {
            // Asks the model to send the hotkey. No local state changes here.
            _fanControlModel.SendHotkey();
        }
        #endregion

        #region Others
        private DelegateCommand _performanceModeAdvancedSettingsCommand;
        public DelegateCommand PerformanceModeAdvancedSettingsCommand => _performanceModeAdvancedSettingsCommand ??
            (_performanceModeAdvancedSettingsCommand = new DelegateCommand(PerformanceModeAdvancedSettingsClick));

        private void PerformanceModeAdvancedSettingsClick()
        {
            // The battery warning reflects the power state at the moment the menu opens.
            // OnPowerEventHandler refreshes it while the page is active.
            IsPerformanceModeAdvancedSettingsWarningVisible =
                SystemInformation.PowerStatus.PowerLineStatus == PowerLineStatus.Offline;
            PerformanceModeAdvancedSettingsMenuVisibility = Visibility.Visible;
        }

        private Visibility _performanceModeAdvancedSettingsMenuVisibility = Visibility.Collapsed;
        public Visibility PerformanceModeAdvancedSettingsMenuVisibility
        {
            get => _performanceModeAdvancedSettingsMenuVisibility;
            set => SetProperty(ref _performanceModeAdvancedSettingsMenuVisibility, value);
        }

        private DelegateCommand _performanceModeAdvancedSettingsMenuCloseCommand;
        public DelegateCommand PerformanceModeAdvancedSettingsMenuCloseCommand => _performanceModeAdvancedSettingsMenuCloseCommand ??
            (_performanceModeAdvancedSettingsMenuCloseCommand = new DelegateCommand(PerformanceModeAdvancedSettingsMenuCloseClick));

        private void PerformanceModeAdvancedSettingsMenuCloseClick()
        {
            PerformanceModeAdvancedSettingsMenuVisibility = Visibility.Collapsed;
        }

        private DelegateCommand<MouseEventArgs> _performanceModeAdvancedSettingsMenuMouseCommand;
        /// <summary>
        /// Any mouse event bound to this command closes the advanced settings menu, through the
        /// same path as the close button.
        /// </summary>
        public DelegateCommand<MouseEventArgs> PerformanceModeAdvancedSettingsMenuMouseCommand => _performanceModeAdvancedSettingsMenuMouseCommand ??
            (_performanceModeAdvancedSettingsMenuMouseCommand = new DelegateCommand<MouseEventArgs>(x =>
            {
                PerformanceModeAdvancedSettingsMenuCloseClick();
            }));

        private bool _isPerformanceModeAdvancedSettingsWarningVisible;
        public bool IsPerformanceModeAdvancedSettingsWarningVisible
        {
            get => _isPerformanceModeAdvancedSettingsWarningVisible;
            set => SetProperty(ref _isPerformanceModeAdvancedSettingsWarningVisible, value);
        }

        public string TitleTpp
        {
            get
            {
                // On devices where TPP is replaced by dynamic boost, the title, tooltip and slider
                // visibility all switch together using the same ChangeTppToDynamicBoost flag.
                return PerformanceControlHelper.ChangeTppToDynamicBoost ? 
                    Properties.Resources.Text_NvidiaDynamicBoost : Properties.Resources.Text_TppTitle;
            }
        }

        public TooltipControlViewModel TooltipTpp { get; set; }

        private bool _updatePerformanceModeTppModeByProgram;
        /// <summary>
        /// Wraps the toggle assignment so settings updates from ApplySettings do not reload or send
        /// analytics.
        /// </summary>
        protected void UpdatePerformanceModeTppModeByProgram(bool value)
        {
            _updatePerformanceModeTppModeByProgram = true;
            PerformanceModeTppMode = value;
            _updatePerformanceModeTppModeByProgram = false;
        }

        private bool _performanceModeTppMode;
        public bool PerformanceModeTppMode
        {
            get => _performanceModeTppMode;
            set
            {
                // The toggle label and the settings field are updated before SetProperty and
                // before the program-update check, so they change on program updates too.
                PerformanceModeTppToggleName = value ? IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_On_LowerCase : IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_Off_LowerCase;
                _currentSettingsV1.PerformanceModeTppMode = value;
                SetProperty(ref _performanceModeTppMode, value);
                if (!_updatePerformanceModeTppModeByProgram)
                {
                    _fanControlModel.SendReloadSettings();
                    if (value)
                    {
                        // Analytics reports the wattage only when the TPP slider exists. With
                        // dynamic boost it reports 0, so an offset of 10 is sent as "10W" in one
                        // case and "0W" in the other.
                        var tpp = PerformanceControlHelper.ChangeTppToDynamicBoost ? 0 : PerformanceModeTppOffset;
                        PerformanceControlAnalytics.PerformanceControlSendTpp($"{tpp}W", PerformanceModeMinimumBatteryValue);
                    }                   
                }
            }
        }

        private string _performanceModeTppToggleName;
        public string PerformanceModeTppToggleName
        {
            get => _performanceModeTppToggleName;
            set => SetProperty(ref _performanceModeTppToggleName, value);
        }

        public Visibility TppSliderVisibility =>
            PerformanceControlHelper.ChangeTppToDynamicBoost ? Visibility.Collapsed : Visibility.Visible;

        // hw min tpp = 0, hw max = 25 => range = 25w
        // hw min tpp = 5, hw max = 25 => range = 20w

        public int PerformanceModeMaxTppOffset
        {
            // Reads the model's limits on each access, so the slider range follows the currently
            // reported hardware minimum and maximum.
            get { return _fanControlModel.TppMaxValue - _fanControlModel.TppMinValue; }
        }

        private bool _updatePerformanceModeTppOffsetByProgram;
        protected void UpdatePerformanceModeTppOffsetByProgram(int value)
        {
            _updatePerformanceModeTppOffsetByProgram = true;
            PerformanceModeTppOffset = value;
            _updatePerformanceModeTppOffsetByProgram = false;
        }

        private int _performanceModeTppOffset;
        public int PerformanceModeTppOffset
        {
            get => _performanceModeTppOffset;
            set
            {
                // The settings field is written on every assignment, including during drags and
                // program updates. Only the reload is held back by the two flags.
                _currentSettingsV1.PerformanceModeTppOffset = value;
                SetProperty(ref _performanceModeTppOffset, value);
                if (!_updatePerformanceModeTppOffsetByProgram && !_isDraggingTppOffset)
                {
                    _fanControlModel.SendReloadSettings();
                }
            }
        }

        /// <summary>
        /// Set between TPP slider drag start and completion so intermediate offsets are stored but
        /// not reloaded.
        /// </summary>
        private bool _isDraggingTppOffset;

        private DelegateCommand<object> _tppOffsetDragStartedCommand;
        public DelegateCommand<object> TppOffsetDragStartedCommand => _tppOffsetDragStartedCommand ??
                                                                      (_tppOffsetDragStartedCommand = new DelegateCommand<object>(TppOffsetDragStarted));
        private void TppOffsetDragStarted(object obj)
        {
            _isDraggingTppOffset = true;
        }

        private DelegateCommand<object> _tppOffsetDragCompletedCommand;
        public DelegateCommand<object> TppOffsetDragCompletedCommand => _tppOffsetDragCompletedCommand ??
                                                                        (_tppOffsetDragCompletedCommand = new DelegateCommand<object>(TppOffsetDragCompleted));
        private void TppOffsetDragCompleted(object obj)
        {
            _isDraggingTppOffset = false;
            // Sends the single reload for the whole drag, using the offset already written into
            // the settings by the last setter call.
            _fanControlModel.SendReloadSettings();
        }

        public TooltipControlViewModel TooltipMinimumBattery { get; set; }

        private bool _updatePerformanceModeMinBatteryByProgram;
        /// <summary>
        /// Wraps the minimum-battery assignment for ApplySettings so no reload is sent.
        /// </summary>
        protected void UpdatePerformanceModeMinBatteryByProgram(int value)
        {
            _updatePerformanceModeMinBatteryByProgram = true;
            PerformanceModeMinimumBatteryValue = value;
            _updatePerformanceModeMinBatteryByProgram = false;
        }

        private int _performanceModeMinimumBatteryValue;
        public int PerformanceModeMinimumBatteryValue
        {
            get => _performanceModeMinimumBatteryValue;
            set
            {
                // Follows the same pattern as the TPP offset: store always, and reload only for
                // user changes outside a drag.
                _currentSettingsV1.PerformanceModeMinimumBatteryValue = value;
                SetProperty(ref _performanceModeMinimumBatteryValue, value);
                if (!_updatePerformanceModeMinBatteryByProgram && !_isDraggingMinBattery)
                {
                    _fanControlModel.SendReloadSettings();
                }
            }
        }

        /// <summary>
        /// Set between minimum-battery slider drag start and completion.
        /// </summary>
        private bool _isDraggingMinBattery;

        private DelegateCommand<object> _minBatteryDragStartedCommand;
        public DelegateCommand<object> MinBatteryDragStartedCommand => _minBatteryDragStartedCommand ??
                                                                      (_minBatteryDragStartedCommand = new DelegateCommand<object>(MinBatteryDragStarted));
        private void MinBatteryDragStarted(object obj)
        {
            _isDraggingMinBattery = true;
        }

        private DelegateCommand<object> _minBatteryDragCompletedCommand;
        public DelegateCommand<object> MinBatteryDragCompletedCommand => _minBatteryDragCompletedCommand ??
                                                                        (_minBatteryDragCompletedCommand = new DelegateCommand<object>(MinBatteryDragCompleted));
        private void MinBatteryDragCompleted(object obj)
        {
            _isDraggingMinBattery = false;
            // Reloads once with the last value stored during the drag.
            _fanControlModel.SendReloadSettings();
        }

        /// <summary>
        /// Unlike the three flags below, this one is not part of IsInPerformanceLimit. It is set
        /// from background tasks in OnNavigatedTo and OnPowerEventHandler.
        /// </summary>
        public bool IsPerformanceLimitDueToDcPower
        {
            get => _isPerformanceLimitDueToDcPower;
            set
            {
                SetProperty(ref _isPerformanceLimitDueToDcPower, value);
            }
        }
        private bool _isPerformanceLimitDueToDcPower;

        public bool IsPerformanceLimitDueToIrOverheat
        {
            get => _isPerformanceLimitDueToIrOverheat;
            set
            {
                // The field is assigned without SetProperty, so no change notification comes from
                // this property. The combined IsInPerformanceLimit is what raises one.
                _isPerformanceLimitDueToIrOverheat = value;
                UpdateIsInPerformanceLimit();
            }
        }
        private bool _isPerformanceLimitDueToIrOverheat;

        public bool IsPerformanceLimitDueToCpuOverheat
        {
            get => _isPerformanceLimitDueToCpuOverheat;
            set
            {
                _isPerformanceLimitDueToCpuOverheat = value;
                UpdateIsInPerformanceLimit();
            }
        }
        private bool _isPerformanceLimitDueToCpuOverheat;

        public bool IsPerformanceLimitDueToBatteryDrain
        {
            get => _isPerformanceLimitDueToBatteryDrain;
            set
            {
                _isPerformanceLimitDueToBatteryDrain = value;
                UpdateIsInPerformanceLimit();
            }
        }
        private bool _isPerformanceLimitDueToBatteryDrain;

        public bool IsInPerformanceLimit
        {
            get => _isInPerformanceLimit;
            set
            {
                SetProperty(ref _isInPerformanceLimit, value);
            }
        }
        private bool _isInPerformanceLimit;


        /// <summary>
        /// True if any of the IR overheat, CPU overheat or battery drain flags is set. Each of
        /// their setters calls this so the combined value stays current.
        /// </summary>
        private void UpdateIsInPerformanceLimit()
        {
            IsInPerformanceLimit = IsPerformanceLimitDueToIrOverheat
                || IsPerformanceLimitDueToCpuOverheat
                || IsPerformanceLimitDueToBatteryDrain;
        }

        private DelegateCommand<object> _performanceLimitWarningCommand;
        public virtual DelegateCommand<object> PerformanceLimitWarningCommand => _performanceLimitWarningCommand ??
            (_performanceLimitWarningCommand = new DelegateCommand<object>(PerformanceLimitWarningClick));

        private void PerformanceLimitWarningClick(object obj)
        {
            // Overheat takes priority over battery drain when both are set. With no flag set,
            // clicking does nothing.
            if (IsPerformanceLimitDueToIrOverheat || IsPerformanceLimitDueToCpuOverheat)
            {
                WarningDialog.DialogType = DialogType.Warning;
                WarningDialog.MenuDescription = Properties.Resources.Text_NotebookLimitDueToOverheat;
                WarningDialog.MenuVisibility = true;
            }
            else if (IsPerformanceLimitDueToBatteryDrain)
            {
                WarningDialog.DialogType = DialogType.Warning;
                WarningDialog.MenuDescription = Properties.Resources.Text_NotebookLimitDueToBatteryDrain;
                WarningDialog.MenuVisibility = true;
            }
        }

        #endregion

        #region Constructors
        /// <summary>
        /// Creates every tooltip with its automation id, then the empty fan curve collection.
        /// Finally it hooks settings value changes to persistence, which relies on
        /// _currentSettingsV1 being usable at this point.
        /// </summary>
        public PerformanceControlV2ViewModel(IFanControlModel fanControlModel) : base(fanControlModel)
        {
            TooltipPerformanceMode = new TooltipControlViewModel
                (Properties.Resources.Text_PerformanceModeToolTip, PopMsgType.Icon_text);

            TooltipThermalControl = new TooltipControlViewModel
                (Properties.Resources.Text_ThermalControlToolTip, PopMsgType.Icon_text);
            TooltipThermalControl.TipButton.MenuAutomationId = "PerformancecontrolThermalTipButton";

            TooltipPowerMode = new TooltipControlViewModel
                (PowerModeString, PopMsgType.Icon_text_space);
            TooltipPowerMode.TipButton.MenuAutomationId = "PerformancecontrolPowerTipButton";

            TooltipDynamicFanCurve = new TooltipControlViewModel
                (Properties.Resources.Text_DynamicFanCurveToolTip, PopMsgType.Icon_text_space);
            TooltipDynamicFanCurve.TipButton.MenuAutomationId = "PerformancecontrolDynamicFanCurveTipButton";

            TooltipReferenceTemp = new TooltipControlViewModel
                (Properties.Resources.Text_NotebookReferenceTempTooltip, PopMsgType.Icon_text);
            TooltipReferenceTemp.TipButton.MenuAutomationId = "PerformancecontrolReferenceTempTipButton";

            TooltipTpp = new TooltipControlViewModel(
                PerformanceControlHelper.ChangeTppToDynamicBoost ? 
                    Properties.Resources.Text_NvidiaDynamicBoostTooltip : Properties.Resources.Text_TppTooltip,
                PopMsgType.Icon_text_space);
            TooltipTpp.TipButton.MenuAutomationId = "PerformancecontrolTppTipButton";

            TooltipMinimumBattery = new TooltipControlViewModel
                (Properties.Resources.Text_MinimumBatteryTooltip, PopMsgType.Icon_text_space);
            TooltipMinimumBattery.TipButton.MenuAutomationId = "PerformancecontrolMinimumBatteryTipButton";

            // Software fan control devices get a different fan speed tooltip, matching the view
            // switch in IsShowFanSpeed.
            string fanSpeedTooltip = PowerControlHelper.IsSwFanControlSupport ? Properties.Resources.Text_SystemFanSpeedToolTip_sw_fan_control
                                                                                : Properties.Resources.Text_SystemFanSpeedToolTip;

            TooltipFanSpeed = new TooltipControlViewModel
                (fanSpeedTooltip, PopMsgType.Icon_text);
           
            TooltipFanSpeed.TipButton.MenuAutomationId = "PerformancecontrolThermalManualTipButton";

            CustomFanCurveLineDataCollection = new ObservableCollection<CustomFanCurveLineData>();

            _currentSettingsV1.ValueChanged += OnValueChanged;
        }

        /// <summary>
        /// Does not create tooltips, so the tooltip properties stay null when this constructor is
        /// used.
        /// </summary>
        public PerformanceControlV2ViewModel()
        {
            CustomFanCurveLineDataCollection = new ObservableCollection<CustomFanCurveLineData>();

            _currentSettingsV1.ValueChanged += OnValueChanged;
        }

        #endregion

        #region Message

        /// <summary>
        /// Runs the mode switch in a fixed order. It sets the mode and IsPerformanceMode first,
        /// because the 90-degree minimum RPM and the slider floor both depend on them. It refreshes
        /// the advanced menu, marks any automatic ECO switch as overridden, and sends one reload at
        /// the end.
        /// </summary>
        protected override void OnFanModeClick(object obj)
        {
            if (obj != null)
            {
                var fanModeButton = (obj as RadioButton).DataContext as FanModeButton<PerformanceMode>;
                if (fanModeButton != null)
                {
                    // Buttons carry UI modes. GetInnerPerformanceMode converts to the mode stored
                    // in settings, which SetPowerMode writes.
                    SetPowerMode(fanModeButton.Mode.GetInnerPerformanceMode());

                    UpdateLowerBoundDataAt90Degree();

                    // Will occur when Mode is switched when in Custom Mode
                    if (_thermalMode == ThermalControl.Custom)
                    {
                        // Reassigning the current value through the program path reapplies the 50%
                        // floor for the new mode and stores the fan speed. The reload comes later
                        // in this method.
                        UpdateFanSpeedSliderValueByProgram(FanSpeedSliderValue);
                    }

                    this.LogInfo($"ModeButton={ModeButton} ({_currentSettingsV1.Mode})",
                        nameof(OnFanModeClick));

                    UpdatePerformanceModeAdvancedSettingsVisibility();

                    // A manual mode choice while ECO was switched in automatically records that
                    // the user overrode it. OnAutoSwitchToEcoModeChange clears this when the
                    // feature is re-enabled.
                    if (IsAutoSwitchingToEcoMode)
                    {
                        PerformanceControlGlobalSettings.IsAutoSwitchingToEcoModeOverridden = true;
                    }

                    _fanControlModel.SendReloadSettings();
                    SendGA("enableMode", fanModeButton.Mode.ToString());
                }
            }
        }

        /// <summary>
        /// Turning max fan on selects Full thermal mode and turning it off selects OS_DEFAULT.
        /// OnThermalModeClick writes MaxFanMode back through UpdateMaxFanModeByProgram, whose flag
        /// stops this setter from looping.
        /// </summary>
        public override MaxFanMode MaxFanMode
        {
            get => _maxFanMode;
            set
            {
                SetProperty(ref _maxFanMode, value);
                if (!_updateMaxFanModeByProgram)
                {
                    ThermalMode = value == MaxFanMode.On ? ThermalControl.Full : ThermalControl.OS_DEFAULT;
                }
            }
        }

        /// <summary>
        /// ECO is shown as active either when ECO is the stored mode or when automatic switching is
        /// in effect.
        /// </summary>
        protected override void SetIsAutoSwitchingToEcoMode(bool isAutoSwitchingToEcoMode)
        {
            IsAutoSwitchingToEcoMode = isAutoSwitchingToEcoMode;
            IsInEcoMode = (_currentSettingsV1.Mode == PerformanceMode.ECO) || IsAutoSwitchingToEcoMode;
        }

        protected override void RegisterEvent()
        {
            // Subscribes UpdateSettings so settings published for this type are applied to the
            // page through ApplySettings.
            FanControlEvents<PerformanceControlSettingsV1>.Instance.Subscribe(UpdateSettings);
        }

        protected override void ApplySettings()
        {
            // Applies the V1 settings format through the model rather than a generic path.
            _fanControlModel.ApplySettingsV1();
        }

        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            base.OnNavigatedTo(navigationContext);
            // AC/battery state is read once, synchronously, before the background check.
            var isDC = SystemInformation.PowerStatus.PowerLineStatus == PowerLineStatus.Offline;

            Task.Run(async () =>
            {
                // When on battery, the || short-circuits and the adapter wattage check is skipped.
                // The property is assigned from a thread-pool thread after the await.
                IsPerformanceLimitDueToDcPower = isDC || await PerformanceControlHelper.IsLowWattageAdapter();
            });
            
        }

        protected override void UpdateFanCurveTemperature(string cpuTempValue, string gpuTempValue, string irTempValue)
        {
            // The temperature label follows the selected curve source. CPU shows "CPU: <value>",
            // for example, and an unknown source clears the label to null.
            switch (SelectedReferenceTemp)
            {
                case ReferenceTemp.CPU:
                    FanCurveTemperature = $"CPU: {cpuTempValue}";
                    break;
                case ReferenceTemp.GPU:
                    FanCurveTemperature = $"GPU: {gpuTempValue}";
                    break;
                case ReferenceTemp.IR:
                    FanCurveTemperature = $"{IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_Chassis}: {irTempValue}";
                    break;
                default:
                    FanCurveTemperature = null;
                    break;
            }
        }

        protected override void OnAutoSwitchToEcoModeChange(bool isEnable)
        {
            // A user change stores the global setting, clears any earlier manual override when
            // enabling, reloads with false, and reports analytics. A program change only
            // recomputes IsInEcoMode.
            if (!_updateIsAutoSwitchToEcoModeEnabledByProgram)
            {
                PerformanceControlGlobalSettings.AutoSwitchToEcoMode = isEnable;
                if (isEnable)
                {
                    PerformanceControlGlobalSettings.IsAutoSwitchingToEcoModeOverridden = false;
                }
                _fanControlModel.SendReloadSettings(false);
                PerformanceControlAnalytics.PerformanceControlSendAutoSwitchToEcoMode(isEnable);
            }
            else
            {
                IsInEcoMode = (_currentSettingsV1.Mode == PerformanceMode.ECO) || IsAutoSwitchingToEcoMode;
            }
        }

        protected override void ReceivePipeMsg(object obj)
        {
            // Unwraps the pipe message payload into a PerformanceControlMsg. The three
            // performance-limit commands are handled here, and every other command goes to the
            // base handler.
            var pcmsg = (obj as PerseusRevMsg).SendParameter as PerformanceControlMsg;
            switch (pcmsg.Command)
            {
                case (int)Core.Common.Enums.PerformanceControlCmd.IsPerformanceLimitDueToIrOverheat:
                    IsPerformanceLimitDueToIrOverheat = (bool)pcmsg.Data;
                    break;
                case (int)Core.Common.Enums.PerformanceControlCmd.IsPerformanceLimitDueToCpuOverheat:
                    IsPerformanceLimitDueToCpuOverheat = (bool)pcmsg.Data;
                    break;
                case (int)Core.Common.Enums.PerformanceControlCmd.IsPerformanceLimitDueToBatteryDrain:
                    IsPerformanceLimitDueToBatteryDrain = (bool)pcmsg.Data;
                    break;
                default:
                    base.ReceivePipeMsg(obj);
                    break;
            }
        }

        #endregion

        private void SetPowerMode(PerformanceMode mode)
        {
            // The settings get the mode as given, but ModeButton's getter masks it, so
            // IsPerformanceMode is computed from the masked value. Both PERFORMANCE2 and
            // PERFORMANCE count as performance mode.
            _currentSettingsV1.Mode = mode;
            ModeButton = mode;
            IsPerformanceMode = //Work around the wrong settings in JSON
                ((ModeButton == PerformanceMode.PERFORMANCE2)//MODE_CHANGE_PERF
                || (ModeButton == PerformanceMode.PERFORMANCE));
        }

        /// <summary>
        /// Only AC/battery change broadcasts matter here. Other power events are handled by the
        /// base class alone.
        /// </summary>
        protected override void OnPowerEventHandler(PowerEventObject obj)
        {
            base.OnPowerEventHandler(obj);
            // Workaround of setting the warning message state based on the permanent notification.
            if (obj.Payload.Msg == WM_POWERBROADCAST &&
                (int)obj.Payload.Flags == PBT_APMPOWERSTATUSCHANGE)
            {
                var isDC = SystemInformation.PowerStatus.PowerLineStatus == PowerLineStatus.Offline;
                // Updates the advanced settings battery warning immediately, without waiting for
                // the menu to be reopened.
                IsPerformanceModeAdvancedSettingsWarningVisible = isDC;

                Task.Run(async () =>
                {
                    // Same as OnNavigatedTo, but the wattage check is passed 4000. It is skipped
                    // entirely when on battery because of the short-circuit.
                    IsPerformanceLimitDueToDcPower = isDC ||
                        await PerformanceControlHelper.IsLowWattageAdapter(4000);
                });
            }
        }

        /// <summary>
        /// Persists each changed settings value through the model. String-kind registry values are
        /// saved as strings, and every other kind is cast to int. A null argument is ignored.
        /// </summary>
        private void OnValueChanged(object obj, ValueChangedEventArgs data)
        {
            if (data != null)
            {
                if (data.ValueKind == Microsoft.Win32.RegistryValueKind.String)
                {
                    _fanControlModel.SaveSettings(data.Name, (string)data.Value);
                }
                else
                {
                    _fanControlModel.SaveSettings(data.Name, (int)data.Value);
                }
            }
        }

        private void OnThermalModeClick(ThermalControl mode)
        {
            this.LogInfo($"mode={mode}");
            // Only Full turns max fan on. Every other thermal mode turns it off.
            var maxfanMode = mode == ThermalControl.Full ? MaxFanMode.On : MaxFanMode.Off;
            _currentSettingsV1.MaxFan = maxfanMode;
            _currentSettingsV1.ThermalControl = mode;
            // Each fan-related change also rewrites the stored mode from the current ModeButton,
            // so the reloaded settings carry a consistent mode.
            _currentSettingsV1.Mode = ModeButton.GetInnerPerformanceMode();
            // Syncs the MaxFanMode property without re-entering its setter's ThermalMode
            // assignment.
            UpdateMaxFanModeByProgram(maxfanMode);

            // Program updates from ApplySettings store the values but neither reload nor send
            // analytics.
            if (!_updateThermalModeByProgram)
            {
                _fanControlModel.SendReloadSettings();
                SendGA("setThermalControl", mode.ToString());
            }
        }

        /// <summary>
        /// Writes the manual fan speed and current mode into the settings. Reload and analytics are
        /// sent only for user changes.
        /// </summary>
        private void OnSliderValueChange(int value)
        {
            this.LogInfo($"value = {value}");
            _currentSettingsV1.FanSpeed = value;
            _currentSettingsV1.Mode = ModeButton.GetInnerPerformanceMode();
            if (!_updateFanSpeedSliderValueByProgram)
            {
                _fanControlModel.SendReloadSettings();
                SendGA("setFanSpeed", "NA", value);
            }

        }

        private async Task CommonButtonClick(object param)
        {
            // If the parameter does not parse, TryParse leaves action at the enum's default value.
            // Only Reset triggers any work.
            Enum.TryParse(param as string, out KeyboardLightingConsts.CommonButtonActions action);
            if (action == KeyboardLightingConsts.CommonButtonActions.Reset)
            {
                // Resets to legacy default mode, OS thermal control, 50% fan speed and the default
                // custom curve. Everything is applied through program paths, and the single reload
                // below sends it.
                ApplySettings(
                    PerformanceMode.LEGACY_DEFAULT,
                    ThermalControl.OS_DEFAULT,
                    50,
                    PerformanceControlHelper.GetDefaultCustomFanCurve()
                    );
                SendGA("resetDefault", "NA");
                _fanControlModel.SendReloadSettings();
            }
            await Task.CompletedTask;
        }

        private void ApplySettings(PerformanceMode mode, ThermalControl thermal, int fanSpeed, CustomFanCurve customFanCurve)
        {
            this.LogInfo($"mode = {mode}, thermal = {thermal}, fanSpeed = {fanSpeed}");
            // Mode first, so that ModeButton and IsPerformanceMode are final before the button
            // checks, the lower bound and the slider floor use them.
            SetPowerMode(mode);

            // Checks exactly the button whose mode equals the masked ModeButton and unchecks every
            // other one.
            if (FanModeCollection != null)
            {
                foreach (FanModeButton<PerformanceMode> fanModeButton in FanModeCollection)
                {
                    fanModeButton.MenuChecked = fanModeButton.Mode == ModeButton;
                }
            }

            // With a null curve the fan curve UI and enable state are left as they were.
            if (customFanCurve != null)
            {
                this.LogInfo("IsCustomFanCurveEnable = " + IsCustomFanCurveEnable);
                // The settings get the curve before the line data is rebuilt, because
                // UpdateLowerBoundDataAt90Degree and later edits read it from _currentSettingsV1.
                _currentSettingsV1.CustomFanCurve = customFanCurve;
                UpdateCustomFanCurveLineData(customFanCurve);// Update GUI when we switched to other Page and Switch back again
                UpdateIsCustomFanCurveEnableByProgram(customFanCurve.IsEanble);
                UpdateLowerBoundDataAt90Degree();
            }

            // Thermal mode and fan speed are applied last, through program paths, so neither sends
            // a reload.
            UpdateThermalModeByProgram(thermal);
            UpdateFanSpeedSliderValueByProgram(fanSpeed);
        }

        /// <summary>
        /// Adds the TPP and minimum-battery fields to the base apply. These are written only for
        /// the exact types named below, so any other subclass skips them.
        /// </summary>
        protected void ApplySettings(PerformanceMode mode, ThermalControl thermal, int fanSpeed, CustomFanCurve customFanCurve,
            bool performanceModeTppMode, int? performanceModeTppOffset, int performanceModeMinimumBatteryValue)
        {
            ApplySettings(mode, thermal, fanSpeed, customFanCurve);

            if (GetType() == typeof(PerformanceControlV2ViewModel) || GetType() == typeof(PerformanceControlV2CustomFanCurveViewModel))
            {
                this.LogInfo($"performanceModeTppMode = {performanceModeTppMode}, performanceModeTppOffset = {performanceModeTppOffset}, performanceModeMinimumBatteryValue = {performanceModeMinimumBatteryValue}");
                UpdatePerformanceModeAdvancedSettingsVisibility();
                UpdatePerformanceModeTppModeByProgram(performanceModeTppMode);
                // A null offset leaves the current TPP offset unchanged instead of resetting it.
                if (performanceModeTppOffset != null)
                {
                    UpdatePerformanceModeTppOffsetByProgram((int)performanceModeTppOffset);
                }
                UpdatePerformanceModeMinBatteryByProgram(performanceModeMinimumBatteryValue);
            }
        }

        protected virtual void UpdateSettings(PerformanceControlSettingsV1 settings)
        {
            // Handler for published settings: every field is passed through the program-update
            // paths, so applying incoming settings does not echo a reload.
            ApplySettings(settings.Mode, settings.ThermalControl, settings.FanSpeed, settings.CustomFanCurve,
                settings.PerformanceModeTppMode, settings.PerformanceModeTppOffset, settings.PerformanceModeMinimumBatteryValue);
        }

        private void SendGA(string action, string label, long value = 0)
        {
            // Every analytics event from this page uses the "PerformanceMode" category.
            PerformanceControlAnalytics.PerformanceControlSendGA("PerformanceMode", action, label, value);
        }

        private void UpdatePerformanceModeAdvancedSettingsVisibility()
        {
            // The advanced settings submenu sits on the PERFORMANCE button only and is shown only
            // while IsPerformanceMode is true. On devices without TPP support it is left
            // untouched.
            if (PerformanceControlHelper.IsTppSupport && FanModeCollection != null)
            {
                var fanModeButton = FanModeCollection.FirstOrDefault(x => x.Mode == PerformanceMode.PERFORMANCE);
                if(fanModeButton != null)
                    fanModeButton.SubMenuItem.MenuVisibility = IsPerformanceMode;
            }
        }

        private void OnCustomFanCurveEnableChange(bool isEnable)
        {
            this.LogInfo($"isEnable = {isEnable}");
            // The curve is read, changed and assigned back, so the settings object receives the
            // new enable state through its setter.
            var customFanCurve = _currentSettingsV1.CustomFanCurve;
            customFanCurve.IsEanble = isEnable;
            _currentSettingsV1.CustomFanCurve = customFanCurve;
            _currentSettingsV1.Mode = ModeButton.GetInnerPerformanceMode();

            if (!_updateIsCustomFanCurveEnableByProgram)
            {
                _fanControlModel.SendReloadSettings();
                SendGA("dynamicFanCurve", isEnable ? "check" : "uncheck");
            }
        }

        private void LineDataDragCompleted(object obj)
        {
            // The command parameter must be the CustomFanCurveLineData of the dragged row. LineTag
            // holds the temperature and LineData the percentage.
            var customFanCurveLineData = (CustomFanCurveLineData)obj;

            this.LogInfo($"temperature = {customFanCurveLineData.LineTag}, RPM(%) = {customFanCurveLineData.LineData}");

            // Captured before the update because the neighbour adjustment in CustomFanCurveUpdate
            // can change the last entry even when another row was dragged.
            var oldRpmAt90Degree = GetCustomFanCurveRpm90Degree();// Record old value

            CustomFanCurveUpdate(customFanCurveLineData);

            var temperature = customFanCurveLineData.LineTag;
            var percentageRpm = customFanCurveLineData.LineData;
            SendGA("setDynamicFanSpeed", temperature.ToString(), percentageRpm);

            // The stored mode is rewritten only when the 90-degree point was dragged or pushed by
            // a neighbour. For example, raising the 80-degree row above the 90-degree value lifts
            // the latter and takes this branch.
            if (temperature == 90 || GetCustomFanCurveRpm90Degree() != oldRpmAt90Degree)
            {
                _currentSettingsV1.Mode = ModeButton.GetInnerPerformanceMode();
            }
            _fanControlModel.SendReloadSettings();
        }
        /// <summary>
        /// Returns the last entry of the CPU fan speed list, whatever reference source is selected,
        /// or 0 when there is no curve.
        /// </summary>
        private int GetCustomFanCurveRpm90Degree()
        {
            if (_currentSettingsV1.CustomFanCurve != null)
            {
                return _currentSettingsV1.CustomFanCurve.CustomTable.FanTable.Fan_Table_CPU_Fan_Speed_List.Last();
            }
            else
            {
                return 0;
            }
        }

        private void ResetButtonHandler(object obj)
        {
            // Restores the default curve but keeps the current enable state, so reset changes the
            // points without switching the curve on or off.
            var customFanCurve = PerformanceControlHelper.GetDefaultCustomFanCurve();
            customFanCurve.IsEanble = IsCustomFanCurveEnable;

            UpdateCustomFanCurveLineData(customFanCurve);// Update GUI
            _currentSettingsV1.CustomFanCurve = customFanCurve;
            // The lower bound at 90 degrees is reapplied because the default curve's boundary may
            // not match the current mode's minimum RPM.
            UpdateLowerBoundDataAt90Degree();

            _currentSettingsV1.Mode = ModeButton.GetInnerPerformanceMode();
            _fanControlModel.SendReloadSettings();
        }

        /// <summary>
        /// Rebuilds the slider rows and graph points from the selected source's tables.
        /// Temperatures, RPMs and bounds are read per index, and RPM is shown as a percentage of
        /// that index's upper bound.
        /// </summary>
        private void UpdateCustomFanCurveLineData(CustomFanCurve customFanCurve)
        {
            if (CustomFanCurveLineDataCollection != null)
            {
                var fanTable = customFanCurve.CustomTable.FanTable;
                var boundary = customFanCurve.CustomTable.Boundary;

                // The row count comes from the selected source's temperature list. The other lists
                // are indexed with the same i, so they must be at least this long.
                var count = SelectedReferenceTemp switch
                {
                    ReferenceTemp.CPU => fanTable.Fan_Table_CPU_Temperature_List.Count,
                    ReferenceTemp.GPU => fanTable.Fan_Table_GPU_Temperature_List.Count,
                    ReferenceTemp.IR => fanTable.Fan_Table_IR_Temperature_List.Count,
                    _ => 0
                };

                var tempcollection = new ObservableCollection<CustomFanCurveLineData>();
                var lineDataPoints = new PointCollection();
                var listFanSpeedUI = SelectedReferenceTemp switch
                {
                    ReferenceTemp.CPU => fanTable.Fan_Table_CPU_Fan_Speed_List_UI,
                    ReferenceTemp.GPU => fanTable.Fan_Table_GPU_Fan_Speed_List_UI,
                    ReferenceTemp.IR => fanTable.Fan_Table_IR_Fan_Speed_List_UI,
                    _ => null
                };

                for (int i = 0; i < count; i++)
                {
                    var temperature = SelectedReferenceTemp switch
                    {
                        ReferenceTemp.CPU => fanTable.Fan_Table_CPU_Temperature_List[i],
                        ReferenceTemp.GPU => fanTable.Fan_Table_GPU_Temperature_List[i],
                        ReferenceTemp.IR => fanTable.Fan_Table_IR_Temperature_List[i],
                        _ => 0
                    };

                    var percentageRpm = SelectedReferenceTemp switch
                    {
                        ReferenceTemp.CPU => fanTable.Fan_Table_CPU_Fan_Speed_List[i],
                        ReferenceTemp.GPU => fanTable.Fan_Table_GPU_Fan_Speed_List[i],
                        ReferenceTemp.IR => fanTable.Fan_Table_IR_Fan_Speed_List[i],
                        _ => 0
                    };

                    var lowerBound = SelectedReferenceTemp switch
                    {
                        ReferenceTemp.CPU => boundary.CPU_Fan_Speed_Lower_Bound_List[i],
                        ReferenceTemp.GPU => boundary.GPU_Fan_Speed_Lower_Bound_List[i],
                        ReferenceTemp.IR => boundary.IR_Fan_Speed_Lower_Bound_List[i],
                        _ => 0
                    };

                    var upperBound = SelectedReferenceTemp switch
                    {
                        ReferenceTemp.CPU => boundary.CPU_Fan_Speed_Upper_Bound_List[i],
                        ReferenceTemp.GPU => boundary.GPU_Fan_Speed_Upper_Bound_List[i],
                        ReferenceTemp.IR => boundary.IR_Fan_Speed_Upper_Bound_List[i],
                        _ => 0
                    };

                    int percentRPMtoSliderMenu = 0;
                    // When the stored UI percentages are shorter than the table, a percentage is
                    // computed from RPM and appended to that list. Otherwise the stored percentage
                    // is used as is.
                    if (listFanSpeedUI.Count < count)
                    {
                        // Rounds to the nearest percent and caps at 100. For example, 2475 RPM
                        // with an upper bound of 5000 gives 49.5 + 0.5, which becomes 50.
                        percentRPMtoSliderMenu = (int)(Convert.ToDouble(percentageRpm) / upperBound * 100 + 0.5);
                        if (percentRPMtoSliderMenu > 100)
                        {
                            percentRPMtoSliderMenu = 100;
                        }
                        listFanSpeedUI.Add(percentRPMtoSliderMenu);
                    }
                    else
                    {
                        percentRPMtoSliderMenu = listFanSpeedUI[i];
                    }

                    var customFanCurveLineData = new CustomFanCurveLineData();
                    customFanCurveLineData.LineTag = temperature;
                    customFanCurveLineData.LineData = percentRPMtoSliderMenu;
                    // Truncated rather than rounded. For example, a lower bound of 1000 with an
                    // upper bound of 5000 gives 20, and a percentage below it is raised to 20 just
                    // after.
                    customFanCurveLineData.LowerBound = (int)(Convert.ToDouble(lowerBound) / upperBound * 100);
                    customFanCurveLineData.UpperBound = 100d;
                    customFanCurveLineData.MenuAutomationId = string.Format("CustomFanCurveSlider{0}", i);

                    // make sure no incorrect data from database
                    if (customFanCurveLineData.LineData < customFanCurveLineData.LowerBound)
                    {
                        customFanCurveLineData.LineData = (int)customFanCurveLineData.LowerBound;
                    }

                    tempcollection.Add(customFanCurveLineData);

                    // Screen y grows downwards, so 100% sits at 0 and 0% at 260. For example, 50%
                    // maps to 130.
                    var yAxis = LineGraphHeight - (customFanCurveLineData.LineData / customFanCurveLineData.UpperBound * LineGraphHeight);
                    // do these steps for the first time (0,0) is top left and increasing downwards.
                    if (i == 0)
                    {
                        var xAxis = 0;// make it start from zero in x-axis.
                        lineDataPoints.Add(new Point(xAxis, yAxis));
                    }
                    // Rows are 26 apart starting at 27, so i = 0 is at 27 and i = 1 at 53. Extra
                    // points at x = 0 and x = 261 extend the first and last values to the graph
                    // edges.
                    var xAxisPoints = 27 + (i * 26);
                    lineDataPoints.Add(new Point(xAxisPoints, yAxis));
                    if (i == count - 1)
                    {
                        var xAxis = LineGraphWidth;// make it end at edge in x-axis.
                        lineDataPoints.Add(new Point(xAxis, yAxis));
                    }
                }
                // The old collection is cleared before the new instance replaces it.
                // LineDataPoints is handled the same way just after.
                CustomFanCurveLineDataCollection.Clear();
                CustomFanCurveLineDataCollection = tempcollection;// Must use a new collection instance to trigger DependencyProperty.

                LineDataPoints.Clear();
                LineDataPoints = lineDataPoints;
            }
        }
        /// <summary>
        /// Keeps the list non-decreasing around the changed index: earlier entries are capped at
        /// its value and later ones raised to it. For example, [20,40,60,80] with index 1 set to 70
        /// becomes [20,70,70,80], and index 2 set to 10 gives [10,10,10,80].
        /// </summary>
        private void UpdateNeighbourValues(List<int> table, int index)
        {
            var value = table[index];
            for (int i = 0; i < table.Count; i++)
            {
                if (i < index)
                {
                    if (table[i] > value)
                    {
                        table[i] = value;
                    }
                }
                else if (i > index)
                {
                    if (table[i] < value)
                    {
                        table[i] = value;
                    }
                }
            }
        }

        /// <summary>
        /// Writes one slider row back into the selected source's tables. It stores the percentage
        /// in the UI list and the converted RPM in the RPM list, propagates both to neighbours,
        /// rebuilds the graph, and assigns the curve back to the settings.
        /// </summary>
        private void CustomFanCurveUpdate(CustomFanCurveLineData customFanCurveLineData)
        {
            this.LogInfo("CustomFanCurveUpdate()");

            var customFanCurve = _currentSettingsV1.CustomFanCurve;

            var customTable = customFanCurve.CustomTable;
            var listTemperature = SelectedReferenceTemp switch
            {
                ReferenceTemp.CPU => customTable.FanTable.Fan_Table_CPU_Temperature_List,
                ReferenceTemp.GPU => customTable.FanTable.Fan_Table_GPU_Temperature_List,
                ReferenceTemp.IR => customTable.FanTable.Fan_Table_IR_Temperature_List,
                _ => null
            };

            var listRpm = SelectedReferenceTemp switch
            {
                ReferenceTemp.CPU => customTable.FanTable.Fan_Table_CPU_Fan_Speed_List,
                ReferenceTemp.GPU => customTable.FanTable.Fan_Table_GPU_Fan_Speed_List,
                ReferenceTemp.IR => customTable.FanTable.Fan_Table_IR_Fan_Speed_List,
                _ => null
            };

            var listRpmUI = SelectedReferenceTemp switch
            {
                ReferenceTemp.CPU => customTable.FanTable.Fan_Table_CPU_Fan_Speed_List_UI,
                ReferenceTemp.GPU => customTable.FanTable.Fan_Table_GPU_Fan_Speed_List_UI,
                ReferenceTemp.IR => customTable.FanTable.Fan_Table_IR_Fan_Speed_List_UI,
                _ => null
            };

            var listUpperBound = SelectedReferenceTemp switch
            {
                ReferenceTemp.CPU => customTable.Boundary.CPU_Fan_Speed_Upper_Bound_List,
                ReferenceTemp.GPU => customTable.Boundary.GPU_Fan_Speed_Upper_Bound_List,
                ReferenceTemp.IR => customTable.Boundary.IR_Fan_Speed_Upper_Bound_List,
                _ => null
            };

            var listLowerBound = SelectedReferenceTemp switch
            {
                ReferenceTemp.CPU => customTable.Boundary.CPU_Fan_Speed_Lower_Bound_List,
                ReferenceTemp.GPU => customTable.Boundary.GPU_Fan_Speed_Lower_Bound_List,
                ReferenceTemp.IR => customTable.Boundary.IR_Fan_Speed_Lower_Bound_List,
                _ => null
            };

            // make sure the custom fan curve number is correct 
            if (customFanCurveLineData.LineData < customFanCurveLineData.LowerBound)
            {
                customFanCurveLineData.LineData = (int)customFanCurveLineData.LowerBound;
            }

            var temperature = customFanCurveLineData.LineTag;
            var rpm = customFanCurveLineData.LineData;
            this.LogInfo($"temperature = {temperature}, rpm = {rpm}");

            // Rows are matched by temperature, not by position. When no temperature matches,
            // nothing is written and the settings keep the old curve.
            var index = listTemperature.FindIndex(x => x == temperature);// List[] index begins from 0
            if (index == -1)
            {
                this.LogInfo($"Can't find the temperature({temperature}) in the table");
                return;
            }

            // Convert slider percentage value into correct RPM value and update UI slider list.
            listRpmUI[index] = rpm;
            // Converts the percentage back to RPM with rounding. For example, 60% of an upper
            // bound of 5000 gives 3000.5, which becomes 3000.
            listRpm[index] = (int)(((rpm / 100d) * listUpperBound[index]) + 0.5);
            
            // The RPM floor is checked again after conversion, because rounding and the earlier
            // percentage floor were computed separately.
            if (listRpm[index] < listLowerBound[index])
            {
                listRpm[index] = listLowerBound[index];
            }

            // Do the neighbour temperature rpm update
            UpdateNeighbourValues(listRpm, index);
            UpdateNeighbourValues(listRpmUI, index);

            UpdateCustomFanCurveLineData(customFanCurve);

            _currentSettingsV1.CustomFanCurve = customFanCurve;
        }

        /// <summary>
        /// Sets the last lower bound of the selected source to the mode's minimum RPM. It then
        /// re-runs the 90-degree row through CustomFanCurveUpdate so its value is raised to the new
        /// floor and stored. Nothing happens without a fan control table or a curve.
        /// </summary>
        private void UpdateLowerBoundDataAt90Degree()
        {
            this.LogInfo("UpdateLowerBoundDataAt90Degree()");

            var swTable = _fanControlModel.GetSwFanControlTable();
            if (swTable != null)
            {

                var customFanCurve = _currentSettingsV1.CustomFanCurve;
                if (customFanCurve != null)
                {
                    // Performance mode uses its own minimum, so this must run after
                    // IsPerformanceMode changes, as OnFanModeClick and ApplySettings do.
                    byte minRpm = IsPerformanceMode ? swTable.MinRpmPerformanceMode : swTable.MinRpm;
                    this.LogInfo($"minRpm = {minRpm}");

                    var listUpperBound = SelectedReferenceTemp switch
                    {
                        ReferenceTemp.CPU => customFanCurve.CustomTable.Boundary.CPU_Fan_Speed_Upper_Bound_List,
                        ReferenceTemp.GPU => customFanCurve.CustomTable.Boundary.GPU_Fan_Speed_Upper_Bound_List,
                        ReferenceTemp.IR => customFanCurve.CustomTable.Boundary.IR_Fan_Speed_Upper_Bound_List,
                        _ => null
                    };

                    var listLowerBound = SelectedReferenceTemp switch
                    {
                        ReferenceTemp.CPU => customFanCurve.CustomTable.Boundary.CPU_Fan_Speed_Lower_Bound_List,
                        ReferenceTemp.GPU => customFanCurve.CustomTable.Boundary.GPU_Fan_Speed_Lower_Bound_List,
                        ReferenceTemp.IR => customFanCurve.CustomTable.Boundary.IR_Fan_Speed_Lower_Bound_List,
                        _ => null
                    };

                    // Only the selected source's boundary list is changed. OnReferenceTempChange
                    // calls this again after a source switch.
                    listLowerBound[listLowerBound.Count - 1] = minRpm;// 90 degC data is at last index

                    var customFanCurveLineData = CustomFanCurveLineDataCollection?.LastOrDefault();// 90 degC
                    if (customFanCurveLineData != null)
                    {
                        // Lower bound as a truncated percentage of the last upper bound, matching
                        // how UpdateCustomFanCurveLineData computes it.
                        customFanCurveLineData.LowerBound = (int)((Convert.ToDouble(listLowerBound.LastOrDefault()) /
                        Convert.ToDouble(listUpperBound.LastOrDefault())) * 100);
                        CustomFanCurveUpdate(customFanCurveLineData);// Convert RPM into (0% to 100%)
                    }
                }
            }
        }

        public override ObservableCollection<FanModeButton<PerformanceMode>> GetFanModeCollection()
        {
            // Builds the mode buttons in display order: ECO, Balanced (stored as DEFAULT) and,
            // when supported, Performance. ECO and Performance get submenu styles, and
            // UpdatePerformanceModeAdvancedSettingsVisibility looks up the Performance submenu by
            // mode.
            var list = PerformanceControlHelper.SupportModeDescriptions;

            var ECO = CreateFanModeButton(PerformanceMode.ECO, false, Core.Common.Properties.Resources.Text_ECO, list[PerformanceModeOnUI.ECO],
                    Application.Current.FindResource("EcoModeIcon_unselected").ToString(),
                    Application.Current.FindResource("EcoModeIcon_selected").ToString(),
                    Application.Current.FindResource("EcoModeIcon_disabled").ToString(),
                    string.Empty,
                    "FanModeBtn", true, "PerformancecontrolPowerEcoButton", Application.Current.Resources["PerformanceControlFanModeSubMenuEcoModeCheckbox"] as Style);

            var DEFAULT = CreateFanModeButton(PerformanceMode.DEFAULT, true, Core.Common.Properties.Resources.Text_Balanced, list[PerformanceModeOnUI.Balanced],
                    Application.Current.FindResource("DefaultModeIcon_unselected").ToString(),
                    Application.Current.FindResource("DefaultModeIcon_selected").ToString(),
                    Application.Current.FindResource("DefaultModeIcon_disabled").ToString(),
                    string.Empty,
                    "FanModeBtn", true, "PerformancecontrolPowerBalancedButton");

            var PERFORMANCE = CreateFanModeButton(PerformanceMode.PERFORMANCE, false, Core.Common.Properties.Resources.Text_Performance, list[PerformanceModeOnUI.Performance],
                    Application.Current.FindResource("PerformanceModeIcon_unselected").ToString(),
                    Application.Current.FindResource("PerformanceModeIcon_selected").ToString(),
                    Application.Current.FindResource("PerformanceModeIcon_disabled").ToString(),
                    string.Empty,
                    "FanModeBtn", true, "PerformancecontrolPowerPerformanceButton", Application.Current.Resources["PerformanceControlFanModeSubMenuAdvancedSettings"] as Style);

            var collection = new ObservableCollection<FanModeButton<PerformanceMode>>
            {
                ECO,
                DEFAULT
            };
            // Without performance mode support the Performance button is left out, so the advanced
            // settings submenu lookup finds nothing.
            if(IsPerformanceModeSupport)
                collection.Add(PERFORMANCE);

            return collection;
        }
    }
}
