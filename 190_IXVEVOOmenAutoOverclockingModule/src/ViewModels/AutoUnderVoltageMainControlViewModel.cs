/*
 * Drives the CPU undervolting page, where the user picks one of three modes (off, custom offset,
 * or an intelligent run) and can run a monitored stress test. On a driver-detect event, or at
 * construction or load when the driver-check thread is idle, it builds the custom-slider view
 * model on the UI dispatcher. It then reconciles the saved profile with the voltage offset read
 * back from the hardware service and the registry, and reapplies the offset in millivolts. Mode
 * buttons, the confirmation dialog and the applied-settings event all route through
 * SetTrinityButtonControls and SetCustomSliderControl. Those keep the model's CurrentOcMode, the
 * checked button and the slider visibility in step. VoltageCustomControl stays null until that
 * dispatcher work runs, so the handlers that touch it expect initialization to have happened
 * first.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using IXVEVO.Omen.AutoOverclockingModule.Enums;
using IXVEVO.Omen.AutoOverclockingModule.Models;
using IXVEVO.Omen.AutoOverclockingModule.Models.UnderVoltage;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.IntelSDK.Models;
using IXVEVO.Omen.Core.Common.MessageHook.Struct;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using Microsoft.Win32;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;

namespace IXVEVO.Omen.AutoOverclockingModule.ViewModels
{
    /// <summary>
    /// View model for the undervolting main page; collaborates with the shared model through _model
    /// and with the "EntireRegion" region for overlays and dialogs.
    /// </summary>
    public class AutoUnderVoltageMainControlViewModel : BindableBase
    {
        #region service

        protected IRegionManager _regionManager;
        protected IAutoOverclockingControlModel _model;
        readonly string currentMachineModel;
        /// <summary>
        /// Set by the cancel branch of DoRunningOCHandler and polled at the top of each
        /// LaunchAutoOC attempt, so a cancel stops any launch attempts not yet started.
        /// </summary>
        private bool cancelLaunchAutoOC = false;
        private UnderVoltageCustomControlViewModel _voltageCustomControl;

        /// <summary>
        /// Gets/Set the VoltageCustomControl in the Main
        /// </summary>
        public UnderVoltageCustomControlViewModel VoltageCustomControl
        {
            get => _voltageCustomControl;
            set => SetProperty(ref _voltageCustomControl, value);
        }
        /// <summary>
        /// Tracks whether the stress test overlay is showing; toggled by OnButtonRunTestClick and
        /// cleared by OnCancelTestConfig when a test completes or crashes.
        /// </summary>
        private bool IsRuningTest = false;
        /// <summary>
        /// Becomes true only after OnDriverDetectEvent's dispatcher callback has built
        /// VoltageCustomControl and loaded the profile; OnMainControlLoaded uses it to decide
        /// whether monitoring may start.
        /// </summary>
        protected bool isUVMainControlInited = false;

        #endregion

        #region properties

        /// <summary>
        /// Trinity buttons for undervolting, First is default, second is custom , third is intelligent
        /// </summary>
        public ObservableCollection<TrinityMenuItem> TrinityButtonsCollection { get; set; }

        /// <summary>
        /// View loaded action
        /// </summary>
        public DelegateCommand<RoutedEventArgs> MainControlLoaded { get; set; }
        /// <summary>
        /// View un-loaded action
        /// </summary>
        public DelegateCommand<RoutedEventArgs> MainControlUnLoaded { get; set; }

        /// <summary>
        /// Under volting info once the user choose Run Test,the monitor will starts captureing CPU clock and tempreture
        /// </summary>
        public UnderVoltageInfoControlViewModel UndervoltingInfoControl { get; set; }

        /// <summary>
        /// Button for run test
        /// </summary>
        public IMenuItem ButtonRunTest { get; set; }

        /// <summary>
        /// Disclaimer text
        /// </summary>
        public IMenuItem Disclaimer { get; set; }

        /// <summary>
        /// WhatIsUnderVolting Hyperlink
        /// </summary>
        public IMenuItem WhatIsUndervoltingText { get; set; }
        /// <summary>
        /// TestResult hyperlink
        /// </summary>
        public IMenuItem TestResultText { get; set; }
        /// <summary>
        ///What is under volting content
        /// </summary>
        public WhatIsUnderVoltingViewModel WhatIsUnderVoltingItem { get; set; }

        private TooltipControlViewModel _tooltipVM;
        public TooltipControlViewModel TooltipVM
        {
            get => _tooltipVM;
            set => SetProperty(ref _tooltipVM, value);
        }

        private string _lastOptimisedDate;
        public string LastOptimisedDate
        {
            get => _lastOptimisedDate;
            set => SetProperty(ref _lastOptimisedDate, value);
        }

        /// <summary>
        /// Gets/Sets the WMI ready.
        /// </summary>
        private bool _isWMIReady;
        public bool IsWMIReady
        {
            get => _isWMIReady;
            set => SetProperty(ref _isWMIReady, value);
        }

        #endregion

        #region trinity

        private DelegateCommand<string> _trinityCommand;

        public DelegateCommand<string> TrinityCommand
            => _trinityCommand ?? (_trinityCommand = new DelegateCommand<string>(OnTrinityCommand));

        /// <summary>
        /// Handler treanity command event
        /// </summary>
        /// <param name="obj"></param>
        private void OnTrinityCommand(string obj)
        {
            // obj is the MenuData string of the clicked button, an enum name set in
            // GetTrinityButtonsCollection; Enum.Parse throws if it is not a TrinityButtonEnum
            // name.
            var trinityEnum = (TrinityButtonEnum)Enum.Parse(typeof(TrinityButtonEnum), obj);
            string guid = Guid.NewGuid().ToString();
            string ActionName = "SelectMode";
            switch (trinityEnum)
            {
                // Switching off from Custom or Intelligent does not apply at once: it fills and
                // shows the confirmation dialog, and OnDialogButtonClick finishes or reverts the
                // switch.
                case TrinityButtonEnum.TrinityDefault:
                    var currentStat = _model.GetCurrentProfile();
                    if (currentStat.PresetType != AutoOverclockingPresetType.Default)
                    {
                        string modeName = Properties.Resources.Text_Custom;
                        // The dialog names the mode being left, Custom unless the current preset
                        // is Intelligent.
                        if (currentStat.PresetType == AutoOverclockingPresetType.Intelligent)
                        {
                            modeName = Properties.Resources.Text_Intelligent;
                        }

                        DialogCancelText = Properties.Resources.Text_Close;
                        DialogOkText = Properties.Resources.Text_Apply;
                        DialogDescription = string.Format(Properties.Resources.Text_ModeChangConfirmDes, modeName, Properties.Resources.Text_Default);
                        DialogVisibility = Visibility.Visible;
                    }
                    else
                    {
                        // Already at Default, so the slider is hidden and the Default button is
                        // rechecked; the cast relies on TrinityButtonEnum and
                        // AutoOverclockingPresetType sharing numeric values.
                        SetCustomSliderControl(false);
                        SetTrinityButtonControls((AutoOverclockingPresetType)trinityEnum);
                    }
                    // The analytics event reports "Off" on every Default click, whether or not the
                    // dialog was shown.
                    _model.HPA_SetNewGAUIEvent(guid, "Undervolting", ActionName, "Off", 0);
                    break;
                case TrinityButtonEnum.TrinityCustom:
                    var profiles = _model.GetCurrentProfile();
                    // The slider is loaded from the current profile; the common buttons are
                    // enabled only when that profile carries a nonzero offset.
                    VoltageCustomControl.SetSliderValue(profiles);
                    VoltageCustomControl.SetCommonButtonStatus(profiles.CoreVoltage != 0, false);
                    SetCustomSliderControl(true);
                    _model.HPA_SetNewGAUIEvent(guid, "Undervolting", ActionName, "Custom", 0);
                    break;
                case TrinityButtonEnum.TrinityIntellgent:
                    _model.HPA_SetNewGAUIEvent(guid, "Undervolting", ActionName, "Intelligent", 0);
                    // CoreVoltage times 1000 gives millivolts and the sign is dropped for
                    // reporting, e.g. -0.085 becomes 85; a second event with a fresh id records
                    // it.
                    double voltValue1 = Math.Abs(_model.GetCurrentProfile().CoreVoltage * 1000);
                    guid = Guid.NewGuid().ToString();
                    _model.HPA_SetNewGAUIEvent(guid, "Undervolting", "VoltageOffset", "Millivolts", (long)voltValue1);
                    // Intelligent mode is not applied here; it only opens the confirmation view,
                    // whose buttons call DoRunningOCHandler.
                    SetInteligentCommand();
                    break;
            }
        }

        private void SetInteligentCommand()
        {
            NavigationParameters comfirmParam = new NavigationParameters();
            // The confirm view receives DoRunningOCHandler as its callback through the
            // "CallbackParameter" entry.
            EntireViewParameter entirViewParameter = new EntireViewParameter(DoRunningOCHandler);
            comfirmParam.Add("CallbackParameter", entirViewParameter);
            comfirmParam.Add("AutoOverclockingConfirmOCControl", "AutoOverclockingCpuControl");
            _regionManager.RequestNavigate("EntireRegion", "AutoOverclockingConfirmOCControl", comfirmParam);
        }

        /// <summary>
        /// call back for the intelligence running setion ok button
        /// </summary>
        /// <param name="act"></param>
        /// <param name="obj"></param>
        private void DoRunningOCHandler(ButtonActions act, object obj)
        {
            // APPLY starts the helper launch; CANCEL restores the checked button and slider to the
            // model's current mode, so the Intelligent button does not stay selected.
            switch (act)
            {
                case ButtonActions.APPLY:
                    LaunchAutoOC();
                    break;
                case ButtonActions.CANCEL:
                    // Raising the flag before restoring the UI makes a LaunchAutoOC loop that is
                    // still waiting stop at its next check.
                    cancelLaunchAutoOC = true;
                    SetCustomSliderControl(_model.CurrentOcMode == AutoOverclockingPresetType.Custom);
                    SetTrinityButtonControls(_model.CurrentOcMode);
                    break;
            }
        }

        /// <summary>
        /// Fire-and-forget: runs the helper executable from the "Auto-OC" folder beside this
        /// assembly with "-remove -undervolting" through an elevated launch, then logs completion.
        /// </summary>
        private async void RemoveTaskScheduler()
        {
            var ocProcessPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            var ocAssetPath = Path.Combine(ocProcessPath, "Auto-OC");
            var ocHelperProcessPath = Path.Combine(ocAssetPath, "OmenAutoOcHelper.exe");
            await Utility.LaunchWithAdmin($"{ocHelperProcessPath}", "-remove -undervolting", false);
            LoggingExtensions.LogInfo(this, $" RemoveTaskScheduler Done", "RemoveTaskScheduler");
        }
        /// <summary>
        /// Each attempt marks RunAutoOC=1 in the Profiles registry key and launches the helper with
        /// "-initUV"; InitializeUnderVoltingData deletes that value on the next initialization.
        /// </summary>
        private async void LaunchAutoOC()
        {
            // The flag is reset at the start, so a cancel from an earlier launch does not block
            // this one.
            cancelLaunchAutoOC = false;
            // The loop body runs before retry is tested with post-decrement: 3, 2 and 1 pass and 0
            // fails, giving up to four launch attempts.
            int retry = 3;
            var result = false;

            var ocProcessPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            var ocAssetPath = Path.Combine(ocProcessPath, "Auto-OC");
            var ocHelperAutoOC = Path.Combine(ocAssetPath, "OmenAutoOcHelper.exe");
            // Waits three seconds before the first attempt; a cancel arriving during this delay is
            // seen by the first check in the loop.
            await Task.Delay(3000);
            do
            {
                if (cancelLaunchAutoOC) break;

                // CreateSubKey opens the key or creates it if absent, so the value can be written
                // on a first run.
                using (RegistryKey areg = Registry.CurrentUser.CreateSubKey("SOFTWARE\\IXVEVO\\OMEN Ally\\Auto Over Clock", true))
                using (RegistryKey proReg = areg.CreateSubKey("Profiles", true))
                    {
                        proReg.SetValue("RunAutoOC", 1, RegistryValueKind.DWord);
                        proReg.Close();
                    }

                // The loop ends early only when the launch reports success; each attempt is
                // followed by a one-second pause.
                result = await Utility.LaunchWithAdmin($"{ocHelperAutoOC}", "-initUV", true);

                await Task.Delay(1000);
                if (result) break;
            } while (retry-- > 0);
        }
        #endregion
        /// <summary>
        /// Subscribes to the driver-detect, custom-applied and test-event channels, and builds all
        /// menu items before any initialization can use them.
        /// </summary>
        public AutoUnderVoltageMainControlViewModel(IAutoOverclockingControlModel cpuModel, IRegionManager regionManager)
        {
            _model = cpuModel;
            _regionManager = regionManager;
            OmenPubSubEventBase<DriverDetectEvent, DriverDetecInfo>.Instance.Subscribe(OnDriverDetectEvent);
            // Must run before OnDriverDetectEvent, because the initialization it queues uses
            // TrinityButtonsCollection and ButtonRunTest created here.
            InitializeUndervoltingViews();
            OmenPubSubEventBase<OverclockingIntelEvent<CustomApplyEnum>, CustomApplyEnum>.Instance.Subscribe(OnCustomSettingApplied);
            MainControlLoaded = new DelegateCommand<RoutedEventArgs>(OnMainControlLoaded);
            MainControlUnLoaded = new DelegateCommand<RoutedEventArgs>(OnMainControlUnLoaded);
            OmenPubSubEventBase<OverclockingIntelEvent<OCEvtStruct>, OCEvtStruct>.Instance.Subscribe(OnCancelTestConfig);
            // When no driver check is running, no detect event may arrive, so initialization is
            // triggered directly; EventSender 1 keeps it from calling OnMainControlLoaded.
            if (!BaseDriverDetection.IsDriverCheckThreadRuning)
            {
                OnDriverDetectEvent(new DriverDetecInfo() { EventSender = 1, IsDriverDetectThreadRuning = false });
                this.LogInfo($"{currentMachineModel} AutoUnderVoltageMainControlViewModel() Driver Thread [{BaseDriverDetection.IsDriverCheckThreadRuning}] UV Main Inited [{isUVMainControlInited}]", $".ctor");
            }            
        }

        /// <summary>
        /// Initializes the undervolting page when the platform supports it; the same path runs from
        /// the event, the constructor and OnMainControlLoaded.
        /// </summary>
        private void OnDriverDetectEvent(DriverDetecInfo obj)
        {
            var currUVMode = _model.GetOCUVGUIView();
            // In the CPU overclocking view, initialization also requires the XTU version check to
            // pass.
            if (OCUVGUIView.CPUOC == currUVMode)
            {
                if (!DeviceLibSingletonModel.Instance.CheckXTUVersionSupport())
                    return;
            }
            // Any positive value from IsIntelOCSupport for the current view stops initialization,
            // leaving isUVMainControlInited false.
            if ((int)_model.IsIntelOCSupport(currUVMode) > 0)
                return;

            // Runs on the UI dispatcher asynchronously, so VoltageCustomControl and the init flag
            // are set only after this method returns.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                VoltageCustomControl = new UnderVoltageCustomControlViewModel(_model, _regionManager);
                VoltageCustomControl.SetCustomCommonButtonCallBack(OnCustomCommonButtonClick);
                VoltageCustomControl.Text_Core_Voltage = Properties.Resources.Text_Default;
                InitializeUnderVoltingData();
                isUVMainControlInited = true;
                // Only an event with EventSender 0 triggers the loaded logic; the direct calls
                // pass 1 to avoid a loop back into OnMainControlLoaded.
                if (obj.EventSender == 0)
                    OnMainControlLoaded(null);
            }));
        }

        /// <summary>
        /// Initialize views
        /// </summary>
        private void InitializeUndervoltingViews()
        {
            // The off-confirmation dialog starts hidden until a Default click needs it.
            DialogVisibility = Visibility.Collapsed;
            // Builds the three mode buttons in Default, Custom, Intelligent order, which
            // SetTrinityButtonControls relies on when indexing by preset type.
            TrinityButtonsCollection = GetTrinityButtonsCollection();
            LastOptimisedDate = Properties.Resources.Text_Undervolting_Status_Title;
            UndervoltingInfoControl = new UnderVoltageInfoControlViewModel(_model);
            ButtonRunTest = new MenuItem()
            {
                MenuName = Properties.Resources.Text_Undervolting_Run_test,
                MenuCommand = new DelegateCommand<string>(OnButtonRunTestClick),
                MenuData = "Test",
                MenuEnabled = true
            };
            Disclaimer = new MenuItem()
            {
                MenuName = Properties.Resources.Text_Undervolting_Disclamer
            };
            WhatIsUndervoltingText = new MenuItem()
            {
                MenuName = Properties.Resources.Text_Undervolting_WhatIsUndervolting,
                MenuCommand = new DelegateCommand<string>(OnWhatIsUndervoltingClick),
            };

            WhatIsUnderVoltingItem = new WhatIsUnderVoltingViewModel()
            {
                ItemCloseButton = new MenuItem()
                {
                    MenuImage = "/IXVEVO.Omen.AutoOverclockingModule;component/Assets/icon_close_dark@3x.png",
                    MenuCommand = new DelegateCommand<string>(OnWhatIsUndervoltingClose)
                },
            };

            TooltipVM = new TooltipControlViewModel(Properties.Resources.Text_Undervolting_Test_Tip, Core.UI.Common.Enums.PopMsgType.General);
            // Automation ids let UI automation find the test-result tip button and its popup.
            TooltipVM.TipButton.MenuAutomationId = "UndervoltingTestresultTipButton";
            TooltipVM.InfoPopup.MenuAutomationId = "UndervoltingTestresultTipDialog";
            TestResultText = new MenuItem()
            {
                MenuName = Properties.Resources.Text_Undervolting_Test_Result
            };

            // Automation ids for the off-confirmation dialog buttons.
            DialogBtnCancelAutoID = "UndervoltingOffCloseButton";
            DialogBtnOKAutoID = "UndervoltingOffApplyButton";
        }

        private void OnWhatIsUndervoltingClose(string obj)
        {
            WhatIsUnderVoltingItem.ItemVisible = false;
        }

        protected virtual void OnWhatIsUndervoltingClick(string obj)
        {
            WhatIsUnderVoltingItem.ItemVisible = true;
        }

        /// <summary>
        /// Gets the undervolt values from the registry and the hardware.
        /// It then calls appropriate undervolting commands.
        /// </summary>
        private void InitializeUnderVoltingData()
        {
            // Works out the profile to show and apply from three sources: the intelligent-run
            // result flag, the saved current profile, and the offset the hardware service reports.
            AutoOverclockingPreset defProfile = _model.GetDefaultProfile();
            var currentStep = _model.GetCurrentProfile();
            var isCustomEditable = false;

            // Removes the RunAutoOC marker LaunchAutoOC writes, if present; CreateSubKey opens or
            // creates both keys.
            using (RegistryKey areg = Registry.CurrentUser.CreateSubKey("SOFTWARE\\IXVEVO\\OMEN Ally\\Auto Over Clock", true))
            using (RegistryKey proReg = areg.CreateSubKey("Profiles", true))
            {
                var preautoOC = proReg.GetValue("RunAutoOC");
                if (preautoOC != null)
                {
                    proReg.DeleteValue("RunAutoOC");
                    proReg.Close();
                }
            }

            // A completed intelligent run wins: the profile becomes Intelligent, its core ratio is
            // read from the service, its voltage is reapplied in millivolts, and the scheduled
            // helper task is removed.
            if (_model.IntelligentResult)
            {
                currentStep.PresetType = AutoOverclockingPresetType.Intelligent;
                currentStep.CoreMultiplier = (double)_model.GetControlValueFromOmenCapService(CONTROL_ID.PROCESSOR_CORE_RATIO).ActiveValue;
                SetVoltageToHW((decimal)currentStep.CoreVoltage * 1000);
                RemoveTaskScheduler();
            }
            else if (currentStep.PresetType == AutoOverclockingPresetType.Intelligent)
            {
                this.LogInfo($"{currentMachineModel} InitializeUnderVoltingData() [{currentStep.PresetType}]", "InitializeUnderVoltingData");
                // For a saved Intelligent profile, the voltage is pushed to hardware unless the
                // view is BIOS undervolting; there the slider is made editable instead.
                if (_model.GetOCUVGUIView() != OCUVGUIView.BIOSUndervolting)
                    SetVoltageToHW((decimal)currentStep.CoreVoltage * 1000);
                else
                    isCustomEditable = true;
            }
            else
            {
                // For Default or Custom profiles, the service's reported processor voltage offset
                // decides the mode.
                var cv = _model.GetControlValueFromOmenCapService(CONTROL_ID.PROCESSOR_VOLTAGE_OFFSET);
                this.LogInfo($"{currentMachineModel} InitializeUnderVoltingData() Def [{defProfile.CoreVoltage}] Active [{cv.ActiveValue}] Curr [{currentStep.CoreVoltage}]", "InitializeUnderVoltingData");
                // The branch is taken when the active offset reads zero while the service's
                // default is below zero; the offset is then restored from the saved "P-1" profile.
                if (decimal.Zero == cv.ActiveValue && cv.DefaultValue < cv.ActiveValue)//Workaround for delete registry caused fabric reset
                {
                    decimal undervolt = 0;
                    using (RegistryKey regKey = Registry.CurrentUser.CreateSubKey("SOFTWARE\\IXVEVO\\OMEN Ally\\Auto Over Clock", true))
                    using (RegistryKey keyProfiles = regKey.CreateSubKey("Profiles", true)) 
                    using (RegistryKey key = keyProfiles.CreateSubKey("P-1", true))
                    {
                        // Without a saved CoreVoltageOffset value the profile falls back to
                        // Default and the offset stays 0.
                        if (!key.GetValueNames().Contains("CoreVoltageOffset"))
                        {
                            currentStep.PresetType = AutoOverclockingPresetType.Default;
                            isCustomEditable = false;
                        }
                        else
                        {
                            // The stored value is a string in volts; NaN means it could not be
                            // parsed, which leaves the preset type unchanged and the offset at 0.
                            double undervoltDouble = _model.GetStringToDouble((string)key.GetValue("CoreVoltageOffset"));
                            if (!double.IsNaN(undervoltDouble))
                            {
                                key.Close();
                                // Volts become millivolts, e.g. "-0.05" gives -50, which selects
                                // Custom and an editable slider; exactly 0 keeps Default.
                                undervolt = (decimal)undervoltDouble * 1000;
                                currentStep.PresetType = AutoOverclockingPresetType.Default;
                                isCustomEditable = false;
                                if (undervolt != 0)
                                {
                                    currentStep.PresetType = AutoOverclockingPresetType.Custom;
                                    isCustomEditable = true;
                                }
                            }
                            this.LogInfo($"UV Workaround {undervoltDouble} {currentStep.PresetType}", "InitializeUnderVoltingData");
                        }
                    }
                    // Whatever was found, possibly 0, is written to hardware and stored back in
                    // volts, e.g. -50 becomes -0.05.
                    SetVoltageToHW(undervolt, true);
                    currentStep.CoreVoltage = (double)undervolt / 1000d;
                }
                else
                {
                    // A nonzero active offset from the service means a custom undervolt is in
                    // effect, e.g. an ActiveValue of -75 gives CoreVoltage -0.075.
                    if (0 != (double)cv.ActiveValue)
                    {
                        currentStep.PresetType = AutoOverclockingPresetType.Custom;
                        currentStep.CoreVoltage = (double)cv.ActiveValue / 1000d;
                        isCustomEditable = true;
                    }
                    else if (currentStep.PresetType == AutoOverclockingPresetType.Default)
                    {
                        // With a zero offset and a saved Default profile, the model's default
                        // profile replaces the current one.
                        currentStep = defProfile;
                    }
                    else
                    {
                        isCustomEditable = true;
                        // Otherwise the saved non-default profile is synced to the service's
                        // offset; if that leaves 0 the mode falls back to Default.
                        currentStep = CheckBIOSUndervoltingValue(currentStep, cv);
                        if (currentStep.CoreVoltage == 0)
                        {
                            currentStep.PresetType = AutoOverclockingPresetType.Default;
                            isCustomEditable = false;
                        }
                    }
                    this.LogInfo($"{currentMachineModel} InitializeUnderVoltingData() {isCustomEditable} [{currentStep.PresetType}] {defProfile.PresetType}", "InitializeUnderVoltingData");
                }
            }
            // A zero offset makes the slider show the default label instead of a number;
            // OnCustomSettingApplied clears this once a value is applied.
            if (currentStep.CoreVoltage == 0)
                VoltageCustomControl.SliderVM_1.NeedShowDefaultStr = true;
            VoltageCustomControl.SetSliderValue(currentStep);
            VoltageCustomControl.SetCommonButtonStatus(currentStep.CoreVoltage != 0, false);
            _model.SetCurrentProfile(currentStep);
            // SetTrinityButtonControls runs first so that SetCustomSliderControl sees the updated
            // CurrentOcMode when deciding whether to hide the custom page.
            SetTrinityButtonControls(currentStep.PresetType);
            SetCustomSliderControl(isCustomEditable);
            // Preset types numbered above Intelligent are reported as Intelligent to the
            // system-vitals record.
            int ocMode = (int)currentStep.PresetType;
            if (ocMode > (int)AutoOverclockingPresetType.Intelligent)
                ocMode = (int)AutoOverclockingPresetType.Intelligent;
            SystemInfoHelper.SetAdvSystemVitalInfo("Undervolting",
                ocMode, 0, currentStep.CoreVoltage, true);
        }

        /// <summary>
        /// Returns a field-by-field copy of the profile, so the caller's object is not modified. If
        /// the service's offset, converted from millivolts to volts (e.g. -75 to -0.075), differs
        /// from the copy's CoreVoltage, the copy takes that voltage and a new UniqueId; otherwise
        /// the copy keeps the original id.
        /// </summary>
        private AutoOverclockingPreset CheckBIOSUndervoltingValue(AutoOverclockingPreset curValue, IntelOCControl activeValue)
        {
            // Make a copy
            var newDataPoint = new AutoOverclockingPreset
            {
                Name = curValue.Name,
                PresetType = curValue.PresetType,
                NewAutoOCProfiles = curValue.NewAutoOCProfiles,
                UniqueId = curValue.UniqueId,
                XTUBenchmark = curValue.XTUBenchmark,
                CoreVoltage = curValue.CoreVoltage,
                CoreMultiplier = curValue.CoreMultiplier,
                CacheRatio = curValue.CacheRatio,
                ActiveNewOCPreset = curValue.ActiveNewOCPreset,
                Date = curValue.Date,
                IsAutoOC = curValue.IsAutoOC,
                IsCurrent = curValue.IsCurrent,
                IsEditPresetName = curValue.IsEditPresetName,
                IsShowDetail = curValue.IsShowDetail
            };

            var voltageToSet = (double)activeValue.ActiveValue / 1000d;
            if (newDataPoint.CoreVoltage != voltageToSet)
            {
                newDataPoint.UniqueId = Guid.NewGuid();
                newDataPoint.CoreVoltage = voltageToSet;
            }
            return newDataPoint;
        }
        /// <summary>
        /// Only TestCompleted and TestCrashed are handled; they reset the run button and remove
        /// whichever test mask overlay matches the current view.
        /// </summary>
        private void OnCancelTestConfig(OCEvtStruct obj)
        {
            string viewMask;
            switch (obj.ocEvtEnum)
            {
                case Models.BenchmarkEnum.TestCompleted:
                case Models.BenchmarkEnum.TestCrashed:
                    IsRuningTest = false;
                    ButtonRunTest.MenuName = Properties.Resources.Text_Undervolting_Run_test;
                    viewMask = "UnderVoltageTestMask";
                    if (_model.GetOCUVGUIView() == OCUVGUIView.BIOSUndervolting)
                        viewMask = "UnderVoltageTestMaskBIOS";
                    // Region access is marshalled to the UI dispatcher because the event may be
                    // published from another thread.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            var view = _regionManager.Regions["EntireRegion"].GetView(viewMask);
                            _regionManager.Regions["EntireRegion"].Deactivate(view);
                        }));
                    break;
            }
        }

        /// <summary>
        /// Toggles the stress test: starting navigates to the mask overlay and starts the info
        /// control's test; stopping deactivates the overlay and stops it. BIOS undervolting uses
        /// its own mask view.
        /// </summary>
        private void OnButtonRunTestClick(string obj)
        {
            string viewMask = "UnderVoltageTestMask";
            if (_model.GetOCUVGUIView() == OCUVGUIView.BIOSUndervolting)
                viewMask = "UnderVoltageTestMaskBIOS";
            if (IsRuningTest)
            {
                var view = _regionManager.Regions["EntireRegion"].GetView(viewMask);
                _regionManager.Regions["EntireRegion"].Deactivate(view);
                ButtonRunTest.MenuName = Properties.Resources.Text_Undervolting_Run_test;
                UndervoltingInfoControl.StopRunTest();
            }
            else
            {
                _regionManager.RequestNavigate("EntireRegion", viewMask);
                ButtonRunTest.MenuName = Properties.Resources.Text_Undervolting_Stop_test;
                UndervoltingInfoControl.StartRunTest();
            }
            // The flag flips after either branch, so the next click takes the other branch.
            IsRuningTest = !IsRuningTest;
        }

        /// <summary>
        /// custom view common button event
        /// </summary>
        /// <param name="act"></param>
        private void OnCustomCommonButtonClick(ButtonActions act)
        {
            // Only APPLY is acted on here: the Custom button is marked applied and the applied
            // offset is reported in millivolts without its sign.
            if (act == ButtonActions.APPLY)
            {
                SetTrinityButtonControls(AutoOverclockingPresetType.Custom);
                string guid = Guid.NewGuid().ToString();
                double voltValue = Math.Abs(_model.GetCurrentProfile().CoreVoltage * 1000);
                _model.HPA_SetNewGAUIEvent(guid, "Undervolting", "ApplySetting", "Millivolts", (long)voltValue);
            }
        }

        protected virtual void OnMainControlLoaded(RoutedEventArgs obj)
        {
            this.LogInfo($"{currentMachineModel} OnMainControlLoaded()", "OnMainControlLoaded");
            // When the driver-check thread is running this handler does nothing; initialization is
            // left to the detect event.
            if (!BaseDriverDetection.IsDriverCheckThreadRuning)
            {
                if (!isUVMainControlInited)
                    OnDriverDetectEvent(new DriverDetecInfo() { EventSender = 1, IsDriverDetectThreadRuning = false });
                this.LogInfo($"{currentMachineModel} OnMainControlLoaded() Driver Thread [{BaseDriverDetection.IsDriverCheckThreadRuning}] UV Main Inited [{isUVMainControlInited}]", "OnMainControlLoaded");
            }
            else
                return;
            // If initialization failed or the dispatcher work has not run yet, monitoring is not
            // started.
            if (!isUVMainControlInited)
                return;
            // Runs in the background because it polls for up to about 1.1 seconds (eleven 100 ms
            // sleeps) for the monitor worker to go idle before starting it, starting anyway if it
            // is still busy.
            _ = Task.Run(() =>
            {
                int cntTry = 0;
                while (UndervoltingInfoControl.MonitorWorker.IsBusy)
                {
                    System.Threading.Thread.Sleep(100);
                    cntTry++;
                    if (cntTry > 10)
                        break;
                }

                this.LogInfo($"Count [{cntTry}] for MonitorWorker ready ", "OnMainControlLoaded");
                UndervoltingInfoControl.StartMonitor();
            });
            // After an intelligent run, the create-preset view is opened with
            // SaveIntelligentPreset as callback, and the flag is cleared so it opens only once.
            if (_model.IntelligentResult)
            {
                NavigationParameters confirmSaveParam = new NavigationParameters();
                EntireViewParameter entirViewParameter = new EntireViewParameter(SaveIntelligentPreset);
                confirmSaveParam.Add("CallbackParameter", entirViewParameter);
                confirmSaveParam.Add("AutoOverclockingConfirmOCControl", string.Empty);
                _regionManager.RequestNavigate("EntireRegion", "AutoOverclockingCreatePreset", confirmSaveParam);
                _model.IntelligentResult = false;
                RemoveTaskScheduler();
            }
        }

        private void OnMainControlUnLoaded(RoutedEventArgs obj)
        {
            // Mirrors the loaded handler: monitoring is stopped only when the driver-check thread
            // is idle.
            if (BaseDriverDetection.IsDriverCheckThreadRuning)
                return;
            UndervoltingInfoControl.StopMonitor();
        }

        /// <summary>
        /// The button action is ignored; whatever the create-preset view returns becomes the
        /// current intelligent profile, saved with a new timestamp and added to the model.
        /// </summary>
        private void SaveIntelligentPreset(ButtonActions act, object obj)
        {
            _model.RecordLastOptimizedDate();
            AutoOverclockingPreset preset = _model.GetCurrentProfile();
            // A non-string obj yields a null name, since "as" gives null rather than throwing.
            preset.Name = obj as string;
            preset.Date = _model.GenerateTimestamp();
            preset.IsAutoOC = false;
            _model.AddProfile(preset);
            _model.SetCurrentProfile(preset);
        }

        private void OnCustomSettingApplied(CustomApplyEnum obj)
        {
            // The current profile is read once and its voltage is written to hardware after the
            // switch, for every enum value, handled or not.
            AutoOverclockingPreset uvApplyValue = _model.GetCurrentProfile();
            switch (obj)
            {
                // Not applied: the UI reverts to Default with the slider hidden.
                case CustomApplyEnum.CustomNotApply:
                    SetCustomSliderControl(false);
                    SetTrinityButtonControls(AutoOverclockingPresetType.Default);
                    break;
                case CustomApplyEnum.CustomApplied:
                    bool customControlEnable = true;
                    // An applied Intelligent profile shows its button but keeps the custom slider
                    // hidden; any other type shows the slider.
                    if (uvApplyValue.PresetType == AutoOverclockingPresetType.Intelligent)
                    {
                        customControlEnable = false;
                    }
                    SetTrinityButtonControls(uvApplyValue.PresetType);
                    SetCustomSliderControl(customControlEnable);
                    VoltageCustomControl.SetSliderValue(uvApplyValue);
                    if (VoltageCustomControl.SliderVM_1.NeedShowDefaultStr)
                        VoltageCustomControl.SliderVM_1.NeedShowDefaultStr = false;
                    VoltageCustomControl.SetCommonButtonStatus(true, false);
                    // Saves the applied profile to the registry and reports its absolute millivolt
                    // value as a preset load.
                    _model.WriteProfileToRegistry(uvApplyValue, -1, false);
                    string guid = Guid.NewGuid().ToString();
                    double voltValue = Math.Abs(uvApplyValue.CoreVoltage * 1000);
                    _model.HPA_SetNewGAUIEvent(guid, "Undervolting", "LoadPreset", "Millivolts", (long)voltValue);
                    break;
            }
            SetVoltageToHW((decimal)(uvApplyValue.CoreVoltage * 1000));
        }

        /// <summary>
        /// All three buttons share the "UVTrinityButton" group and TrinityCommand, and start
        /// unchecked; MenuData carries the enum name OnTrinityCommand parses back.
        /// </summary>
        private ObservableCollection<TrinityMenuItem> GetTrinityButtonsCollection()
        {
            return new ObservableCollection<TrinityMenuItem>
            {
                new TrinityMenuItem
                {
                    MenuCommand = TrinityCommand,
                    MenuName = Properties.Resources.Text_OFF,
                    MenuChecked = false,
                    MenuStyle = ResourceDictionaryHelper.ResourceDictionary["AutoOcDefaultButtonStyle"] as Style,
                    MenuVisibility = true,
                    MenuGroupName = "UVTrinityButton",
                    MenuData =  TrinityButtonEnum.TrinityDefault.ToString(),
                    ImgStyle = ResourceDictionaryHelper.ResourceDictionary["TrinityDefaultImgStyle"] as Style,
                    TxtDataTemplateStyle = ResourceDictionaryHelper.ResourceDictionary["TrinityDefaultTextStyle"] as Style,
                    AutomationPropertyName = "UndervoltingOffButton"
                },
                new TrinityMenuItem
                {
                    MenuCommand = TrinityCommand,
                    MenuName = Properties.Resources.Text_Capital_Custom,
                    MenuChecked = false,
                    MenuStyle = ResourceDictionaryHelper.ResourceDictionary["AutoOcCustomButtonStyle"] as Style,
                    MenuVisibility = true,
                    MenuGroupName = "UVTrinityButton",
                    MenuData =  TrinityButtonEnum.TrinityCustom.ToString(),
                    ImgStyle = ResourceDictionaryHelper.ResourceDictionary["TrinityCustomImgStyle"] as Style,
                    TxtDataTemplateStyle = ResourceDictionaryHelper.ResourceDictionary["TrinityCustomTextStyle"] as Style,
                    AutomationPropertyName = "UndervoltingCustomButton"
                },
                new TrinityMenuItem
                {
                    MenuCommand = TrinityCommand,
                    MenuName = Properties.Resources.Text_Capital_Intelligent,
                    MenuChecked = false,
                    MenuStyle = ResourceDictionaryHelper.ResourceDictionary["AutoOcIntelligentButtonStyle"] as Style,
                    MenuVisibility = true,
                    MenuGroupName = "UVTrinityButton",
                    MenuData =  TrinityButtonEnum.TrinityIntellgent.ToString(),
                    ImgStyle = ResourceDictionaryHelper.ResourceDictionary["TrinityIntelligentImgStyle"] as Style,
                    TxtDataTemplateStyle = ResourceDictionaryHelper.ResourceDictionary["TrinityIntelligentTextStyle"] as Style,
                    AutomationPropertyName = "UndervoltingIntelligentButton"
                }
            };
        }

        /// <summary>
        /// Sets slider visibility and enablement; the whole custom page hides only when the slider
        /// is hidden and the model's CurrentOcMode is Default.
        /// </summary>
        protected void SetCustomSliderControl(bool isCustomVisble, bool isControlEnable = true)
        {
            VoltageCustomControl.IsCustomVisible = isCustomVisble;
            VoltageCustomControl.SliderVM_1.IsControlEnable = isControlEnable;
            VoltageCustomControl.CustomPageVisible = true;
            // The result depends on CurrentOcMode, which SetTrinityButtonControls writes, so
            // calling order changes whether the page stays visible.
            if (!isCustomVisble && (_model.CurrentOcMode == AutoOverclockingPresetType.Default))
            {
                VoltageCustomControl.CustomPageVisible = false;
            }
        }

        /// <summary>
        /// Sets treanity button styles and custom controls
        /// </summary>
        /// <param name="trinityControl"></param>
        private void SetTrinityButtonControls(AutoOverclockingPresetType trinityControl)
        {
            // Records the selected mode in the model, where SetCustomSliderControl and
            // DoRunningOCHandler read it back.
            _model.CurrentOcMode = trinityControl;
            // Run test is enabled only for a negative offset: -0.05 enables it, while 0 or a
            // positive value disables it.
            ButtonRunTest.MenuEnabled = (_model.GetCurrentProfile().CoreVoltage < 0);
            switch (trinityControl)
            {
                case AutoOverclockingPresetType.Custom:
                    // Collection indexes are the preset type's numeric values, so the button order
                    // in GetTrinityButtonsCollection must match that numbering.
                    TrinityButtonsCollection[(int)AutoOverclockingPresetType.Custom].ImgStyle = ResourceDictionaryHelper.ResourceDictionary["TrinityCustomApplyImgStyle"] as Style;
                    TrinityButtonsCollection[(int)AutoOverclockingPresetType.Default].MenuChecked = false;
                    TrinityButtonsCollection[(int)AutoOverclockingPresetType.Intelligent].MenuChecked = false;
                    break;
                case AutoOverclockingPresetType.Intelligent:
                    TrinityButtonsCollection[(int)AutoOverclockingPresetType.Custom].ImgStyle = ResourceDictionaryHelper.ResourceDictionary["TrinityCustomImgStyle"] as Style;
                    TrinityButtonsCollection[(int)AutoOverclockingPresetType.Default].MenuChecked = false;
                    TrinityButtonsCollection[(int)AutoOverclockingPresetType.Custom].MenuChecked = false;
                    break;
                case AutoOverclockingPresetType.Default:
                    TrinityButtonsCollection[(int)AutoOverclockingPresetType.Custom].ImgStyle = ResourceDictionaryHelper.ResourceDictionary["TrinityCustomImgStyle"] as Style;
                    TrinityButtonsCollection[(int)AutoOverclockingPresetType.Intelligent].MenuChecked = false;
                    TrinityButtonsCollection[(int)AutoOverclockingPresetType.Custom].MenuChecked = false;
                    break;
            }

            // The chosen button is checked last, after the switch has unchecked the other two.
            TrinityButtonsCollection[(int)trinityControl].MenuChecked = true;
        }

        /// <summary>
        /// Set the undervoltage to the HW
        /// </summary>
        /// <param name="voltValue"></param>
        private void SetVoltageToHW(decimal voltValue, bool isRetry = false)
        {
            // voltValue is in millivolts; every caller converts CoreVoltage from volts by
            // multiplying by 1000.
            _model.SetUndervoltingToHW(voltValue);
        }

        private DelegateCommand<string> _dialogOkCommand;

        public DelegateCommand<string> DialogOkCommand
            => _dialogOkCommand ?? (_dialogOkCommand = new DelegateCommand<string>(OnDialogButtonClick));

        private DelegateCommand<string> _dialogCancelCommand;

        public DelegateCommand<string> DialogCancelCommand
            => _dialogCancelCommand ?? (_dialogCancelCommand = new DelegateCommand<string>(OnDialogButtonClick));

        /// <summary>
        /// Both dialog commands share this handler; the parameter must equal the localized Close or
        /// Apply text that OnTrinityCommand placed on the buttons, and any other value only hides
        /// the dialog.
        /// </summary>
        private void OnDialogButtonClick(string obj)
        {
            DialogVisibility = Visibility.Collapsed;
            // Close cancels the switch to off and restores the button and slider for the profile
            // still in effect; the slider stays hidden only for Intelligent.
            if (obj.Equals(Properties.Resources.Text_Close))
            {
                AutoOverclockingPreset currentStep = _model.GetCurrentProfile();
                SetTrinityButtonControls(currentStep.PresetType);
                SetCustomSliderControl(_model.CurrentOcMode != AutoOverclockingPresetType.Intelligent);
            }
            else if (obj.Equals(Properties.Resources.Text_Apply))
            {
                // Apply clears the hardware offset first, then replaces the current profile with a
                // fresh Default profile at 0 V and records and saves it.
                SetVoltageToHW(0);
                AutoOverclockingPreset defToSet = new AutoOverclockingPreset
                {
                    Name = "None Preset",
                    IsCurrent = false,
                    Date = _model.GenerateTimestamp(),
                    PresetType = AutoOverclockingPresetType.Default,
                    CoreVoltage = 0
                };
                _model.SetCurrentProfile(defToSet);
                VoltageCustomControl.SetSliderValue(defToSet);
                SetTrinityButtonControls(AutoOverclockingPresetType.Default);
                SystemInfoHelper.SetAdvSystemVitalInfo("Undervolting", (int)AutoOverclockingPresetType.Default, 0, defToSet.CoreVoltage, true);
                SetCustomSliderControl(false);
                _model.WriteProfileToRegistry(defToSet, -1, false);
            }
        }

        private Visibility _dialogVisibility;

        /// <summary>
        /// Drives the off-confirmation overlay; set Visible by OnTrinityCommand and Collapsed by
        /// OnDialogButtonClick.
        /// </summary>
        public Visibility DialogVisibility
        {
            get => _dialogVisibility;
            set => SetProperty(ref _dialogVisibility, value);
        }

        /// <summary>
        /// Gets/sets the string values for various elements of the dialog box used in Undervolting switching
        /// </summary>
        private string _dialogOkText;
        public string DialogOkText
        {
            get => _dialogOkText;
            set => SetProperty(ref _dialogOkText, value);
        }

        private string _dialogCancelText;
        public string DialogCancelText
        {
            get => _dialogCancelText;
            set => SetProperty(ref _dialogCancelText, value);
        }

        private string _dialogDescription;
        public string DialogDescription
        {
            get => _dialogDescription;
            set => SetProperty(ref _dialogDescription, value);
        }

        public string DialogBtnCancelAutoID { get; set; }
        public string DialogBtnOKAutoID { get; set; }
    }
}
