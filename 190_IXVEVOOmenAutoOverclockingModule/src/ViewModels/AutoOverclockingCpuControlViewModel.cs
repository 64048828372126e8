/*
 * Drives the CPU overclocking page: three mode buttons (Default, Custom, Intelligent), a slider
 * panel for core ratio, cache ratio and voltage offset, a read-only info panel, and an in-page
 * confirmation dialog. The profile the model reports as current flows through SyncProfileStatus,
 * which fills the sliders and info texts, picks which mode button is checked and which view goes
 * into the setting region. Slider edits are kept apart from a stored baseline until the confirm
 * page calls back with Apply, Cancel or Save, and applying publishes an event that this same class
 * handles to resync. The constructor must build the mode buttons and sliders before any handler
 * runs, because every later step reaches into them by position or control id.
 */
using System;
using System.IO;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using IXVEVO.Omen.AutoOverclockingModule.Models;
using IXVEVO.Omen.AutoOverclockingModule.Enums;
using IXVEVO.Omen.AutoOverclockingModule.Properties;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.IntelSDK.Models;
using IXVEVO.Omen.Core.Common.Utilities;
using CONTROL_ID = IXVEVO.Omen.Core.Common.IntelSDK.Models.CONTROL_ID;
using SLIDER_META_DATA = System.Collections.Generic.Dictionary<IXVEVO.Omen.Core.Common.IntelSDK.Models.CONTROL_ID, IXVEVO.Omen.Core.UI.Common.ViewModels.SliderControlViewModel>;
using SLIDER_TICK_DATA = System.Collections.Generic.Dictionary<IXVEVO.Omen.Core.Common.IntelSDK.Models.CONTROL_ID, IXVEVO.Omen.Core.UI.Common.Models.SliderData>;
using MenuItem = IXVEVO.Omen.Core.UI.Common.Models.MenuItem;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.Model.Device;
namespace IXVEVO.Omen.AutoOverclockingModule.ViewModels
{
    /// <summary>
    /// Prism reuses one instance of this view model across navigations because IsNavigationTarget
    /// always returns true, so fields such as isFirstLaunch and _currentID persist between visits.
    /// </summary>
    public class AutoOverclockingCpuControlViewModel : BindableBase, INavigationAware
    {
        private IAutoOverclockingControlModel _cpuModel;
        private IRegionManager _regionManager;
        /// <summary>
        /// Set by Cancel on the confirm page and cleared at the start of LaunchAutoOC; the launch
        /// loop checks it before each attempt, so a cancel during the initial delay or between
        /// retries stops further launches.
        /// </summary>
        private bool cancelLaunchAutoOC;

        #region left side tutorial button areas

        private DelegateCommand<object> _tutorialButtonCommand;

        public DelegateCommand<object> TutorialButtonCommand
        {
            get
            {
                // The command is created on first read and then reused, so the view always binds
                // to the same instance.
                return _tutorialButtonCommand ?? (_tutorialButtonCommand = new DelegateCommand<object>(ExecuteTutorialButtonCommand));
            }
        }

        /// <summary>
        /// Assigned in the constructor to OnAutoOverclockingCpuControlLoaded; the view invokes it
        /// when the control loads.
        /// </summary>
        public DelegateCommand<RoutedEventArgs> AutoOverclockingCpuControlLoaded { get; set; }

        #endregion

        #region right side info panel

        /// <summary>
        /// Current profile's content
        /// </summary>
        private AutoOverclockingPreset _currentProfile = new AutoOverclockingPreset();
        public AutoOverclockingPreset CurrentProfile
        {
            get
            {
                return _currentProfile;
            }
            set
            {
                SetProperty(ref _currentProfile, value);
            }
        }

        private string _lastOptimisedDate;
        /// <summary>
        /// Display text built by SyncLastOptimizedDate, either the default description or a prefix
        /// followed by the stored date.
        /// </summary>
        public string LastOptimisedDate
        {
            get { return _lastOptimisedDate; }
            set { SetProperty(ref _lastOptimisedDate, value); }
        }

        #endregion right side info panel

        // AutoOC status
        private bool isFirstLaunch = true;

        /// <summary>
        /// Current profile's ID
        /// </summary>
        private Guid _currentID = Guid.Empty;

        /// <summary>
        /// The model must be assigned before Initial_SubView_CPUCustomControl, which reads slider
        /// limits from it, and both button collections must exist before the event subscriptions
        /// can fire, since the handlers index into them.
        /// </summary>
        public AutoOverclockingCpuControlViewModel(IAutoOverclockingControlModel cpuModel, IRegionManager regionManager)
        {
            _cpuModel = cpuModel;
            _regionManager = regionManager;

            // Built first because OnCustomSettingAppiled and SyncProfileStatus address these
            // buttons by position 0, 1 and 2.
            TrinityButtonsCollection = GetTrinityButtonsCollection();

            Initial_SubView_CPUCustomControl();

            DialogVisibility = Visibility.Collapsed;
            // This class also publishes CustomApplied itself after a custom apply, so that publish
            // comes back through OnCustomSettingAppiled here.
            OmenPubSubEventBase<OverclockingIntelEvent<CustomApplyEnum>, CustomApplyEnum>.Instance.Subscribe(OnCustomSettingAppiled);
            OmenPubSubEventBase<OverclockingIntelEvent<SwitchViewEnum>, SwitchViewEnum>.Instance.Subscribe(OnModuleNavigateTo);

            AutoOverclockingCpuControlLoaded = new DelegateCommand<RoutedEventArgs>(OnAutoOverclockingCpuControlLoaded);
        }

        private void OnAutoOverclockingCpuControlLoaded(RoutedEventArgs obj)
        {
            // When the model flags a finished intelligent run, the create-preset screen opens with
            // SaveIntelligentPreset as its callback, and clearing the flag afterwards means a
            // later load does not reopen it.
            if (_cpuModel.IntelligentResult)
            {
                var p = new NavigationParameters();
                var callbackParameter = new EntireViewParameter(SaveIntelligentPreset);
                p.Add("CallbackParameter", callbackParameter);
                p.Add("AutoOverclockingConfirmOCControl", string.Empty); // currently not be used in SaveIntelligentPreset step
                _regionManager.RequestNavigate("EntireRegion", "AutoOverclockingCreatePreset", p);
                _cpuModel.IntelligentResult = false; // only execute once, set it to false
            }
        }

        private void ExecuteTutorialButtonCommand(object obj)
        {
            // The region manager is passed as a navigation parameter so the tutorial view can
            // navigate on its own.
            _cpuModel.HPA_StartTutorialManually();
            NavigationParameters p = new NavigationParameters();
            p.Add("RegionManager", _regionManager);
            _regionManager.RequestNavigate("EntireRegion", "AutoOverclockingTutorialControl", p);
        }

        /// <summary>
        /// Callback from the create-preset screen: obj carries the name typed there; a non-string
        /// value leaves Name null through the as cast.
        /// </summary>
        private void SaveIntelligentPreset(ButtonActions act, object obj)
        {
            _cpuModel.RecordLastOptimizedDate();

            // CPU_Intelligent is current preset, not in preset list
            // after save this auto overclock apply, prset list add this intelligent preset.
            CurrentProfile = _cpuModel.GetCurrentProfile();
            CurrentProfile.Name = obj as string;
            CurrentProfile.Date = _cpuModel.GenerateTimestamp();
            CurrentProfile.IsAutoOC = true;
            _cpuModel.AddProfile(CurrentProfile);
            _cpuModel.SetCurrentProfile(CurrentProfile);
        }

        #region left not navigate button

        private DelegateCommand<string> _defaultCommand;
        public DelegateCommand<string> DefaultCommand
        {
            get
            {
                return _defaultCommand ?? (_defaultCommand = new DelegateCommand<string>(OnDefaultCommand));
            }
        }

        private DelegateCommand<string> _intelligentCommand;
        public DelegateCommand<string> IntelliegentCommand
        {
            get
            {
                return _intelligentCommand ?? (_intelligentCommand = new DelegateCommand<string>(OnIntelligentCommand));
            }
        }

        private DelegateCommand<string> _customCommand;
        public DelegateCommand<string> CustomCommand
        {
            get
            {
                return _customCommand ?? (_customCommand = new DelegateCommand<string>(OnCustomCommand));
            }
        }

        #endregion

        #region Setting tab

        private ObservableCollection<TrinityMenuItem> _trinityButtonsCollection = null;
        public ObservableCollection<TrinityMenuItem> TrinityButtonsCollection
        {
            get { return _trinityButtonsCollection; }
            set { SetProperty(ref _trinityButtonsCollection, value); }
        }

        private ObservableCollection<TrinityMenuItem> GetTrinityButtonsCollection()
        {
            // The order Default, Custom, Intelligent is relied on everywhere: positions 0, 1, 2
            // are used directly, and SyncProfileStatus checks the button at the numeric value of
            // the preset type, so this order must stay aligned with those values. All three share
            // one group name.
            ObservableCollection<TrinityMenuItem> items = new ObservableCollection<TrinityMenuItem>
            {
                new TrinityMenuItem
                {
                    MenuCommand = DefaultCommand, MenuName = Resources.Text_Capital_Default, MenuChecked = false,
                    MenuStyle = ResourceDictionaryHelper.ResourceDictionary["AutoOcDefaultButtonStyle"] as Style,
                    MenuVisibility = true, MenuGroupName = "TrinityButton",
                    MenuData = TrinityButtonEnum.TrinityDefault.ToString(),
                    ImgStyle = ResourceDictionaryHelper.ResourceDictionary["TrinityDefaultImgStyle"] as Style,
                    TxtDataTemplateStyle = ResourceDictionaryHelper.ResourceDictionary["TrinityDefaultTextStyle"] as Style
                },
                new TrinityMenuItem
                {
                    MenuCommand = CustomCommand, MenuName = Resources.Text_Capital_Custom, MenuChecked = false,
                    MenuStyle = ResourceDictionaryHelper.ResourceDictionary["AutoOcCustomButtonStyle"] as Style,
                    MenuVisibility = true, MenuGroupName = "TrinityButton",
                    MenuData = TrinityButtonEnum.TrinityCustom.ToString(),
                    ImgStyle = ResourceDictionaryHelper.ResourceDictionary["TrinityCustomImgStyle"] as Style,
                    TxtDataTemplateStyle = ResourceDictionaryHelper.ResourceDictionary["TrinityCustomTextStyle"] as Style
                },
                new TrinityMenuItem
                {
                    MenuCommand = IntelliegentCommand, MenuName = Resources.Text_Capital_Intelligent, MenuChecked = false,
                    MenuStyle = ResourceDictionaryHelper.ResourceDictionary["AutoOcIntelligentButtonStyle"] as Style,
                    MenuVisibility = true, MenuGroupName = "TrinityButton",
                    MenuData = TrinityButtonEnum.TrinityIntellgent.ToString(),
                    ImgStyle = ResourceDictionaryHelper.ResourceDictionary["TrinityIntelligentImgStyle"] as Style,
                    TxtDataTemplateStyle = ResourceDictionaryHelper.ResourceDictionary["TrinityIntelligentTextStyle"] as Style
                }
            };
            return items;
        }

        /// <summary>
        /// CustomNotApply only restores the plain custom icon. CustomApplied shows the applied
        /// icon, unchecks the other two buttons, and resyncs from the model's current profile so
        /// the info panel and region match what was applied.
        /// </summary>
        private void OnCustomSettingAppiled(CustomApplyEnum isApply)
        {
            switch (isApply)
            {
                case CustomApplyEnum.CustomNotApply:
                    TrinityButtonsCollection[1].ImgStyle = ResourceDictionaryHelper.ResourceDictionary["TrinityCustomImgStyle"] as Style;
                    break;
                case CustomApplyEnum.CustomApplied:
                    TrinityButtonsCollection[1].ImgStyle = ResourceDictionaryHelper.ResourceDictionary["TrinityCustomApplyImgStyle"] as Style;
                    TrinityButtonsCollection[0].MenuChecked = false;
                    TrinityButtonsCollection[2].MenuChecked = false;
                    SyncProfileStatus(_cpuModel.GetCurrentProfile());
                    ChangeSettingRegionView();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Module navigate to CPU AutoOverclocking Page
        /// </summary>
        /// <param name="obj"></param>
        private void OnModuleNavigateTo(SwitchViewEnum obj)
        {
            // This call runs on every navigate event; the profile sync and crash check below run
            // only once, until isFirstLaunch is cleared.
            _cpuModel.HPA_NavigateToSubModule(TopNavMenu.CPU);
            if (!isFirstLaunch)
            {
                return;
            }

            // Only the ModuleNavigateTo value triggers the first sync; other values leave
            // isFirstLaunch set so a later ModuleNavigateTo still does it.
            if (obj == SwitchViewEnum.ModuleNavigateTo)
            {
                SyncProfileStatus(_cpuModel.GetCurrentProfile());
                ChangeSettingRegionView();
                isFirstLaunch = false;

                // AutoOC is crashed last time
                if ((bool)Application.Current.Properties["omencommandcenter:AutoOCCrashed"])
                {
                    // Cleared before the dialog is shown so the crash prompt appears once per
                    // recorded crash.
                    Application.Current.Properties["omencommandcenter:AutoOCCrashed"] = false;
                    _cpuModel.HPA_SwitchModeHit();

                    //handle dialog contenxt
                    DialogCancelText = IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_Cancel;
                    DialogOkText = Resources.Text_Allow;
                    DialogDescription = Resources.Text_OC_Adjust_Desc;
                    DialogVisibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Sync current profile's status, enable /disable buttons
        /// </summary>
        /// <param name="_profile"></param>
        private void SyncProfileStatus(AutoOverclockingPreset _profile)
        {
            _currentID = _profile.UniqueId;
            CurrentProfile = _profile;

            UpdateCustomViewDatas();
            UpdateInfoViewDatas();

            // presetType is a working copy: the three intelligent variants are folded into
            // Intelligent for the date text and button index, while CurrentOcMode below still
            // receives the unfolded type.
            var presetType = CurrentProfile.PresetType;
            switch (CurrentProfile.PresetType)
            {
                case AutoOverclockingPresetType.Custom:
                    TrinityButtonsCollection[1].ImgStyle = ResourceDictionaryHelper.ResourceDictionary["TrinityCustomApplyImgStyle"] as Style;
                    TrinityButtonsCollection[0].MenuChecked = false;
                    TrinityButtonsCollection[2].MenuChecked = false;
                    break;
                case AutoOverclockingPresetType.Intelligent:
                case AutoOverclockingPresetType.Intelligent_High_Benchmark:
                case AutoOverclockingPresetType.Intelligent_High_Frequency:
                    presetType = AutoOverclockingPresetType.Intelligent;
                    TrinityButtonsCollection[1].ImgStyle = ResourceDictionaryHelper.ResourceDictionary["TrinityCustomImgStyle"] as Style;
                    TrinityButtonsCollection[0].MenuChecked = false;
                    TrinityButtonsCollection[1].MenuChecked = false;
                    break;
                case AutoOverclockingPresetType.Default:
                    TrinityButtonsCollection[1].ImgStyle = ResourceDictionaryHelper.ResourceDictionary["TrinityCustomImgStyle"] as Style;
                    TrinityButtonsCollection[2].MenuChecked = false;
                    TrinityButtonsCollection[1].MenuChecked = false;
                    break;
            }
            // Example: an Intelligent_High_Frequency profile gives presetType Intelligent, so the
            // date text takes the non-default branch, the button at the numeric value of
            // Intelligent is checked, and CurrentOcMode becomes Intelligent_High_Frequency.
            SyncLastOptimizedDate(presetType);
            TrinityButtonsCollection[(int)presetType].MenuChecked = true;
            _cpuModel.CurrentOcMode = CurrentProfile.PresetType;
        }

        private void SyncLastOptimizedDate(AutoOverclockingPresetType type)
        {
            string date = _cpuModel.GetLastOptimizedDate();
            // An empty date or the Default type both give the default description; otherwise the
            // last-optimised prefix, a space and the stored date are joined.
            if (string.IsNullOrEmpty(date) || type == AutoOverclockingPresetType.Default)
            {
                LastOptimisedDate = Resources.Text_Default_Description;
            }
            else
            {
                LastOptimisedDate = Resources.Text_Last_Optimised_On + " " + date;
            }
        }

        /// <summary>
        /// Custom profiles show the slider view in the setting region; every other type shows the
        /// info view.
        /// </summary>
        private void ChangeSettingRegionView()
        {
            if (CurrentProfile.PresetType == AutoOverclockingPresetType.Custom)
            {
                _regionManager.RequestNavigate("SettingInfoRegion", "CPUCustomControl");
            }
            else
            {
                _regionManager.RequestNavigate("SettingInfoRegion", "CPUInfoControl");
            }
        }

        // Below function triggered by manually click Default button on left side tab.
        private void OnDefaultCommand(string obj = "")
        {
            _cpuModel.HPA_SwitchToAnyMode(TrinityButtonEnum.TrinityDefault);
            if (CurrentProfile.PresetType == AutoOverclockingPresetType.Default)
            {
                _regionManager.RequestNavigate("SettingInfoRegion", "CPUInfoControl");
                SyncProfileStatus(CurrentProfile);
                return;
            }

            string current_preset = Resources.Text_Default;
            // Only Custom and Intelligent get their own label; any other type, including the
            // intelligent variants, keeps the Default text in the dialog.
            switch (CurrentProfile.PresetType)
            {
                case AutoOverclockingPresetType.Custom:
                    current_preset = Resources.Text_Custom;
                    break;
                case AutoOverclockingPresetType.Intelligent:
                    current_preset = Resources.Text_Intelligent;
                    break;
            }

            DialogCancelText = Resources.Text_Close;
            DialogOkText = Resources.Text_Apply;
            // The format receives the current mode name and the Default label, in that order.
            DialogDescription = string.Format(Resources.Text_ModeChangConfirmDes, current_preset, Resources.Text_Default);
            DialogVisibility = Visibility.Visible;
        }

        /// <summary>
        /// Shared by both dialog commands; obj is the clicked button's text, compared with the
        /// resource strings that OnDefaultCommand and OnModuleNavigateTo put on the buttons. The
        /// dialog is hidden first whatever the choice, and the sub-module call at the end runs for
        /// every choice.
        /// </summary>
        private void OnDialogButtonClick(string obj)
        {
            DialogVisibility = Visibility.Collapsed;
            if (obj == Resources.Text_Close)
            {
                // go back to CustomMode setting Page
                SyncProfileStatus(CurrentProfile);
            }
            else if (obj == Resources.Text_Apply)
            {
                LoggingExtensions.LogWarn(this, "AutoOverclockingCpuControlViewModel::OnDialogButtonClick => navigate profile to default done");
                //update ocHelper's current preset to default, core ratio and cache ratio to default
                AutoOverclockingPreset preset = _cpuModel.GetDefaultProfile();
                SyncProfileStatus(preset);
                // Reports the Default type code together with the default preset's core multiplier
                // and voltage.
                SystemInfoHelper.SetAdvSystemVitalInfo("AutoOverclocking", (int)AutoOverclockingPresetType.Default, preset.CoreMultiplier, preset.CoreVoltage, true);

                LoggingExtensions.LogWarn(this, "AutoOverclockingCpuControlViewModel::OnDialogButtonClick => update current profile to default in VM done");

                if (_cpuModel != null)
                {
                    // update current profile to default in model
                    _cpuModel.SetCurrentProfile(_cpuModel.GetDefaultProfile());

                    LoggingExtensions.LogWarn(this, "AutoOverclockingCpuControlViewModel::OnDialogButtonClick => update current profile to default in Model done");

                    // apply default to OcHelper utility
                    _cpuModel.ApplyDefaultProfile();
                }

                // Navigate to default mode's UI region
                _regionManager.RequestNavigate("SettingInfoRegion", "CPUInfoControl");

                LoggingExtensions.LogWarn(this, "AutoOverclockingCpuControlViewModel::OnDialogButtonClick => apply default profile done");
            }
            else if (obj == Resources.Text_Allow)
            {
                _cpuModel.HPA_SwitchAllowDone();
                // Runs the registry ratio step-down after the user allows it following a recorded
                // crash; the call is not awaited.
                DoOcAdjustment();
            }
            else if (obj == IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_Cancel)
            {
                _cpuModel.HPA_SwitchCancelDone();
            }

            _cpuModel.HPA_NavigateToSubModule(TopNavMenu.CPU);
        }

        private void OnIntelligentCommand(string obj = "")
        {
            _cpuModel.HPA_SwitchToAnyMode(TrinityButtonEnum.TrinityIntellgent);

            // With no benchmark chart data, the user is sent to run a benchmark first; otherwise
            // the confirm page opens with DoRunningOCHandler as its callback and this page named
            // as the source.
            if (_cpuModel.LineChartItems.Count == 0)
            {
                _regionManager.RequestNavigate("EntireRegion", "AutoOverclockingRunBenchmarkFirst");
            }
            else
            {
                var p = new NavigationParameters();
                var callbackParameter = new EntireViewParameter(DoRunningOCHandler);
                p.Add("CallbackParameter", callbackParameter);
                p.Add("AutoOverclockingConfirmOCControl", "AutoOverclockingCpuControl");
                _regionManager.RequestNavigate("EntireRegion", "AutoOverclockingConfirmOCControl", p);
                
            }
            // Choosing Intelligent does not change the current profile, so resyncing puts the
            // checked button and region back to whatever profile is actually current.
            SyncProfileStatus(CurrentProfile);
            ChangeSettingRegionView();
        }

        /// <summary>
        /// Apply starts the helper launch and Cancel sets the flag that LaunchAutoOC checks; any
        /// other action is ignored.
        /// </summary>
        private void DoRunningOCHandler(ButtonActions act, object obj)
        {
            switch (act)
            {
                case ButtonActions.APPLY:
                    LaunchAutoOC();
                    break;
                case ButtonActions.CANCEL:
                    cancelLaunchAutoOC = true;
                    break;
            }
        }

        /// <summary>
        /// Only checks the Custom button and shows the slider view; the profile is unchanged until
        /// Apply comes back through the confirm page.
        /// </summary>
        private void OnCustomCommand(string obj = "")
        {
            _cpuModel.HPA_SwitchToAnyMode(TrinityButtonEnum.TrinityCustom);

            TrinityButtonsCollection[1].MenuChecked = true;
            _regionManager.RequestNavigate("SettingInfoRegion", "CPUCustomControl");
        }

        /// <summary>
        /// The helper path is built from the folder of the running assembly plus the Auto-OC
        /// subfolder. After a three-second wait, the helper is started with admin rights and the
        /// -init argument, followed by a one-second pause after each attempt.
        /// </summary>
        private async void LaunchAutoOC()
        {
            cancelLaunchAutoOC = false;
            int retry = 3;
            bool result = false;
            string allUsers_PublicAppdata = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string autoOCExeDir = System.IO.Path.Combine(allUsers_PublicAppdata, "Auto-OC");
            string CmdHelper = System.IO.Path.Combine(autoOCExeDir, "OmenAutoOcHelper.exe");

            await Task.Delay(3000);
            // The retry counter is tested after each failed attempt: with retry 3 the checks see
            // 3, 2, 1 and then 0, so there are at most four attempts, and a cancel flag seen
            // before an attempt ends the loop.
            do
            {
                if (cancelLaunchAutoOC)
                {
                    break;
                }
                result = await IXVEVO.Omen.Core.Common.Utilities.Utility.LaunchWithAdmin(CmdHelper ?? "", "-init", true);
                await Task.Delay(1000);
            } while ((result != true) && (retry-- > 0));
        }

        /// <summary>
        /// Reads the stored core and cache ratios from the local machine key, lowers each by one,
        /// writes them back as DWORD values, and tunes the model to the new values.
        /// </summary>
        private async void DoOcAdjustment()
        {
            var client = new OmenHsaClient();

            string fullPath = System.IO.Path.Combine(Microsoft.Win32.Registry.LocalMachine.Name, "SOFTWARE\\IXVEVO\\OMEN Ally\\AutoOC");
            long coreRatio = await client.ReadRegistryValue<long>(fullPath, "OcCoreRatio");
            long cacheRatio = await client.ReadRegistryValue<long>(fullPath, "OcCacheRatio");

            // Both values must be positive before anything changes. Example: core 50 and cache 45
            // become 49 and 44, which are written and tuned; if either is 0 neither is touched.
            if ((coreRatio > 0) && (cacheRatio > 0))
            {

                coreRatio--;
                cacheRatio--;

                await client.WriteRegistryValue(fullPath, "OcCoreRatio", coreRatio, Ixvevo.Bridge.Client.SDKs.WindowsRegistrySDK.Enums.RegistryValueDataTypes.Dword);
                await client.WriteRegistryValue(fullPath, "OcCacheRatio", cacheRatio, Ixvevo.Bridge.Client.SDKs.WindowsRegistrySDK.Enums.RegistryValueDataTypes.Dword);

                _cpuModel.Tune((uint)CONTROL_ID.PROCESSOR_CORE_RATIO, (decimal)coreRatio);
                _cpuModel.Tune((uint)CONTROL_ID.PROCESSOR_CACHE_RATIO, (decimal)cacheRatio);
            }
        }

        #endregion

        /// <summary>
        /// Skips the resync when the id matches. Code that assigns CurrentProfile directly, as the
        /// confirm-page callbacks do with a new preset, changes the id and forces a full sync on
        /// the next visit.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            _cpuModel.HPA_NavigateToSubModule(TopNavMenu.CPU);
            if (_currentID == CurrentProfile.UniqueId)
            {
                return;
            }
            SyncProfileStatus(CurrentProfile);
            ChangeSettingRegionView();
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        #region dialog area

        /// <summary>
        /// Both dialog commands call the same handler; only the button text passed as parameter
        /// tells them apart.
        /// </summary>
        private DelegateCommand<string> _dialogOkCommand;
        public DelegateCommand<string> DialogOkCommand
        {
            get
            {
                return _dialogOkCommand ?? (_dialogOkCommand = new DelegateCommand<string>(OnDialogButtonClick));
            }
        }

        private DelegateCommand<string> _dialogCancelCommand;
        public DelegateCommand<string> DialogCancelCommand
        {
            get
            {
                return _dialogCancelCommand ?? (_dialogCancelCommand = new DelegateCommand<string>(OnDialogButtonClick));
            }
        }

        private Visibility _dialogVisibility;
        public Visibility DialogVisibility
        {
            get { return _dialogVisibility; }
            set { SetProperty(ref _dialogVisibility, value); }
        }
        private string _dialogOkText;
        public string DialogOkText
        {
            get { return _dialogOkText; }
            set { SetProperty(ref _dialogOkText, value); }
        }

        private string _dialogCancelText;
        public string DialogCancelText
        {
            get { return _dialogCancelText; }
            set { SetProperty(ref _dialogCancelText, value); }
        }
        private string _dialogDescription;
        public string DialogDescription
        {
            get { return _dialogDescription; }
            set { SetProperty(ref _dialogDescription, value); }
        }

        // automation

        public string DialogBtnCancelAutoID { get; set; }
        public string DialogBtnOKAutoID { get; set; }

        #endregion dialog area

        #region Slider area

        private SliderControlViewModel _sliderVM_1 = new SliderControlViewModel();
        private SliderControlViewModel _sliderVM_2 = new SliderControlViewModel();
        private SliderControlViewModel _sliderVM_3 = new SliderControlViewModel();

        private const double minVoltage = 0.5;
        private const double defaultMinVoltage = 0.495;

        public SliderControlViewModel SliderVM_1 { get => _sliderVM_1; set => SetProperty(ref _sliderVM_1, value); }
        public SliderControlViewModel SliderVM_2 { get => _sliderVM_2; set => SetProperty(ref _sliderVM_2, value); }
        public SliderControlViewModel SliderVM_3 { get => _sliderVM_3; set => SetProperty(ref _sliderVM_3, value); }

        public DelegateCommand<RoutedPropertyChangedEventArgs<double>> SliderValueChanged => _sliderValueChanged ?? (_sliderValueChanged = new DelegateCommand<RoutedPropertyChangedEventArgs<double>>(OnSliderChanged));
        DelegateCommand<RoutedPropertyChangedEventArgs<double>> _sliderValueChanged;

        /// <summary>
        /// Maps each control id to the live slider view model bound in the view; the same three ids
        /// key SliderDataTable.
        /// </summary>
        private SLIDER_META_DATA BindingDataTable = new SLIDER_META_DATA();

        /// <summary>
        /// Baseline values per control: cancel restores sliders from here, and an apply replaces
        /// the whole table with copies of the applied slider data.
        /// </summary>
        private SLIDER_TICK_DATA SliderDataTable = new SLIDER_TICK_DATA();

        /// <summary>
        /// Register Slider control data, called within CTOR.
        /// </summary>
        private void Initial_SubView_CPUCustomControl()
        {
            CommonButtonCollection = GetCommonButtonCollection();

            SliderVM_1.SetDisplayInfo(Resources.Text_CoreMultiplier, "x", string.Empty, Resources.Text_Tip_CoreRatio);
            SliderVM_2.SetDisplayInfo(Resources.Text_CacheRatio, "x", string.Empty, Resources.Text_Tip_CacheRatio);
            SliderVM_3.SetDisplayInfo(Resources.Text_CoreVoltageOffset, "v", "0.000", Resources.Text_Tip_CoreVoltageOffset);
            SliderVM_3.DefaultStr = Resources.Text_Default;

            SliderVM_1.SliderValueChanged = SliderValueChanged;
            SliderVM_2.SliderValueChanged = SliderValueChanged;
            SliderVM_3.SliderValueChanged = SliderValueChanged;

            BindingDataTable.Add(CONTROL_ID.PROCESSOR_CORE_RATIO, SliderVM_1);
            BindingDataTable.Add(CONTROL_ID.PROCESSOR_CACHE_RATIO, SliderVM_2);
            BindingDataTable.Add(CONTROL_ID.PROCESSOR_VOLTAGE_OFFSET, SliderVM_3);

            // Ratios move in whole steps; the voltage offset moves in steps of 0.005.
            AddDataCollection(CONTROL_ID.PROCESSOR_CORE_RATIO, 1);
            AddDataCollection(CONTROL_ID.PROCESSOR_CACHE_RATIO, 1);
            AddDataCollection(CONTROL_ID.PROCESSOR_VOLTAGE_OFFSET, 0.005);

            UpdateSliders();
            ShowApplyDiscardButton();
        }

        /// <summary>
        /// Limits and default come from the model's entry for this control id; only the voltage
        /// offset has its range replaced with a fixed minus 0.995 to 0.995.
        /// </summary>
        private void AddDataCollection(CONTROL_ID index, double tick)
        {
            double max = 2;
            double min = 0;
            double defaults = 0;

            IntelOCControl _uiControls = _cpuModel.DefauleFiles[index];
            max = (double)_uiControls.MaxPossibleValue;
            min = (double)_uiControls.MinPossibleValue;
            defaults = (double)_uiControls.DefaultValue;

            if (index == CONTROL_ID.PROCESSOR_VOLTAGE_OFFSET)
            {
                max = 0.995;
                min = -0.995;
            }

            var slider = new SliderData(max, min, defaults, tick);
            slider.Name = index.ToString();
            SliderDataTable.Add(index, slider);
        }

        /// <summary>
        /// Pushes each baseline into its bound slider. The voltage slider then shows the default
        /// label exactly when its value is zero.
        /// </summary>
        private void UpdateSliders()
        {
            foreach (var i in SliderDataTable.Keys)
            {
                var slider = SliderDataTable[i];
                BindingDataTable[i].UpdateView(slider);
            }
            BindingDataTable[CONTROL_ID.PROCESSOR_VOLTAGE_OFFSET].NeedShowDefaultStr = BindingDataTable[CONTROL_ID.PROCESSOR_VOLTAGE_OFFSET].CurrentValue == 0 ? true : false;
        }

        /// <summary>
        /// The slider view model is taken from the event source's data context; after any change
        /// both bottom buttons are re-evaluated.
        /// </summary>
        private void OnSliderChanged(RoutedPropertyChangedEventArgs<double> obj)
        {
            var slider = (obj.Source as Slider).DataContext as SliderControlViewModel;
            if (slider == null) return;

            slider.NeedShowDefaultStr = false;
            // The voltage slider is found by comparing its name with the voltage label text and
            // snapped to its tick by truncating toward zero. With tick 0.005, a value of 0.0137
            // gives 2.74, truncated to 2, so 0.010; minus 0.0137 gives minus 0.010. A snapped zero
            // shows the default label again.
            if (slider.Name.Equals(Resources.Text_CoreVoltageOffset))
            {
                double value = slider.CurrentValue * 1000 / (slider.TickFrequency * 1000);
                slider.CurrentValue = (int)value * slider.TickFrequency;
                if (slider.CurrentValue == 0) slider.NeedShowDefaultStr = true;
            }
            ShowApplyDiscardButton();
        }

        /// <summary>
        /// Copies the profile's three values into the baseline table, so they become both what the
        /// sliders show and what a later cancel restores.
        /// </summary>
        private void UpdateCustomViewDatas()
        {
            SliderDataTable[CONTROL_ID.PROCESSOR_CORE_RATIO].CurrentValue = CurrentProfile.CoreMultiplier;
            SliderDataTable[CONTROL_ID.PROCESSOR_CACHE_RATIO].CurrentValue = CurrentProfile.CacheRatio;
            SliderDataTable[CONTROL_ID.PROCESSOR_VOLTAGE_OFFSET].CurrentValue = CurrentProfile.CoreVoltage;
            UpdateSliders();
        }

        /// <summary>
        /// Each call makes a new Custom preset marked current, with a fresh id and the live slider
        /// values, so replacing CurrentProfile with it always changes _currentID's match.
        /// </summary>
        private AutoOverclockingPreset SliderToPresetFile(string name)
        {
            return new AutoOverclockingPreset()
            {
                UniqueId = Guid.NewGuid(),
                IsCurrent = true,
                PresetType = AutoOverclockingPresetType.Custom,
                CoreMultiplier = BindingDataTable[CONTROL_ID.PROCESSOR_CORE_RATIO].CurrentValue,
                CacheRatio = BindingDataTable[CONTROL_ID.PROCESSOR_CACHE_RATIO].CurrentValue,
                CoreVoltage = BindingDataTable[CONTROL_ID.PROCESSOR_VOLTAGE_OFFSET].CurrentValue,
                Name = name
            };
        }
        #endregion Slider area

        /// <summary>
        /// Custom command -- right side buttons
        /// </summary>
        private DelegateCommand<string> NavigateToConfirmPageCommand => _navigateToConfirmPageCommand ?? (_navigateToConfirmPageCommand = new DelegateCommand<string>(NavigateToConfrimPage));
        private DelegateCommand<string> _navigateToConfirmPageCommand;

        private DelegateCommand<string> DiscardApplyMenuClickCommand => _discard_applyCommand ?? (_discard_applyCommand = new DelegateCommand<string>(DiscardApplyMenuClick));
        private DelegateCommand<string> _discard_applyCommand;

        public ObservableCollection<IMenuItem> CommonButtonCollection { get { return _commonButtonCollection; } set { SetProperty(ref _commonButtonCollection, value); }  }
        private ObservableCollection<IMenuItem> _commonButtonCollection = null;

        /// <summary>
        /// Opens the confirm page with ButtonActionEventHandler as its callback and the custom
        /// slider view named as the source.
        /// </summary>
        private void NavigateToConfrimPage(string obj)
        {
            var p = new NavigationParameters();
            var callbackParameter = new EntireViewParameter(ButtonActionEventHandler);
            p.Add("CallbackParameter", callbackParameter);
            p.Add("AutoOverclockingConfirmOCControl", "CPUCustomControl");
            _regionManager.RequestNavigate("EntireRegion", "AutoOverclockingConfirmOCControl", p);
        }

        /// <summary>
        /// CurrentProfile is replaced by a preset built from the live sliders before the action is
        /// examined, even on Cancel. Cancel restores the sliders from the baseline. Apply stores
        /// and applies the preset, copies the slider data into a new baseline so a later cancel
        /// returns to the applied values, and publishes CustomApplied, which resyncs through
        /// OnCustomSettingAppiled. Save only adds the preset to the list.
        /// </summary>
        private void ButtonActionEventHandler(ButtonActions act, object obj)
        {
            var preset = SliderToPresetFile(obj as string);
            CurrentProfile = preset;

            switch (act)
            {
                case ButtonActions.CANCEL:
                    _cpuModel.HPA_CancelCustom();
                    foreach (var i in SliderDataTable.Keys)
                    {
                        BindingDataTable[i].UpdateView(SliderDataTable[i]);
                    }
                    break;
                case ButtonActions.APPLY:
                    _cpuModel.HPA_ApplyCustom();
                    _cpuModel.RecordLastOptimizedDate();
                    preset.Date = _cpuModel.GenerateTimestamp();
                    _cpuModel.ApplyProfile_WithoutSaveToPreset(preset);
                    SystemInfoHelper.SetAdvSystemVitalInfo("AutoOverclocking", (int)AutoOverclockingPresetType.Custom, preset.CoreMultiplier, preset.CoreVoltage, true);
                    var backup = new SLIDER_TICK_DATA();
                    foreach (var i in SliderDataTable.Keys)
                    {
                        SliderData data = BindingDataTable[i].SliderData.Clone() as SliderData;
                        backup.Add(i, data);
                    }
                    SliderDataTable = backup;
                    UpdateSliders();
                    OmenPubSubEventBase<OverclockingIntelEvent<CustomApplyEnum>, CustomApplyEnum>.Instance.Publish(CustomApplyEnum.CustomApplied);
                    break;
                case ButtonActions.SAVEPRESET:
                    _cpuModel.RecordLastOptimizedDate();
                    preset.Date = _cpuModel.GenerateTimestamp();
                    preset.IsAutoOC = true;
                    _cpuModel.AddProfile(preset);
                    break;
                default:
                    break;
            }
            // Recomputed after every action so the buttons reflect whether the sliders still
            // differ from their data.
            ShowApplyDiscardButton();
        }

        /// <summary>
        /// MenuData must hold an enum name; the bottom Cancel button passes the CANCEL name. The
        /// null second argument gives the built preset a null name.
        /// </summary>
        private void DiscardApplyMenuClick(string obj)
        {
            var act = (ButtonActions)Enum.Parse(typeof(ButtonActions), obj);
            ButtonActionEventHandler(act, null);
        }

        /// <summary>
        /// Both buttons are enabled when any slider reports changed data and disabled when none do;
        /// position 0 is Cancel and position 1 is Apply.
        /// </summary>
        private void ShowApplyDiscardButton()
        {
            var changed = false;
            foreach (var i in BindingDataTable.Values)
            {
                changed = changed || i.IsDataChanged;
            }
            CommonButtonCollection[0].MenuEnabled = changed;
            CommonButtonCollection[1].MenuEnabled = changed;
        }

        /// <summary>
        /// Register bottom Cancel/Apply button command
        /// </summary>
        /// <returns></returns>
        public ObservableCollection<IMenuItem> GetCommonButtonCollection()
        {
            var collection = new ObservableCollection<IMenuItem>() {
            new MenuItem()
            {
                MenuName = IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_Cancel,
                MenuStyle = Application.Current.Resources["StyleRestoreDefault"] as Style,
                MenuCommand = DiscardApplyMenuClickCommand, MenuData = ButtonActions.CANCEL.ToString(), MenuVisibility = true,MenuEnabled = true
            },
            new MenuItem()
            {
                MenuName = Resources.Text_Apply,
                MenuStyle = Application.Current.Resources["StyleIntelOCButton"] as Style,
                MenuCommand = NavigateToConfirmPageCommand, MenuData=String.Empty, MenuVisibility = true, MenuEnabled=true
            }};
            return collection;
        }

        #region right side info panel

        private string _text_CPU_Ratio = null;
        public string Text_Core_Ratio
        {
            get { return _text_CPU_Ratio; }
            set { SetProperty(ref _text_CPU_Ratio, value); }
        }

        private string _text_Core_Ratio = null;
        public string Text_Cache_Ratio
        {
            get { return _text_Core_Ratio; }
            set { SetProperty(ref _text_Core_Ratio, value); }
        }

        private string _text_Core_Voltage = null;
        public string Text_Core_Voltage
        {
            get { return _text_Core_Voltage; }
            set { SetProperty(ref _text_Core_Voltage, value); }
        }

        /// <summary>
        /// Update info view after current profile changed
        /// </summary>
        private void UpdateInfoViewDatas()
        {
            Text_Core_Ratio = CurrentProfile.CoreMultiplier.ToString();
            Text_Cache_Ratio = CurrentProfile.CacheRatio.ToString();
            Text_Core_Voltage = (0 == CurrentProfile.CoreVoltage) ? Resources.Text_Default : CurrentProfile.CoreVoltage.ToString();
        }

        #endregion right side info panel
    }
}
