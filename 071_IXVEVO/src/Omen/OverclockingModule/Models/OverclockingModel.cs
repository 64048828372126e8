using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.IntelSDK;
using IXVEVO.Omen.Core.Common.IntelSDK.Models;
using IXVEVO.Omen.Core.Common.MessageHook.Struct;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.OverclockingModule.Properties;
using Microsoft.Win32;
using Prism.Commands;
using DeviceEnums = IXVEVO.Omen.Core.Model.Device.Models.DeviceEnums;
using MenuItem = IXVEVO.Omen.Core.UI.Common.Models.MenuItem;

namespace IXVEVO.Omen.OverclockingModule.Models
{
    /// <summary>
    /// The Intel overclocking screens' model (registered as the IOverclockingModel singleton). It
    /// builds the menu items the views bind to, talks to the Intel OC helper chosen by the GUI
    /// view, and tells the view models about changes through OverclockingIntelEvent.
    /// </summary>
    public class OverclockingModel : IOverclockingModel
    {
        #region Members
        private IIntelOCHelper _intelOCHelper;
        private OCUVGUIView _ocuvGUI = OCUVGUIView.NONE;
        private bool _isSDKInitialized;
        private bool _welcomeVisited;
        private bool _tutorialVisited;
        private TutorialRedDotStage _tutorialStage = TutorialRedDotStage.None;
        private ObservableCollection<BenchmarkResult> _lineChartItems;
        private readonly BackgroundWorker _bkWork;
        private readonly Dictionary<SliderEnum, OverclockingData> _sliderDatas = new Dictionary<SliderEnum, OverclockingData>();
        private readonly Dictionary<CONTROL_ID, decimal> _changedValues = new Dictionary<CONTROL_ID, decimal>();
        private readonly Dictionary<CONTROL_ID, IntelOCControl> _controlValues = new Dictionary<CONTROL_ID, IntelOCControl>();
        private IMenuItem _btnApply;
        private IMenuItem _btnDiscardChange;
        private IMenuItem _btnResetDefault;
        private IMenuItem _ocWarningCheck;
        private ObservableCollection<IMenuItem> _cpuTopDescs;
        private ObservableCollection<XMPModeButton> _xmpModeCollection;
        private CommonConfirmDialogViewModel _memOCRebootDialog;
        private CommonConfirmDialogViewModel _restartVM;
        private List<int> _xmpSpeeds;
        private int _currentWmiXmpProfileIndex;
        #endregion

        public OverclockingModel()
        {
            _bkWork = new BackgroundWorker
            {
                WorkerReportsProgress = true,
                WorkerSupportsCancellation = true
            };
            _bkWork.DoWork += BkWork_DoWork;
            _bkWork.ProgressChanged += BkWork_ProgressChanged;
            _bkWork.RunWorkerCompleted += BkWork_RunWorkerCompleted;
        }

        #region SDK
        public bool InitializeIntelSDK(out XTUPlatformSupport xtuSupport)
        {
            var ocuvGUI = GetOCUVGUIView();
            if (ocuvGUI == OCUVGUIView.CPUMSROC)
            {
                xtuSupport = IntelOCUtility.Instance.IsMSROCSupport(DeviceModel.IsHP, out _intelOCHelper);
            }
            else
            {
                xtuSupport = IntelOCUtility.Instance.IsIntelOCSupport(ocuvGUI, DeviceModel.IsHP, out _intelOCHelper);
            }
            _isSDKInitialized = xtuSupport == XTUPlatformSupport.Support;
            this.LogInfo($"InitializeIntelSDK [{ocuvGUI}] [{xtuSupport}]", nameof(InitializeIntelSDK));

            // The MSR and BIOS views show their own failure dialogs, so only the XTU view reports
            // a failed start to the caller.
            return _isSDKInitialized || ocuvGUI == OCUVGUIView.CPUMSROC || ocuvGUI == OCUVGUIView.BIOSOC;
        }

        public bool IsIntelSDKInitialized()
        {
            return _isSDKInitialized;
        }

        public OCUVGUIView GetOCUVGUIView()
        {
            // Worked out once; the views ask many times.
            if (_ocuvGUI != OCUVGUIView.NONE)
                return _ocuvGUI;

            _ocuvGUI = OCUVGUIView.CPUOC;
            var tmpOCInfo = DeviceModel.OmenPlatform.ProductNum.FirstOrDefault(x => x.SSID.Equals(DeviceModel.ThisSystemID));
            if ((tmpOCInfo.PlugAbleFeatures != null && tmpOCInfo.PlugAbleFeatures.Contains(DeviceEnums.DeviceFeature.OverclockingBIOS.ToString())) ||
                DeviceModel.OmenPlatform.Feature.Contains(DeviceEnums.DeviceFeature.OverclockingBIOS.ToString()))
            {
                _ocuvGUI = OCUVGUIView.BIOSOC;
            }
            else if (Utility.GetServiceStatus("XTU3SERVICE") == ServiceStatus.NotExisting
                && Utility.GetServiceStatus("XTUSERVICE") == ServiceStatus.NotExisting)
            {
                // Without an XTU service the legacy MSR tuning is used.
                _ocuvGUI = OCUVGUIView.CPUMSROC;
            }
            return _ocuvGUI;
        }

        public void OnDriverDetectEvent(DriverDetecInfo obj)
        {
            PublishOCEvent(OCEvtEnum.SanityCheck, obj);
        }

        /// <summary>
        /// Reads from the registry whether the welcome page and the CPU tutorial were already seen.
        /// </summary>
        public void GetWelcomeTutorialStatus()
        {
            _welcomeVisited = Convert.ToInt32(ProcOCRegistryValues(OverclockingIntelConsts.KeyOCWelcome) ?? 0) == 1;
            _tutorialVisited = Convert.ToInt32(ProcOCRegistryValues(OverclockingIntelConsts.KeyOCTutorial) ?? 0) == 1;
        }
        #endregion

        #region Common items
        public IMenuItem GetFixedMenuItem(bool isBindable = false, string menuName = "", Style menuStyle = null, bool menuEnable = true, bool menuVisibility = true,
            bool menuChecked = true, string menuData = "", string menuImage = "", string menuImagePressed = "")
        {
            IMenuItem item = isBindable ? new OCIntelMenuItem() : (IMenuItem)new MenuItem();
            item.MenuName = menuName;
            item.MenuStyle = menuStyle;
            item.MenuEnabled = menuEnable;
            item.MenuVisibility = menuVisibility;
            item.MenuChecked = menuChecked;
            item.MenuData = menuData;
            item.MenuImage = menuImage;
            item.MenuImagePressed = menuImagePressed;
            return item;
        }

        public Style GetBaseDescStyle(Thickness marginThick, SolidColorBrush foregroundColor, double fontSize = 18d,
            TextAlignment txtAlign = TextAlignment.Center, double txtWidth = double.NaN,
            VerticalAlignment valign = VerticalAlignment.Center, HorizontalAlignment halign = HorizontalAlignment.Center)
        {
            Style style = new Style();
            style.Setters.Add(new Setter(TextBlock.TextAlignmentProperty, txtAlign));
            style.Setters.Add(new Setter(TextBlock.FontFamilyProperty, new FontFamily("Gotham")));
            style.Setters.Add(new Setter(TextBlock.FontSizeProperty, fontSize));
            style.Setters.Add(new Setter(TextBlock.ForegroundProperty, foregroundColor));
            style.Setters.Add(new Setter(TextBlock.MarginProperty, marginThick));
            style.Setters.Add(new Setter(TextBlock.VerticalAlignmentProperty, valign));
            style.Setters.Add(new Setter(TextBlock.HorizontalAlignmentProperty, halign));
            style.Setters.Add(new Setter(TextBlock.WidthProperty, txtWidth));
            return style;
        }

        private static Style GetStyle(string key)
        {
            return Application.Current?.Resources[key] as Style;
        }

        private IMenuItem GetButton(string name, string style, Action<string> command, bool enabled = true, bool visible = true, string automationId = "")
        {
            return new OCIntelMenuItem
            {
                MenuName = name,
                MenuStyle = GetStyle(style),
                MenuCommand = new DelegateCommand<string>(command),
                MenuEnabled = enabled,
                MenuVisibility = visible,
                MenuAutomationId = automationId
            };
        }

        private static void PublishOCEvent(OCEvtEnum evt, object data)
        {
            OverclockingIntelEvent<OCEvtStruct>.Instance.Publish(new OCEvtStruct { ocEvtEnum = evt, ocEvtData = data });
        }

        private static void PublishTutorialTip(TutorialRedDotStage stage, bool visible)
        {
            OverclockingIntelEvent<OCTutorialTipEvent>.Instance.Publish(new OCTutorialTipEvent { TutorialEvent = stage, EventData = visible });
        }

        public string BackgroundImage => "/IXVEVO.Omen.Core.UI.Common;component/Assets/omen-control-bgd-dark.png";

        public ObservableCollection<IMenuItem> GetTitleCollection()
        {
            return new ObservableCollection<IMenuItem>
            {
                new MenuItem { MenuName = Resources.Text_Overclocking, MenuStyle = GetStyle("StyleOCIntelTitle") },
                new MenuItem { MenuName = Resources.Text_Experts_Only, MenuStyle = GetStyle("StyleOCIntelExpertsOnly") }
            };
        }

        public ObservableCollection<IMenuItem> GetTopNavMenuCollection()
        {
            return new ObservableCollection<IMenuItem>
            {
                GetNavButton(Resources.Text_CPU, NavButtons.CPU, true),
                GetNavButton(Resources.Text_MEMORY, NavButtons.Memory, false)
            };
        }

        public ObservableCollection<IMenuItem> GetTopNavMenuCollecitonForDrax()
        {
            return new ObservableCollection<IMenuItem>
            {
                GetNavButton(Resources.Text_MEMORY, NavButtons.Memory, true)
            };
        }

        private IMenuItem GetNavButton(string name, NavButtons nav, bool isChecked)
        {
            return new OCIntelMenuItem
            {
                MenuName = name,
                MenuData = nav.ToString(),
                MenuChecked = isChecked,
                MenuEnabled = true,
                MenuVisibility = true,
                MenuCommand = new DelegateCommand<string>(OnNavButtonClick)
            };
        }

        private void OnNavButtonClick(string obj)
        {
            if (Enum.TryParse(obj, out NavButtons nav))
            {
                PublishOCEvent(OCEvtEnum.NavigateBtn, nav);
            }
        }

        public DelegateCommand<RoutedEventArgs> GetOverclockingMainLoadedCmd => new DelegateCommand<RoutedEventArgs>(OnOverclockingMainLoaded);

        private void OnOverclockingMainLoaded(RoutedEventArgs obj)
        {
            // Overclocking is blocked while the power cord is unplugged (0).
            PublishOCEvent(OCEvtEnum.PowerStatusChange, Utility.IsACPluggedIn() ? 1 : 0);
            if (_isSDKInitialized && _intelOCHelper != null)
            {
                // A watchdog failure means the last tuning did not survive; offer to restore.
                var failed = Task.Run(async () => await _intelOCHelper.HasWatchdogTimerFailed()).Result;
                if (failed)
                {
                    PublishOCEvent(OCEvtEnum.OCRestoreVisible, true);
                }
            }
        }
        #endregion

        #region Welcome & Tutorial
        public bool GetWelComeVisible()
        {
            return !_welcomeVisited;
        }

        public ObservableCollection<IMenuItem> GetWelComeTitle()
        {
            return new ObservableCollection<IMenuItem>
            {
                new MenuItem { MenuName = Resources.Text_Welcom_to_Overclocking, MenuStyle = GetStyle("StyleOCIntelTitle") },
                new MenuItem { MenuName = Resources.Text_Experts_Only, MenuStyle = GetStyle("StyleOCIntelExpertsOnly") }
            };
        }

        public ObservableCollection<WelcomeContentMenuItem> GetWelcomeContent()
        {
            return new ObservableCollection<WelcomeContentMenuItem>
            {
                new WelcomeContentMenuItem
                {
                    WelcomeImage = new MenuItem { MenuImage = OverclockingIntelConsts.ImgTunning },
                    WelcomeDescs = new ObservableCollection<IMenuItem>
                    {
                        new MenuItem { MenuName = Resources.Text_Tune_your_OMEN, MenuStyle = GetStyle("StyleWelcomeDescriptionFontSize28") },
                        new MenuItem { MenuName = Resources.Text_Tune_your_OMEN_Desc, MenuStyle = GetStyle("StyleWelcomeDescriptionFontSize20Width352") }
                    }
                },
                new WelcomeContentMenuItem
                {
                    WelcomeImage = new MenuItem { MenuImage = OverclockingIntelConsts.ImgBenchMark },
                    WelcomeDescs = new ObservableCollection<IMenuItem>
                    {
                        new MenuItem { MenuName = Resources.Text_Benchmark_your_OMEN, MenuStyle = GetStyle("StyleWelcomeDescriptionFontSize28") },
                        new MenuItem { MenuName = Resources.Text_Benchmark_your_OMEN_Desc, MenuStyle = GetStyle("StyleWelcomeDescriptionFontSize20Width352") }
                    }
                }
            };
        }

        public ObservableCollection<IMenuItem> GetWelcomeButton()
        {
            return new ObservableCollection<IMenuItem>
            {
                GetButton(Resources.Text_Lets_get_started, "StyleIntelOCButton", OnWelcomeButtonClick, automationId: "OverclockingStartButton")
            };
        }

        private void OnWelcomeButtonClick(string obj)
        {
            _welcomeVisited = true;
            ProcOCRegistryValues(OverclockingIntelConsts.KeyOCWelcome, 1);
            PublishOCEvent(OCEvtEnum.WelcomePageVisible, false);
            if (GetCPUTutorial())
            {
                PublishOCEvent(OCEvtEnum.TutorialPageVisible, true);
            }
        }

        public bool GetCPUTutorial()
        {
            return !_tutorialVisited;
        }

        public ObservableCollection<IMenuItem> GetTutorialDescCollection()
        {
            var color = Application.Current?.Resources["HighContrast_Text_Grey90C"] as SolidColorBrush;
            return new ObservableCollection<IMenuItem>
            {
                GetFixedMenuItem(false, Resources.Text_Tutorial_Desc1, GetBaseDescStyle(new Thickness(0, 0, 0, 20), color, 28)),
                GetFixedMenuItem(false, Resources.Text_Tutorial_Desc2, GetBaseDescStyle(new Thickness(0, 0, 0, 20), color, 18)),
                GetFixedMenuItem(false, Resources.Text_Tutorial_Desc3, GetBaseDescStyle(new Thickness(0, 0, 0, 20), color, 18)),
            };
        }

        public IMenuItem GetCPUTutorialBtnSkip()
        {
            return GetButton(Resources.Text_Skip_tutorial, "StyleOCIntelBtnSkip", OnTutorialSkip, automationId: "OverclockingSkipTutorialButton");
        }

        private void OnTutorialSkip(string obj)
        {
            EndTutorial();
        }

        public IMenuItem CPUTutorialEndButton => GetButton(Resources.Text_Cool, "StyleIntelOCButton", OnTutorialEnd);

        private void OnTutorialEnd(string obj)
        {
            EndTutorial();
        }

        private void EndTutorial()
        {
            _tutorialVisited = true;
            ProcOCRegistryValues(OverclockingIntelConsts.KeyOCTutorial, 1);
            SetTutorialStage(TutorialRedDotStage.None);
            PublishOCEvent(OCEvtEnum.TutorialPageVisible, false);
        }

        private void SetTutorialStage(TutorialRedDotStage stage)
        {
            // Each stage hides the tip of the stage before it and shows its own.
            if (_tutorialStage != TutorialRedDotStage.None)
            {
                PublishTutorialTip(_tutorialStage, false);
            }
            _tutorialStage = stage;
            PublishOCEvent(OCEvtEnum.TutorialStage, stage);
            if (stage != TutorialRedDotStage.None)
            {
                PublishTutorialTip(stage, true);
            }
        }

        public DelegateCommand<object> CPUGridAreaMouseEnter => new DelegateCommand<object>(OnCPUGridAreaMouseEnter);

        private void OnCPUGridAreaMouseEnter(object obj)
        {
            // The tutorial's first step ends when the pointer reaches the tuning area.
            if (!_tutorialVisited && _tutorialStage == TutorialRedDotStage.First)
            {
                SetTutorialStage(TutorialRedDotStage.Second);
            }
        }

        public IMenuItem SliderTutorialTip => new OCIntelMenuItem
        {
            MenuName = Resources.Text_Tutorial_Msg_1,
            MenuStyle = GetStyle("OCIntelTooltip"),
            MenuVisibility = false
        };
        #endregion

        #region Benchmark
        public ObservableCollection<BenchmarkResult> GetLineChartItems
        {
            get
            {
                if (_lineChartItems == null)
                {
                    _lineChartItems = new ObservableCollection<BenchmarkResult>();
                    ReadBenchmarkResultFromRegistry();
                }
                return _lineChartItems;
            }
        }

        public ObservableCollection<IMenuItem> GetCPUTopDescs()
        {
            if (_cpuTopDescs == null)
            {
                var color = Application.Current?.Resources["HighContrast_Text_Grey90C"] as SolidColorBrush;
                var last = GetLineChartItems.LastOrDefault();
                _cpuTopDescs = new ObservableCollection<IMenuItem>
                {
                    GetFixedMenuItem(true, Resources.Text_Last_Benchmark_Score, GetBaseDescStyle(new Thickness(0), color, 18)),
                    // Index 1 holds the score text; the CPU view model replaces it after a run.
                    GetFixedMenuItem(true, last != null ? last.BenchmarkScoreDisplay : "---", GetBaseDescStyle(new Thickness(0), color, 48)),
                };
            }
            return _cpuTopDescs;
        }

        public IMenuItem GetBtnRunbenchmark()
        {
            return GetButton(Resources.Text_Run_benchmark, "IntelOCRunBenchmarkButton", OnRunBenchmark, automationId: "OverclockingRunBenchmarkButton");
        }

        public ObservableCollection<IMenuItem> GetBtnbenchmarks()
        {
            return new ObservableCollection<IMenuItem>
            {
                GetBtnRunbenchmark(),
                GetButton(Resources.Text_Cancel_Benchmark, "IntelOCRunBenchmarkButton", OnCancelBenchmark, visible: false, automationId: "OverclockingCancelBenchmarkButton")
            };
        }

        private void OnRunBenchmark(string obj)
        {
            if (_intelOCHelper == null || _bkWork.IsBusy)
            {
                return;
            }
            // The run started from the tutorial page ends that page and starts the red-dot steps.
            if (OverclockingIntelConsts.TutorialPageString.Equals(obj))
            {
                PublishOCEvent(OCEvtEnum.TutorialPageVisible, false);
                SetTutorialStage(TutorialRedDotStage.First);
            }
            PublishOCEvent(OCEvtEnum.ButtonRunBenchmark, false);
            _bkWork.RunWorkerAsync();
        }

        private void OnCancelBenchmark(string obj)
        {
            _bkWork.CancelAsync();
            PublishOCEvent(OCEvtEnum.ButtonCancelBenchmark, true);
        }

        private void BkWork_DoWork(object sender, DoWorkEventArgs e)
        {
            var worker = sender as BackgroundWorker;
            Task.Run(async () => await _intelOCHelper.IntelStartBenchmarkRun()).Wait();
            decimal percent;
            do
            {
                Thread.Sleep(1000);
                if (worker.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }
                percent = Task.Run(async () => await _intelOCHelper.IntelPollingBenchmarkPercentage()).Result;
                worker.ReportProgress((int)percent);
            } while (percent < OverclockingIntelConsts.BenchmarkEndPercent);
        }

        private void BkWork_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            PublishOCEvent(OCEvtEnum.BenchmarkProgressChange, e.ProgressPercentage);
        }

        private void BkWork_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Cancelled)
            {
                Task.Run(async () => await _intelOCHelper.IntelStopBenchmarkRun()).Wait();
                return;
            }
            var data = Task.Run(async () => await _intelOCHelper.IntelRetrieveBenchmarkData()).Result;
            var result = new BenchmarkResult((double)data.BenchmarkScore, data.Timestamp);
            PublishOCEvent(OCEvtEnum.BenchmarkComplete, result);
            if (result.BenchmarkScore <= 0)
            {
                return;
            }
            if (GetLineChartItems.Count == OverclockingIntelConsts.LineChartMaxItems)
            {
                GetLineChartItems.RemoveAt(0);
            }
            GetLineChartItems.Add(result);
            WriteBenchmarkResultToRegistry();
            if (!_tutorialVisited && _tutorialStage == TutorialRedDotStage.Second)
            {
                SetTutorialStage(TutorialRedDotStage.Third);
            }
        }

        private void ReadBenchmarkResultFromRegistry()
        {
            for (int i = 0; i < OverclockingIntelConsts.LineChartMaxItems; i++)
            {
                var score = ProcOCRegistryValues(string.Format(OverclockingIntelConsts.RegBenchmarkString, OverclockingIntelConsts.KeyOCResult, i, OverclockingIntelConsts.KeyOCScore));
                var timeStamp = ProcOCRegistryValues(string.Format(OverclockingIntelConsts.RegBenchmarkString, OverclockingIntelConsts.KeyOCResult, i, OverclockingIntelConsts.KeyOCTimeStemp));
                if (score != null && timeStamp != null)
                {
                    _lineChartItems.Add(new BenchmarkResult(Convert.ToDouble(score), Convert.ToInt64(timeStamp)));
                }
            }
        }

        private void WriteBenchmarkResultToRegistry()
        {
            for (int i = 0; i < GetLineChartItems.Count; i++)
            {
                ProcOCRegistryValues(string.Format(OverclockingIntelConsts.RegBenchmarkString, OverclockingIntelConsts.KeyOCResult, i, OverclockingIntelConsts.KeyOCScore), (int)GetLineChartItems[i].BenchmarkScore);
                ProcOCRegistryValues(string.Format(OverclockingIntelConsts.RegBenchmarkString, OverclockingIntelConsts.KeyOCResult, i, OverclockingIntelConsts.KeyOCTimeStemp), GetLineChartItems[i].TimeStamp, RegistryValueKind.QWord);
            }
        }

        /// <summary>
        /// A null setValue reads regKey (null when absent); otherwise setValue is written.
        /// </summary>
        private static object ProcOCRegistryValues(string regKey, object setValue = null, RegistryValueKind valueKind = RegistryValueKind.DWord)
        {
            using (var key = Registry.CurrentUser.CreateSubKey(OverclockingIntelConsts.OCRegPath, true))
            {
                if (setValue == null)
                {
                    return key.GetValue(regKey);
                }
                key.SetValue(regKey, setValue, valueKind);
                return setValue;
            }
        }
        #endregion

        #region Apply / Discard / Reset
        public ObservableCollection<IMenuItem> GetOCButtonCollection()
        {
            _btnResetDefault = GetButton(Resources.Text_Reset_defaults, "StyleOCButtonResetDefault", OnResetDefault, automationId: "OverclockingResetButton");
            _btnDiscardChange = GetButton(Resources.Text_Discard_change, "StyleOCButtonDiscardChanges", OnDiscardChange, false, automationId: "OverclockingDiscardButton");
            _btnApply = GetButton(Resources.Text_Apply, "StyleOCButtonApply", OnApply, false, automationId: "OverclockingApplyButton");
            return new ObservableCollection<IMenuItem> { _btnResetDefault, _btnDiscardChange, _btnApply };
        }

        public IMenuItem OCShowMoreOptions => GetButton(Resources.Text_Show_more_options, "StyleOCShowMoreOptions", obj => PublishOCEvent(OCEvtEnum.ButtonShowMoreOption, false));

        public IMenuItem OCShowLessOptions => GetButton(Resources.Text_Show_less_options, "StyleOCShowMoreOptions", obj => PublishOCEvent(OCEvtEnum.ButtonShowLessOption, true), visible: false);

        private void OnApply(string obj)
        {
            // The advisory is shown first unless the user asked not to be reminded again.
            if (Convert.ToInt32(ProcOCRegistryValues(OverclockingIntelConsts.KeyOCWarning) ?? 0) != 1)
            {
                PublishOCEvent(OCEvtEnum.OCWarningVisible, true);
                return;
            }
            ApplyChanges();
        }

        private void ApplyChanges()
        {
            if (_changedValues.Count == 0 || _intelOCHelper == null)
            {
                return;
            }
            var values = new Dictionary<CONTROL_ID, decimal>(_changedValues);
            var isSet = Task.Run(async () => await _intelOCHelper.SetOCControlValue(values)).Result;
            this.LogInfo($"Apply OC values [{values.Count}] [{isSet}]", nameof(ApplyChanges));
            if (!isSet)
            {
                return;
            }
            _changedValues.Clear();
            _controlValues.Clear();
            PublishOCEvent(OCEvtEnum.ButtonApplyClick, false);
            PublishOCEvent(OCEvtEnum.ButtonResetDefaultClick, true);
            if (!_tutorialVisited && _tutorialStage == TutorialRedDotStage.Third)
            {
                SetTutorialStage(TutorialRedDotStage.Fourth);
            }
            // BIOS tuning takes effect after a restart.
            if (GetOCUVGUIView() == OCUVGUIView.BIOSOC && _restartVM != null)
            {
                _restartVM.DialogContent.MenuVisibility = true;
            }
        }

        private void OnDiscardChange(string obj)
        {
            _changedValues.Clear();
            foreach (var data in _sliderDatas.Values)
            {
                data.SliderValue.MenuName = GetControlText(data.SliderMode, GetControl(data.OCControlID).ActiveValue);
            }
            PublishOCEvent(OCEvtEnum.ButtonDiscardChangeClick, false);
        }

        private void OnResetDefault(string obj)
        {
            foreach (var data in _sliderDatas.Values)
            {
                var control = GetControl(data.OCControlID);
                data.SliderValue.MenuName = GetControlText(data.SliderMode, control.DefaultValue);
                _changedValues[data.OCControlID] = control.DefaultValue;
            }
            ApplyChanges();
            PublishOCEvent(OCEvtEnum.ButtonResetDefaultClick, false);
        }

        public IMenuItem GetOCWarningCheckBox()
        {
            _ocWarningCheck = new OCIntelMenuItem
            {
                MenuName = Resources.Text_Dont_remind_me_again,
                MenuChecked = false,
                MenuEnabled = true,
                MenuVisibility = true
            };
            return _ocWarningCheck;
        }

        public ObservableCollection<IMenuItem> GetOCWarningButtons()
        {
            return new ObservableCollection<IMenuItem>
            {
                GetButton(Resources.Text_Close, "StyleIntelOCButton", OnOCWarningCancel),
                GetButton(Resources.Text_Apply, "StyleOCButtonApply", OnOCWarningApply)
            };
        }

        private void OnOCWarningCancel(string obj)
        {
            PublishOCEvent(OCEvtEnum.OCWarningVisible, false);
        }

        private void OnOCWarningApply(string obj)
        {
            if (_ocWarningCheck != null && _ocWarningCheck.MenuChecked)
            {
                ProcOCRegistryValues(OverclockingIntelConsts.KeyOCWarning, 1);
            }
            PublishOCEvent(OCEvtEnum.OCWarningVisible, false);
            ApplyChanges();
        }

        public ObservableCollection<IMenuItem> GetOCRestoreButtons()
        {
            return new ObservableCollection<IMenuItem>
            {
                GetButton(Resources.Text_Close, "StyleIntelOCButton", obj => PublishOCEvent(OCEvtEnum.OCRestoreVisible, false)),
                GetButton(Resources.Text_Restore, "StyleOCButtonApply", OnRestore)
            };
        }

        private void OnRestore(string obj)
        {
            PublishOCEvent(OCEvtEnum.OCRestoreVisible, false);
            OnResetDefault(obj);
        }

        public CommonConfirmDialogViewModel GetCommonRestartVM()
        {
            _restartVM = new CommonConfirmDialogViewModel { TextBorderMaxWidth = 525 };
            _restartVM.DialogContent = new MenuItem { MenuName = Resources.Text_OC_RestartYourPcNow };
            _restartVM.CallbackCommand = new DelegateCommand<string>(OnRestartButtonClick);
            var confirmButton = _restartVM.ButtonCollection.Last();
            confirmButton.MenuName = Resources.Text_Restart_now;
            confirmButton.MenuData = Resources.Text_Restart_now;
            return _restartVM;
        }

        private void OnRestartButtonClick(string obj)
        {
            _restartVM.DialogContent.MenuVisibility = false;
            if (Resources.Text_Restart_now.Equals(obj))
            {
                UtilitySingleton.Instance.RebootSystem();
            }
        }
        #endregion

        #region Sliders
        private static CONTROL_ID GetControlID(SliderEnum sliderMode)
        {
            switch (sliderMode)
            {
                case SliderEnum.CatchRadio:
                case SliderEnum.BIOSCatchRadio:
                    return CONTROL_ID.PROCESSOR_CACHE_RATIO;
                case SliderEnum.CoreVoltage:
                case SliderEnum.BIOSCoreVoltage:
                    return CONTROL_ID.PROCESSOR_VOLTAGE_OVERRIDE_TARGET;
                case SliderEnum.CoreVoltageOffset:
                case SliderEnum.BIOSCoreVoltageOffset:
                    return CONTROL_ID.PROCESSOR_VOLTAGE_OFFSET;
                case SliderEnum.ActiveCores:
                case SliderEnum.BIOSActiveCores:
                    return CONTROL_ID.ACTIVE_CORE_COUNT;
                default:
                    return CONTROL_ID.PROCESSOR_CORE_RATIO;
            }
        }

        private IntelOCControl GetControl(CONTROL_ID id)
        {
            if (_controlValues.TryGetValue(id, out var control))
            {
                return control;
            }
            if (_intelOCHelper != null)
            {
                try
                {
                    var controls = Task.Run(async () => await _intelOCHelper.GetOCControlValue(id)).Result;
                    control = controls?.FirstOrDefault() ?? default(IntelOCControl);
                }
                catch (Exception ex)
                {
                    this.LogError($"GetOCControlValue [{id}] {ex.Message}", nameof(GetControl));
                }
            }
            _controlValues[id] = control;
            return control;
        }

        private static bool IsVoltage(SliderEnum sliderMode)
        {
            return sliderMode == SliderEnum.CoreVoltage || sliderMode == SliderEnum.CoreVoltageOffset
                || sliderMode == SliderEnum.BIOSCoreVoltage || sliderMode == SliderEnum.BIOSCoreVoltageOffset;
        }

        /// <summary>
        /// Voltage offsets are kept by the SDK in millivolts and shown in volts.
        /// </summary>
        private static double ToSliderValue(SliderEnum sliderMode, decimal value)
        {
            if (sliderMode == SliderEnum.CoreVoltageOffset || sliderMode == SliderEnum.BIOSCoreVoltageOffset)
            {
                return (double)(value / OverclockingIntelConsts.CoreVoltageOffsetMultiplier);
            }
            return (double)value;
        }

        private static decimal FromSliderValue(SliderEnum sliderMode, double value)
        {
            if (sliderMode == SliderEnum.CoreVoltageOffset || sliderMode == SliderEnum.BIOSCoreVoltageOffset)
            {
                return (decimal)value * OverclockingIntelConsts.CoreVoltageOffsetMultiplier;
            }
            return (decimal)value;
        }

        private static string GetControlText(SliderEnum sliderMode, decimal value)
        {
            var sliderValue = ToSliderValue(sliderMode, value);
            return IsVoltage(sliderMode)
                ? sliderValue.ToString(OverclockingIntelConsts.DefaultVoltageFormat, OverclockingIntelConsts.MathCultureInfo)
                : sliderValue.ToString(OverclockingIntelConsts.MathCultureInfo);
        }

        public IMenuItem GetSliderTitle(SliderEnum sliderMode)
        {
            string title;
            switch (sliderMode)
            {
                case SliderEnum.CatchRadio: title = Resources.Text_Processor_Cache_Ratio; break;
                case SliderEnum.CoreVoltage: title = Resources.Text_Core_Voltage; break;
                case SliderEnum.CoreVoltageOffset: title = Resources.Text_Core_Voltage_Offset; break;
                case SliderEnum.CoreRadio: title = Resources.Text_Processor_Core_Ratio; break;
                default: title = OverclockingIntelConsts.DefaultEmptyString; break;
            }
            var color = Application.Current?.Resources["HighContrast_Text_Grey90C"] as SolidColorBrush;
            return GetFixedMenuItem(true, title, GetBaseDescStyle(new Thickness(0), color, 18, TextAlignment.Left, double.NaN, VerticalAlignment.Center, HorizontalAlignment.Left));
        }

        public IMenuItem GetSliderUnit(SliderEnum sliderMode)
        {
            return GetFixedMenuItem(true, IsVoltage(sliderMode) ? OverclockingIntelConsts.OCVoltageUnit : OverclockingIntelConsts.OCCoreUnit);
        }

        public IMenuItem GetSliderValue(SliderEnum sliderMode)
        {
            var controlID = GetControlID(sliderMode);
            var control = GetControl(controlID);
            var value = new OCIntelMenuItem
            {
                MenuName = control.Enabled ? GetControlText(sliderMode, control.ActiveValue) : Resources.Text_Default,
                MenuData = sliderMode.ToString(),
                MenuEnabled = true,
                MenuVisibility = true
            };
            _sliderDatas[sliderMode] = new OverclockingData
            {
                SliderMode = sliderMode,
                OCControlID = controlID,
                SliderValue = value,
                SliderMaxValue = GetSliderMax(sliderMode),
                SliderMinValue = GetSliderMin(sliderMode)
            };
            return value;
        }

        public IMenuItem GetSliderValueMask(SliderEnum sliderMode)
        {
            return new OCIntelMenuItem
            {
                MenuData = sliderMode.ToString(),
                MenuVisibility = false
            };
        }

        public double GetSliderMin(SliderEnum sliderMode)
        {
            return ToSliderValue(sliderMode, GetControl(GetControlID(sliderMode)).MinPossibleValue);
        }

        public double GetSliderMax(SliderEnum sliderMode)
        {
            var xtuMax = ToSliderValue(sliderMode, GetControl(GetControlID(sliderMode)).MaxPossibleValue);
            return OverclockingSingletonModel.Instance.GetOCMaxLimit(sliderMode, DeviceModel.DeviceType, xtuMax);
        }

        public double GetSliderTickFrequency(SliderEnum sliderMode)
        {
            return IsVoltage(sliderMode) ? OverclockingIntelConsts.CoreVoltageTick : OverclockingIntelConsts.CoreRadioTick;
        }

        public IMenuItem SliderInfoButton => GetButton(OverclockingIntelConsts.InfoButtonString, "StyleOCSliderInfoButton", obj => PublishOCEvent(OCEvtEnum.ButtonShowInfo, obj));

        public IMenuItem SliderButtonLeft => GetButton(string.Empty, "StyleOCSliderButtonLeft", obj => StepSlider(obj, -1));

        public IMenuItem SliderButtonRight => GetButton(string.Empty, "StyleOCSliderButtonRight", obj => StepSlider(obj, 1));

        public IMenuItem GetSliderInfoBtnTip(SliderEnum sliderMode)
        {
            string tip;
            switch (sliderMode)
            {
                case SliderEnum.CatchRadio: tip = Resources.Text_Slider_Core_Cache_Info_Tip; break;
                case SliderEnum.CoreVoltage: tip = Resources.Text_Slider_Core_Voltage_Info_Tip; break;
                case SliderEnum.CoreVoltageOffset: tip = Resources.Text_Core_Voltage_Offset_Info_Tip; break;
                default: tip = Resources.Text_Slider_Core_Ratio_Info_Tip; break;
            }
            return new OCIntelMenuItem
            {
                MenuName = tip,
                MenuStyle = GetStyle("OCIntelTooltip"),
                MenuVisibility = false,
                MenuCommand = new DelegateCommand<string>(obj => PublishOCEvent(OCEvtEnum.ButtonShowInfo, obj))
            };
        }

        /// <summary>
        /// The arrow buttons carry the slider mode name as MenuData and move the value one tick.
        /// </summary>
        private void StepSlider(string sliderModeName, int direction)
        {
            if (!Enum.TryParse(sliderModeName, out SliderEnum sliderMode) || !_sliderDatas.TryGetValue(sliderMode, out var data))
            {
                return;
            }
            if (!double.TryParse(data.SliderValue.MenuName, System.Globalization.NumberStyles.Float, OverclockingIntelConsts.MathCultureInfo, out var current))
            {
                return;
            }
            var newValue = Math.Round(current + direction * GetSliderTickFrequency(sliderMode), 3);
            newValue = Math.Max(data.SliderMinValue, Math.Min(data.SliderMaxValue, newValue));
            SetSliderValue(data, newValue);
        }

        public DelegateCommand<RoutedPropertyChangedEventArgs<double>> SliderValueChanged => new DelegateCommand<RoutedPropertyChangedEventArgs<double>>(OnSliderValueChanged);

        private void OnSliderValueChanged(RoutedPropertyChangedEventArgs<double> args)
        {
            if (args == null || Math.Abs(args.NewValue - args.OldValue) < double.Epsilon)
            {
                return;
            }
            var tag = (args.OriginalSource as FrameworkElement)?.Tag?.ToString();
            var data = _sliderDatas.Values.FirstOrDefault(x => x.SliderMode.ToString() == tag);
            if (data.SliderValue == null)
            {
                // Without a tag the slider is found by the value it showed before the change.
                data = _sliderDatas.Values.FirstOrDefault(x => x.SliderValue != null
                    && double.TryParse(x.SliderValue.MenuName, System.Globalization.NumberStyles.Float, OverclockingIntelConsts.MathCultureInfo, out var v)
                    && Math.Abs(v - args.OldValue) < 0.0005);
            }
            if (data.SliderValue != null)
            {
                SetSliderValue(data, args.NewValue);
            }
        }

        private void SetSliderValue(OverclockingData data, double newValue)
        {
            var text = IsVoltage(data.SliderMode)
                ? newValue.ToString(OverclockingIntelConsts.DefaultVoltageFormat, OverclockingIntelConsts.MathCultureInfo)
                : Math.Round(newValue).ToString(OverclockingIntelConsts.MathCultureInfo);
            if (text == data.SliderValue.MenuName)
            {
                return;
            }
            data.SliderValue.MenuName = text;
            _changedValues[data.OCControlID] = FromSliderValue(data.SliderMode, newValue);
            PublishOCEvent(OCEvtEnum.ButtonApplyClick, true);
            if (!_tutorialVisited && _tutorialStage == TutorialRedDotStage.Second && data.SliderMode == SliderEnum.CoreRadio)
            {
                SetTutorialStage(TutorialRedDotStage.Third);
            }
        }

        public ObservableCollection<ActiveCoreSliderGroup> GetOCActiveCores(Dictionary<CONTROL_ID, string> keyDic)
        {
            var retVal = new ObservableCollection<ActiveCoreSliderGroup>();
            if (_intelOCHelper == null || keyDic == null)
            {
                return retVal;
            }
            uint coreCount = 0;
            try
            {
                coreCount = Task.Run(async () => keyDic.ContainsKey(CONTROL_ID.CORE_RATIO_01)
                    ? await _intelOCHelper.IntelGetPhysicalCpuCoreCount()
                    : await _intelOCHelper.IntelGetPhysicalCpuEfficientCoreCount()).Result;
            }
            catch (Exception ex)
            {
                this.LogError($"GetOCActiveCores {ex.Message}", nameof(GetOCActiveCores));
            }
            var ids = keyDic.Keys.Take((int)Math.Min(coreCount, (uint)keyDic.Count)).ToList();
            // Cores are split into groups of eight; one group shows as one row of circles.
            var mode = ids.Count <= OverclockingIntelConsts.ActiveCoreGroupCount ? ActiveCoreUIEnum.OneGroupMode : ActiveCoreUIEnum.MultiGroupMode;
            for (int start = 0; start < ids.Count; start += OverclockingIntelConsts.ActiveCoreGroupCount)
            {
                var group = new ActiveCoreSliderGroup { ActMode = mode, OCActiveCoreCollection = new ObservableCollection<ActiveCoreSlider>() };
                foreach (var id in ids.Skip(start).Take(OverclockingIntelConsts.ActiveCoreGroupCount))
                {
                    var control = GetControl(id);
                    var slider = new ActiveCoreSlider
                    {
                        ActiveCoreID = id,
                        ActiveSliderTitle = GetFixedMenuItem(true, keyDic[id]),
                        ActiveSliderValue = GetFixedMenuItem(true, control.ActiveValue.ToString(OverclockingIntelConsts.MathCultureInfo)),
                        ActiveSliderValueUnit = GetFixedMenuItem(true, OverclockingIntelConsts.OCCoreUnit),
                        ActiveSliderMax = (double)control.MaxPossibleValue,
                        ActiveSliderMin = (double)control.MinPossibleValue,
                        SliderWidth = GetFixedMenuItem(true, string.Empty),
                    };
                    slider.ActiveSliderValueChanged = new DelegateCommand<RoutedPropertyChangedEventArgs<double>>(args =>
                    {
                        if (args == null)
                        {
                            return;
                        }
                        slider.ActiveSliderValue.MenuName = Math.Round(args.NewValue).ToString(OverclockingIntelConsts.MathCultureInfo);
                        _changedValues[slider.ActiveCoreID] = (decimal)Math.Round(args.NewValue);
                        PublishOCEvent(OCEvtEnum.ButtonApplyClick, true);
                    });
                    group.OCActiveCoreCollection.Add(slider);
                }
                retVal.Add(group);
            }
            return retVal;
        }
        #endregion

        #region XMP
        public bool GetXMPServiceFromWMI()
        {
            var isSupport = DeviceLibSingletonModel.Instance.CheckMemoryOCByWMI(out var wmiData);
            if (isSupport && _xmpSpeeds == null)
            {
                _xmpSpeeds = DeviceLibSingletonModel.Instance.GetXMPMemorySpeedData(wmiData);
                // The first byte is the active XMP profile: 0 default, 1 turbo.
                _currentWmiXmpProfileIndex = wmiData[0];
            }
            return isSupport;
        }

        public IMenuItem GetXMPBtnLearnMore()
        {
            return new MenuItem
            {
                MenuName = Resources.Text_XMP_Learn_more,
                MenuImage = string.Empty,
                MenuImagePressed = string.Empty,
                MenuData = string.Empty,
                MenuStyle = GetStyle("StyleBtnXMPLearnMore"),
                MenuCommand = new DelegateCommand<string>(obj => PublishOCEvent(OCEvtEnum.LearnMorePageVisible, true))
            };
        }

        public ObservableCollection<IMenuItem> GetXMPLearnMoreDescs()
        {
            var color = Application.Current?.Resources["HighContrast_Text_Grey90C"] as SolidColorBrush;
            return new ObservableCollection<IMenuItem>
            {
                GetFixedMenuItem(false, Resources.Text_XMP_Learn_more_Desc1, GetBaseDescStyle(new Thickness(0), color, 18)),
                GetFixedMenuItem(false, Resources.Text_XMP_Learn_more_Desc2, GetBaseDescStyle(new Thickness(0, 20, 0, 0), color, 18, TextAlignment.Left, 600)),
            };
        }

        public ObservableCollection<IMenuItem> GetXMPLearnMoreButtons()
        {
            return new ObservableCollection<IMenuItem>
            {
                GetButton(Resources.Text_Close, "StyleIntelOCButton", obj => PublishOCEvent(OCEvtEnum.LearnMorePageVisible, false))
            };
        }

        public ObservableCollection<XMPModeButton> GetXMPModeCollection()
        {
            // Default first, turbo last; the border of the active mode is hidden.
            _xmpModeCollection = new ObservableCollection<XMPModeButton>
            {
                GetXMPModeButton(XMPMode.Default, Resources.Text_XMP_Default, OverclockingIntelConsts.ImgXMPDef, GetXMPSpeed(0, OverclockingIntelConsts.XmpSpeedDefault)),
                GetXMPModeButton(XMPMode.Turbo, Resources.Text_XMP_Turbo, OverclockingIntelConsts.ImgXMPTurbo, GetXMPSpeed(1, OverclockingIntelConsts.XmpSpeedTurbo)),
            };
            return _xmpModeCollection;
        }

        private string GetXMPSpeed(int index, string fallback)
        {
            return _xmpSpeeds != null && _xmpSpeeds.Count > index && _xmpSpeeds[index] > 0 ? _xmpSpeeds[index].ToString() : fallback;
        }

        private XMPModeButton GetXMPModeButton(XMPMode mode, string modeName, string modeImg, string speed)
        {
            var color = Application.Current?.Resources["HighContrast_Text_Grey90C"] as SolidColorBrush;
            return new XMPModeButton
            {
                ModeBorder = new MenuItem { MenuVisibility = (int)mode != _currentWmiXmpProfileIndex, MenuData = mode.ToString() },
                ModeName = new MenuItem { MenuName = modeName, MenuStyle = GetBaseDescStyle(new Thickness(0, 40, 0, 0), color, 24) },
                ModeInfoCollection = new ObservableCollection<IMenuItem>
                {
                    new MenuItem { MenuName = speed, MenuStyle = GetBaseDescStyle(new Thickness(3, 10, 3, 0), color, 20) },
                    new MenuItem { MenuName = OverclockingIntelConsts.XMPSpeedUnit, MenuStyle = GetBaseDescStyle(new Thickness(3, 10, 3, 0), color, 20) },
                },
                ModeImg = new MenuItem { MenuImage = modeImg },
                XMPRam = new MenuItem { MenuName = OverclockingIntelConsts.XMPRAMstring, MenuStyle = GetBaseDescStyle(new Thickness(0, 0, 0, 70), color, 16) },
                ModeHoverImg = new MenuItem { MenuImage = OverclockingIntelConsts.ImgXMPHover },
                ModeClick = new DelegateCommand<object>(OnXMPModeClick),
            };
        }

        private void OnXMPModeClick(object obj)
        {
            var modeButton = ((obj as FrameworkElement)?.DataContext ?? obj) as XMPModeButton;
            // Clicking the mode already active does nothing; another mode asks for a restart.
            if (modeButton == null || !modeButton.ModeBorder.MenuVisibility)
            {
                return;
            }
            foreach (var button in _xmpModeCollection)
            {
                button.ModeBorder.MenuChecked = button == modeButton;
            }
            PublishOCEvent(OCEvtEnum.XMPWarningVisible, true);
        }

        public CommonConfirmDialogViewModel GetMemOCRebootDialog()
        {
            _memOCRebootDialog = new CommonConfirmDialogViewModel { TextBorderMaxWidth = 525 };
            _memOCRebootDialog.DialogContent = new MenuItem { MenuName = Resources.Text_XMP_Warning_Desc };
            _memOCRebootDialog.CallbackCommand = new DelegateCommand<string>(OnMemOCRebootButtonClick);
            var confirmButton = _memOCRebootDialog.ButtonCollection.Last();
            confirmButton.MenuName = Resources.Text_Restart_now;
            confirmButton.MenuData = Resources.Text_Restart_now;
            (_memOCRebootDialog.HeaderItem as CommonConfirmDialogHeaderViewModel).HeaderBackgroundType = HeaderBackgroundTypes.Warning;
            return _memOCRebootDialog;
        }

        private void OnMemOCRebootButtonClick(string obj)
        {
            PublishOCEvent(OCEvtEnum.XMPWarningVisible, false);
            if (!Resources.Text_Restart_now.Equals(obj) || _xmpModeCollection == null)
            {
                return;
            }
            var mode = _xmpModeCollection.Last().ModeBorder.MenuChecked ? XMPMode.Turbo : XMPMode.Default;
            this.LogInfo($"SetMemoryMode [{mode}]", nameof(OnMemOCRebootButtonClick));
            var setWMIData = new byte[] { (byte)mode, 0, 0, 0 };
            var ret = Task.Run(async () => await UtilitySingleton.Instance.ExcuteWMICommand(OverclockingIntelConsts.WMIXMPCmd, OverclockingIntelConsts.WMIXMPCmdTypeSet, setWMIData.Length, setWMIData, OverclockingIntelConsts.WMIXMPDataSize)).Result;
            if (ret.ReturnCode == 0)
            {
                UtilitySingleton.Instance.RebootSystem();
            }
        }
        #endregion
    }
}
