/*
 * Backs a settings page for processor boost and curve-optimizer tuning. The constructor builds
 * every child view model, reads the live processor state through _model, restores the last applied
 * values from the registry, and registers for power-change notifications. Two Apply/Cancel pairs
 * live in _commonButtonGroups: the first for the max-boost slider, the last for the
 * curve-optimizer sliders. Moving a slider enables its pair, Cancel restores the cached _previous*
 * values, and Apply opens ApplyConfirmVM, whose callback OnApplyConfirmClick writes to the
 * registry only after the hardware call reports success. HistoryChart's monitor is started on
 * navigation to the page and stopped on navigation away, and its DoWork handler samples
 * temperature, frequency and voltage.
 */
using IXVEVO.Omen.AMDCurveOptimizerModule.Models;
using IXVEVO.Omen.AMDCurveOptimizerModule.Properties;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.AMDSDK;
using IXVEVO.Omen.Core.Common.AMDSDK.Models;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.IntelSDK.Models;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.Core.UI.Common.Models;
using Prism.Commands;
using Prism.Regions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Media;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using IXVEVO.Omen.Core.UI.Common.Utilities;
using MenuItem = IXVEVO.Omen.Core.UI.Common.Models.MenuItem;
using CPUCoreSlider = IXVEVO.Omen.AMDCurveOptimizerModule.Models.CPUCoreSlider;

namespace IXVEVO.Omen.AMDCurveOptimizerModule.ViewModels
{
    public class AMDCurveOptimizerControlViewModel : BaseAMDCurveOptimizerControlViewModel, INavigationAware
    {
        /// <summary>
        /// Windows power-broadcast message and its power-status-change event. OnPowerEventHandler
        /// acts only when both match, so other power broadcasts such as suspend notices are
        /// ignored.
        /// </summary>
        private const int WM_POWERBROADCAST = 0x0218;
        private const int PBT_APMPOWERSTATUSCHANGE = 0x000A;
        private readonly IAnalyticsService _analyticsService;
        /// <summary>
        /// Backing field for OCCLoadGifVisible. It is raised only while a per-core apply is running
        /// inside OnApplyConfirmClick.
        /// </summary>
        private bool _occLoadGifVisible = false;
        private DelegateCommand<RoutedPropertyChangedEventArgs<double>> _coreSliderValueChange;
        private DelegateCommand<string> _commonButtonCommand;

        #region MaxCPUBoost

        /// <summary>
        /// MenuEnabled on this item is used as the toggle's on/off state. It starts from
        /// _model.GetAMDPBOEnable() and is forced on again in OnPowerEventHandler when the registry
        /// says PBO was enabled.
        /// </summary>
        public IMenuItem IsAdvPBOEnable { get; set; }
        public BaseHistoryChartControlViewModel HistoryChart { get; set; }
        /// <summary>
        /// Cancel sits at index 0 and Apply at index 1. This is the same instance as
        /// _commonButtonGroups.First().
        /// </summary>
        public ObservableCollection<IMenuItem> CPUBoostButtonCollection { get; set; }
        /// <summary>
        /// This is the same instance as _commonButtonGroups.Last(). It starts disabled once
        /// GetCPUCoreCollection has run.
        /// </summary>
        public ObservableCollection<IMenuItem> CurveOptimizerButtonCollection { get; set; }
        public TooltipControlViewModel AdvancedPBOTooltipVM { get; set; }
        public TooltipControlViewModel MaxCPUBoostTooltipVM { get; set; }
        public TooltipControlViewModel CurveOptimizerTooltipVM { get; set; }
        /// <summary>
        /// Besides showing the boost value, two flags ride on this slider:
        /// ControlValueUnit.MenuEnabled is false on non-desktop devices, and
        /// TextControlSliderMinUnit.MenuEnabled is true while a boost change waits for a reboot.
        /// OnNavigatedTo reads both flags.
        /// </summary>
        public CPUCoreSlider CPUBoostControl { get; set; }
        private DelegateCommand<RoutedPropertyChangedEventArgs<double>> _maxBoostsliderValueChange;
        #endregion

        #region Curve Optimizer
        public CPUCoreSlider COAllCoreControl { get; set; }
        /// <summary>
        /// Always two groups when populated. The first half of the cores goes in the first group
        /// and the rest in the second; the collection is empty when the sanity check fails.
        /// </summary>
        public ObservableCollection<CpuCoreGroup> AMDCPUCoreCollection { get; set; }
        /// <summary>
        /// OnCOModeSelectChaned treats the all-cores text as mode 0 and any other selection as
        /// per-core mode 1.
        /// </summary>
        public ObservableCollection<string> COModes { get; set; }
        /// <summary>
        /// Its MenuName decides the mode everywhere. The all-cores text maps to 0 and anything else
        /// to 1, matching the CoreMode registry value.
        /// </summary>
        public IMenuItem SelectedCOMode { get; set; }
        public DelegateCommand<SelectionChangedEventArgs> CoModeSelectChanged { get; set; }
        /// <summary>
        /// Null until SetScrollViewer is called, so it is used with a null-conditional call.
        /// </summary>
        private ScrollViewer _perCoreScroll;
        #endregion
        #region Common ConfirmDialog
        public CommonConfirmDialogViewModel ApplyConfirmVM { get; set; }
        public CommonConfirmDialogViewModel RebootWarning { get; set; }
        public CommonConfirmDialogViewModel DCModeVM { get; set; }
        /// <summary>
        /// A visible panel marks the page as unusable. GetCPUCoreCollection then returns no
        /// sliders, and OnNavigatedTo returns before starting the monitor.
        /// </summary>
        public StartupSanityCheckControlViewModel SanityCheckVM { get; set; }
        public bool OCCLoadGifVisible
        {
            get => _occLoadGifVisible;
            set => SetProperty(ref _occLoadGifVisible, value);
        }
        /// <summary>
        /// Banner shown while an applied max-boost value still needs a reboot. Its call-to-action
        /// button reboots through the model.
        /// </summary>
        public InforBarControlViewModel PBOInfoBarWarning { get; set; }
        #endregion
        public AMDCurveOptimizerControlViewModel(IAnalyticsService analyticsService)
        {
            _analyticsService = analyticsService;
            // The model must exist before any Get* helper below, since they all read hardware or
            // registry state through it.
            _model = new AMDCurveOptimizerControlModel(analyticsService);

            // Collapsed by default. GetCPUCoreCollection makes it visible when the checks fail.
            SanityCheckVM = new StartupSanityCheckControlViewModel
            {
                ControlVisibility = Visibility.Collapsed,
            };
            AdvancedPBOTooltipVM = new TooltipControlViewModel(Resources.Text_AdvancedPBODescription);
            MaxCPUBoostTooltipVM = new TooltipControlViewModel(Resources.Text_MaxCPUBoostOverrideDescription);
            CurveOptimizerTooltipVM = new TooltipControlViewModel(Resources.Text_CurveOptimizerDescription);
            
            PBOInfoBarWarning = new InforBarControlViewModel
            {
                InforBarControlVisibility = Visibility.Collapsed,
                WarningText = String.Format(Resources.Test_Banner_Msg, String.Empty)
            };
            PBOInfoBarWarning.CTAButton.MenuCommand = new DelegateCommand<string>(OnRebootNowClick);
            PBOInfoBarWarning.CTAButton.MenuName = IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_Reboot_Now_Lower;

            // The dialogs are built before the sliders because GetCPUBoostControl can make
            // PBOInfoBarWarning visible, and button handlers later reconfigure ApplyConfirmVM.
            ApplyConfirmVM = GetApplyConfirmVM();
            RebootWarning = GetRebootWarningVM();
            DCModeVM = GetDCModeVM();
            // GetHistoryChart also hooks the sampling handler onto the chart's MonitorWorker.
            HistoryChart = GetHistoryChart();
            // Reads the WMI boost data and any pending-reboot state. It may show
            // PBOInfoBarWarning, so it must follow that banner's creation.
            CPUBoostControl = GetCPUBoostControl();
            IsAdvPBOEnable = GetIsAdvPBOEnableControl();
            // Order matters: the boost pair is added to _commonButtonGroups first and the
            // curve-optimizer pair last, and every later First()/Last() relies on that. Both pairs
            // must also exist before GetCPUCoreCollection disables them.
            CPUBoostButtonCollection = GetButtonCollection(CommonButtonMode.CPUBoost);
            CurveOptimizerButtonCollection = GetButtonCollection(CommonButtonMode.CPUCores);

            #region Curve Optimizer Functionality 
            COModes = new ObservableCollection<string> { Resources.Text_AllCores, Resources.Text_PerCore };
            // SelectedCOMode and COAllCoreControl must exist before GetCPUCoreCollection, which
            // writes their MenuName from the live processor state.
            SelectedCOMode = GetSelectedCOMode();
            CoModeSelectChanged = new DelegateCommand<SelectionChangedEventArgs>(OnCOModeSelectChaned);
            COAllCoreControl = GetCOAllCoreControl();
            // Runs the sanity checks and fills the sliders, together with _previousPerCores and
            // _previousAllCore, from the processor status and the registry.
            AMDCPUCoreCollection = GetCPUCoreCollection();
            // Without cores the page only shows the sanity panel. The same-value check and the
            // power-event hook are skipped, so AC/DC changes are not tracked.
            if (AMDCPUCoreCollection.Count == 0)
            {
                return;
            }
            // Runs after the collection is filled because it compares against _previousPerCores.
            UpdateViewForSameValueInPerCoreMode();
            // OnPowerEventHandler receives every power event routed through the shared window hook
            // from here on.
            OmenHwndSourceHook.Instance.RegisterPowerEvent(OnPowerEventHandler);

            #endregion Curve Optimizer

        }

        private void OnRebootNowClick(string obj)
        {
            _model.RebootSystem();
        }

        /// <summary>
        /// Handles a processor in all-core mode while the registry records per-core mode with
        /// identical per-core values. For example, if the view is in all cores (0), the stored
        /// CoreMode is 1 and _previousPerCores is [5,5,5,5], the all-core slider is reloaded from
        /// AllCoreValue and the view is switched to per-core.
        /// </summary>
        private void UpdateViewForSameValueInPerCoreMode()
        {
            int selectedCORes = SelectedCOMode.MenuName.Equals(Resources.Text_AllCores) ? 0 : 1;
            object value = _model.ReadValueFromDataSource("SOFTWARE\\IXVEVO\\VALVARA Ally\\AMDCurveOptimizer", "CoreMode");
            // A missing CoreMode value leaves the view as GetCPUCoreCollection set it.
            if (value != null && selectedCORes != (int)value)
            {
                if (_previousPerCores.All(x => x == _previousPerCores.First()))
                {
                    object allCore = _model.ReadValueFromDataSource("SOFTWARE\\IXVEVO\\VALVARA Ally\\AMDCurveOptimizer", "AllCoreValue");
                    _previousAllCore = Convert.ToInt16(allCore);
                    COAllCoreControl.ControlValue.MenuName = _previousAllCore.ToString();
                    SelectedCOMode.MenuName = Resources.Text_PerCore;
                }
            }
        }

        private BaseHistoryChartControlViewModel GetHistoryChart()
        {
            // The field is assigned before GetRealTimeCollection runs, because GetRealTimeStruct
            // builds its brushes through _historyChart.
            _historyChart = new BaseHistoryChartControlViewModel
            {
                HistoryCollection = new ObservableCollection<TestConfigStruct>(),
            };
            _historyChart.RealTimeCollection = GetRealTimeCollection();

            // The handler attached here does the once-a-second sampling for as long as the worker
            // runs.
            _historyChart.MonitorWorker.DoWork += MonitorWorker_DoWork;

            return _historyChart;
        }

        private ObservableCollection<IXVEVO.Omen.Core.UI.Common.Models.RealTimeStruct> GetRealTimeCollection()
        {
            // Entry order is fixed: MonitorWorker_DoWork writes temperature to index 0, frequency
            // to 1 and voltage to 2. The value strings here are shown until the first sample
            // replaces them.
            return new ObservableCollection<RealTimeStruct>
            {
                GetRealTimeStruct("#bf80ff", "#a044ff", IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_Undervolting_CPU_Temp, "32", "˚C"),
                GetRealTimeStruct("#0fd3fa", "#0f84fa", IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_Undervolting_CPU_Speed, "4.50", "GHz"),
                GetRealTimeStruct("#fcb316", "#ee212e", IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_Undervolting_CPU_Voltage, "1.00", "v"),
            };
        }
        /// <summary>
        /// Builds one real-time readout row: a gradient colour swatch at 0.75 of the chart's brush
        /// helper, a caption, a unit and a value text, each styled from application resources.
        /// </summary>
        private RealTimeStruct GetRealTimeStruct(string hexStartColor, string hexEndColor, string valueInfo, string valueString, string valueUnit)
        {
            return new RealTimeStruct
            {
                ColorLabel = new ColorPickerMenuItem
                {
                    MenuStyle = Application.Current.Resources["ColorLabelStyle"] as Style,
                    MenuColor = _historyChart.GetGradientBrushByHex(hexStartColor, hexEndColor, 0.75),
                },
                ValueInfo = new MenuItem
                {
                    MenuStyle = Application.Current.Resources["RTStringStyle"] as Style,
                    MenuName = valueInfo,
                },
                ValueUnit = new MenuItem
                {
                    MenuStyle = Application.Current.Resources["RTValueStyle"] as Style,
                    MenuName = valueUnit,
                },
                ValueString = new MenuItem
                {
                    MenuStyle = Application.Current.Resources["RTValueStyle"] as Style,
                    MenuName = valueString,
                }
            };
        }
        
        /// <summary>
        /// Runs on the chart's BackgroundWorker until cancellation is requested. Each pass sleeps
        /// one second and then hands one sample to a new task, without waiting for the previous
        /// task to finish.
        /// </summary>
        private void MonitorWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker bw = sender as BackgroundWorker;
            while (true)
            {
                Thread.Sleep(1000);
                // The check runs after the sleep, so a cancel request is honoured within about a
                // second, and e.Cancel reports the cancellation to the worker.
                if (bw.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }
                Task.Factory.StartNew(() =>
                {
                    // Caps the history at HISTORY_MAX before the new sample is appended.
                    if (_historyChart.HistoryCollection.Count >= HISTORY_MAX)
                    {
                        for (int index = _historyChart.HistoryCollection.Count - HISTORY_MAX, i = 0; i < index; i++)
                        {
                            _historyChart.HistoryCollection.RemoveAt(i);
                        }
                    }
                    TestConfigStruct localModel = new();
                    if (_historyChart.HistoryCollection.Count > 0)
                    {
                        localModel.VoltageValue = _historyChart.HistoryCollection.Last().VoltageValue;
                        localModel.FrequencyValue = _historyChart.HistoryCollection.Last().FrequencyValue;
                        localModel.TempratureValue = _historyChart.HistoryCollection.Last().TempratureValue;
                    }
                    // One PM table read gives all three readings. Temperature is rounded to a
                    // whole number, frequency is divided by FREQUENCY_MULTIPLIER, and the peak
                    // core voltage is taken as is.
                    AMD_PMTABLE pmtable = _model.GetAMDPMTableData();
                    localModel.TempratureValue = Convert.ToDecimal(Math.Round(pmtable.CurrentTemperature));
                    localModel.FrequencyValue = Convert.ToDecimal(pmtable.CurrentFrequency) / CurveOptimizerConstants.FREQUENCY_MULTIPLIER;
                    localModel.VoltageValue = Convert.ToDecimal(pmtable.CurrentPeekCoreVoltage);
                    _historyChart.HistoryCollection.Add(localModel);

                    // The sample is still recorded, but while the pointer is over the chart line
                    // the three readouts keep their current text.
                    if (_historyChart.IsMouseOverLine)
                    {
                        return;
                    }

                    // Temperature is shown without decimals, and frequency and voltage with two,
                    // e.g. 4.5 GHz becomes "4.50".
                    _historyChart.RealTimeCollection[0].ValueString.MenuName = localModel.TempratureValue.ToString("0");
                    _historyChart.RealTimeCollection[1].ValueString.MenuName = localModel.FrequencyValue.ToString("0.00");
                    _historyChart.RealTimeCollection[2].ValueString.MenuName = localModel.VoltageValue.ToString("0.00");
                });
            }
        }

        /// <summary>
        /// Fills the curve-optimizer sliders from the live status. CPUMode -1 or 0 leaves all
        /// sliders at 0. Mode 1 (all cores) takes the all-core slider from the hardware and the
        /// per-core sliders from PerCoreValue in the registry. Mode 2 (per core) takes the per-core
        /// sliders from the hardware and the all-core slider from AllCoreValue.
        /// </summary>
        private ObservableCollection<CpuCoreGroup> GetCPUCoreCollection()
        {
            SanityCheckUtilities.RunSanityCheck(SanityCheckVM, null);
            // A failed sanity check yields no sliders and an empty _previousPerCores, so later
            // comparisons see no cores.
            if (SanityCheckVM.ControlVisibility == Visibility.Visible)
            {
                _previousPerCores = new List<short>();
                return new ObservableCollection<CpuCoreGroup>();
            }
            /*
             *  Main Logic After Sanity Check 
            **/
            AMDSDKHelper.Instance.GetAMDCPUType();
            // Unsupported PBO or an unreadable PM table also turns the sanity panel on. In this
            // path _previousPerCores is not assigned here.
            if (!AMDSDKHelper.Instance.IsPBOSupported() || !AMDSDKHelper.Instance.IsRmsdkPmTableWorking())
            {
                SanityCheckVM.ControlVisibility = Visibility.Visible;
                return new ObservableCollection<CpuCoreGroup>();
            }
            int amdPCoreCnt = _model.GetAMDDeviceCount();
            // Sliders are built before the status is read so that the switch below can write into
            // them.
            ObservableCollection<CpuCoreGroup> result = InitAMDCpuCoreCollection(amdPCoreCnt);
            AMD_CURVEOPTIMIZERSTATUS coAliveData = _model.GetCurveOptimizerStatus();
            LoggingExtensions.LogInfo(this, $"Mode [{coAliveData.CPUMode}] Cnt [{coAliveData.CoreCurveOptimizerStatus.Count}]");

            // The baseline starts as one zero per core, and the cases below overwrite it where
            // stored or live data exists.
            _previousPerCores = InitPreviousDatas(amdPCoreCnt);
            // Nothing has changed yet, so both Apply/Cancel pairs start disabled.
            SetButtonEnable(false, _commonButtonGroups.First());
            SetButtonEnable(false, _commonButtonGroups.Last());
            object value;
            switch (coAliveData.CPUMode)
            {
                case -1:
                case 0:
                    return result;
                case 1:
                    // In all-core mode the first core's status stands for all cores. Values are
                    // offsets below zero shown as magnitudes, e.g. -8 becomes 8.
                    short selectedValue = Math.Abs(coAliveData.CoreCurveOptimizerStatus.First());
                    _previousAllCore = selectedValue;
                    COAllCoreControl.ControlValue.MenuName = _previousAllCore.ToString();
                    
                    value = _model.ReadValueFromDataSource("SOFTWARE\\IXVEVO\\VALVARA Ally\\AMDCurveOptimizer", "PerCoreValue");
                    if (value != null)
                    {
                        LoggingExtensions.LogInfo(this, $"[PerCoreValue] [{value}]");
                        // PerCoreValue is a comma-separated list, e.g. "3,3,5,5". The parsed list
                        // replaces _previousPerCores even when SetupCPUCoreGroups rejects it for a
                        // length mismatch, in which case the sliders stay at 0.
                        var datas = value.ToString().Split(',').Select(x => short.Parse(x)).ToList<short>();
                        SetupCPUCoreGroups(amdPCoreCnt, datas, result);
                        _previousPerCores.Clear();
                        _previousPerCores.AddRange(datas);
                    }
                    break;
                case 2:
                    // The mode selector is switched before the sliders are filled, so the view
                    // opens in per-core mode.
                    SelectedCOMode.MenuName = Resources.Text_PerCore;

                    SetupCPUCoreGroups(amdPCoreCnt, coAliveData.CoreCurveOptimizerStatus, result);
                    _previousPerCores.Clear();
                    // The baseline is read back from the sliders rather than from the raw status,
                    // so it holds the displayed magnitudes, or zeros if the status length did not
                    // match.
                    _previousPerCores = GetPerCoreDataFromView(result);

                    value = _model.ReadValueFromDataSource("SOFTWARE\\IXVEVO\\VALVARA Ally\\AMDCurveOptimizer", "AllCoreValue");
                    if (value != null)
                    {
                        LoggingExtensions.LogInfo(this, $"[AllCoreValue] [{value}]");
                        _previousAllCore = Convert.ToInt16(value);
                        COAllCoreControl.ControlValue.MenuName = _previousAllCore.ToString();
                    }
                    break;
            }
            return result;

        }

        /// <summary>
        /// Always creates two groups. The first coreCount/2 cores go in the first group and the
        /// rest in the second; each slider ranges from 0 to 30 in steps of 1 and is titled "Core
        /// 01", "Core 02" and so on.
        /// </summary>
        private ObservableCollection<CpuCoreGroup> InitAMDCpuCoreCollection(int coreCount)
        {
            ObservableCollection<CpuCoreGroup> cpuCoreGroups = new ObservableCollection<CpuCoreGroup>();
            for (int i = 0; i < 2; i++)
            {
                CpuCoreGroup cpuCoreGroup = new CpuCoreGroup
                {
                    CPUCoreGroup = CoreGroupMode.TwoGroups,
                    CPUCoreCollection = new ObservableCollection<CPUCoreSlider>(),
                };
                cpuCoreGroups.Add(cpuCoreGroup);
            }
            for (int i = 0; i < coreCount; i++)
            {
                CPUCoreSlider cc = new()
                {
                    ControlSliderMax = 30,
                    ControlSliderMin = 0,
                    ControlSliderTick = 1,
                    ControlTitle = new MenuItem
                    {
                        MenuName = "Core " + (i + 1).ToString("00"),
                        MenuVisibility = true,
                        MenuStyle = Application.Current.Resources["StyleOCText_ActiveCores_ActiveSliderTitle"] as Style
                    },
                    TextControlSliderMax = new MenuItem
                    {
                        MenuName = "30",
                        MenuStyle = Application.Current.Resources["StyleOCText_Slider_TrackValue"] as Style
                    },
                    TextControlSliderMin = new MenuItem
                    {
                        MenuName = "0",
                        MenuStyle = Application.Current.Resources["StyleOCText_Slider_TrackValue"] as Style
                    },
                    ControlValue = new MenuItem
                    {
                        MenuName = "0",
                        MenuStyle = Application.Current.Resources["StyleOCText_CurveOptimizer_ActiveSliderValue"] as Style
                    },
                    ControlSliderValueChanged = CoreSliderValueChange,
                };
                // Integer division puts the extra core of an odd count in the second group: with 7
                // cores the groups hold 3 and 4.
                if (i < coreCount / 2)
                {
                    cpuCoreGroups.First().CPUCoreCollection.Add(cc);
                }
                else
                {
                    cpuCoreGroups.Last().CPUCoreCollection.Add(cc);
                }
            }
            return cpuCoreGroups;
        }

        /// <summary>
        /// Returns coreCount zeros. It serves as the "nothing applied" baseline and as the reset
        /// list used when PBO is switched off.
        /// </summary>
        private List<short> InitPreviousDatas(int coreCount)
        {
            List<short> perCoreValues = new List<short>();
            for (int i = 0; i < coreCount; i++)
            {
                perCoreValues.Add(0);
            }
            return perCoreValues;
        }

        /// <summary>
        /// Sets MenuEnabled on every button in the pair. Callers pass First() for the boost pair
        /// and Last() for the curve-optimizer pair.
        /// </summary>
        private void SetButtonEnable(bool isEnable, ObservableCollection<IMenuItem> btnMenuItems)
        {
            foreach (IMenuItem btn in btnMenuItems)
            {
                btn.MenuEnabled = isEnable;
            }
        }

        /// <summary>
        /// Spreads a flat per-core list over the two slider groups. It returns false, leaving the
        /// sliders unchanged, when there are no groups or the list length differs from amdPCoreCnt.
        /// </summary>
        private bool SetupCPUCoreGroups(int amdPCoreCnt, List<short> coAllData, ObservableCollection<CpuCoreGroup> cpuGps)
        {
            bool result = false;
            if (cpuGps.Count == 0)
            {
                return result;
            }
            if (amdPCoreCnt != coAllData.Count)
            {
                LoggingExtensions.LogInfo(this, $"CPU Core [{amdPCoreCnt}] not Match Data [{coAllData.Count}]");
                return result;
            }
            // With 8 cores the ranges are [0..3] for the first group and [4..7] for the second.
            // With 7 cores both ranges have length 3 while the second group holds 4 sliders, so
            // SetupCPUCoreGroupData rejects the second half after the first half has already been
            // written.
            int halfCPUCores = amdPCoreCnt / 2;
            var firstGpData = coAllData.GetRange(0, halfCPUCores);
            result = SetupCPUCoreGroupData(halfCPUCores, firstGpData, cpuGps.First());
            // A failed first half stops before the second group is touched.
            if (!result)
            {
                return result;
            }
            var secondGpData = coAllData.GetRange(halfCPUCores, halfCPUCores);
            result = SetupCPUCoreGroupData(halfCPUCores, secondGpData, cpuGps.Last());

            return result;
        }

        /// <summary>
        /// Writes one group's sliders. The data length and the slider count must both equal
        /// gpLength, or nothing is written and false is returned.
        /// </summary>
        private bool SetupCPUCoreGroupData(int gpLength, List<short> srcData, CpuCoreGroup cpuCoreGroup)
        {
            bool result = false;
            if (gpLength != srcData.Count || gpLength != cpuCoreGroup.CPUCoreCollection.Count)
            {
                LoggingExtensions.LogInfo(this, $"Group Length [{gpLength}] not Match Data [{srcData.Count}] or [{cpuCoreGroup.CPUCoreCollection.Count}]");
                return result;
            }
            /*
             *  1. Invert the value.
             *  2. Write the value to PerCore correspondingly.
             * */
            for (int i = 0; i < gpLength; i++)
            {
                // Sliders show magnitudes, so -12 is displayed as 12 and 12 stays 12. Math.Abs
                // throws OverflowException for short.MinValue.
                short inverseValue = Math.Abs(srcData[i]);
                cpuCoreGroup.CPUCoreCollection[i].ControlValue.MenuName = inverseValue.ToString();
            }
            result = true;
            return result;
        }

        /// <summary>
        /// Flattens the slider texts in group order, first group then second, into one list in core
        /// order.
        /// </summary>
        private List<short> GetPerCoreDataFromView(ObservableCollection<CpuCoreGroup> perCoreCollection)
        {
            List<short> datas = new List<short>();
            foreach (CpuCoreGroup cgp in perCoreCollection)
            {
                foreach (CPUCoreSlider cc in cgp.CPUCoreCollection)
                {
                    // Text that does not parse as a short is skipped, so the list can come back
                    // shorter than the core count.
                    if (short.TryParse(cc.ControlValue.MenuName, out var inverseData))
                    {
                        datas.Add(inverseData);
                    }
                }
            }
            return datas;
        }

        /// <summary>
        /// The all-core slider uses the same 0 to 30 range and the same value-change command as the
        /// per-core sliders, so moving it enables the curve-optimizer pair.
        /// </summary>
        private CPUCoreSlider GetCOAllCoreControl()
        {
            return new CPUCoreSlider
            {
                ControlSliderMax = 30,
                ControlSliderMin = 0,
                ControlSliderTick = 1,
                ControlTitle = new MenuItem
                {
                    MenuName = "All Core",
                    MenuVisibility = true,
                    MenuStyle = Application.Current.Resources["StyleOCText_ActiveCores_ActiveSliderTitle"] as Style
                },
                TextControlSliderMax = new MenuItem
                {
                    MenuName = "30",
                    MenuStyle = Application.Current.Resources["StyleOCText_Slider_TrackValue"] as Style
                },
                TextControlSliderMin = new MenuItem
                {
                    MenuName = "0",
                    MenuStyle = Application.Current.Resources["StyleOCText_Slider_TrackValue"] as Style
                },
                ControlValue = new MenuItem
                {
                    MenuName = "0",
                    MenuStyle = Application.Current.Resources["StyleOCText_CurveOptimizer_ActiveSliderValue"] as Style
                },
                ControlSliderValueChanged = CoreSliderValueChange,
            };
        }

        /// <summary>
        /// The view starts in all-cores mode, and GetCPUCoreCollection or
        /// UpdateViewForSameValueInPerCoreMode may switch it to per-core.
        /// </summary>
        private IMenuItem GetSelectedCOMode()
        {
            return new MenuItem
            {
                MenuName = Resources.Text_AllCores,
            };
        }

        /// <summary>
        /// Creates a Cancel/Apply pair and appends it to _commonButtonGroups. The call order in the
        /// constructor therefore decides which pair First() and Last() return.
        /// </summary>
        private ObservableCollection<IMenuItem> GetButtonCollection(CommonButtonMode btnMode)
        {
            if (_commonButtonGroups == null)
            {
                _commonButtonGroups = new List<ObservableCollection<IMenuItem>>();
            }
            ObservableCollection<IMenuItem> result = new ObservableCollection<IMenuItem>
            {
                new MenuItem
                {
                    MenuName = IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_Cancel_UpperCase,
                    MenuStyle = LocalStyle["CoButtonBlackStyle"] as Style,
                    MenuCommand = CommonButtonCommand,
                    MenuData = btnMode +","+ IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_Cancel_UpperCase,
                    MenuVisibility = true,
                    MenuEnabled = true
                },
                new MenuItem
                {
                    MenuName = IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_Apply,
                    MenuStyle = LocalStyle["CoButtonStyle"] as Style,
                    MenuCommand = CommonButtonCommand,
                    MenuData = btnMode +","+ IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_Apply,
                    MenuVisibility = true,
                    MenuEnabled = true
                }
            };
            _commonButtonGroups.Add(result);
            return result;
        }

        /// <summary>
        /// The toggle has no caption here. Its click passes the new state to OnIsAdvPBOEnableClick
        /// as an object that is converted to bool.
        /// </summary>
        private IMenuItem GetIsAdvPBOEnableControl()
        {
            return new MenuItem
            {
                MenuEnabled = _model.GetAMDPBOEnable(),

                MenuObjCommand = new DelegateCommand<object>(OnIsAdvPBOEnableClick)
            };
        }

        private CPUCoreSlider GetCPUBoostControl()
        {
            // _boostInfo supplies the slider range, step and current value, and it is later handed
            // back to SetMaxCpuBoostDataByWMI on apply.
            _boostInfo = _model.GetMaxCpuBoostValueByWMI();
            // The slider's lower bound is fixed at 25 MHz whatever the WMI data says.
            short minValue = 25;
            CPUCoreSlider cc = new()
            {
                ControlSliderMax = _boostInfo.MaxValue,
                ControlSliderMin = minValue,
                ControlSliderTick = _boostInfo.ValueStep,
                ControlValueUnit = new MenuItem
                {
                    MenuName = "MHz",
                    MenuVisibility = true,
                    MenuEnabled = true,
                    MenuStyle = Application.Current.Resources["Style_Max_Boost_Title"] as Style
                },
                TextControlSliderMax = new MenuItem
                {
                    MenuName = _boostInfo.MaxValue.ToString(),
                    MenuStyle = Application.Current.Resources["StyleOCText_Slider_TrackValue"] as Style
                },
                TextControlSliderMaxUnit = new MenuItem
                {
                    MenuName = "MHz",
                    MenuStyle = Application.Current.Resources["StyleOCText_Slider_TrackValue"] as Style
                },
                TextControlSliderMin = new MenuItem
                {
                    MenuName = minValue.ToString(),
                    MenuStyle = Application.Current.Resources["StyleOCText_Slider_TrackValue"] as Style
                },
                TextControlSliderMinUnit = new MenuItem
                {
                    MenuName = "MHz",
                    MenuStyle = Application.Current.Resources["StyleOCText_Slider_TrackValue"] as Style
                },
                ControlValue = new MenuItem
                {
                    MenuName = _boostInfo.ActiveValue.ToString(),
                    MenuStyle = Application.Current.Resources["Style_Max_Boost_Title"] as Style
                },
                ControlSliderValueChanged = MaxBoostSliderValueChange,
            };
            // On non-desktop devices the unit is disabled and registry restore is skipped.
            // OnNavigatedTo then never shows the banner.
            if (!DeviceModel.IsDesktop)
            {
                cc.ControlValueUnit.MenuEnabled = false;
                return cc;
            }
            if (!_boostInfo.IsSupport)
            {
                cc.TextControlSliderMaxUnit.MenuEnabled = true;
            }
            const string maxBoostregSubkey = "SOFTWARE\\IXVEVO\\VALVARA Ally\\AMDCurveOptimizer\\MaxCPUBoost";
            object regValue = _model.ReadValueFromDataSource(maxBoostregSubkey, "CPUBoostValue");
            if (regValue != null)
            {
                // A stored value equal to the active WMI value means the pending change has taken
                // effect, so the reboot-later flag is cleared before it is read below.
                if (cc.ControlValue.MenuName.Equals(regValue.ToString()))
                {
                    _model.WriteValueToDataSource(maxBoostregSubkey, "IsReBootLater", 0, RegistryValueKind.DWord);
                }

                object initialValue = _model.ReadValueFromDataSource(maxBoostregSubkey, "IsReBootLater");
                // With the flag still set, the slider shows the user's stored value instead of the
                // active one, and the banner is shown. For example, active 100 with stored "200"
                // and flag 1 displays 200.
                if (initialValue != null && 1 == (int)initialValue)
                {
                    cc.TextControlSliderMinUnit.MenuEnabled = true;
                    PBOInfoBarWarning.InforBarControlVisibility = Visibility.Visible;
                    string userSelectedValue = regValue.ToString();
                    cc.ControlValue.MenuName = userSelectedValue;
                    if (short.TryParse(userSelectedValue, out var boostValue))
                    {
                        _boostInfo.ActiveValue = boostValue;
                    }
                }
            }
            // This is the value that Cancel restores and that a successful apply replaces.
            _previousMaxCPUBoostValue = _boostInfo.ActiveValue;

            return cc;
        }

        /// <summary>
        /// The dialog has no buttons, only a message about AC power, made visible whenever the
        /// power status is anything but 1.
        /// </summary>
        private CommonConfirmDialogViewModel GetDCModeVM()
        {
            var result = new CommonConfirmDialogViewModel(new List<IMenuItem>())
            {
                DialogContent = new MenuItem
                {
                    MenuName = IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_CurveOptimizer_AC,
                }
            };
            // Starts unchecked.
            result.HeaderItem.MenuChecked = false;
            int powerStatus = _model.GetSystemPowerStatus();
            if (1 != powerStatus)
            {
                result.DialogContent.MenuVisibility = true;
            }
            return result;
        }

        /// <summary>
        /// The default first button is removed, so the dialog keeps only the remaining ones. Any
        /// click simply hides it through OnRebootWarningClick.
        /// </summary>
        private CommonConfirmDialogViewModel GetRebootWarningVM()
        {
            CommonConfirmDialogViewModel cvm = new CommonConfirmDialogViewModel
            {
                DialogContent = new MenuItem
                {
                    MenuName = Resources.Text_Warning_Max_CPU_Reboot,
                },
                CallbackCommand = new DelegateCommand<string>(OnRebootWarningClick),
            };
            IMenuItem cancelBtn = cvm.ButtonCollection.First();
            cvm.ButtonCollection.Remove(cancelBtn);
            cvm.HeaderItem.MenuData = "/IXVEVO.Omen.Core.UI.Common;component/Assets/2023-Icons/2023-Warrning.png";
            cvm.HeaderItem.MenuName = IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_Warning_Capital;
            (cvm.HeaderItem as CommonConfirmDialogHeaderViewModel).HeaderBackgroundType = Core.UI.Common.Enums.HeaderBackgroundTypes.Warning;
            cvm.TextBorderMaxWidth = 400;
            return cvm;
        }

        /// <summary>
        /// Only the callback is fixed here. Content, header and buttons are rewritten for each
        /// section by OnCommonButtonClick before the dialog is shown.
        /// </summary>
        private CommonConfirmDialogViewModel GetApplyConfirmVM()
        {
            return new CommonConfirmDialogViewModel
            {
                DialogContent = new MenuItem
                {
                    MenuName = IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_CurveOptimizer_Apply_Warning,
                },
                CallbackCommand = new DelegateCommand<string>(OnApplyConfirmClick),
            };
        }

        /// <summary>
        /// Reacts only to power-status changes. Status 0 shows the AC-required message, and any
        /// value other than 0 or 1 shows it and logs. Status 1 hides it and rebuilds the
        /// curve-optimizer view from the registry unless CoAlive is 0.
        /// </summary>
        private  void OnPowerEventHandler(PowerEventObject obj)
        {
            if (obj.Payload.Msg == WM_POWERBROADCAST && (int)obj.Payload.Flags == PBT_APMPOWERSTATUSCHANGE)
            {
                int powerStatus = _model.GetSystemPowerStatus();
                LoggingExtensions.LogInfo(this, $"AC/DC is [{powerStatus}]");
                switch(powerStatus)
                {
                    case 0:
                        DCModeVM.DialogContent.MenuVisibility = true;
                        break;
                    case 1:
                        DCModeVM.DialogContent.MenuVisibility = false;
                        // CoAlive set to 0 stops the restore; a missing value lets it continue.
                        object coAlive = _model.ReadValueFromDataSource("SOFTWARE\\IXVEVO\\VALVARA Ally\\AMDCurveOptimizer", "CoAlive");
                        if (coAlive != null && Convert.ToInt32(coAlive) == 0)
                        {
                            return;
                        }
                        object isEnable = _model.ReadValueFromDataSource("SOFTWARE\\IXVEVO\\VALVARA Ally\\AMDCurveOptimizer", "PBOEnable");
                        // Restore happens only when PBOEnable is stored as true. In that case the
                        // toggle is switched on before the sliders are refilled.
                        if (isEnable != null && Convert.ToBoolean(isEnable))
                        {
                            IsAdvPBOEnable.MenuEnabled = true;
                            object coMode = _model.ReadValueFromDataSource("SOFTWARE\\IXVEVO\\VALVARA Ally\\AMDCurveOptimizer", "CoreMode");
                            if (coMode == null)
                            {
                                LoggingExtensions.LogInfo(this, "Read Core Mode Fail.");
                                return;
                            }
                            // Mode 0 restores the all-core slider and disables the curve-optimizer
                            // pair. Any other mode restores the per-core sliders from PerCoreValue
                            // and selects per-core mode.
                            if ((int)coMode == 0)
                            {
                                object value = _model.ReadValueFromDataSource("SOFTWARE\\IXVEVO\\VALVARA Ally\\AMDCurveOptimizer", "AllCoreValue");
                                if (value != null)
                                {
                                    _previousAllCore = Convert.ToInt16(value);
                                    COAllCoreControl.ControlValue.MenuName = _previousAllCore.ToString();
                                }
                                SetButtonEnable(false, _commonButtonGroups.Last());
                            }
                            else
                            {
                                List<short> recoverData = _model.ReadValueFromDataSource("SOFTWARE\\IXVEVO\\VALVARA Ally\\AMDCurveOptimizer", "PerCoreValue").ToString().Split(',').Select(x => short.Parse(x)).ToList<short>();
                                // The recovered list's own length is passed as the core count, so
                                // the length check in SetupCPUCoreGroups compares it with itself.
                                // The baseline is replaced whether or not the sliders accepted it.
                                SetupCPUCoreGroups(recoverData.Count, recoverData, AMDCPUCoreCollection);
                                _previousPerCores.Clear();
                                _previousPerCores.AddRange(recoverData);

                                SelectedCOMode.MenuName = Resources.Text_PerCore;
                            }
                        }
                        break;
                    default:
                        DCModeVM.DialogContent.MenuVisibility = true;
                        LoggingExtensions.LogInfo(this, "AC mode is unknow");
                        break;

                }
            }
        }
        #region DelegateCommand
        /// <summary>
        /// Created once and shared by every curve-optimizer slider, so all of them report to
        /// OnSliderValueChange.
        /// </summary>
        private DelegateCommand<RoutedPropertyChangedEventArgs<double>> CoreSliderValueChange
        {
            get
            {
                if (_coreSliderValueChange == null)
                {
                    _coreSliderValueChange = new DelegateCommand<RoutedPropertyChangedEventArgs<double>>(OnSliderValueChange);
                }
                return _coreSliderValueChange;
            }
        }

        /// <summary>
        /// Decides whether switching mode leaves anything to apply. All-cores mode compares the
        /// slider with _previousAllCore, and per-core mode compares each slider with
        /// _previousPerCores. Otherwise a mode that differs from the stored CoreMode still counts
        /// as a change: stored 0, per-core chosen and no slider moved gives newValue 1, so the pair
        /// is enabled. The usage event is sent either way.
        /// </summary>
        private void OnCOModeSelectChaned(SelectionChangedEventArgs obj)
        {
            bool settingChanged = false;
            string action = "AllCoresClicked";
            int newValue = 0;
            // A selection change that only removes items is ignored.
            if(obj.AddedItems.Count == 0)
            {
                return; 
            }

            if (obj.AddedItems[0].Equals(Resources.Text_AllCores))
            {
                // Returns the per-core list to its top when the view leaves per-core mode.
                _perCoreScroll?.ScrollToTop();
                if (short.TryParse(COAllCoreControl.ControlValue.MenuName, out var newAllCoreValue))
                {
                    if (_previousAllCore != newAllCoreValue)
                    {
                        settingChanged = true;
                    }
                }
            }
            else
            {
                newValue = 1;
                action = "PerCoreClicked";
                // Indexes _previousPerCores by the view list's position, so the view list is
                // expected to be no longer than the baseline.
                List<short> inverseValues = GetPerCoreDataFromView(AMDCPUCoreCollection);
                for (int i = 0; i < inverseValues.Count; i++)
                {
                    
                    if (_previousPerCores[i] != inverseValues[i])
                    {
                        settingChanged = true;
                        break;
                    }
                }
            }
            if (!settingChanged)
            {
                object coMode = _model.ReadValueFromDataSource("SOFTWARE\\IXVEVO\\VALVARA Ally\\AMDCurveOptimizer", "CoreMode");
                if (coMode != null && newValue != (int)coMode)
                {
                    settingChanged = true;
                }
            }
            SetButtonEnable(settingChanged, _commonButtonGroups.Last());

            string eventID = Guid.NewGuid().ToString();
            _model.HPA_SetNewGAUIEvent(eventID, "CurveOptimizer", action, "CoreType");
        }

        /// <summary>
        /// Any movement, even back to the original value, enables the curve-optimizer pair. Change
        /// detection happens only on mode switches.
        /// </summary>
        private void OnSliderValueChange(RoutedPropertyChangedEventArgs<double> obj)
        {
            SetButtonEnable(true, _commonButtonGroups.Last());
        }

        private void OnRebootWarningClick(string obj)
        {
            RebootWarning.DialogContent.MenuVisibility = false;
        }

        /// <summary>
        /// Created once and shared by both button pairs. The MenuData string tells the handler
        /// which section and action was clicked.
        /// </summary>
        private DelegateCommand<string> CommonButtonCommand
        {
            get
            {
                if (_commonButtonCommand == null)
                {
                    _commonButtonCommand = new DelegateCommand<string>(OnCommonButtonClick);
                }
                return _commonButtonCommand;
            }
        }

        /// <summary>
        /// Parses "&lt;mode&gt;,&lt;text&gt;". Cancel restores the section's cached values. Apply
        /// prepares and opens ApplyConfirmVM for that section. A first part that is not a
        /// CommonButtonMode is ignored.
        /// </summary>
        private void OnCommonButtonClick(string obj)
        {
            string[] para = obj.Split(',');
            CommonButtonMode menuMode;
            if (Enum.TryParse(para[0], out menuMode))
            {
                // Stored before the dialog opens, because OnApplyConfirmClick reads it to know
                // which section is being applied.
                _commonBtnSource = menuMode;
                if (para[1].Equals(IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_Cancel_UpperCase))
                {
                    string eventID = Guid.NewGuid().ToString();
                    switch (_commonBtnSource)
                    {
                        case CommonButtonMode.CPUBoost:
                            // Reverts the boost slider to the last applied value and disables the
                            // boost pair.
                            CPUBoostControl.ControlValue.MenuName = _previousMaxCPUBoostValue.ToString();
                            SetButtonEnable(false, _commonButtonGroups.First());
                            _model.HPA_SetNewGAUIEvent(eventID, "AdvancedPbo", "CancelClicked", CPUBoostControl.ControlValue.MenuName);
                            break;
                        case CommonButtonMode.CPUCores:
                            // Cancel reverts only the values of the mode currently selected.
                            // All-core restores one value; per-core restores every slider from
                            // _previousPerCores and builds a "a,b,c" string for the event.
                            int selectedCORes = SelectedCOMode.MenuName.Equals(IXVEVO.Omen.AMDCurveOptimizerModule.Properties.Resources.Text_AllCores) ? 0 : 1;
                            string valuesString = string.Empty;
                            if (selectedCORes == 0)
                            {
                                COAllCoreControl.ControlValue.MenuName = _previousAllCore.ToString();
                                valuesString = COAllCoreControl.ControlValue.MenuName;
                            }
                            else
                            {
                                LoggingExtensions.LogInfo(this, $"Per Core Cancel [{_previousPerCores.Count}] ");
                                SetupCPUCoreGroups(_previousPerCores.Count, _previousPerCores, AMDCPUCoreCollection);
                                foreach (var data in _previousPerCores)
                                {
                                    valuesString += $"{data},";
                                }
                                valuesString = valuesString.TrimEnd(',');
                            }

                            object coMode = _model.ReadValueFromDataSource("SOFTWARE\\IXVEVO\\VALVARA Ally\\AMDCurveOptimizer", "CoreMode");
                            // When the selected mode differs from the stored CoreMode, a mode
                            // switch is still unapplied, so the pair stays enabled and no cancel
                            // event is sent.
                            if (coMode != null && selectedCORes != (int)coMode)
                            {
                                LoggingExtensions.LogInfo(this, $"Select [{selectedCORes}] Reg [{coMode}] not same");
                                break;
                            }
                            SetButtonEnable(false, _commonButtonGroups.Last());
                            _model.HPA_SetNewGAUIEvent(eventID, "CurveOptimizer", "CancelClicked", valuesString);
                            break;
                    }
                }
                else
                {
                    ApplyConfirmVM.DialogContent.MenuVisibility = true;
                    string headerImgPath = "/IXVEVO.Omen.Core.UI.Common;component/Assets/2023-Icons/2023-Alert.png";
                    string headerText = IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_Alert_Uppercase;
                    HeaderBackgroundTypes headerBgType = HeaderBackgroundTypes.Alert;
                    // The boost apply needs a reboot, so it gets a warning header and reboot-now
                    // and reboot-later choices. The curve-optimizer apply gets an alert header and
                    // a single OK.
                    switch (_commonBtnSource)
                    {
                        case CommonButtonMode.CPUBoost:
                            headerBgType = HeaderBackgroundTypes.Warning;
                            headerImgPath = "/IXVEVO.Omen.Core.UI.Common;component/Assets/2023-Icons/2023-Warrning.png";
                            headerText = IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_Warning_Capital;
                            ApplyConfirmVM.DialogContent.MenuName = Resources.Text_Warning_Reboot;
                            // The third button is added only once, so reopening the dialog does
                            // not add it again.
                            if (ApplyConfirmVM.ButtonCollection.Count != 3)
                            {
                                ApplyConfirmVM.ButtonCollection[1].MenuName = IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_REBOOT_NOW_UPPER;
                                ApplyConfirmVM.ButtonCollection.Add(new MenuItem
                                {
                                    MenuName = IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_REBOOT_LATER_UPPER,
                                    MenuData = CommonButtonAction.RebootLater.ToString(),
                                    MenuStyle = (Application.Current?.Resources["StyleBIOSOCApplyButton"] as Style)!,
                                    MenuCommand = new DelegateCommand<string>(OnApplyConfirmClick),
                                    MenuVisibility = true,
                                });
                            }
                            ApplyConfirmVM.TextBorderMaxWidth = 600;
                            break;
                        case CommonButtonMode.CPUCores:
                            // Removes the boost-only reboot-later button left over from an earlier
                            // boost apply.
                            if (ApplyConfirmVM.ButtonCollection.Count == 3)
                            {
                                ApplyConfirmVM.ButtonCollection.Remove(ApplyConfirmVM.ButtonCollection.Last());
                            }
                            ApplyConfirmVM.TextBorderMaxWidth = 400;
                            ApplyConfirmVM.ButtonCollection[1].MenuName = IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_OK;
                            ApplyConfirmVM.DialogContent.MenuName = IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_CurveOptimizer_Apply_Warning;
                            break;
                    }
                    ApplyConfirmVM.HeaderItem.MenuData = headerImgPath;
                    ApplyConfirmVM.HeaderItem.MenuName = headerText;
                    (ApplyConfirmVM.HeaderItem as CommonConfirmDialogHeaderViewModel).HeaderBackgroundType = headerBgType;
                }
            }
        }

        /// <summary>
        /// Created once. The boost slider's value changes go to OnMaxBoostSliderValueChange.
        /// </summary>
        private DelegateCommand<RoutedPropertyChangedEventArgs<double>> MaxBoostSliderValueChange
        {
            get
            {
                if (_maxBoostsliderValueChange == null)
                {
                    _maxBoostsliderValueChange = new DelegateCommand<RoutedPropertyChangedEventArgs<double>>(OnMaxBoostSliderValueChange);
                }
                return _maxBoostsliderValueChange;
            }
        }

        /// <summary>
        /// Turning PBO off first sets the all-core curve to 0 on the hardware. Only if that returns
        /// 0 are the cached values, sliders and registry reset to zeros in all-core mode. Turning
        /// it on marks CoAlive as 1 so power-event restores resume. In both directions PBOEnable is
        /// saved only after SetAMDPBOStatus returns 0.
        /// </summary>
        private void OnIsAdvPBOEnableClick(object obj)
        {
            string statusString = "ON";
            bool newValue = Convert.ToBoolean(obj);
            if (!newValue)
            {
                COAllCoreControl.ControlValue.MenuName = "0";
                uint retValue = _model.SetAMDCurveOptimizerForAllCores(0);
                if (retValue == 0)
                {
                    _previousAllCore = 0;
                    int amdCoreCnt = _previousPerCores.Count;
                    // The baseline is rebuilt with the same number of cores, all zeros, and pushed
                    // into the per-core sliders.
                    _previousPerCores = InitPreviousDatas(amdCoreCnt);
                    SetupCPUCoreGroups(amdCoreCnt, _previousPerCores, AMDCPUCoreCollection);
                    StringBuilder perCoreValue = new StringBuilder();
                    foreach (var data in _previousPerCores)
                    {
                        perCoreValue.Append($"{data},");
                    }
                    // With 4 cores the saved string is "0,0,0,0".
                    string saveString = perCoreValue.ToString().TrimEnd(',');
                    _model.WriteValueToDataSource("SOFTWARE\\IXVEVO\\VALVARA Ally\\AMDCurveOptimizer", "AllCoreValue", 0, RegistryValueKind.DWord);
                    _model.WriteValueToDataSource("SOFTWARE\\IXVEVO\\VALVARA Ally\\AMDCurveOptimizer", "PerCoreValue", saveString, RegistryValueKind.String);
                    _model.WriteValueToDataSource("SOFTWARE\\IXVEVO\\VALVARA Ally\\AMDCurveOptimizer", "CoreMode", 0, RegistryValueKind.DWord);
                    SelectedCOMode.MenuName = Resources.Text_AllCores;
                }
                // The event reports "OFF" even if the hardware reset failed.
                statusString = "OFF";
            }
            else
            {
                object coAlive = _model.ReadValueFromDataSource("SOFTWARE\\IXVEVO\\VALVARA Ally\\AMDCurveOptimizer", "CoAlive");
                if (coAlive == null || 1 != Convert.ToInt32(coAlive))
                {
                    _model.WriteValueToDataSource("SOFTWARE\\IXVEVO\\VALVARA Ally\\AMDCurveOptimizer", "CoAlive", 1, RegistryValueKind.DWord);
                }
            }
            if (_model.SetAMDPBOStatus(newValue) == 0)
            {
                _model.WriteValueToDataSource("SOFTWARE\\IXVEVO\\VALVARA Ally\\AMDCurveOptimizer", "PBOEnable", Convert.ToInt32(newValue), RegistryValueKind.DWord);
            }

            string eventID = Guid.NewGuid().ToString();
            _model.HPA_SetNewGAUIEvent(eventID, "AdvancedPbo", "AdvancedPboToggleClicked", statusString);
        }

        /// <summary>
        /// A value of exactly 0 is replaced by 25 when coming from below zero and by -25 otherwise.
        /// Either way the boost pair is enabled.
        /// </summary>
        private void OnMaxBoostSliderValueChange(RoutedPropertyChangedEventArgs<double> obj)
        {
            if (obj.NewValue == 0)
            {
                if (obj.OldValue < 0)
                {
                    CPUBoostControl.ControlValue.MenuName = "25";
                }
                else
                {
                    CPUBoostControl.ControlValue.MenuName = "-25";
                }
            }
            SetButtonEnable(true, _commonButtonGroups.First());
        }
        #endregion

        /// <summary>
        /// Runs for every button of the confirm dialog. _commonBtnSource, set by
        /// OnCommonButtonClick, picks the section, and obj is the button's action name.
        /// </summary>
        private void OnApplyConfirmClick(string obj)
        {
            ApplyConfirmVM.DialogContent.MenuVisibility = false;
            LoggingExtensions.LogInfo(this, $"[{_commonBtnSource}] [{obj}]");
            switch (_commonBtnSource)
            {
                case CommonButtonMode.CPUBoost:
                    // Cancel keeps the slider as it is, and the boost pair stays enabled.
                    if (obj.Equals(CommonButtonAction.Cancel.ToString()))
                    {
                        break;
                    }

                    if (!short.TryParse(CPUBoostControl.ControlValue.MenuName, out var newBoostValue))
                    {
                        LoggingExtensions.LogError(this, $"Parse [{CPUBoostControl.ControlValue.MenuName}] fail");
                        break;
                    }

                    // The new value is sent to the hardware through WMI. The registry and the
                    // previous value are updated only if that succeeds.
                    _boostInfo.ActiveValue = newBoostValue;
                    if (_model.SetMaxCpuBoostDataByWMI(_boostInfo))
                    {
                        _previousMaxCPUBoostValue = _boostInfo.ActiveValue;
                        SetButtonEnable(false, _commonButtonGroups.First());
                        string eventID = Guid.NewGuid().ToString();
                        _model.HPA_SetNewGAUIEvent(eventID, "AdvancedPbo", "ApplyClicked", CPUBoostControl.ControlValue.MenuName);
                        string maxBoostregSubkey = "SOFTWARE\\IXVEVO\\VALVARA Ally\\AMDCurveOptimizer\\MaxCPUBoost";
                        // CPUBoostValue is saved and the reboot-later flag cleared.
                        // GetCPUBoostControl uses both on the next start to decide whether a
                        // change is still pending.
                        _model.WriteValueToDataSource(maxBoostregSubkey, "CPUBoostValue", newBoostValue, RegistryValueKind.String);
                        _model.WriteValueToDataSource(maxBoostregSubkey, "IsReBootLater", 0, RegistryValueKind.DWord);
                        // Continue reboots immediately. Any other action keeps running and
                        // re-checks whether a reboot is still needed.
                        if (obj.Equals(CommonButtonAction.Continue.ToString()))
                        {
                            _model.RebootSystem();
                        }
                        else
                        {
                            CPUBoostControl.TextControlSliderMinUnit.MenuEnabled = false;
                            PBOInfoBarWarning.InforBarControlVisibility = Visibility.Collapsed;
                            RebootWarning.DialogContent.MenuVisibility = false;
                            // If the value now in effect differs from the one just applied, the
                            // change waits for a reboot. The flag is set, and the banner and
                            // reboot warning are shown.
                            if (_boostInfo.WMIValue != newBoostValue)
                            {
                                _model.WriteValueToDataSource(maxBoostregSubkey, "IsReBootLater", 1, RegistryValueKind.DWord);
                                CPUBoostControl.TextControlSliderMinUnit.MenuEnabled = true;
                                PBOInfoBarWarning.InforBarControlVisibility = Visibility.Visible;
                                RebootWarning.DialogContent.MenuVisibility = true;
                            }
                        }
                    }
                    break;
                case CommonButtonMode.CPUCores:

                    // Any nonzero result means "not applied". Starting nonzero keeps the success
                    // steps skipped when the all-core text fails to parse.
                    uint setResult = 99;
                    // Only Continue applies curve-optimizer values. Other actions just close the
                    // dialog, and the pair stays enabled.
                    if (obj.Equals(CommonButtonAction.Continue.ToString()))
                    {
                        // The write runs on a worker task, so the dialog closes before the
                        // hardware call finishes.
                        Task.Run(() =>
                        {
                            int selectedCORes = SelectedCOMode.MenuName.Equals(IXVEVO.Omen.AMDCurveOptimizerModule.Properties.Resources.Text_AllCores) ? 0 : 1;
                            string valuesString = string.Empty;

                            if (selectedCORes == 0)
                            {
                                if (short.TryParse(COAllCoreControl.ControlValue.MenuName, out var newAllCoreValue))
                                {
                                    // The slider shows a magnitude, so the hardware gets its
                                    // negative: slider 12 sends -12. AllCoreValue stores the
                                    // positive 12.
                                    setResult = _model.SetAMDCurveOptimizerForAllCores((short)(-newAllCoreValue));
                                    if (setResult == 0)
                                    {
                                        _previousAllCore = newAllCoreValue;
                                        _model.WriteValueToDataSource("SOFTWARE\\IXVEVO\\VALVARA Ally\\AMDCurveOptimizer", "AllCoreValue", newAllCoreValue, RegistryValueKind.DWord);
                                    }
                                    valuesString = COAllCoreControl.ControlValue.MenuName;
                                }
                            }
                            else
                            {
                                // The loading indicator covers only the per-core write.
                                OCCLoadGifVisible = true;
                                List<short> newPerCoreValues = GetPerCoreDataFromView(AMDCPUCoreCollection);
                                StringBuilder perCoreValue = new StringBuilder();
                                for (int i = 0; i < newPerCoreValues.Count; i++)
                                {
                                    perCoreValue.Append($"{newPerCoreValues[i]},");
                                }
                                // The list goes to the model as read from the sliders. Baseline
                                // and registry are updated only on a 0 result.
                                setResult = _model.SetPerCoreValues(newPerCoreValues);
                                string saveString = perCoreValue.ToString().TrimEnd(',');
                                if (setResult == 0)
                                {
                                    _previousPerCores.Clear();
                                    _previousPerCores.AddRange(newPerCoreValues);
                                    _model.WriteValueToDataSource("SOFTWARE\\IXVEVO\\VALVARA Ally\\AMDCurveOptimizer", "PerCoreValue", saveString, RegistryValueKind.String);
                                }
                                valuesString = saveString;
                                OCCLoadGifVisible = false;
                            }
                            // CoreMode is saved only after a successful write, so a failed apply
                            // leaves the stored mode and the enabled pair untouched.
                            if (setResult == 0)
                            {
                                _model.WriteValueToDataSource("SOFTWARE\\IXVEVO\\VALVARA Ally\\AMDCurveOptimizer", "CoreMode", selectedCORes, RegistryValueKind.DWord);
                                string eventID = Guid.NewGuid().ToString();
                                _model.HPA_SetNewGAUIEvent(eventID, "CurveOptimizer", "ApplyClicked", valuesString);
                                SetButtonEnable(false, _commonButtonGroups.Last());
                            }
                        });
                    }
                    break;
            }
        }

        /// <summary>
        /// Does nothing while the sanity panel is visible. Otherwise it re-shows the pending-reboot
        /// banner on desktops, starts the monitor and records the page view.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            if (SanityCheckVM.ControlVisibility == Visibility.Visible)
            {
                return;
            }
            // Both flags come from GetCPUBoostControl or OnApplyConfirmClick: a desktop device
            // with a boost change still waiting for a reboot.
            if (CPUBoostControl.ControlValueUnit.MenuEnabled && CPUBoostControl.TextControlSliderMinUnit.MenuEnabled)
                PBOInfoBarWarning.InforBarControlVisibility = Visibility.Visible;
            HistoryChart.StartMonitor();

            string guid = Guid.NewGuid().ToString();
            string pageName = "AdvancedPbo";
            _analyticsService.TrackView(guid, "/" + pageName);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", "ViewData=" + pageName);
        }

        /// <summary>
        /// Returning true makes Prism reuse this instance whenever the page is navigated to.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        /// <summary>
        /// Stops the monitor so sampling runs only while the page is shown.
        /// </summary>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            HistoryChart.StopMonitor();
        }

        /// <summary>
        /// Lets the view hand over its per-core scroll area so that switching to all-cores mode can
        /// scroll it back to the top.
        /// </summary>
        internal void SetScrollViewer(ScrollViewer coScroll)
        {
            _perCoreScroll = coScroll;
        }
    }
}
