/*
 * Backs a tuning screen for Intel P-core and E-core ratio and voltage-offset sliders, and moves
 * their values between the screen and the CPU model. InitializeVM builds one slider per core from
 * the model's core counts, loads each slider's current value, and then allows the all-core
 * handlers to act. Slider handlers keep related sliders in step and turn on the Apply and Discard
 * buttons. Apply and Restore Defaults open a confirmation dialog, and its callback writes the
 * collections to the model. Each slider keeps a default and a previous value, so the Apply,
 * Discard and Restore actions can commit, revert or reset its displayed value.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.IntelSDK.Models;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.OMENOverclockingModule.CPUIntel.Models;
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using MenuItem = IXVEVO.Omen.Core.UI.Common.Models.MenuItem;

namespace IXVEVO.Omen.OMENOverclockingModule.CPUIntel.ViewModels
{
    /// <summary>
    /// CPU tuning view model
    /// </summary>
    public class CPUTuningViewModel : BindableBase
    {
        #region constants

        /// <summary>
        /// MenuData value of the tuning menu entry that shows the active-core panel;
        /// OnTuningItemClick compares against it.
        /// </summary>
        const string ACTIVE_CORE = "Active_Core";
        const string CORE_VOLTAGE = "Core_Voltage";
        /// <summary>
        /// Ratio sliders run from 36 to 85 in steps of 1, and voltage-offset sliders from 0 to
        /// 0.995 in steps of 0.005; both start at their minimum.
        /// </summary>
        const double CORE_RATIO_MAX = 85.0, CORE_RATIO_MIN = 36.0, CORE_RATIO_TICK = 1.0, CORE_VOLTAGE_MAX = 0.995, CORE_VOLTAGE_MIN = 0.000, CORE_VOLTAGE_TICK = 0.005;
        /// <summary>
        /// E-core ratio sliders get ControlID 4500 + index, so the third E-core (index 2) gets
        /// 4502.
        /// </summary>
        const int E_CORE_RATIO_ID_BASE = 4500;

        #endregion

        #region fields

        private readonly ICPUIntelModel _cpuIntelModel;
        /// <summary>
        /// Stays false until InitializeVM has loaded every slider, so the all-core handlers ignore
        /// value changes made during loading.
        /// </summary>
        private bool _isSliderWork;
        private bool _activeCoreVisible = false;

        #endregion

        #region commands
        /// <summary>
        /// Commands are created lazily on first access and then reused, so every slider of one kind
        /// shares a single command instance.
        /// </summary>
        private DelegateCommand<RoutedPropertyChangedEventArgs<double>> _allCoreRatioCmd;
        private DelegateCommand<RoutedPropertyChangedEventArgs<double>> AllCoreRatioCmd =>
            _allCoreRatioCmd ?? (_allCoreRatioCmd = new DelegateCommand<RoutedPropertyChangedEventArgs<double>>(On_Slider_All_Core_Value_Changed));

        private DelegateCommand<RoutedPropertyChangedEventArgs<double>> _allCoreVoltCmd;
        private DelegateCommand<RoutedPropertyChangedEventArgs<double>> AllCoreVoltCmd =>
            _allCoreVoltCmd ?? (_allCoreVoltCmd = new DelegateCommand<RoutedPropertyChangedEventArgs<double>>(On_Slider_Voltage_All_Core_Value_Changed));

        private DelegateCommand<RoutedPropertyChangedEventArgs<double>> _perCoreRatioValueCmd;
        private DelegateCommand<RoutedPropertyChangedEventArgs<double>> PerCoreRatioValueChanged =>
            _perCoreRatioValueCmd ?? (_perCoreRatioValueCmd = new DelegateCommand<RoutedPropertyChangedEventArgs<double>>(OnPCore_Ratio_Value_Changed));

        private DelegateCommand<RoutedPropertyChangedEventArgs<double>> _perECoreRatioValueCmd;
        private DelegateCommand<RoutedPropertyChangedEventArgs<double>> PerECoreRatioValueCmd =>
            _perECoreRatioValueCmd ?? (_perECoreRatioValueCmd = new DelegateCommand<RoutedPropertyChangedEventArgs<double>>(OnECore_Ratio_Value_Changed));

        private DelegateCommand<RoutedPropertyChangedEventArgs<double>> _perCoreVoltageValueCmd;
        private DelegateCommand<RoutedPropertyChangedEventArgs<double>> PerCoreVoltageValueCmd =>
            _perCoreVoltageValueCmd ?? (_perCoreVoltageValueCmd = new DelegateCommand<RoutedPropertyChangedEventArgs<double>>(OnPerCore_Voltage_Value_Changed));

        private DelegateCommand<RoutedPropertyChangedEventArgs<double>> _perECoreVoltageValueCmd;
        private DelegateCommand<RoutedPropertyChangedEventArgs<double>> PerECoreVoltageValueCmd =>
            _perECoreVoltageValueCmd ?? (_perECoreVoltageValueCmd = new DelegateCommand<RoutedPropertyChangedEventArgs<double>>(OnPerECore_Voltage_Value_Changed));

        #endregion

        #region

        public CPUCoreSlider CPU_All_Core_Control { get; set; }

        public CPUCoreSlider Volt_All_Core_Control { get; set; }

        public ObservableCollection<IMenuItem> TuningItems { get; set; }

        public ObservableCollection<CPUCoreSlider> PCoreRatioItems { get; set; }

        public ObservableCollection<CPUCoreSlider> ECoreRatioItems { get; set; }

        public ObservableCollection<CPUCoreSlider> PCoreVoltageItems { get; set; }

        public ObservableCollection<CPUCoreSlider> ECoreVoltageItems { get; set; }

        public DelegateCommand<string> TuningItemsClickCommand { get; set; }

        public BIOSVoltageControlVM BIOSVoltageControl { get; set; }

        public CommonActionButtonViewModel CommonButtonDataContext { get; set; }

        public CommonConfirmDialogViewModel ConfirmDialog { get; set; }

        /// <summary>
        /// Raises PropertyChanged through SetProperty; OnTuningItemClick sets it true only for the
        /// active-core menu entry.
        /// </summary>
        public bool ActiveCoreVisible
        {
            get { return _activeCoreVisible; }
            set { SetProperty<bool>(ref _activeCoreVisible, value); }
        }

        #endregion

        #region ctor

        public CPUTuningViewModel(ICPUIntelModel cPUIntelModel)
        {
            _cpuIntelModel = cPUIntelModel;

            // Both all-core sliders start at their minimum; InitializeVM later loads their real
            // values from the model.
            CPU_All_Core_Control = GetGenalSlider(CORE_RATIO_MAX, CORE_RATIO_MIN, CORE_RATIO_MIN, CORE_RATIO_TICK, Properties.Resources.Text_Processor_Core_Ratio, "A", "X");
            CPU_All_Core_Control.ControlID = CONTROL_ID.PROCESSOR_CORE_RATIO;
            Volt_All_Core_Control = GetGenalSlider(CORE_VOLTAGE_MAX, CORE_VOLTAGE_MIN, CORE_VOLTAGE_MIN, CORE_VOLTAGE_TICK, Properties.Resources.Text_Core_Voltage_Offset, "A", "V");
            Volt_All_Core_Control.ControlID = CONTROL_ID.PROCESSOR_VOLTAGE_OFFSET;

            // Must be created before GetTuningItem runs, because each menu item stores this
            // command reference when it is built.
            TuningItemsClickCommand = new DelegateCommand<string>(OnTuningItemClick);

            TuningItems = new ObservableCollection<IMenuItem>();
            GetTuningItem("ACTIVE CORE TUNING", ACTIVE_CORE);
            GetTuningItem("PER CORE VOLTAGE", CORE_VOLTAGE);

            PCoreRatioItems = new ObservableCollection<CPUCoreSlider>();
            ECoreRatioItems = new ObservableCollection<CPUCoreSlider>();
            PCoreVoltageItems = new ObservableCollection<CPUCoreSlider>();
            ECoreVoltageItems = new ObservableCollection<CPUCoreSlider>();

            // Fixed title and value; nothing in this class reads or updates it later.
            BIOSVoltageControl = GetBIOSVoltageControl();

            ConfirmDialog = GetConfirmDialogVM();

            CommonButtonDataContext = new CommonActionButtonViewModel(new CommonActionButtonViewModel.ButtonClickEvent(OnCommonButtonClick), false);

            // Wired only after both sliders exist; the handlers still return early until
            // InitializeVM sets _isSliderWork.
            CPU_All_Core_Control.ControlSliderValueChanged = AllCoreRatioCmd;
            Volt_All_Core_Control.ControlSliderValueChanged = AllCoreVoltCmd;
        }

        #endregion

        #region methods
        /// <summary>
        /// Builds the warning dialog, wires its button callback to OnConfirmDialogButtonClick, and
        /// labels the last button as Apply by default. OnCommonButtonClick later relabels that
        /// button and changes its MenuData to the chosen action.
        /// </summary>
        private CommonConfirmDialogViewModel GetConfirmDialogVM()
        {
            var tmpConfirmDialog = new CommonConfirmDialogViewModel()
            {
                DialogContent = new MenuItem()
                {
                    MenuName = Properties.Resources.Text_OC_Warning_Desc,
                },
                HeaderItem =
                {
                    MenuData = "/IXVEVO.Omen.Core.UI.Common;component/Assets/2023-Icons/2023-Warrning.png",
                    MenuName = Core.UI.Common.Properties.Resources.Text_Warning_Capital,
                }
            };
            (tmpConfirmDialog.HeaderItem as CommonConfirmDialogHeaderViewModel).HeaderBackgroundType = HeaderBackgroundTypes.Warning;
            tmpConfirmDialog.CallbackCommand = new DelegateCommand<string>(OnConfirmDialogButtonClick);
            tmpConfirmDialog.HeaderItem.MenuChecked = false;

            tmpConfirmDialog.ButtonCollection.Last().MenuName = Core.UI.Common.Properties.Resources.Text_Apply;
            // The callback parses this MenuData back into a CommonButtonAction, so it must be an
            // enum name.
            tmpConfirmDialog.ButtonCollection.Last().MenuData = CommonButtonAction.APPLY.ToString();

            return tmpConfirmDialog;
        }

        /// <summary>
        /// Runs one action over the two all-core sliders and then over all four per-core
        /// collections, one after another. It returns only the result of the ECoreVoltageItems
        /// pass.
        /// </summary>
        private async Task<int> UpdateTuningValueByCTA(CommonButtonAction ctaSource)
        {
            await UpdateOCSliderValueByCTA(ctaSource, CPU_All_Core_Control);
            await UpdateOCSliderValueByCTA(ctaSource, Volt_All_Core_Control);
            await UpdateOCCollectionValue(ctaSource, PCoreRatioItems);
            await UpdateOCCollectionValue(ctaSource, ECoreRatioItems);
            await UpdateOCCollectionValue(ctaSource, PCoreVoltageItems);
            return await UpdateOCCollectionValue(ctaSource, ECoreVoltageItems);
        }

        /// <summary>
        /// Parses the displayed value; if it is not a number the slider is left untouched and -1 is
        /// returned, otherwise 0. APPLY stores the displayed value as the previous value, DISCARD
        /// shows the previous value again, and RESTORE_DEFAULTS sets both to the default. Any other
        /// action returns 0 with no change.
        /// </summary>
        private Task<int> UpdateOCSliderValueByCTA(CommonButtonAction ctaSource, CPUCoreSlider sliderItem)
        {
            return Task.Run(() =>
            {
                int isSuccess = -1;
                double sliderValue;
                if (double.TryParse(sliderItem.ControlValue.MenuName, out sliderValue))
                {
                    switch (ctaSource)
                    {
                        case CommonButtonAction.APPLY:
                            sliderItem.ControlPreviousValue = sliderValue;
                            break;
                        case CommonButtonAction.DISCARD:
                            sliderItem.ControlValue.MenuName = sliderItem.ControlPreviousValue.ToString();
                            break;
                        case CommonButtonAction.RESTORE_DEFAULTS:
                            sliderItem.ControlValue.MenuName = sliderItem.ControlDefaultValue.ToString();
                            sliderItem.ControlPreviousValue = sliderItem.ControlDefaultValue;
                            break;
                    }
                    isSuccess = 0;
                }
                return isSuccess;
            });
        }

        /// <summary>
        /// Processes items in order and returns the last item's result, so an earlier -1 is lost;
        /// an empty collection returns 0.
        /// </summary>
        private Task<int> UpdateOCCollectionValue(CommonButtonAction ctaSource, ObservableCollection<CPUCoreSlider> sliderItem)
        {
            return Task.Run(async () =>
            {
                int result = 0;
                foreach (var item in sliderItem)
                {
                    result = await UpdateOCSliderValueByCTA(ctaSource, item);
                }
                return result;
            });
        }

        private BIOSVoltageControlVM GetBIOSVoltageControl()
        {
            return new BIOSVoltageControlVM()
            {
                ControlTitle = "Minimum Voltage",
                ControlValue = "50",
                BIOSVoltageVisible = true
            };
        }

        /// <summary>
        /// Adds a menu entry whose MenuData is itemType; clicking it passes that string to
        /// OnTuningItemClick.
        /// </summary>
        private void GetTuningItem(string itemTitle, string itemType)
        {
            var tuningItem = new MenuItem()
            {
                MenuName = itemTitle,
                MenuData = itemType,
                MenuCommand = TuningItemsClickCommand,
            };

            TuningItems.Add(tuningItem);
        }

        /// <summary>
        /// Builds a slider whose default, previous and displayed values all start at sValue. The
        /// min and max labels show the range, sUnit labels both the min end and the value, and
        /// sSize labels the max end. Styles come from application resources, and a missing key
        /// gives a null style.
        /// </summary>
        private CPUCoreSlider GetGenalSlider(double sMax, double sMin, double sValue, double sTick, string sTitle, string sSize = "A", string sUnit = "X")
        {
            var genalSlider = new CPUCoreSlider()
            {
                ControlDefaultValue = sValue,
                ControlPreviousValue = sValue,
                ControlSliderMax = sMax,
                ControlSliderMin = sMin,
                ControlSliderTick = sTick,
                ControlTitle = new MenuItem()
                {
                    MenuName = sTitle,
                    MenuVisibility = true,
                    MenuStyle = Application.Current.Resources["StyleOCText_ActiveCores_ActiveSliderTitle"] as Style,
                },
                TextControlSliderMax = new MenuItem()
                {
                    MenuName = sMax.ToString(),
                    MenuStyle = Application.Current.Resources["StyleOCText_Slider_TrackValue"] as Style,
                },
                TextControlSliderMin = new MenuItem()
                {
                    MenuName = sMin.ToString(),
                    MenuStyle = Application.Current.Resources["StyleOCText_Slider_TrackValue"] as Style,
                },
                TextControlSliderMinUnit = new MenuItem()
                {
                    MenuName = sUnit,
                    MenuStyle = Application.Current.Resources["StyleOCText_Slider_TrackValue"] as Style,
                },
                TextControlSliderMaxUnit = new MenuItem()
                {
                    MenuName = sSize,
                    MenuStyle = Application.Current.Resources["StyleOCText_Slider_TrackValue"] as Style,
                },
                ControlValue = new MenuItem()
                {
                    MenuName = sValue.ToString(),
                },
                ControlValueUnit = new MenuItem()
                {
                    MenuName = sUnit,
                    MenuVisibility = true,
                    MenuStyle = Application.Current.Resources["StyleOCText_CurveOptimizer_ActiveSliderValue"] as Style,
                },
            };
            return genalSlider;
        }

        /// <summary>
        /// Selects the first tuning entry and runs its command, which shows the active-core panel.
        /// It then queues the slider loading on the UI dispatcher and waits for that operation
        /// before returning true.
        /// </summary>
        public bool InitializeVM()
        {
            var selectedItem = TuningItems.First();
            selectedItem.MenuChecked = true;
            selectedItem.MenuCommand.Execute(selectedItem.MenuData);

            Application.Current.Dispatcher.BeginInvoke(new Action(async () =>
            {
                // get core number
                uint pCoreCnt = _cpuIntelModel.GetPCoreCount();
                // These counts set how many sliders each of the four per-core collections gets.
                uint eCoreCnt = _cpuIntelModel.GetECoreCount();

                // Adds up the values returned by the model's read calls; a sum above zero enables
                // the reset button once loading ends.
                int isDefault = 0;
                this.LogInfo($"Read A PCoreRatioItems", nameof(InitializeVM));
                CPUCoreSlider pItem;
                for (int i = 0; i < pCoreCnt; i++)
                {
                    pItem = GetGenalSlider(CORE_RATIO_MAX, CORE_RATIO_MIN, CORE_RATIO_MIN, CORE_RATIO_TICK, $"{i + 1} Active Core", "S", "X");
                    pItem.ControlID = GetPCoreID(i);
                    isDefault += await _cpuIntelModel.GetCoreValues(pItem);
                    pItem.ControlSliderValueChanged = PerCoreRatioValueChanged;
                    PCoreRatioItems.Add(pItem);
                }

                this.LogInfo($"Read A ECoreRatioItems", nameof(InitializeVM));
                for (int i = 0; i < eCoreCnt; i++)
                {
                    // E-core ratio sliders top out at 48 rather than CORE_RATIO_MAX.
                    pItem = GetGenalSlider(48.0, CORE_RATIO_MIN, CORE_RATIO_MIN, CORE_RATIO_TICK, $"{i + 1} Efficent Core", "S", "X");
                    pItem.ControlID = (CONTROL_ID)(E_CORE_RATIO_ID_BASE + i);
                    isDefault += await _cpuIntelModel.GetCoreValues(pItem);
                    pItem.ControlSliderValueChanged = PerECoreRatioValueCmd;
                    ECoreRatioItems.Add(pItem);
                }

                this.LogInfo($"Read A CPU_All_Core_Control", nameof(InitializeVM));
                // Read after the per-core ratio sliders exist; their handlers are already
                // attached, and _isSliderWork is still false.
                await _cpuIntelModel.GetCoreValues(CPU_All_Core_Control);

                this.LogInfo($"Read A Volt_All_Core_Control", nameof(InitializeVM));
                // Must be read before the voltage loops below, which copy this slider's min and
                // max label text into each per-core voltage slider.
                await _cpuIntelModel.GetCoreValues(Volt_All_Core_Control);

                this.LogInfo($"Read A PCoreVoltageItems", nameof(InitializeVM));
                for (int i = 0; i < pCoreCnt; i++)
                {
                    pItem = GetGenalSlider(CORE_VOLTAGE_MAX, CORE_VOLTAGE_MIN, CORE_VOLTAGE_MIN, CORE_VOLTAGE_TICK, $"{i + 1} Active Core", "S", "V");
                    // The bool argument tells the model whether the index is a P-core (false) or
                    // an E-core (true).
                    isDefault += await _cpuIntelModel.GetCoreVoltageValue(i, pItem, false);
                    pItem.TextControlSliderMin.MenuName = Volt_All_Core_Control.TextControlSliderMin.MenuName;
                    pItem.TextControlSliderMax.MenuName = Volt_All_Core_Control.TextControlSliderMax.MenuName;
                    pItem.ControlSliderValueChanged = PerCoreVoltageValueCmd;
                    PCoreVoltageItems.Add(pItem);
                }

                this.LogInfo($"Read A ECoreVoltageItems", nameof(InitializeVM));
                for (int i = 0; i < eCoreCnt; i++)
                {
                    pItem = GetGenalSlider(CORE_VOLTAGE_MAX, CORE_VOLTAGE_MIN, CORE_VOLTAGE_MIN, CORE_VOLTAGE_TICK, $"{i + 1} Efficent Core", "S", "V");
                    isDefault += await _cpuIntelModel.GetCoreVoltageValue(i, pItem, true);
                    pItem.TextControlSliderMin.MenuName = Volt_All_Core_Control.TextControlSliderMin.MenuName;
                    pItem.TextControlSliderMax.MenuName = Volt_All_Core_Control.TextControlSliderMax.MenuName;
                    pItem.ControlSliderValueChanged = PerECoreVoltageValueCmd;
                    ECoreVoltageItems.Add(pItem);
                }

                this.LogInfo($"Read A Completed is default [{isDefault}]", nameof(InitializeVM));

                #region 初始化刷新外部僅按鈕

                // Apply and Discard stay disabled after loading; only Reset is enabled, and only
                // when the read sum is positive.
                if (isDefault > 0) await SetCommonButtonEnable(false, true);

                #endregion
                // Set last, so that from now on all-core slider moves spread to the per-core
                // sliders.
                _isSliderWork = true;
            })).Wait();
            return true;
        }

        /// <summary>
        /// Maps a zero-based P-core index to its ratio ControlID. Indexes 4 to 7 use the named
        /// CORE_RATIO_05 to CORE_RATIO_08 entries, and every other index uses CORE_RATIO_01 plus
        /// the index, so index 2 gives CORE_RATIO_01 + 2.
        /// </summary>
        private CONTROL_ID GetPCoreID(int i)
        {
            CONTROL_ID rID = CONTROL_ID.PROCESSOR_CORE_RATIO;
            switch (i)
            {
                case 4:
                    rID = CONTROL_ID.CORE_RATIO_05;
                    break;
                case 5:
                    rID = CONTROL_ID.CORE_RATIO_06;
                    break;
                case 6:
                    rID = CONTROL_ID.CORE_RATIO_07;
                    break;
                case 7:
                    rID = CONTROL_ID.CORE_RATIO_08;
                    break;
                default:
                    rID = (CONTROL_ID)((int)CONTROL_ID.CORE_RATIO_01 + i);
                    break;
            }
            return rID;
        }

        /// <summary>
        /// Callback from the confirmation dialog, whose button MenuData names the action. Text that
        /// does not parse returns at once and leaves the dialog open; otherwise the dialog is
        /// hidden at the end.
        /// </summary>
        private async void OnConfirmDialogButtonClick(string obj)
        {
            if (!Enum.TryParse(obj.ToString(), out CommonButtonAction ctaSource)) return;

            switch (ctaSource)
            {
                case CommonButtonAction.RESTORE_DEFAULTS:
                    // Defaults are written into the sliders first, so the model receives the
                    // default values.
                    await UpdateTuningValueByCTA(ctaSource);
                    await _cpuIntelModel.SetTuningControlValueToMSR(PCoreRatioItems, ECoreRatioItems, PCoreVoltageItems, ECoreVoltageItems);

                    #region 內部未修改設為DryRun 不需等待
                    await Task.Delay(200); // wait for MSR to update
                    await SetCommonButtonEnable(false, false);
                    #endregion
                    break;

                case CommonButtonAction.APPLY:
                    // The current slider values are sent first; only afterwards are they recorded
                    // as each slider's previous value.
                    await _cpuIntelModel.SetTuningControlValueToMSR(PCoreRatioItems, ECoreRatioItems, PCoreVoltageItems, ECoreVoltageItems);

                    #region 內部未修改設為DryRun 不需等待
                    await UpdateTuningValueByCTA(ctaSource);
                    await Task.Delay(200); // wait for MSR to update
                    // After Apply, Apply and Discard are disabled, and Reset stays enabled.
                    await SetCommonButtonEnable(false, true);
                    #endregion
                    break;
            }
            ConfirmDialog.DialogContent.MenuVisibility = false;
        }

        /// <summary>
        /// Returns true when at least one slider in any of the four collections shows a value that
        /// differs from its default.
        /// </summary>
        private bool CheckIsDefault(ObservableCollection<CPUCoreSlider> pCoreRatioItems, ObservableCollection<CPUCoreSlider> eCoreRatioItems, ObservableCollection<CPUCoreSlider> pCoreVoltageItems, ObservableCollection<CPUCoreSlider> eCoreVoltageItems)
        {
            bool isDefault = false;
            if (CheckDefaultValue(pCoreRatioItems) > 0) isDefault = true;
            if (CheckDefaultValue(eCoreRatioItems) > 0) isDefault = true;
            if (CheckDefaultValue(pCoreVoltageItems) > 0) isDefault = true;
            if (CheckDefaultValue(eCoreVoltageItems) > 0) isDefault = true;

            return isDefault;

        }

        /// <summary>
        /// Stops at the first slider whose numeric value differs from its default, so the result is
        /// only 0 or 1; values that do not parse are skipped.
        /// </summary>
        private int CheckDefaultValue(ObservableCollection<CPUCoreSlider> slderItems)
        {
            int isDefault = 0;
            foreach (var item in slderItems)
            {
                double sliderValue;
                if (double.TryParse(item.ControlValue.MenuName, out sliderValue))
                    if (item.ControlDefaultValue != sliderValue)
                    {
                        isDefault++;
                        break;
                    }
            }
            return isDefault;
        }

        /// <summary>
        /// Apply and Restore Defaults do not change anything here; they reword the dialog, tag its
        /// last button with the action, and show it. Discard reverts every slider to its previous
        /// value at once, with no dialog. Other parsed actions do nothing.
        /// </summary>
        private async Task OnCommonButtonClick(object obj)
        {
            if (!Enum.TryParse(obj.ToString(), out CommonButtonAction ctaSource)) return;

            switch (ctaSource)
            {
                case CommonButtonAction.APPLY:
                    #region Modal 設定訊息&顯示
                    ConfirmDialog.DialogContent.MenuName = Properties.Resources.Text_OC_Warning_Desc;
                    ConfirmDialog.ButtonCollection.Last().MenuName = Core.UI.Common.Properties.Resources.Text_Apply;
                    ConfirmDialog.ButtonCollection.Last().MenuData = CommonButtonAction.APPLY.ToString();
                    ConfirmDialog.DialogContent.MenuVisibility = true;
                    #endregion
                    break;

                case CommonButtonAction.DISCARD:
                    await UpdateTuningValueByCTA(ctaSource);
                    // True means some slider still differs from its default, and that keeps Reset
                    // enabled after the discard.
                    bool isNotDefault = CheckIsDefault(PCoreRatioItems, ECoreRatioItems, PCoreVoltageItems, ECoreVoltageItems);

                    #region 內部未修改設為DryRun 不需等待
                    await Task.Delay(200); // wait for MSR to update
                    await SetCommonButtonEnable(false, isNotDefault);
                    #endregion
                    break;

                case CommonButtonAction.RESTORE_DEFAULTS:
                    #region Modal 設定訊息&顯示
                    ConfirmDialog.DialogContent.MenuName = Properties.Resources.Text_Restore_Desc;
                    ConfirmDialog.ButtonCollection.Last().MenuName = Core.UI.Common.Properties.Resources.Text_RestoreDefaults;
                    ConfirmDialog.ButtonCollection.Last().MenuData = CommonButtonAction.RESTORE_DEFAULTS.ToString();
                    ConfirmDialog.DialogContent.MenuVisibility = true;
                    #endregion
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// P-core voltage sliders only enable the buttons; unlike the E-core handler, they do not
        /// update other sliders.
        /// </summary>
        private void OnPerCore_Voltage_Value_Changed(RoutedPropertyChangedEventArgs<double> args)
        {
            SetCommonButtonEnable(true, true);
        }

        /// <summary>
        /// Moving one E-core voltage slider copies its value to the other sliders in its group of
        /// four.
        /// </summary>
        private void OnPerECore_Voltage_Value_Changed(RoutedPropertyChangedEventArgs<double> args)
        {
            ProcessECoreSliderUI(args, ECoreVoltageItems);
            SetCommonButtonEnable(true, true);
        }

        /// <summary>
        /// Keeps the P-core ratio sliders non-increasing from first to last. Lowering a slider
        /// pulls the next one down to the new value if it is higher, and raising a slider lifts the
        /// previous one up if it is lower. For example, with values 50, 48, 45, moving the middle
        /// slider down to 44 sets the last one to 44.
        /// </summary>
        private void OnPCore_Ratio_Value_Changed(RoutedPropertyChangedEventArgs<double> args)
        {
            var sliderItem = (args.Source as Slider).DataContext as CPUCoreSlider;
            // The slider's DataContext must be a CPUCoreSlider held in PCoreRatioItems for this
            // index to point at it.
            int index = PCoreRatioItems.IndexOf(sliderItem);
            var pCoreCnt = PCoreRatioItems.Count;

            // update the ratio value when the slider value changed
            // based on the design of the slider, the lower value should be smaller than the higher value
            if (args.OldValue > args.NewValue)
            {
                int nextIndex = index + 1;
                if (nextIndex < pCoreCnt)
                {
                    // Displayed values are parsed as integers, which fits the whole-number ratio
                    // tick.
                    if (Convert.ToInt32(PCoreRatioItems[nextIndex].ControlValue.MenuName) > args.NewValue)
                    {
                        PCoreRatioItems[nextIndex].ControlValue.MenuName = args.NewValue.ToString();
                    }
                }
            }
            else if (args.OldValue < args.NewValue)
            {
                int previousIndex = index - 1;
                if (previousIndex >= 0)
                {
                    if (Convert.ToInt32(PCoreRatioItems[previousIndex].ControlValue.MenuName) < args.NewValue)
                    {
                        PCoreRatioItems[previousIndex].ControlValue.MenuName = args.NewValue.ToString();
                    }
                }
            }

            // update the all core ratio value when the P-core ratio value is changed
            if (index == pCoreCnt - 1)
            {
                // The last P-core slider sets the all-core slider's displayed value, and
                // On_Slider_All_Core_Value_Changed compares against that same last slider.
                CPU_All_Core_Control.ControlValue.MenuName = args.NewValue.ToString();
            }
            SetCommonButtonEnable(true, true);
        }

        /// <summary>
        /// Works like the E-core voltage handler, but for the E-core ratio sliders.
        /// </summary>
        private void OnECore_Ratio_Value_Changed(RoutedPropertyChangedEventArgs<double> args)
        {
            ProcessECoreSliderUI(args, ECoreRatioItems);
            SetCommonButtonEnable(true, true);
        }

        /// <summary>
        /// Only the exact ACTIVE_CORE value shows the active-core panel; any other entry hides it.
        /// </summary>
        private void OnTuningItemClick(string obj)
        {
            if (obj.Equals(ACTIVE_CORE)) ActiveCoreVisible = true;
            else ActiveCoreVisible = false;
        }

        /// <summary>
        /// Copies the all-core voltage offset into every P-core and E-core voltage slider, but only
        /// after initialization.
        /// </summary>
        private void On_Slider_Voltage_All_Core_Value_Changed(RoutedPropertyChangedEventArgs<double> args)
        {
            if (!_isSliderWork) return;
            foreach (var item in PCoreVoltageItems)
            {
                item.ControlValue.MenuName = args.NewValue.ToString();
            }
            foreach (var item in ECoreVoltageItems)
            {
                var sVlaue = item.ControlValue;
                sVlaue.MenuName = args.NewValue.ToString();
            }
            SetCommonButtonEnable(true, true);
        }

        /// <summary>
        /// Copies the all-core ratio into every P-core ratio slider. It does nothing when the last
        /// P-core slider already shows the new value, which is the case when that slider has just
        /// set the all-core value.
        /// </summary>
        private void On_Slider_All_Core_Value_Changed(RoutedPropertyChangedEventArgs<double> args)
        {
            if (!_isSliderWork) return;
            if (Convert.ToInt32(PCoreRatioItems.LastOrDefault().ControlValue.MenuName) == args.NewValue) return;
            foreach (var item in PCoreRatioItems)
            {
                item.ControlValue.MenuName = args.NewValue.ToString();
            }
            SetCommonButtonEnable(true, true);
        }

        /// <summary>
        /// Sets the whole group of four that holds the moved slider to its new value. The group
        /// start is the index rounded down to a multiple of four, so index 5 gives 4 and entries 4
        /// to 7 are set. The collection must have entries up to start + 3.
        /// </summary>
        private void ProcessECoreSliderUI(RoutedPropertyChangedEventArgs<double> args, ObservableCollection<CPUCoreSlider> eCoreSliderItem)
        {
            var sliderItem = (args.Source as Slider).DataContext as CPUCoreSlider;
            var indexE = eCoreSliderItem.IndexOf(sliderItem) / 4 * 4;
            for (int i = indexE, j = indexE + 4; i < j; i++)
            {
                eCoreSliderItem[i].ControlValue.MenuName = args.NewValue.ToString();
            }
        }

        /// <summary>
        /// Runs on a thread-pool task. isEnable drives Apply and Discard together, and isNotDefault
        /// drives Reset. The slider handlers call it without awaiting it.
        /// </summary>
        private Task SetCommonButtonEnable(bool isEnable, bool isNotDefault = true)
        {
            return Task.Run(() =>
            {
                CommonButtonDataContext.ApplyButton.MenuEnabled = isEnable;
                CommonButtonDataContext.DiscardButton.MenuEnabled = isEnable;
                CommonButtonDataContext.ResetButton.MenuEnabled = isNotDefault;
            });
        }
        #endregion

    }
}
