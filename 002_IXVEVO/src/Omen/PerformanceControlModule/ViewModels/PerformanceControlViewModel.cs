/*
 * Drives the performance-control page: it builds the selectable power-mode buttons and the live
 * CPU/GPU temperature and CPU-utilization tiles, and turns button clicks into saved settings that
 * the fan control model reloads. Data arrives two ways. Settings come back as FanControlEvents
 * through UpdateSettings, which keeps _currentSettings in step with the UI. Sensor readings arrive
 * on a session-specific pipe (ReceiveMsg_PerformanceMonitor) and are copied into the
 * _gpu/_cpu/_fan data fields that a one-second DispatcherTimer turns into tile text. Monitoring is
 * registered when the page is navigated to or the window is restored, and released when it is
 * left, minimized or closed; a second pipe (ReceivePipeMsg) accepts control commands such as eco
 * auto-switch state.
 */
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.BiosOC;
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.PowerControl;
using IXVEVO.Omen.Core.Common.PowerControl.Enum;
using IXVEVO.Omen.Core.Common.Structs;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Common.Utilities.SystemAdvPerformanceHelper.CommonUtilities;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.Model.DataStructure.Structs;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.Models.Homepage;
using IXVEVO.Omen.Core.UI.Common.Utilities;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using IXVEVO.Omen.PerformanceControlModule.Enums;
using IXVEVO.Omen.PerformanceControlModule.Models;
using IXVEVO.Omen.PerformanceControlModule.Properties;
using Microsoft.Win32;
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using Newtonsoft.Json;
using Prism;
using Prism.Commands;
using Prism.Regions;

namespace IXVEVO.Omen.PerformanceControlModule.ViewModels
{
    /// <summary>
    /// Prism requires ViewModels used by a View (Dialog) to have a default parameterless constructor.
    /// </summary>
    public class PerformanceControlViewModel : Prism.Mvvm.BindableBase, IViewModelBase, INavigationAware, IOmenWindowEventAware, IActiveAware
    {
        #region Constructors

        /// <summary>
        /// Built when the instance is created, not on first read, so command 9 in ReceivePipeMsg
        /// and ValidateModule can use SanityCheckVM before any binding reads it; even the
        /// parameterless constructor gets one.
        /// </summary>
        private StartupSanityCheckControlViewModel _sanityCheckVM = new StartupSanityCheckControlViewModel();

        /// <summary>
        /// Order matters here: _fanControlModel must be set before IsPerformanceModeSupport reads
        /// it, and IsPerformanceModeSupport and CurrentSSID must both be set before
        /// GetFanModeCollection, which uses them to choose which buttons to include.
        /// IsMaxFanVisible is set before CreateTooltip, which only builds the max-fan tooltips when
        /// it is true.
        /// </summary>
        public PerformanceControlViewModel(IFanControlModel fanControlModel)
        {
            _fanControlModel = fanControlModel;
            IsPowerAwareSupported = PerformanceControlHelper.IsPowerAwareSupported;
            // Performance mode counts as supported when either the model says it is always
            // supported or the BIOS reports it.
            IsPerformanceModeSupport = _fanControlModel.AlwaysSupportPerformanceMode || PowerControlHelper.IsBiosPerformanceModeSupport;
            CurrentSSID = DeviceModel.ThisSystemID;
            // The timer is created here but not started; RegisterPerformanceMonitor starts it.
            FanModeCollection = GetFanModeCollection();
            SysInfoCollection = GetSysInfoCollection();
            CreateSysInfoTimer();
            // The settings subscription is made before ApplySettings, so any FanControlEvents
            // raised in response can already reach UpdateSettings.
            RegisterEvent();
            ApplySettings();
            OmenPubSubEventBase<ShellAppearanceChangedEvent, ShellAppearanceEnum>.Instance.Subscribe(OnLocationIsDRX2ndDisplay);
            if (PerformanceControlHelper.IsMaxFanSupported)
            {
                IsMaxFanVisible = true;
            }
            CreateTooltip(IsMaxFanVisible);

            // Appending the session id gives each Windows session its own pipe name, so instances
            // in different sessions do not collide.
            _pipeServer = new PipeServerV2("PerformanceControlBg" + Process.GetCurrentProcess().SessionId, ReceivePipeMsg);
            _pipeServer.StartServer();

            // This name is also passed to PerformanceMonitorHelper on register and unregister, so
            // the monitoring side knows which pipe to push readings to.
            _pipeServer_PerformanceMonitorName = "IXVEVO.Omen.Features.Services.PerformanceControl.PerformanceControlViewModel.PerformanceMonitor" + Process.GetCurrentProcess().SessionId;
            if (_pipeServer_PerformanceMonitor == null)
            {
                _pipeServer_PerformanceMonitor = new PipeServerV3(_pipeServer_PerformanceMonitorName, ReceiveMsg_PerformanceMonitor);
                _pipeServer_PerformanceMonitor.StartServer();
            }
            IsActiveChanged += OnActiveChanged;
            // Command 6 is sent without awaiting; ConfigureAwait(false) only discards the
            // continuation context and does not wait for the send.
            _fanControlModel.SendPipeMessage(new PerseusRevMsg { SendParameter = new PerformanceControlMsg { Command = 6 } }).ConfigureAwait(false);
            // SystemEvents.UserPreferenceChanged is a static event, so removing the handler before
            // adding it keeps this instance subscribed at most once.
            SystemEvents.UserPreferenceChanged -= SystemEvents_UserPreferenceChanged;
            SystemEvents.UserPreferenceChanged += SystemEvents_UserPreferenceChanged;

            OmenHwndSourceHook.Instance.RegisterPowerEvent(OnPowerEventHandler);
        }

        /// <summary>
        /// Sets nothing up: there is no model, pipe server, timer, tooltip or button collection on
        /// an instance built this way.
        /// </summary>
        public PerformanceControlViewModel()
        {
        }

        /// <summary>
        /// Only accessibility changes are handled. Icons are looked up again from application
        /// resources and the tile collection is rebuilt, so the page picks up the resource values
        /// in effect after the change.
        /// </summary>
        private void SystemEvents_UserPreferenceChanged(object sender, UserPreferenceChangedEventArgs e)
        {
            if (e.Category == UserPreferenceCategory.Accessibility)
            {
                UpdateFanModeCollection(FanModeCollection);
                SysInfoCollection = GetSysInfoCollection();
            }
        }

        /// <summary>
        /// No-op in this class; derived view models can override it to react to the power events
        /// registered in the constructor.
        /// </summary>
        protected virtual void OnPowerEventHandler(PowerEventObject obj) { }

        /// <summary>
        /// Refreshes the three image keys of each button already in the collection from the current
        /// application resources. Buttons are matched by Mode with FirstOrDefault, so a missing
        /// mode is skipped, and a Cool button is not touched because Cool is not in this list.
        /// </summary>
        public void UpdateFanModeCollection(ObservableCollection<FanModeButton<PerformanceMode>> menus)
        {
            FanModeButton<PerformanceMode> DefaultMode = menus.FirstOrDefault(i => i.Mode == PerformanceMode.Default);
            if (DefaultMode != null)
            {
                DefaultMode.MenuImage = Application.Current.FindResource("DefaultModeIcon_unselected").ToString();
                DefaultMode.MenuImagePressed = Application.Current.FindResource("DefaultModeIcon_selected").ToString();
                DefaultMode.MenuImageDisabled = Application.Current.FindResource("DefaultModeIcon_disabled").ToString();
            }

            FanModeButton<PerformanceMode> performanceMode = menus.FirstOrDefault(i => i.Mode == PerformanceMode.Performance);
            if (performanceMode != null)
            {
                performanceMode.MenuImage = Application.Current.FindResource("PerformanceModeIcon_unselected").ToString();
                performanceMode.MenuImagePressed = Application.Current.FindResource("PerformanceModeIcon_selected").ToString();
                performanceMode.MenuImageDisabled = Application.Current.FindResource("PerformanceModeIcon_disabled").ToString();
            }

            FanModeButton<PerformanceMode> ExtremeMode = menus.FirstOrDefault(i => i.Mode == PerformanceMode.Extreme);
            if (ExtremeMode != null)
            {
                ExtremeMode.MenuImage = Application.Current.FindResource("ExtremeModeIcon_unselected").ToString();
                ExtremeMode.MenuImagePressed = Application.Current.FindResource("ExtremeModeIcon_selected").ToString();
                ExtremeMode.MenuImageDisabled = Application.Current.FindResource("ExtremeModeIcon_disabled").ToString();
            }

            FanModeButton<PerformanceMode> QuietMode = menus.FirstOrDefault(i => i.Mode == PerformanceMode.Quiet);
            if (QuietMode != null)
            {
                QuietMode.MenuImage = Application.Current.FindResource("QuietModeIcon_unselected").ToString();
                QuietMode.MenuImagePressed = Application.Current.FindResource("QuietModeIcon_selected").ToString();
                QuietMode.MenuImageDisabled = Application.Current.FindResource("QuietModeIcon_disabled").ToString();
            }

            FanModeButton<PerformanceMode> EcoMode = menus.FirstOrDefault(i => i.Mode == PerformanceMode.Eco);
            if (EcoMode != null)
            {
                EcoMode.MenuImage = Application.Current.FindResource("EcoModeIcon_unselected").ToString();
                EcoMode.MenuImagePressed = Application.Current.FindResource("EcoModeIcon_selected").ToString();
                EcoMode.MenuImageDisabled = Application.Current.FindResource("EcoModeIcon_disabled").ToString();
            }
        }

        #endregion

        #region Public Members

        public ObservableCollection<IMenuItem> TopNavMenuCollection { get; set; }

        public ObservableCollection<IMenuItem> ModeMenuCollection { get; set; }

        public string ModeMenuLabel { get; set; }

        /// <summary>
        /// A fresh MenuItem is returned on every read, and the setter discards its value, so the
        /// title always comes from the resource text.
        /// </summary>
        public IMenuItem ModuleHeader
        {
            get
            {
                return new MenuItem { MenuName = Resources.Text_Title };
            }

            set { }
        }

        public string BackgroundImage
        {
            get
            {
                return "/IXVEVO.Omen.Core.UI.Common;component/Assets/omen-control-bgd-dark.png";
            }
        }

        public string Description
        {
            get
            {
                return Resources.Text_Description;
            }
        }

        private ObservableCollection<FanModeButton<PerformanceMode>> _fanModeCollection;

        public ObservableCollection<FanModeButton<PerformanceMode>> FanModeCollection
        {
            get
            {
                return _fanModeCollection;
            }
            set
            {
                SetProperty(ref _fanModeCollection, value);
            }
        }

        private ObservableCollection<SysInfoItem> _sysInfoCollection;

        public ObservableCollection<SysInfoItem> SysInfoCollection
        {
            get
            {
                return _sysInfoCollection;
            }
            set
            {
                SetProperty(ref _sysInfoCollection, value);
            }
        }

        private DelegateCommand<object> _modeClickCommand;

        /// <summary>
        /// One shared command for every mode button; CreateFanModeButton wires it into each
        /// FanModeButton so all clicks end in OnFanModeClick. It is created once on first use.
        /// </summary>
        private DelegateCommand<object> ModeClickCommand => _modeClickCommand ?? (_modeClickCommand = new DelegateCommand<object>(OnFanModeClick));

        /// <summary>
        /// Read from the helper on every access, not cached.
        /// </summary>
        public bool IsSupportAmdPbo
        {
            get { return PerformanceControlHelper.IsSystemSupportedPBO; }
        }

        /// <summary>
        /// Starts true, and OnLocationIsDRX2ndDisplay sets it false for any shell appearance other
        /// than Regular.
        /// </summary>
        private bool _regularViewVisibility = true;

        public bool RegularViewVisibility
        {
            get { return _regularViewVisibility; }
            set { SetProperty(ref _regularViewVisibility, value); }
        }

        protected MaxFanMode _maxFanMode;

        /// <summary>
        /// The side effects after SetProperty run even when the value is unchanged: the value is
        /// written into _currentSettings, saved through the model, and, unless the change came from
        /// UpdateMaxFanModeByProgram, followed by a reload request so the running fan control
        /// applies it.
        /// </summary>
        public virtual MaxFanMode MaxFanMode
        {
            get { return _maxFanMode; }
            set
            {
                SetProperty(ref _maxFanMode, value);
                _currentSettings.MaxFan = value;
                _fanControlModel.SaveMaxFan(value);
                if (!_updateMaxFanModeByProgram)
                {
                    _fanControlModel.SendReloadSettings();
                }
            }
        }
        /// <summary>
        /// True only while UpdateMaxFanModeByProgram is assigning MaxFanMode; the setter reads it
        /// to skip SendReloadSettings.
        /// </summary>
        protected bool _updateMaxFanModeByProgram;

        /// <summary>
        /// Used when the value comes from settings already applied, for example UpdateSettings
        /// echoing MaxFan back; the value is still stored and saved, but no reload is sent, which
        /// avoids sending a reload in answer to settings that came from the model.
        /// </summary>
        protected void UpdateMaxFanModeByProgram(MaxFanMode value)
        {
            _updateMaxFanModeByProgram = true;
            MaxFanMode = value;
            _updateMaxFanModeByProgram = false;
        }

        private bool _isMaxFanVisible;

        public bool IsMaxFanVisible
        {
            get
            {
                return _isMaxFanVisible;
            }
            set
            {
                SetProperty(ref _isMaxFanVisible, value);
            }
        }

        private bool _isInEcoMode;

        /// <summary>
        /// Derived state: SetIsAutoSwitchingToEcoMode and OnAutoSwitchToEcoModeChange set it true
        /// when the current mode is Eco or eco auto-switching is active.
        /// </summary>
        public bool IsInEcoMode
        {
            get { return _isInEcoMode; }
            set
            {
                SetProperty(ref _isInEcoMode, value);
            }
        }

        /// <summary>
        /// The eco checkbox is shown on non-desktop devices only, matching GetFanModeCollection,
        /// which only adds the Eco button when the device is not a desktop.
        /// </summary>
        public Visibility EcoModeCheckboxVisibility
        {
            get
            {
                if (!DeviceModel.IsDesktop)
                {
                    return Visibility.Visible;
                }

                return Visibility.Collapsed;
            }
        }

        private bool _isAutoSwitchToEcoModeEnabled;

        /// <summary>
        /// On desktops the value is stored and nothing else happens; elsewhere every set goes
        /// through OnAutoSwitchToEcoModeChange, which persists it or only refreshes IsInEcoMode
        /// depending on _updateIsAutoSwitchToEcoModeEnabledByProgram.
        /// </summary>
        public bool IsAutoSwitchToEcoModeEnabled
        {
            get { return _isAutoSwitchToEcoModeEnabled; }
            set
            {
                SetProperty(ref _isAutoSwitchToEcoModeEnabled, value);
                if (!DeviceModel.IsDesktop)
                {
                    OnAutoSwitchToEcoModeChange(value);
                }
            }
        }

        protected bool _updateIsAutoSwitchToEcoModeEnabledByProgram;

        /// <summary>
        /// Same pattern as UpdateMaxFanModeByProgram: OnNavigatedTo uses it to load the stored
        /// global setting into the checkbox without writing it back, sending a reload or an
        /// analytics event.
        /// </summary>
        protected void UpdateIsAutoSwitchToEcoModeEnabledByProgram(bool value)
        {
            _updateIsAutoSwitchToEcoModeEnabledByProgram = true;
            IsAutoSwitchToEcoModeEnabled = value;
            _updateIsAutoSwitchToEcoModeEnabledByProgram = false;
        }

        private bool _isAutoSwitchingToEcoMode;

        /// <summary>
        /// Set from pipe command 7; while true, a manual mode click marks the automatic eco switch
        /// as overridden.
        /// </summary>
        public bool IsAutoSwitchingToEcoMode
        {
            get { return _isAutoSwitchingToEcoMode; }
            set { SetProperty(ref _isAutoSwitchingToEcoMode, value); }
        }

        /// <summary>
        /// Captured once in the constructor; ValidateModule reads it to decide which
        /// memory-integrity notice to show.
        /// </summary>
        public bool IsPowerAwareSupported { get; set; }

        public bool IsPerformanceModeSupport { get; set; }

        public string CurrentSSID { get; set; }

        /// <summary>
        /// These two stay null unless max fan is supported, because CreateTooltip only builds them
        /// in that case.
        /// </summary>
        public TooltipControlViewModel TooltipMaxFanAuto { get; set; }

        public TooltipControlViewModel TooltipMaxFanMax { get; set; }

        public TooltipControlViewModel TooltipAutoSwitchToEcoMode { get; set; }

        private DelegateCommand<object> _ecoModeWarningCommand;

        /// <summary>
        /// Created once on first access; the view calls it to open the eco warning dialog.
        /// </summary>
        public virtual DelegateCommand<object> EcoModeWarningCommand => _ecoModeWarningCommand ??
                       (_ecoModeWarningCommand = new DelegateCommand<object>(EcoModeWarningClick));

        /// <summary>
        /// Reuses the single lazily created WarningDialog, filling in type and text before making
        /// it visible.
        /// </summary>
        private void EcoModeWarningClick(object obj)
        {
            WarningDialog.DialogType = DialogType.Warning;
            WarningDialog.MenuDescription = Resources.Text_EcoDialogDescription;
            WarningDialog.MenuVisibility = true;
        }

        private AlertDialogMenuItem _warningDialog;
        /// <summary>
        /// Built on first read with its command already attached, so the button command exists
        /// before the dialog is shown.
        /// </summary>
        public AlertDialogMenuItem WarningDialog
        {
            get
            {
                if (_warningDialog == null)
                {
                    _warningDialog = new AlertDialogMenuItem
                    {
                        MenuWidth = 400,
                        MenuVisibility = false,
                        MenuCommand = WarningDialogButtonCommand
                    };
                }

                return _warningDialog;
            }
        }

        private DelegateCommand<string> _warningDialogButtonCommand;
        public DelegateCommand<string> WarningDialogButtonCommand => _warningDialogButtonCommand ?? (_warningDialogButtonCommand = new DelegateCommand<string>(WarningDialogButtonHandler));

        /// <summary>
        /// Every button action, whatever its string, only hides the dialog; derived classes can
        /// override to act on specific actions.
        /// </summary>
        protected virtual void WarningDialogButtonHandler(string buttonAction)
        {
            WarningDialog.MenuVisibility = false;
        }

        private MenuItem _sysInfoCapDialog;
        /// <summary>
        /// Starts hidden; nothing in this class makes it visible, while SysInfoCapDialogClick
        /// handles its buttons.
        /// </summary>
        public MenuItem SysInfoCapDialog
        {
            get
            {
                if (_sysInfoCapDialog == null)
                {
                    _sysInfoCapDialog = new MenuItem { MenuCommand = SysInfoCapDialogCommand, MenuVisibility = false };
                }

                return _sysInfoCapDialog;
            }
        }

        private DelegateCommand<string> _sysInfoCapDialogCommand;
        public DelegateCommand<string> SysInfoCapDialogCommand => _sysInfoCapDialogCommand ?? (_sysInfoCapDialogCommand = new DelegateCommand<string>(SysInfoCapDialogClick));

        /// <summary>
        /// "Feedback" and "OpenServices" leave the dialog open; any other action string, including
        /// null, closes it.
        /// </summary>
        private void SysInfoCapDialogClick(string buttonAction)
        {
            switch (buttonAction)
            {
                case "Feedback":
                    OmenPubSubEventBase<FeedbackClickEvent>.Instance.Publish();
                    break;
                case "OpenServices":
                    Process serviceProcess = new Process();
                    // UseShellExecute is needed because an .msc file is a document opened by its
                    // associated console, not an executable that can be started directly.
                    serviceProcess.StartInfo = new ProcessStartInfo(@"C:\Windows\System32\services.msc") { UseShellExecute = true };
                    serviceProcess.Start();
                    break;
                default:
                    SysInfoCapDialog.MenuVisibility = false;
                    break;
            }
        }

        private MSFTMemoryIntegrityVM _msftMemoryIntegrity;
        /// <summary>
        /// Created lazily; ValidateModule sets its MenuVisibility.
        /// </summary>
        public MSFTMemoryIntegrityVM MSFTMemoryIntegrity
        {
            get
            {
                if (_msftMemoryIntegrity == null)
                {
                    _msftMemoryIntegrity = new MSFTMemoryIntegrityVM();
                }

                return _msftMemoryIntegrity;
            }
            set => SetProperty(ref _msftMemoryIntegrity, value);
        }

        private PerformanceControlMSFTMemoryIntegrityVM _performanceControlMSFTMemoryIntegrity;
        /// <summary>
        /// Created lazily; ValidateModule shows it only on this exact class, never on a derived
        /// type.
        /// </summary>
        public PerformanceControlMSFTMemoryIntegrityVM PerformanceControlMSFTMemoryIntegrity
        {
            get
            {
                if (_performanceControlMSFTMemoryIntegrity == null)
                {
                    _performanceControlMSFTMemoryIntegrity = new PerformanceControlMSFTMemoryIntegrityVM();
                }

                return _performanceControlMSFTMemoryIntegrity;
            }
            set => SetProperty(ref _performanceControlMSFTMemoryIntegrity, value);
        }

        public StartupSanityCheckControlViewModel SanityCheckVM
        {
            get { return _sanityCheckVM; }
            set { SetProperty(ref _sanityCheckVM, value); }
        }

        private HpReadHWDataCheckControlViewModel _hpReadHWDataCheckVM;
        /// <summary>
        /// The driver-installed handler is attached once, when the instance is first created. It
        /// re-runs ValidateModule(true) through Dispatcher.Invoke because ValidateModule changes
        /// bound visibility, and Invoke blocks the raising thread until that work has finished on
        /// the UI thread.
        /// </summary>
        public HpReadHWDataCheckControlViewModel HpReadHWDataCheckVM
        {
            get
            {
                if (_hpReadHWDataCheckVM == null)
                {
                    _hpReadHWDataCheckVM = new HpReadHWDataCheckControlViewModel();
                    _hpReadHWDataCheckVM.DriverInstalledEvent += () =>
                    {
                        Application.Current.Dispatcher.Invoke(() => { ValidateModule(true); });
                    };
                }

                return _hpReadHWDataCheckVM;
            }
            set => SetProperty(ref _hpReadHWDataCheckVM, value);
        }
        #endregion

        #region Private/Protected Members

        /// <summary>
        /// The pb_ fan mode icon image.
        /// </summary>
        protected const string ModeHoverImg = "/IXVEVO.Omen.PerformanceControlModule;component/Assets/hover.png";

        /// <summary>
        /// The command parameter is expected to be the clicked RadioButton, whose DataContext is
        /// the FanModeButton. A null parameter, or a DataContext that is not a FanModeButton, ends
        /// the method before anything is saved.
        /// </summary>
        protected virtual void OnFanModeClick(object obj)
        {
            if (obj == null)
            {
                return;
            }

            var radioButton = (obj as System.Windows.Controls.RadioButton).DataContext as FanModeButton<PerformanceMode>;
            if (radioButton == null)
            {
                return;
            }

            this.LogInfo($"Mode={radioButton.Mode}");
            // The UI mode is translated by the helper before it is stored and saved, so the mode
            // stored in _currentSettings and passed to SaveFanMode is the translated value, not
            // necessarily the button's own.
            _currentSettings.Mode = PerformanceControlHelper.GetInnerPerformanceMode(radioButton.Mode);
            _fanControlModel.SaveFanMode(_currentSettings.Mode);
            // Choosing a mode by hand while eco auto-switching is active records that the user
            // overrode the automatic switch; OnAutoSwitchToEcoModeChange clears this flag when the
            // feature is turned back on.
            if (IsAutoSwitchingToEcoMode)
            {
                PerformanceControlGlobalSettings.IsAutoSwitchingToEcoModeOverridden = true;
            }

            // Reloading happens after saving so the model picks up the new mode; the rating,
            // analytics and profile-saved events follow the reload.
            _fanControlModel.SendReloadSettings();
            OmenPubSubEventBase<AppRatingConditionMetEvent, AppRatingConditionType>.Instance.Publish(AppRatingConditionType.PowerCtrl);
            // Analytics uses the UI mode, not the translated inner mode; the boolean result is
            // ignored here.
            HPA_ModeEnabled(radioButton.Mode);
            OmenPubSubEventBase<ProfileSettingsSavedEvent>.Instance.Publish();
        }

        /// <summary>
        /// Creates the fan mode button.
        /// </summary>
        /// <returns>The fan mode button.</returns>
        /// <param name="mode">Mode.</param>
        /// <param name="borderVisibility">If set to <c>true</c> border visibility.</param>
        /// <param name="modeName">Mode name.</param>
        /// <param name="modeDescription">Mode description.</param>
        /// <param name="modeImg">Mode image.</param>
        /// <param name="modeImgPressed">Mode image pressed.</param>
        /// <param name="imgDisabled">Image disabled.</param>
        /// <param name="modeDisabledDescription">Mode disabled description.</param>
        /// <param name="group">Group.</param>
        /// <param name="isEnabled">The C:System.Boolean.</param>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
        protected FanModeButton<T> CreateFanModeButton<T>(T mode, bool borderVisibility, string modeName, string modeDescription, string modeImg, string modeImgPressed,
                                                       string imgDisabled = "", string modeDisabledDescription = "", string group = FanModeBtnGroupName, bool isEnabled = true,
                                                       string automationId = "", Style subMenuItemStyle = default(Style)) =>
            new FanModeButton<T>
            {
                ModeName = new MenuItem { MenuName = modeName },
                SubMenuItem = new MenuItem { MenuName = modeDescription, MenuStyle = subMenuItemStyle, MenuVisibility = false },
                ModeEnabled = new MenuItem { MenuName = IXVEVO.Omen.PerformanceControlModule.Properties.Resources.Text_Enabled},
                Mode = mode,
                MenuImage = modeImg,
                MenuImagePressed = modeImgPressed,
                MenuImageHover = ModeHoverImg,
                MenuImageDisabled = imgDisabled,
                MenuChecked = borderVisibility,
                MenuEnabled = isEnabled,
                MenuGroupName = group,
                ModeClick = ModeClickCommand,
                MenuAutomationId = automationId,
                ModeDisabledDescription = modeDisabledDescription
            };

        /// <summary>
        /// Every mode button shares this group name, so they behave as one radio group where
        /// checking one unchecks the others.
        /// </summary>
        const string FanModeBtnGroupName = "FanModeBtn";
        /// <summary>
        /// Sentinel for an unreadable sensor value. Temperatures are compared with Convert.ToInt32
        /// of it, that is -1, while CPU utilization is compared as text.
        /// </summary>
        const string AbnormalValue = "-1";

        /// <summary>
        /// Order and membership depend on the device. Pavilion gaming with performance supported on
        /// a notebook gives Eco, Quiet, Default, Performance. Otherwise, a platform entry matching
        /// CurrentSSID with AlwaysSupport false gives Default then Cool; with AlwaysSupport true
        /// and BIOS cool mode it gives Cool, Default, Performance. No matching entry gives Cool,
        /// Default, then Performance if supported. Eco is prepended on every notebook, and Extreme
        /// is never added here.
        /// </summary>
        public virtual ObservableCollection<FanModeButton<PerformanceMode>> GetFanModeCollection()
        {
            // Every lookup below indexes this dictionary for Eco, Default, Performance and either
            // Quiet or Cool, whether or not that button ends up in the list.
            var modeDescriptions = PerformanceControlHelper.SupportModeDescriptions;
            var ecoMode = CreateFanModeButton(PerformanceMode.Eco, false, Core.Common.Properties.Resources.Text_ECO, modeDescriptions[PerformanceModeOnUI.Eco],
                                 Application.Current.FindResource("EcoModeIcon_unselected").ToString(), Application.Current.FindResource("EcoModeIcon_selected").ToString(),
                                 Application.Current.FindResource("EcoModeIcon_disabled").ToString(),
                                 "", FanModeBtnGroupName, true, "PerformancePowerEcoButton", Application.Current.Resources["PerformanceControlFanModeSubMenuTextBlock"] as Style);
            var defaultMode = CreateFanModeButton(PerformanceMode.Default, false, Core.Common.Properties.Resources.Text_DefaultMode, modeDescriptions[PerformanceModeOnUI.Default],
                                 Application.Current.FindResource("DefaultModeIcon_unselected").ToString(), Application.Current.FindResource("DefaultModeIcon_selected").ToString(),
                         Application.Current.FindResource("DefaultModeIcon_disabled").ToString(),
                                 "", FanModeBtnGroupName, true, "PerformancePowerDefaultButton", Application.Current.Resources["PerformanceControlFanModeSubMenuTextBlock"] as Style);
            var performanceMode = CreateFanModeButton(PerformanceMode.Performance, false, Core.Common.Properties.Resources.Text_Performance, modeDescriptions[PerformanceModeOnUI.Performance],
                                 Application.Current.FindResource("PerformanceModeIcon_unselected").ToString(), Application.Current.FindResource("PerformanceModeIcon_selected").ToString(),
                              Application.Current.FindResource("PerformanceModeIcon_disabled").ToString(),
                                 "", FanModeBtnGroupName, true, "PerformancePowerPerformanceButton", Application.Current.Resources["PerformanceControlFanModeSubMenuTextBlock"] as Style);
            FanModeButton<PerformanceMode> quietMode;
            // The quietMode variable holds a Quiet button on Pavilion gaming devices and a Cool
            // button everywhere else; the rest of the method treats both the same way.
            if (PerformanceControlHelper.IsPavilionGaming)
            {
                quietMode = CreateFanModeButton(PerformanceMode.Quiet, false, Core.Common.Properties.Resources.Text_Quiet, modeDescriptions[PerformanceModeOnUI.Quiet],
                                Application.Current.FindResource("QuietModeIcon_unselected").ToString(), Application.Current.FindResource("QuietModeIcon_selected").ToString(),
                                Application.Current.FindResource("QuietModeIcon_disabled").ToString(),
                                "", FanModeBtnGroupName, true, "PerformancePowerQuietButton", Application.Current.Resources["PerformanceControlFanModeSubMenuTextBlock"] as Style);
            }
            else
            {
                quietMode = CreateFanModeButton(PerformanceMode.Cool, false, Core.Common.Properties.Resources.Text_Cool, modeDescriptions[PerformanceModeOnUI.Cool],
                                Application.Current.FindResource("CoolModeIcon_unselected").ToString(), Application.Current.FindResource("CoolModeIcon_selected").ToString(),
                                Application.Current.FindResource("CoolModeIcon_disabled").ToString(),
                                "", FanModeBtnGroupName, true, "PerformancePowerCoolButton", Application.Current.Resources["PerformanceControlFanModeSubMenuTextBlock"] as Style);
            }
            // Default is always the first button added; the others are placed around it with Add
            // (after) and Insert(0) (before).
            var defaultCollection = new ObservableCollection<FanModeButton<PerformanceMode>> { defaultMode };
            if (PerformanceControlHelper.IsPavilionGaming)
            {
                if (IsPerformanceModeSupport || DeviceModel.IsDesktop)
                {
                    defaultCollection.Add(performanceMode);
                }
                // Quiet is always included on Pavilion gaming devices, even when Performance is
                // not.
                defaultCollection.Insert(0, quietMode);
            }
            else
            {
                bool platformFound = false;
                // Only the first entry whose SSID equals CurrentSSID is used; the break stops the
                // search there.
                foreach (var platform in PerformanceControlHelper.SupportPlatforms)
                {
                    if (platform.SSID == CurrentSSID)
                    {
                        if (!platform.AlwaysSupport)
                        {
                            defaultCollection.Add(quietMode);
                        }
                        else
                        {
                            defaultCollection.Add(performanceMode);
                            if (PerformanceControlHelper.IsBiosCoolModeSupported)
                            {
                                defaultCollection.Insert(0, quietMode);
                            }
                        }
                        platformFound = true;
                        break;
                    }
                }
                // Reached when no entry matched: Cool is always added and Performance only when
                // IsPerformanceModeSupport is true, so a desktop without BIOS support gets Cool
                // and Default.
                if (!platformFound)
                {
                    if (IsPerformanceModeSupport)
                    {
                        defaultCollection.Add(performanceMode);
                    }
                    defaultCollection.Insert(0, quietMode);
                }
            }
            // Inserted last at index 0, so on notebooks Eco is always the first button.
            if (!DeviceModel.IsDesktop)
            {
                defaultCollection.Insert(0, ecoMode);
            }

            return defaultCollection;
        }

        protected virtual void RegisterEvent()
        {
            // UpdateSettings runs for every FanControlEvents publication, keeping button checks,
            // MaxFanMode and _currentSettings in step with the model.
            OmenPubSubEventBase<FanControlEvents<PerformanceControlSettings>, PerformanceControlSettings>.Instance.Subscribe(UpdateSettings);
        }

        protected virtual void ApplySettings()
        {
            // Null-conditional so an instance built with the parameterless constructor does
            // nothing here.
            _fanControlModel?.ApplySettings();
        }

        private SysInfoItem _cpuTempInfo;
        private SysInfoItem _gpuTempInfo;
        /// <summary>
        /// Protected, unlike the two temperature items, so derived classes can fill it through
        /// their own UpdateCpuUtilInfo.
        /// </summary>
        protected SysInfoItem _cpuUtilInfo;
        private SysInfoItem CreateSysInfoItem(string name, string automationId) => new SysInfoItem
        {
            MenuName = name,
            MenuForeground = Application.Current.Resources["Drax_TextWhite"] as SolidColorBrush,
            MenuAutomationId = automationId
        };
        /// <summary>
        /// Rebuilds all three items and rebinds the fields, so SysInfoUpdater writes into the items
        /// now shown. The GPU item is always at index 1.
        /// </summary>
        private ObservableCollection<SysInfoItem> GetSysInfoCollection()
        {
            _cpuTempInfo = CreateSysInfoItem(Resources.Text_CPU_Temperature, "PerformanceCpuTemperature");
            _gpuTempInfo = CreateSysInfoItem(Resources.Text_GPU_Temperature, "PerformanceGpuTemperature");
            _cpuUtilInfo = CreateSysInfoItem(PerformanceControlHelper.IsUnleashedModeSupport ? Resources.Text_Chassis_Temperature : Resources.Text_CPU_Utilization, PerformanceControlHelper.IsUnleashedModeSupport ? "PerformanceCpuUtilization" : "PerformanceIrTemperature");

            return new ObservableCollection<SysInfoItem>() { _cpuTempInfo, _gpuTempInfo, _cpuUtilInfo };
        }

        private DispatcherTimer _sysInfoTimer;
        /// <summary>
        /// Tick handler for the one-second timer; the work runs on a thread-pool task, so the tick
        /// returns at once and readings are taken from whatever the pipe handler last copied into
        /// the data fields.
        /// </summary>
        private void SysInfoUpdater(object sender, EventArgs e)
        {
            Task.Run(async () =>
            {
                //update GPU temperature
                var gpuState = _gpu_Perf_Data.TemperatureState;
                // A GPU reading of -1 or 0 is treated as abnormal or inactive and drawn in the
                // Normal colour; for example TemperatureInt 0 shows the reported string but not a
                // state colour.
                var isGpuAbnormalOrInactive = _gpu_Perf_Data.TemperatureInt.Equals(Convert.ToInt32(AbnormalValue)) || _gpu_Perf_Data.TemperatureInt.Equals(Convert.ToInt32(0));
                _gpuTempInfo.MenuData = _gpu_Perf_Data.TemperatureString;
                _gpuTempInfo.MenuForeground = isGpuAbnormalOrInactive ? SystemPerformanceHelper.TemeratureColor[TemperatureState.Normal] : SystemPerformanceHelper.TemeratureColor[gpuState];

                if (this.SysInfoCollection.Count >= 1)
                {
                    this.SysInfoCollection[1].MenuName = Resources.Text_GPU_Temperature;
                }

                //update CPU temperature
                var cpuState = _cpu_Perf_Data.TemperatureState;
                // Only -1 marks the CPU reading abnormal; unlike the GPU, a CPU reading of 0 keeps
                // its state colour.
                var isCpuAbnormal = _cpu_Perf_Data.TemperatureInt.Equals(Convert.ToInt32(AbnormalValue));
                _cpuTempInfo.MenuData = _cpu_Perf_Data.TemperatureString;
                _cpuTempInfo.MenuForeground = isCpuAbnormal ? SystemPerformanceHelper.TemeratureColor[TemperatureState.Normal] : SystemPerformanceHelper.TemeratureColor[cpuState];

                //update CPU utilization
                await UpdateCpuUtilInfo();

                // The fan-curve text is fed only on notebooks with software fan control; abnormal
                // readings become "--", and a CPU reading of 72 becomes "72°C".
                if (!DeviceModel.IsDesktop && PowerControlHelper.IsSwFanControlSupport)
                {
                    var cpuTempValue = isCpuAbnormal ? "--" : $"{_cpu_Perf_Data.TemperatureInt}°C";
                    var gpuTempValue = isGpuAbnormalOrInactive ? "--" : $"{_gpu_Perf_Data.TemperatureInt}°C";
                    UpdateFanCurveTemperature(cpuTempValue, gpuTempValue, _cpuUtilInfo.MenuData);
                }

                // Accessible names are the label and value joined with no separator, rebuilt after
                // every refresh so screen readers read the current value.
                _gpuTempInfo.AutomationPropertyName = _gpuTempInfo.MenuName + _gpuTempInfo.MenuData;
                _cpuTempInfo.AutomationPropertyName = _cpuTempInfo.MenuName + _cpuTempInfo.MenuData;
                _cpuUtilInfo.AutomationPropertyName = _cpuUtilInfo.MenuName + _cpuUtilInfo.MenuData;
            });
        }

        /// <summary>
        /// GetPercentage is awaited and its text compared with "-1": -1 shows the not-available
        /// text, while 37 shows "37%".
        /// </summary>
        protected virtual async Task UpdateCpuUtilInfo() {
            var cpuUtil = await SystemPerformanceHelper.GetPercentage();
            _cpuUtilInfo.MenuData = cpuUtil.ToString().Equals(AbnormalValue) ? Core.UI.Common.Properties.Resources.Text_NA : cpuUtil.ToString() + "%";
        }
        /// <summary>
        /// The base view shows only CPU; the GPU and third values are accepted so derived classes
        /// can show more.
        /// </summary>
        protected virtual void UpdateFanCurveTemperature(string cpuTempValue, string gpuTempValue, string irTempValue)
        {
            FanCurveTemperature = "CPU: " + cpuTempValue;
        }

        /// <summary>
        /// Created at most once; Tick is wired here, so the handler is not added twice, and
        /// starting and stopping are left to RegisterPerformanceMonitor and
        /// UnregisterPerformanceMonitor.
        /// </summary>
        private void CreateSysInfoTimer()
        {
            if (_sysInfoTimer == null)
            {
                _sysInfoTimer = new DispatcherTimer();
                _sysInfoTimer.Tick += SysInfoUpdater;
                _sysInfoTimer.Interval = TimeSpan.FromMilliseconds(1000);
            }
        }

        /// <summary>
        /// Both max-fan tooltips use a 256-wide text block and a close button; the eco auto-switch
        /// tooltip is built in every case.
        /// </summary>
        private void CreateTooltip(bool isMaxFanVisible)
        {
            if (isMaxFanVisible)
            {
                TooltipMaxFanAuto = new TooltipControlViewModel(Resources.Text_MaxFan_Auto)
                {
                    InfoPopup = { TextBlockWidth = 256, CloseButtonVisibility = true },
                    TipButton = { MenuAutomationId = "PerformanceFanspeedAutoTipButton" }
                };

                TooltipMaxFanMax = new TooltipControlViewModel(Resources.Text_MaxFan_Max)
                {
                    InfoPopup = { TextBlockWidth = 256, CloseButtonVisibility = true },
                    TipButton = { MenuAutomationId = "PerformanceFanspeedMaxTipButton" }
                };
            }

            TooltipAutoSwitchToEcoMode = new TooltipControlViewModel(Resources.Text_AutoSwitchToEcoModeToolTip, PopMsgType.General)
            {
                TipButton = { MenuAutomationId = "AutoSwitchToEcoModeToopltip"}
            };
        }

        #endregion

        private void OnLocationIsDRX2ndDisplay(ShellAppearanceEnum args)
        {
            // Any appearance other than Regular hides the regular view.
            RegularViewVisibility = (args == ShellAppearanceEnum.Regular) ? true : false;
        }

        /// <summary>
        /// A user change writes the global setting, clears the override flag when enabling, reloads
        /// settings and sends analytics. A change made by the program skips all of that and only
        /// recomputes IsInEcoMode.
        /// </summary>
        protected virtual void OnAutoSwitchToEcoModeChange(bool isEnable)
        {
            if (!_updateIsAutoSwitchToEcoModeEnabledByProgram)
            {
                PerformanceControlGlobalSettings.AutoSwitchToEcoMode = isEnable;
                if(isEnable)
                    PerformanceControlGlobalSettings.IsAutoSwitchingToEcoModeOverridden = false;
                _fanControlModel.SendReloadSettings(false);
                PerformanceControlAnalytics.PerformanceControlSendAutoSwitchToEcoMode(isEnable);
            }
            else
            {
                IsInEcoMode = _currentSettings.Mode == PerformanceMode.Eco || IsAutoSwitchingToEcoMode;
            }
        }

        /// <summary>
        /// Maps a mode to its analytics label and sends it: Eco is sent as "ECO". Any mode not
        /// listed, such as Extreme, sends nothing and returns false.
        /// </summary>
        public Boolean HPA_ModeEnabled(PerformanceMode mode)
        {
            string value = "Default";
            switch(mode) {
                case PerformanceMode.Quiet:
                {
                    value = "Quiet";
                    break;
                }
                case PerformanceMode.Default:
                {
                    value = "Default";
                    break;
                }
                case PerformanceMode.Performance:
                {
                    value = "Performance";
                    break;
                }
                case PerformanceMode.Cool:
                {
                    value = "Cool";
                    break;
                }
                case PerformanceMode.Eco:
                {
                    value = "ECO";
                    break;
                }
                default:
                    return false;
            }
            PerformanceControlAnalytics.PerformanceControlSendGACD("PerformanceControl", 19, "PerformanceMode", "enableMode", value, 0L);
            return true;
        }

        #region INavigation

        /// <summary>
        /// Also called with a null context by OnProfileChanged, so overrides must not rely on
        /// navigationContext. Settings are applied before the eco checkbox is synced and monitoring
        /// starts, and the overlay availability check runs in the background without being awaited.
        /// </summary>
        public virtual void OnNavigatedTo(NavigationContext navigationContext)
        {
            SendScreenviewHitGA();
            ValidateModule(CommonUtility.IsDriverInstalled());
            ApplySettings();
            // Goes through the by-program path so loading the stored value does not save it again
            // or send a reload.
            UpdateIsAutoSwitchToEcoModeEnabledByProgram(PerformanceControlGlobalSettings.AutoSwitchToEcoMode);
            RegisterPerformanceMonitor();

            Task.Run(async () => { await IsAvailableUpdateToOverlay(); });
        }

        /// <summary>
        /// Always true, so Prism reuses this instance whenever the page is navigated to.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        /// <summary>
        /// Leaving the page stops the timer and the monitoring registrations so readings are not
        /// collected while hidden.
        /// </summary>
        public virtual void OnNavigatedFrom(NavigationContext navigationContext)
        {
            UnregisterPerformanceMonitor();
        }

        protected virtual void SendScreenviewHitGA()
        {
            PerformanceControlAnalytics.PerformanceControlLoaded().ConfigureAwait(false);
        }
        #endregion

        #region OmenWindowBehavior

        /// <summary>
        /// Monitoring is released on close, and the close is never blocked.
        /// </summary>
        public bool IsBlockWindowClose(OmenWindowCloseArgs args)
        {
            UnregisterPerformanceMonitor();
            return false;
        }

        /// <summary>
        /// Minimizing stops monitoring and restoring or maximizing starts it again; any other state
        /// leaves it as is.
        /// </summary>
        public void WindowStateChange(WindowState state)
        {
            switch (state)
            {
                case WindowState.Minimized:
                    UnregisterPerformanceMonitor();
                    break;
                case WindowState.Normal:
                case WindowState.Maximized:
                    RegisterPerformanceMonitor();
                    break;
                default:
                    break;
            }
        }

        #endregion

        #region IActiveAware

        public event EventHandler IsActiveChanged;

        private bool _isActive;
        /// <summary>
        /// The event fires only on a real change, so OnActiveChanged never subscribes or
        /// unsubscribes twice in a row for the same state.
        /// </summary>
        public bool IsActive
        {
            get => _isActive;
            set
            {
                if (_isActive != value)
                {
                    _isActive = value;
                    IsActiveChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Profile changes are followed only while this view is active.
        /// </summary>
        private void OnActiveChanged(object sender, EventArgs e)
        {
            if (IsActive)
            {
                ProfileManager.Instance.SubscribeProfileChanged(OnProfileChanged);
            }
            else
            {
                ProfileManager.Instance.UnsubscribeProfileChanged(OnProfileChanged);
            }
        }

        /// <summary>
        /// Profile notifications may come from any thread, so the refresh is queued on the UI
        /// dispatcher; it re-runs the navigation setup with a null context.
        /// </summary>
        private void OnProfileChanged()
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.OnNavigatedTo(null);
            }));
        }

        #endregion


        #region pipe

        /// <summary>
        /// Expects a PerseusRevMsg carrying a PerformanceControlMsg; commands other than 7, 8 and 9
        /// are ignored.
        /// </summary>
        protected virtual void ReceivePipeMsg(object obj)
        {
            var perseusRevMsg = obj as PerseusRevMsg;
            var revMsg = perseusRevMsg.SendParameter as PerformanceControlMsg;
            switch (revMsg.Command)
            {
                case 7:
                    {
                        // Data is cast straight to bool, so command 7 must carry a boolean. The
                        // performance event is then published with a default payload.
                        SetIsAutoSwitchingToEcoMode((bool)revMsg.Data);
                        OmenPubSubEventBase<SystemPerformanceEvent, ObservableCollection<SystemPerformanceMenuItem>>.Instance.Publish(default);
                    }
                    break;
                case 9:
                    this.LogInfo($"SysInfoCapDead");
                    // Command 9 only shows the sanity-check control; nothing here hides it again.
                    SanityCheckVM.ControlVisibility = Visibility.Visible;
                    break;
                case 8:
                    // Command 8 queues ApplySettings on the UI thread with BeginInvoke and
                    // publishes the profile-saved event right away, so that event can be raised
                    // before the settings have been applied.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        ApplySettings();
                    }));
                    OmenPubSubEventBase<ProfileSettingsSavedEvent>.Instance.Publish();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// IsAutoSwitchingToEcoMode is set first because the IsInEcoMode calculation reads it.
        /// </summary>
        protected virtual void SetIsAutoSwitchingToEcoMode(bool isAutoSwitchingToEcoMode)
        {
            IsAutoSwitchingToEcoMode = isAutoSwitchingToEcoMode;
            IsInEcoMode = _currentSettings.Mode == PerformanceMode.Eco || IsAutoSwitchingToEcoMode;
        }

        /// <summary>
        /// Dispatches on FuncType: 0 is GPU data, 1 is CPU data, 4 is fan data, and 10 is IR
        /// temperature data; any other type is ignored. Each payload is a JSON string in
        /// SendParameter, deserialized with Newtonsoft.Json on the UI thread.
        /// </summary>
        protected virtual void ReceiveMsg_PerformanceMonitor(object obj)
        {
            var message = (PerseusRevMsg)obj;

            if (message.FuncType == 0)
            {
                // Invoke is synchronous, so the copy has finished before this handler returns and
                // before the fan branch below reads the updated fan data.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    var temporary = JsonConvert.DeserializeObject<PerformanceMonitorData_Simple>(message.SendParameter as string);
                    PerformanceMonitorHelper.Copy_PerformanceMonitorData_Simple(ref _gpu_Perf_Data, temporary);
                });
            }
            else if (message.FuncType == 1)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    var temporary = JsonConvert.DeserializeObject<PerformanceMonitorData_Simple>(message.SendParameter as string);
                    PerformanceMonitorHelper.Copy_PerformanceMonitorData_Simple(ref _cpu_Perf_Data, temporary);
                });
            }
            else if (message.FuncType == 4)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    var temporary = JsonConvert.DeserializeObject<PerformanceMonitorData_Fan>(message.SendParameter as string);
                    PerformanceMonitorHelper.Copy_PerformanceMonitorData_Fan(ref _fan_Perf_Data, temporary);
                });
                //fan speed value X 100 gives the RPM
                var fanPercentageValue = _fan_Perf_Data.FanSpeed;
                // 0 and 128 both show zero. Above 128 the value is shown negative after removing
                // 128: for example 131 becomes 3 and shows "-300" with the RPM text, while 42
                // shows "4200".
                if (fanPercentageValue == 0 || fanPercentageValue == 128)
                {
                    FanLevelData = $"0 {Properties.Resources.Text_RPM}";
                }
                else if (fanPercentageValue > 128)
                {
                    fanPercentageValue -= 128;
                    FanLevelData = $"-{fanPercentageValue}00 {Properties.Resources.Text_RPM}";
                }
                else
                {
                    FanLevelData = $"{fanPercentageValue}00 {Properties.Resources.Text_RPM}";
                }
            }
            else if (message.FuncType == 10)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    var temporary = JsonConvert.DeserializeObject<PerformanceMonitorData_Temp>(message.SendParameter as string);
                    // Unlike the other types, the deserialized object replaces the field instead
                    // of being copied into it.
                    _irTempData = temporary;
                });
            }
        }

        #endregion pipe

        #region Performance Monitor.

        /// <summary>
        /// The sanity check runs as a fire-and-forget task. If the memory-integrity check passes,
        /// both notices are hidden; otherwise the performance-control notice is shown for
        /// power-aware support on this exact class, or the general one on notebooks without BIOS
        /// WMI support. In any other case they keep their current state.
        /// </summary>
        private void ValidateModule(bool isMsrDriverInstalled)
        {
            Task.Run(async () => { await PerformanceControlUtility.RunSanityCheck(isMsrDriverInstalled, SanityCheckVM); }).ConfigureAwait(false);
            if (PerformanceControlUtility.MemoryIntegrityCheck(isMsrDriverInstalled))
            {
                PerformanceControlMSFTMemoryIntegrity.IsVisible = false;
                MSFTMemoryIntegrity.MenuVisibility = false;
            }
            else if (IsPowerAwareSupported && GetType() == typeof(PerformanceControlViewModel))
            {
                PerformanceControlMSFTMemoryIntegrity.IsVisible = true;
                this.LogInfo("PerformanceControlMSFTMemoryIntegrity.IsVisible=true");
            }
            else if (!DeviceModel.IsDesktop && !BiosOCHelper.IsWmiSupport)
            {
                MSFTMemoryIntegrity.MenuVisibility = true;
                this.LogInfo("MSFTMemoryIntegrity.MenuVisibility=true");
            }
            // The driver-check control is collapsed when the MSR driver check passes and visible
            // otherwise, whatever happened above.
            HpReadHWDataCheckVM.ControlVisibility = PerformanceControlUtility.RunMsrDriverCheck(isMsrDriverInstalled) ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// GPU and CPU readings are always requested. Fan (notebook) or ambient (desktop) readings
        /// are requested only with software fan control, and IR (notebook) or module temperature
        /// (desktop) readings only with unleashed mode support.
        /// </summary>
        private void RegisterPerformanceMonitor()
        {
            PerformanceMonitorHelper.RegisterPerformanceMonitoring(true, _pipeServer_PerformanceMonitorName, PerformanceMonitorRegisterType.GPU_SIMPLE, 1000);
            PerformanceMonitorHelper.RegisterPerformanceMonitoring(true, _pipeServer_PerformanceMonitorName, PerformanceMonitorRegisterType.CPU_SIMPLE, 1000);
            if (PowerControlHelper.IsSwFanControlSupport)
            {
                PerformanceMonitorHelper.RegisterPerformanceMonitoring(true, _pipeServer_PerformanceMonitorName, DeviceModel.IsDesktop ? PerformanceMonitorRegisterType.AMBIENT_TEMP_DT : PerformanceMonitorRegisterType.FAN_NB, 1000);
            }
            if (PerformanceControlHelper.IsUnleashedModeSupport)
            {
                PerformanceMonitorHelper.RegisterPerformanceMonitoring(true, _pipeServer_PerformanceMonitorName, DeviceModel.IsDesktop ? PerformanceMonitorRegisterType.ModuleTemp3 : PerformanceMonitorRegisterType.IR_TEMP_NB, 1000);
            }
            // Refreshing once right away fills the tiles without waiting one second for the first
            // tick.
            SysInfoUpdater(null, null);
            _sysInfoTimer?.Start();
        }

        /// <summary>
        /// The timer is stopped before the registrations are removed so no tick runs while readings
        /// are being withdrawn.
        /// </summary>
        private void UnregisterPerformanceMonitor()
        {
            _sysInfoTimer?.Stop();
            PerformanceMonitorHelper.RegisterPerformanceMonitoring(false, _pipeServer_PerformanceMonitorName, PerformanceMonitorRegisterType.GPU_SIMPLE, 1000);
            PerformanceMonitorHelper.RegisterPerformanceMonitoring(false, _pipeServer_PerformanceMonitorName, PerformanceMonitorRegisterType.CPU_SIMPLE, 1000);
            if (PowerControlHelper.IsSwFanControlSupport)
            {
                PerformanceMonitorHelper.RegisterPerformanceMonitoring(false, _pipeServer_PerformanceMonitorName, DeviceModel.IsDesktop ? PerformanceMonitorRegisterType.AMBIENT_TEMP_DT : PerformanceMonitorRegisterType.FAN_NB, 1000);
            }
        }

        /// <summary>
        /// Sends the utility's validation result to the overlay as FuncType 21, with the boolean
        /// converted to text ("True" or "False").
        /// </summary>
        private async Task IsAvailableUpdateToOverlay()
        {
            var isAvailable = await PerformanceControlUtility.ValidateModule();
            this.LogInfo($"IsAvailableUpdateToOverlay, isAvailable = {isAvailable}");
            var rev = new PerseusRevMsg
            {
                FuncType = 21,
                SendParameter = isAvailable.ToString(),
            };
            // The overlay pipe name carries the session id, so only the overlay in this session
            // receives the message.
            SendPipeMessageToOverlay("IXVEVO.Omen.Overlay.Plugin.PerformanceControlPlugin" + Process.GetCurrentProcess().SessionId, rev);
        }
        /// <summary>
        /// A new client is made for each call. The existence check and send run on a background
        /// task and are not awaited, and when no server is listening nothing is sent.
        /// </summary>
        public void SendPipeMessageToOverlay(string pipeName, PerseusRevMsg message)
        {
            var pipePerformanceControlPlugin = new PipeClientV3(pipeName);
            Task.Run(() =>
            {
                if (pipePerformanceControlPlugin?.IsServerExist() == true)
                {
                    pipePerformanceControlPlugin.SendMsgAsync(message);
                }
            });
        }
        #endregion Performance Monitor.

        #region protected members

        /// <summary>
        /// Receives control commands through ReceivePipeMsg; it is started in the constructor.
        /// </summary>
        private IXVEVO.Omen.Core.Common.PipeUtility.PipeServerV2 _pipeServer;

        /// <summary>
        /// The single channel for saving modes and max fan, applying settings and asking the
        /// running fan control to reload.
        /// </summary>
        protected IXVEVO.Omen.PerformanceControlModule.Models.IFanControlModel _fanControlModel;

        /// <summary>
        ///     Gets or sets the gp u_ perf_ data.
        /// </summary>
        /// <value>The gp u_ perf_ data.</value>
        protected IXVEVO.Omen.Core.Common.PipeUtility.PerformanceMonitorData_Simple _gpu_Perf_Data;

        /// <summary>
        ///     Gets or sets the cp u_ perf_ data.
        /// </summary>
        /// <value>The cp u_ perf_ data.</value>
        protected IXVEVO.Omen.Core.Common.PipeUtility.PerformanceMonitorData_Simple _cpu_Perf_Data;

        /// <summary>
        ///     Gets or sets the fan_ perf_ data.
        /// </summary>
        /// <value>The fan_ perf_ data.</value>
        protected IXVEVO.Omen.Core.Common.PipeUtility.PerformanceMonitorData_Fan _fan_Perf_Data;

        /// <summary>
        /// Replaced whole by each FuncType 10 message.
        /// </summary>
        protected IXVEVO.Omen.Core.Common.PipeUtility.PerformanceMonitorData_Temp _irTempData;

        /// <summary>
        ///     The format string of ambient temperature.
        /// </summary>
        protected string _ambientTemp;

        /// <summary>
        ///     Pipe server for monitor performance.
        /// </summary>
        private IXVEVO.Omen.Core.Common.PipeUtility.PipeServer _pipeServer_PerformanceMonitor;
        /// <summary>
        /// Stays empty on an instance built with the parameterless constructor, since only the main
        /// constructor sets it.
        /// </summary>
        private string _pipeServer_PerformanceMonitorName = string.Empty;

        #endregion protected members
        #region Commands


        private string _fanLevelData;

        /// <summary>
        /// Set from fan readings (FuncType 4) in ReceiveMsg_PerformanceMonitor.
        /// </summary>
        public string FanLevelData
        {
            get
            {
                return _fanLevelData;
            }
            set
            {
                SetProperty(ref _fanLevelData, value);
            }
        }

        private string _fanCurveTemperature;

        /// <summary>
        /// Set by UpdateFanCurveTemperature on notebooks with software fan control.
        /// </summary>
        public string FanCurveTemperature
        {
            get
            {
                return _fanCurveTemperature;
            }
            set
            {
                SetProperty(ref _fanCurveTemperature, value);
            }
        }


        /// <summary>
        /// Checks exactly the buttons whose Mode equals settings.Mode and unchecks the rest, then
        /// syncs MaxFanMode without triggering a reload, and finally stores the settings for later
        /// clicks and eco calculations.
        /// </summary>
        private void UpdateSettings(PerformanceControlSettings settings)
        {
            foreach (var item in FanModeCollection)
            {
                item.MenuChecked = (item.Mode == settings.Mode);
            }
            UpdateMaxFanModeByProgram(settings.MaxFan);
            _currentSettings = settings;
        }

        #endregion Commands
        #region Private member
        /// <summary>
        /// Last settings received through UpdateSettings; OnFanModeClick, the MaxFanMode setter and
        /// the eco calculations read and write it.
        /// </summary>
        private PerformanceControlSettings _currentSettings;
        #endregion Private member
    }
}
