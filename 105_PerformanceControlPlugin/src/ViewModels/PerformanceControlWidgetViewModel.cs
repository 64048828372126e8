/*
 * Drives a performance-control overlay widget: it exposes brushes, opacities, visibilities,
 * temperature text and mode-button lists for the view to bind to, and it talks to other processes
 * over named pipes. The constructor loads the saved config synchronously and starts two static
 * pipe servers, one for mode and state updates and one for CPU/GPU temperature samples. A
 * background task then waits for the "PerformanceControlFg" pipe and keeps asking it for initial
 * data until ReceiveMsg handles the reply and sets the static _initialized flag. User choices go
 * back through SendPipeMessageOverlay, and the shared _updateStatusForUI flag keeps values that
 * arrived from the pipe from being sent back out.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Reflection;
using System.Windows.Controls;
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Common.PowerControl.Enum;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Core.Utilities.Enums;
using PerformanceControlPlugin.Model;
using static PerformanceControlPlugin.Model.FileHandler;
using System.Linq;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.FanControl.Enums;
using Microsoft.Win32;
using IXVEVO.Omen.Core.Model.DataStructure.Structs;
using System.Collections.ObjectModel;
using Newtonsoft.Json;
using log4net;
using Prism.Commands;
using Prism.Mvvm;
using System.Collections.Generic;
using PerformanceControlPlugin.Properties;
using PerformanceControlPlugin.Class;
using MenuItem = IXVEVO.Omen.Core.UI.Common.Models.MenuItem;

namespace PerformanceControlPlugin.ViewModels
{
    /// <summary>
    /// Prism's BindableBase provides SetProperty, which stores the new value and raises
    /// PropertyChanged only when the value differs from the old one under the default equality
    /// comparer.
    /// </summary>
    public class PerformanceControlWidgetViewModel : BindableBase
    {
        #region Property
        #region UI Constant

        /// <summary>
        /// Full opacity by default. TextTransparencyChanged keeps the disabled variant at half of
        /// this value.
        /// </summary>
        private double _textTransparency = 1;
        public double TextTransparency
        {
            get => _textTransparency;

            set
            {
                // For doubles, != is an exact comparison, so even a tiny difference in the
                // incoming value counts as a change.
                if (_textTransparency != value)
                    SetProperty(ref _textTransparency, value);
            }
        }

        /// <summary>
        /// The default 0.5 equals half of the default 1, which is the same ratio
        /// TextTransparencyChanged keeps later.
        /// </summary>
        private double _textTransparency_Disabled = 0.5;
        public double TextTransparency_Disabled
        {
            get => _textTransparency_Disabled;

            set
            {
                if (_textTransparency_Disabled != value)
                    SetProperty(ref _textTransparency_Disabled, value);
            }
        }

        /// <summary>
        /// UpdateBGOpacity copies this value onto every brush it rebuilds, so the whole widget
        /// background fades as one.
        /// </summary>
        private double _backgroundTransparency = 1;
        public double BackgroundTransparency
        {
            get => _backgroundTransparency;

            set
            {
                if (_backgroundTransparency != value)
                    SetProperty(ref _backgroundTransparency, value);
            }
        }

        /// <summary>
        /// BackgroundTransparencyChanged keeps this at half of BackgroundTransparency. For example,
        /// 0.8 gives 0.4.
        /// </summary>
        private double _backgroundTransparency_Disabled = 0.5;
        public double BackgroundTransparency_Disabled
        {
            get => _backgroundTransparency_Disabled;

            set
            {
                if (_backgroundTransparency_Disabled != value)
                    SetProperty(ref _backgroundTransparency_Disabled, value);
            }
        }

        /// <summary>
        /// Light gray default. Outside high-contrast themes, UpdateTextColor copies this brush into
        /// FanModeButton_Foreground_Selected.
        /// </summary>
        private Brush _textColor = new SolidColorBrush() { Color = System.Windows.Media.Color.FromRgb(238, 238, 238) };
        public Brush TextColor
        {
            get => _textColor;

            set
            {
                // Brushes are compared by reference, so assigning a new brush with an identical
                // color still counts as a change and notifies the view.
                if (_textColor != value)
                    SetProperty(ref _textColor, value);
            }
        }

        /// <summary>
        /// The constructor and the accessibility preference handler refresh this from
        /// SystemColors.WindowTextColor.
        /// </summary>
        private SolidColorBrush _windowTextColor = System.Windows.Media.Brushes.White;
        /// <summary>
        /// Outside DefaultTheme, this system highlight brush replaces the per-state temperature
        /// colors for both CPU and GPU text. The constructor and the accessibility handler refresh
        /// it.
        /// </summary>
        private SolidColorBrush _windowHighlightColor = System.Windows.Media.Brushes.White;
        /// <summary>
        /// Each UpdateBGOpacity call replaces this brush with a new one that carries the current
        /// background opacity.
        /// </summary>
        private Brush _widgetBorderColor = new SolidColorBrush() { Color = System.Windows.Media.Color.FromRgb(33, 33, 33) };
        public Brush WidgetBorderColor
        {
            get => _widgetBorderColor;

            set
            {
                // There is no explicit inequality guard here, so SetProperty alone decides whether
                // the view is notified.
                SetProperty(ref _widgetBorderColor, value);
            }
        }

        private Brush _widgetBackgroundColor = new SolidColorBrush() { Color = System.Windows.Media.Color.FromRgb(33, 33, 33) };
        public Brush WidgetBackgroundColor
        {
            get => _widgetBackgroundColor;

            set
            {
                SetProperty(ref _widgetBackgroundColor, value);
            }
        }

        /// <summary>
        /// UpdateBGOpacity recolors all four fan-mode button background and border brushes. In some
        /// themes it assigns the same brush instance to several of these properties.
        /// </summary>
        private Brush _fanModeButton_Background_Unselected = new SolidColorBrush() { Color = System.Windows.Media.Color.FromRgb(33, 33, 33) };
        public Brush FanModeButton_Background_Unselected
        {
            get => _fanModeButton_Background_Unselected;

            set
            {
                SetProperty(ref _fanModeButton_Background_Unselected, value);
            }
        }

        private Brush _fanModeButton_Background_Selected = new SolidColorBrush() { Color = System.Windows.Media.Color.FromRgb(33, 33, 33) };
        public Brush FanModeButton_Background_Selected
        {
            get => _fanModeButton_Background_Selected;

            set
            {
                SetProperty(ref _fanModeButton_Background_Selected, value);
            }
        }

        private Brush _fanModeButton_BorderBrush_Unselected = new SolidColorBrush() { Color = System.Windows.Media.Color.FromRgb(33, 33, 33) };
        public Brush FanModeButton_BorderBrush_Unselected
        {
            get => _fanModeButton_BorderBrush_Unselected;

            set
            {
                SetProperty(ref _fanModeButton_BorderBrush_Unselected, value);
            }
        }

        private Brush _fanModeButton_BorderBrush_Selected = new SolidColorBrush() { Color = System.Windows.Media.Color.FromRgb(33, 33, 33) };
        public Brush FanModeButton_BorderBrush_Selected
        {
            get => _fanModeButton_BorderBrush_Selected;

            set
            {
                SetProperty(ref _fanModeButton_BorderBrush_Selected, value);
            }
        }


        /// <summary>
        /// UpdateTextColor sets this selected-button foreground: the system window color in high
        /// contrast, and TextColor otherwise.
        /// </summary>
        private Brush _fanModeButton_Foreground_Selected = new SolidColorBrush() { Color = System.Windows.Media.Color.FromRgb(255, 255, 255) };
        public Brush FanModeButton_Foreground_Selected
        {
            get => _fanModeButton_Foreground_Selected;

            set
            {
                SetProperty(ref _fanModeButton_Foreground_Selected, value);
            }
        }

        /// <summary>
        /// The constructor sets this from the SHOWTEMPERATURE config entry. UpdateConfig changes it
        /// and re-registers the temperature monitors when it flips.
        /// </summary>
        private bool _isShowTemperature = true;
        public bool IsShowTemperature
        {
            get => _isShowTemperature;

            set
            {
                SetProperty(ref _isShowTemperature, value);
            }
        }

        /// <summary>
        /// Static and shared by every instance. In DefaultTheme, incoming samples are colored
        /// through the indexer, which throws KeyNotFoundException for any TemperatureState outside
        /// these four keys.
        /// </summary>
        public static readonly Dictionary<TemperatureState, SolidColorBrush> _temperatureColor = new Dictionary<TemperatureState, SolidColorBrush>
        {
            {TemperatureState.Unknown, new SolidColorBrush(Color.FromArgb(255, 238, 238, 238))},
            {TemperatureState.Normal, new SolidColorBrush(Color.FromArgb(255, 15, 250, 132))},
            {TemperatureState.Warning, new SolidColorBrush(Color.FromArgb(255, 255, 163, 56))},
            {TemperatureState.Overheating, new SolidColorBrush(Color.FromArgb(255, 249, 53, 15))},
        };

        /// <summary>
        /// Config entries as name/checked pairs. The constructor seeds them, UpdateConfig replaces
        /// them wholesale, ReadConfig reads them and SaveConfig writes them.
        /// </summary>
        private List<Config> _configs = new List<Config>();
        /// <summary>
        /// Used for the blocking config read in the constructor and for the fire-and-forget save in
        /// SaveConfig.
        /// </summary>
        private FileHandler _fh = new FileHandler();

        #endregion

        #region Pipe

        /// <summary>
        /// The servers are static and created only while null, so only the first instance in a
        /// process creates them. Their callbacks stay bound to that first instance's ReceiveMsg and
        /// ReceiveMsg_PerformanceMonitor.
        /// </summary>
        private static PipeServer _pipeServer = null;
        private static PipeServer _pipeServer_PerformanceMonitor = null;
        /// <summary>
        /// Every construction reassigns this. It is the pipe name passed to
        /// PerformanceMonitorHelper so the helper knows where to deliver CPU and GPU samples.
        /// </summary>
        private static String _pipeServer_PerformanceMonitorName = String.Empty;
        /// <summary>
        /// Created lazily on the first fan-mode click and then reused, because it is static, by
        /// every later click in the process.
        /// </summary>
        private static PipeClient _pipeOverlaySelector_GA = null;
        #endregion                  
             
        #region Get Status
       
        /// <summary>
        /// Becomes true once a GetInitData reply has been applied. This ends the constructor's
        /// resend loop and lets UpdateConfig run. Because it is static, a later instance's loop
        /// sends no request when it is already true.
        /// </summary>
        private static bool _initialized = false;
       
        /// <summary>
        /// True only while ReceiveMsg applies incoming values on the dispatcher. The setters for
        /// ThermalMode and CurrentLegacyFanMode, and OnFanModeClick, check it so those values are
        /// not sent back over the pipe.
        /// </summary>
        private static bool _updateStatusForUI = false;
        /// <summary>
        /// GetFanModeCollection builds this from the supported-mode list in the init data.
        /// ReceiveMsg updates each button's MenuChecked when the current mode changes.
        /// </summary>
        private ObservableCollection<FanModeButton<PerformanceMode>> _fanModeCollection;
        public ObservableCollection<FanModeButton<PerformanceMode>> FanModeCollection
        {
            get => _fanModeCollection;
            set => SetProperty(ref _fanModeCollection, value);
        }

        /// <summary>
        /// Set from incoming pipe messages and from button clicks. CheckIsThermalControlEnabled and
        /// HandleSpecialThermalControlMode read it, and OnThermalModeClick encodes it into each
        /// thermal command.
        /// </summary>
        private PerformanceMode _currentPerformanceMode;
        public PerformanceMode CurrentPerformanceMode
        {
            get => _currentPerformanceMode;
            set => SetProperty(ref _currentPerformanceMode, value);
        }

        /// <summary>
        /// While true, thermal control is reported as disabled except in the QuietNormalTurbo
        /// layout. Picking any non-Eco mode clears it.
        /// </summary>
        private bool _isAutoSwitchingToEcoMode;
        public bool IsAutoSwitchingToEcoMode
        {
            get => _isAutoSwitchingToEcoMode;
            set => SetProperty(ref _isAutoSwitchingToEcoMode, value);
        }

        /// <summary>
        /// True when the init data's SupportModeList contains UnleashIdle. Only then does
        /// HandleSpecialThermalControlMode switch between the MaxAuto and MaxAutoManual panels.
        /// </summary>
        private bool _isUnleashModeOnUI;
        public bool IsUnleashModeOnUI
        {
            get => _isUnleashModeOnUI;
            set => SetProperty(ref _isUnleashModeOnUI, value);
        }

        /// <summary>
        /// CheckIsThermalControlEnabled recomputes this after every incoming message and after
        /// every mode click.
        /// </summary>
        private bool _isThermalControlEnabled;
        public bool IsThermalControlEnabled
        {
            get => _isThermalControlEnabled;
            set => SetProperty(ref _isThermalControlEnabled, value);
        }

        /// <summary>
        /// There is one visibility flag per ThermalModeOnUI layout. The init data sets only the
        /// matching flag to Visible and never collapses the others. HandleSpecialThermalControlMode
        /// later toggles MaxAuto and MaxAutoManual.
        /// </summary>
        private Visibility _thermalControlVisibiligy_MaxAutoManual = Visibility.Collapsed;
        public Visibility ThermalControlVisibiligy_MaxAutoManual
        {
            get => _thermalControlVisibiligy_MaxAutoManual;
            set => SetProperty(ref _thermalControlVisibiligy_MaxAutoManual, value);
        }

        private Visibility _thermalControlVisibiligy_MaxAuto = Visibility.Collapsed;
        public Visibility ThermalControlVisibiligy_MaxAuto
        {
            get => _thermalControlVisibiligy_MaxAuto;
            set => SetProperty(ref _thermalControlVisibiligy_MaxAuto, value);
        }

        private Visibility _thermalControlVisibiligy_AutoManual = Visibility.Collapsed;
        public Visibility ThermalControlVisibiligy_AutoManual
        {
            get => _thermalControlVisibiligy_AutoManual;
            set => SetProperty(ref _thermalControlVisibiligy_AutoManual, value);
        }

        private Visibility _thermalControlVisibiligy_QuietNormalTurbo = Visibility.Collapsed;
        public Visibility ThermalControlVisibiligy_QuietNormalTurbo
        {
            get => _thermalControlVisibiligy_QuietNormalTurbo;
            set => SetProperty(ref _thermalControlVisibiligy_QuietNormalTurbo, value);
        }

        private Visibility _thermalControlVisibiligy_AutoOnly = Visibility.Collapsed;
        public Visibility ThermalControlVisibiligy_AutoOnly
        {
            get => _thermalControlVisibiligy_AutoOnly;
            set => SetProperty(ref _thermalControlVisibiligy_AutoOnly, value);
        }

        /// <summary>
        /// DataVisibility and MaskVisibility both start Collapsed. Every later write sets them as
        /// opposites, with the mask shown exactly when the data is hidden.
        /// </summary>
        private Visibility _dataVisibility = Visibility.Collapsed;
        public Visibility DataVisibility
        {
            get => _dataVisibility;

            set
            {
                SetProperty(ref _dataVisibility, value);
            }
        }

        private Visibility _maskVisibility = Visibility.Collapsed;
        public Visibility MaskVisibility
        {
            get => _maskVisibility;

            set
            {
                SetProperty(ref _maskVisibility, value);
            }
        }
       
        /// <summary>
        /// The default is Turbo. SetProperty's result is ignored, so assigning the same mode again
        /// still calls OnThermalModeClick and sends a command unless _updateStatusForUI is set.
        /// </summary>
        private ThermalControl _thermalMode = ThermalControl.Turbo;
        public ThermalControl ThermalMode
        {
            get => _thermalMode;
            set
            {
                SetProperty(ref _thermalMode, value);
                // Update the pipeline
                OnThermalModeClick(_thermalMode);
            }
        }

        /// <summary>
        /// Like ThermalMode, any assignment forwards to OnLegacyFanModeClick, even one that does
        /// not change the value.
        /// </summary>
        private FanMode _currentLegacyFanMode = FanMode.Normal;
        public FanMode CurrentLegacyFanMode
        {
            get => _currentLegacyFanMode;
            set
            {
                SetProperty(ref _currentLegacyFanMode, value);

                // Update the pipeline
                OnLegacyFanModeClick(CurrentLegacyFanMode);
            }
        }

        /// <summary>
        /// Comes from the init data's IsExtremeModeUnlock. GetFanModeCollection passes it as the
        /// Extreme button's enabled state.
        /// </summary>
        private bool _isExtremeModeEnabled;
        public bool IsExtremeModeEnabled
        {
            get => _isExtremeModeEnabled;
            set => SetProperty(ref _isExtremeModeEnabled, value);
        }

        /// <summary>
        /// Selects the branch in CheckIsThermalControlEnabled. In OnFanModeClick it decides whether
        /// choosing Performance or Extreme forces the legacy fan mode to Turbo.
        /// </summary>
        private ThermalModeOnUI _currentThermalModeOnUI;
        public ThermalModeOnUI CurrentThermalModeOnUI
        {
            get => _currentThermalModeOnUI;
            set
            {
                SetProperty(ref _currentThermalModeOnUI, value);
            }
        }

        /// <summary>
        /// Shows "--" until the first GPU sample arrives on the monitor pipe.
        /// </summary>
        private string _gpu_Temperature_Text = string.Empty;
        public string GPU_Temperature_Text
        {
            get => _gpu_Temperature_Text;

            set
            {
                SetProperty(ref _gpu_Temperature_Text, value);
            }
        }

        /// <summary>
        /// The initial brush is replaced in the constructor according to the theme. Each GPU sample
        /// then replaces it again.
        /// </summary>
        private SolidColorBrush _gpu_Temperature_Color = new SolidColorBrush(Colors.White);
        public SolidColorBrush GPU_Temperature_Color
        {
            get => _gpu_Temperature_Color;

            set
            {
                SetProperty(ref _gpu_Temperature_Color, value);
            }
        }

        /// <summary>
        /// Shows "--" until the first CPU sample arrives on the monitor pipe.
        /// </summary>
        private string _cpu_Temperature_Text = string.Empty;
        public string CPU_Temperature_Text
        {
            get => _cpu_Temperature_Text;

            set
            {
                SetProperty(ref _cpu_Temperature_Text, value);
            }
        }

        /// <summary>
        /// Chosen the same way as the GPU color: from the per-state map in DefaultTheme, and the
        /// system highlight brush otherwise.
        /// </summary>
        private SolidColorBrush _cpu_Temperature_Color = new SolidColorBrush(Colors.White);
        public SolidColorBrush CPU_Temperature_Color
        {
            get => _cpu_Temperature_Color;

            set
            {
                SetProperty(ref _cpu_Temperature_Color, value);
            }
        }
        #endregion
 
        #region Theme

        /// <summary>
        /// ApplyTheme refreshes CurrentTheme. The view model calls it in the constructor and on
        /// accessibility preference changes, then checks it to choose between fixed colors and
        /// system colors.
        /// </summary>
        private ThemeSelector _theme = new ThemeSelector();

        #endregion

        /// <summary>
        /// The constructor loads this from the NormalStyle.xaml pack URI.
        /// </summary>
        private ResourceDictionary _styleResource = null;
        private static readonly log4net.ILog _log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Pack URIs for the mode-button icons. The Unleash pair points at the same image files as
        /// the Extreme pair.
        /// </summary>
        protected const string ECO_MODE_SELECTED_IMG = "/PerformanceControlPlugin;component/Resources/Images/Normal/icon-ECO-selected.png";
        protected const string ECO_MODE_UNSELECTED_IMG = "/PerformanceControlPlugin;component/Resources/Images/Normal/icon-ECO-unselected.png";
        protected const string DEFAULT_MODE_SELECTED_IMG = "/PerformanceControlPlugin;component/Resources/Images/Normal/icon-default-selected.png";
        protected const string DEFAULT_MODE_UNSELECTED_IMG = "/PerformanceControlPlugin;component/Resources/Images/Normal/icon-default-unselected.png";
        protected const string PERFORMANCE_MODE_SELECTED_IMG = "/PerformanceControlPlugin;component/Resources/Images/Normal/icon-performance-selected.png";
        protected const string PERFORMANCE_MODE_UNSELECTED_IMG = "/PerformanceControlPlugin;component/Resources/Images/Normal/icon-performance-unselected.png";
        protected const string QUIET_MODE_SELECTED_IMG = "/PerformanceControlPlugin;component/Resources/Images/Normal/icon-quiet-selected.png";
        protected const string QUIET_MODE_UNSELECTED_IMG = "/PerformanceControlPlugin;component/Resources/Images/Normal/icon-quiet-unselected.png";
        protected const string EXTREME_MODE_SELECTED_IMG = "/PerformanceControlPlugin;component/Resources/Images/Normal/icon-extreme-selected.png";
        protected const string EXTREME_MODE_UNSELECTED_IMG = "/PerformanceControlPlugin;component/Resources/Images/Normal/icon-extreme-unselected.png";
        protected const string COOL_MODE_SELECTED_IMG = "/PerformanceControlPlugin;component/Resources/Images/Normal/icon-cool-selected.png";
        protected const string COOL_MODE_UNSELECTED_IMG = "/PerformanceControlPlugin;component/Resources/Images/Normal/icon-cool-unselected.png";
        protected const string UNLEASH_MODE_SELECTED_IMG = "/PerformanceControlPlugin;component/Resources/Images/Normal/icon-extreme-selected.png";
        protected const string UNLEASH_MODE_UNSELECTED_IMG = "/PerformanceControlPlugin;component/Resources/Images/Normal/icon-extreme-unselected.png";

        // Constant
        private const string SHOWTEMPERATURE = "SHOWTEMPERATURE";

        #endregion

        #region Ctor
        /// <summary>
        /// Blocks until the config file has been read. It then starts the background handshake with
        /// the foreground pipe without waiting for it to finish.
        /// </summary>
        public PerformanceControlWidgetViewModel()
        {
            // The relative pack URI resolves against the PerformanceControlPlugin assembly's
            // component resources.
            _styleResource = new ResourceDictionary { Source = new Uri("/PerformanceControlPlugin;component/Styles/NormalStyle.xaml", UriKind.RelativeOrAbsolute) };

            // Init Server
            if (_pipeServer is null)
            {
                // Appending the process session id gives each Windows session its own pipe name.
                // Incoming messages are routed to ReceiveMsg.
                _pipeServer = new PipeServerV3(@"IXVEVO.Omen.Overlay.Plugin.PerformanceControlPlugin" + System.Diagnostics.Process.GetCurrentProcess().SessionId,
                                                            ReceiveMsg);
                _pipeServer.StartServer();
            }

            // Init PerformanceMonitor
            _pipeServer_PerformanceMonitorName = @"IXVEVO.Omen.Overlay.PerformanceControl.PerformanceMonitor" + System.Diagnostics.Process.GetCurrentProcess().SessionId.ToString();
            // This server receives temperature samples at the session-specific name set just
            // above. ReceiveMsg_PerformanceMonitor handles them.
            if (_pipeServer_PerformanceMonitor is null)
            {
                _pipeServer_PerformanceMonitor = new PipeServerV3(_pipeServer_PerformanceMonitorName, ReceiveMsg_PerformanceMonitor);
                _pipeServer_PerformanceMonitor.StartServer();
            }

            // Config 
            Task<List<Config>> Task_LoadConfig = Task.Run(async () =>
            {
                // The read runs on the thread pool with ConfigureAwait(false), so the blocking
                // Wait below has no captured synchronization context to deadlock against.
                return await _fh.ReadConfigFile().ConfigureAwait(false);
            });
            Task_LoadConfig.Wait();
            // When the file yields no entries, a default SHOWTEMPERATURE=true entry is created. It
            // stays in memory and is written only when SaveConfig is called.
            if (Task_LoadConfig.Result.Count <= 0)
            {
                Config temperatureConfig = new Config
                {
                    Name = SHOWTEMPERATURE,
                    Checked = true,
                };
                _configs.Add(temperatureConfig);

                IsShowTemperature = true;
            }
            else
            {
                _configs = Task_LoadConfig.Result;
                // If the key is missing, IsShowTemperature keeps its default of true. An entry
                // whose Name is null makes Equals throw NullReferenceException.
                Config temperatureConfig = _configs.Where(x => x.Name.Equals(SHOWTEMPERATURE)).FirstOrDefault();
                if (temperatureConfig != null)
                    IsShowTemperature = temperatureConfig.Checked;
            }

            // Set Initial Constant
            _theme.ApplyTheme();
            // These system brushes are read after ApplyTheme so they match the theme that is now
            // active.
            _windowTextColor = new SolidColorBrush { Color = SystemColors.WindowTextColor };
            _windowHighlightColor = new SolidColorBrush { Color = SystemColors.HighlightColor };

            // Set Initial Temperature Text Color            
            GPU_Temperature_Text = "--";
            // In DefaultTheme the placeholder uses the Unknown state's light gray. Any other theme
            // uses the system highlight brush.
            GPU_Temperature_Color = _theme.CurrentTheme == ThemesEnum.DefaultTheme ? _temperatureColor[TemperatureState.Unknown] : _windowHighlightColor;

            // Set Initial Temperature Text Color            
            CPU_Temperature_Text = "--";
            CPU_Temperature_Color = _theme.CurrentTheme == ThemesEnum.DefaultTheme ? _temperatureColor[TemperatureState.Unknown] : _windowHighlightColor;

            // Eco auto-switching starts off until a HPPerfOC_GetIsAutoSwitchingToEco message says
            // otherwise.
            IsAutoSwitchingToEcoMode = false;     

            // Event
            SystemEvents.UserPreferenceChanged += SystemEvents_UserPreferenceChanged;

            // The handshake runs off the constructor's thread and marshals every visibility change
            // back through the dispatcher.
            Task.Run(async () =>
            {
                // Waits briefly before the first existence check on the foreground pipe.
                await Task.Delay(100);

                // Send Msg to Fg Side
                PerseusRevMsg message = new PerseusRevMsg
                {
                    SendParameter = new PerformanceControlMsg
                    {
                        Command = (int)PipeOpCode.HPPerfOC_GetInitData,
                        Data = ""
                    }
                };
                // A single client is reused for every init request in the loop below.
                PipeClientV2 pipePerformanceControlPlugin = new PipeClientV2(@"PerformanceControlFg" + System.Diagnostics.Process.GetCurrentProcess().SessionId);
                // Every 2 seconds while the foreground server is absent, the mask is shown and the
                // data hidden. This loop never ends if the server never appears.
                while (!pipePerformanceControlPlugin.IsServerExist())
                {
                    // Masking
                    await Task.Delay(2000);
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        MaskVisibility = Visibility.Visible;
                        DataVisibility = Visibility.Collapsed;
                    });
                    continue;
                }
                // Once the server exists, the data panel becomes visible even before any init data
                // has arrived.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    MaskVisibility = Visibility.Collapsed;
                    DataVisibility = Visibility.Visible;
                });

                // The same GetInitData message is resent every 5 seconds until ReceiveMsg sets
                // _initialized. The reply arrives on the server pipe, not through this client.
                while (!_initialized)
                {
                    // Get Init Data
                    await pipePerformanceControlPlugin.SendMsgAsync(message);
                    await Task.Delay(5000);
                }
            });
        }
        #endregion
        #region Functions

        /// <summary>
        /// Unregisters CPU and GPU temperature sampling so the helper stops sending data to this
        /// pipe.
        /// </summary>
        public void Close()
        {
            RegisterMonitors(false);
        }

        /// <summary>
        /// The disabled background is half the normal value, for example 0.6 becomes 0.3. All
        /// background brushes are then rebuilt with the new opacity.
        /// </summary>
        public void BackgroundTransparencyChanged(double transparency)
        {
            BackgroundTransparency = transparency;
            BackgroundTransparency_Disabled = transparency / 2;
            UpdateBGOpacity();
        }

        /// <summary>
        /// The disabled text opacity is half the normal value, for example 1 becomes 0.5.
        /// </summary>
        public void TextTransparencyChanged(double transparency)
        {
            TextTransparency = transparency;
            TextTransparency_Disabled = transparency / 2;
            UpdateTextOpacity();
        }

        /// <summary>
        /// Convert.ToByte throws OverflowException for any channel outside 0 to 255. For example, r
        /// = 256 fails before any brush is created.
        /// </summary>
        public void TextColorChanged(int r, int g, int b)
        {
            TextColor = new SolidColorBrush
            {
                Color = Color.FromRgb(
                Convert.ToByte(r),
                Convert.ToByte(g),
                Convert.ToByte(b))
            };

            // Pushes the new color onto the selected fan-mode button's foreground, unless a
            // high-contrast theme overrides it.
            UpdateTextColor();
        }


        private void UpdateTextOpacity()
        {
        }

        /// <summary>
        /// Builds new brushes on every call, each with Opacity = BackgroundTransparency.
        /// High-contrast themes take system colors and other themes use fixed grays. Inside each
        /// block, one brush instance is shared by several properties.
        /// </summary>
        private void UpdateBGOpacity()
        {
            if (_theme.CurrentTheme == ThemesEnum.HighContrastDarkTheme || _theme.CurrentTheme == ThemesEnum.HighContrastLightTheme)
            {
                {
                    // The widget background and the unselected button background share this
                    // window-color brush.
                    SolidColorBrush temp = new SolidColorBrush { Color = SystemColors.WindowColor };
                    temp.Opacity = BackgroundTransparency;
                    var solidColorBrush8 = temp;
                    Brush colorDefaultBrush2 = solidColorBrush8;
                    WidgetBackgroundColor = solidColorBrush8;
                    FanModeButton_Background_Unselected = colorDefaultBrush2;
                }

                {
                    // In high contrast, the border uses the system window-text color so it stands
                    // out from the window-color background.
                    SolidColorBrush temp = new SolidColorBrush { Color = SystemColors.WindowTextColor };
                    temp.Opacity = BackgroundTransparency;
                    WidgetBorderColor = temp;
                }

                {
                    // One highlight brush serves as both border colors and as the selected button
                    // background.
                    SolidColorBrush temp = new SolidColorBrush { Color = SystemColors.HighlightColor };
                    temp.Opacity = BackgroundTransparency;
                    var solidColorBrush8 = temp;
                    Brush highLightBrush = solidColorBrush8;
                    FanModeButton_BorderBrush_Unselected = solidColorBrush8;
                    FanModeButton_BorderBrush_Selected = highLightBrush;
                    FanModeButton_Background_Selected = highLightBrush;
                }
            }
            else
            {
                {
                    // Outside high contrast, the widget background and its border share one dark
                    // brush.
                    SolidColorBrush temp = new SolidColorBrush { Color = System.Windows.Media.Color.FromRgb(33, 33, 33) };
                    temp.Opacity = BackgroundTransparency;
                    var solidColorBrush8 = temp;
                    Brush colorDefaultBrush = solidColorBrush8;
                    WidgetBackgroundColor = solidColorBrush8;
                    WidgetBorderColor = colorDefaultBrush;
                }

                {
                    // A light border marks the selected button against the dark backgrounds.
                    SolidColorBrush temp = new SolidColorBrush { Color = System.Windows.Media.Color.FromRgb(238, 238, 238) };
                    temp.Opacity = BackgroundTransparency;
                    FanModeButton_BorderBrush_Selected = temp;
                }

                {
                    // A slightly darker gray (24,24,24) serves as the unselected border and as
                    // both button backgrounds.
                    SolidColorBrush temp = new SolidColorBrush { Color = System.Windows.Media.Color.FromRgb(24, 24, 24) };
                    temp.Opacity = BackgroundTransparency;
                    var solidColorBrush8 = temp;
                    Brush grayBrush = solidColorBrush8;
                    FanModeButton_BorderBrush_Unselected = solidColorBrush8;
                    FanModeButton_Background_Selected = grayBrush;
                    FanModeButton_Background_Unselected = grayBrush;
                }
            }
        }

        /// <summary>
        /// In high-contrast themes the selected foreground is the system window color, whatever
        /// TextColor the user chose. Only TextColorChanged calls this method.
        /// </summary>
        private void UpdateTextColor()
        {
            if (_theme.CurrentTheme == ThemesEnum.HighContrastDarkTheme || _theme.CurrentTheme == ThemesEnum.HighContrastLightTheme)
            {
                {
                    SolidColorBrush temp = new SolidColorBrush { Color = SystemColors.WindowColor };
                    var solidColorBrush8 = temp;
                    Brush colorDefaultBrush2 = solidColorBrush8;
                    FanModeButton_Foreground_Selected = solidColorBrush8;
                }

 
            }
            else
            {
                FanModeButton_Foreground_Selected = TextColor;
            }
        }

        /// <summary>
        /// Reads static flags on the PerformanceControlPlugin class. Sampling is registered when
        /// the widget is open and either activated or locked, and temperatures are shown. It is
        /// unregistered when the widget is closed or neither activated nor locked. When the widget
        /// is open but temperatures are hidden, nothing is done.
        /// </summary>
        public void WidgetStatusChanged()
        {
            if (!PerformanceControlPlugin._closed && (PerformanceControlPlugin._activated || PerformanceControlPlugin._locked))
            {
                if (IsShowTemperature)
                {
                    RegisterMonitors(true);
                }
            }
            else
            {
                RegisterMonitors(false);
            }
        }

        /// <summary>
        /// Only Accessibility-category changes are handled. They refresh the theme, the system
        /// brushes and the background brushes. The temperature colors change only when the next
        /// sample arrives.
        /// </summary>
        private void SystemEvents_UserPreferenceChanged(object b, UserPreferenceChangedEventArgs userPreferenceChangedEventArgs)
        {
            if (userPreferenceChangedEventArgs.Category == UserPreferenceCategory.Accessibility)
            {
                _theme.ApplyTheme();
                _windowTextColor = new SolidColorBrush { Color = SystemColors.WindowTextColor };
                _windowHighlightColor = new SolidColorBrush { Color = SystemColors.HighlightColor };
                UpdateBGOpacity();
            }
        }

        /// <summary>
        /// Copies the config into a dictionary, and the first entry wins when names repeat. For
        /// example, SHOWTEMPERATURE=true followed by SHOWTEMPERATURE=false gives true.
        /// </summary>
        public Dictionary<string, bool> ReadConfig()
        {
            Dictionary<string, bool> dirConfig = new Dictionary<string, bool>();
            foreach (var config in _configs)
            {
                if (!dirConfig.ContainsKey(config.Name))
                {
                    dirConfig.Add(config.Name, config.Checked);
                }
            }
            return dirConfig;
        }

        /// <summary>
        /// Fire-and-forget: the caller returns at once, and a failure inside SaveConfigFile is not
        /// reported back to it.
        /// </summary>
        public void SaveConfig()
        {
            // Save config
            Task.Run(async () =>
            {
                await _fh.SaveConfigFile(_configs);
            });
        }

        /// <summary>
        /// Replaces the in-memory config and, if the show-temperature setting flips, re-registers
        /// the monitors. It is ignored before the init data has been applied.
        /// </summary>
        public void UpdateConfig(Dictionary<string, bool> newConfig)
        {
            if (!_initialized)
            {
                return;
            }
            // An empty dictionary leaves the existing config untouched instead of clearing it.
            if (newConfig.Count <= 0)
            {
                return;
            }
            // The old value is kept so the monitors are re-registered only when the setting
            // actually changes.
            var _tempShowTemperature = IsShowTemperature;
            // The list is rebuilt from newConfig alone, so any key not in newConfig is dropped.
            _configs.Clear();
            foreach (KeyValuePair<string, bool> kvp in newConfig)
            {
                // IsShowTemperature changes only when newConfig contains the SHOWTEMPERATURE key.
                // Otherwise it keeps its old value.
                if (kvp.Key.Equals(SHOWTEMPERATURE)) { IsShowTemperature = kvp.Value; }
                try
                {
                    Config tmpConfig = new Config
                    {
                        Name = kvp.Key,
                        Checked = kvp.Value
                    };
                    _configs.Add(tmpConfig);
                }
                catch { }
            }

            // For example, a change from true to false unregisters both monitors and a change from
            // false to true registers them, whatever WidgetStatusChanged last decided.
            if (_tempShowTemperature != IsShowTemperature)
            {
                RegisterMonitors(IsShowTemperature);
            }
        }

        /// <summary>
        /// Registers or unregisters GPU and CPU monitoring with the same pipe name and the same
        /// 1000 argument. GPU is always handled before CPU.
        /// </summary>
        private void RegisterMonitors(bool setReg)
        {
            PerformanceMonitorHelper.RegisterPerformanceMonitoring(setReg, _pipeServer_PerformanceMonitorName, PerformanceMonitorRegisterType.GPU, 1000);
            PerformanceMonitorHelper.RegisterPerformanceMonitoring(setReg, _pipeServer_PerformanceMonitorName, PerformanceMonitorRegisterType.CPU, 1000);
        }

        /// <summary>
        /// Deserializes the JSON string payload into a PerformanceMonitorData_Simple on the
        /// dispatcher. FuncTypes other than the GPU and CPU data opcodes are ignored.
        /// </summary>
        private void ReceiveMsg_PerformanceMonitor(object obj)
        {
            var message = (PerseusRevMsg)obj;
            if (message.FuncType == (int)PipeOpCode.Perf_OPCode_EnableDataGPU)
            {
                // Invoke is synchronous, so the pipe callback waits until the UI properties have
                // been updated.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    var data = JsonConvert.DeserializeObject<PerformanceMonitorData_Simple>(message.SendParameter as string);
                    GPU_Temperature_Text = data.TemperatureString;
                    // In DefaultTheme the color comes from the state map, for example Warning
                    // gives orange. Any other theme always uses the system highlight brush.
                    GPU_Temperature_Color = _theme.CurrentTheme == ThemesEnum.DefaultTheme ? _temperatureColor[data.TemperatureState] : _windowHighlightColor;
                });
            }
            else if (message.FuncType == (int)PipeOpCode.Perf_OPCode_EnableDataCPU)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    var data = JsonConvert.DeserializeObject<PerformanceMonitorData_Simple>(message.SendParameter as string);
                    CPU_Temperature_Text = data.TemperatureString;
                    // Same rule as the GPU branch, applied to the CPU text and color.
                    CPU_Temperature_Color = _theme.CurrentTheme == ThemesEnum.DefaultTheme ? _temperatureColor[data.TemperatureState] : _windowHighlightColor;
                });
            }
        }

        /// <summary>
        /// Applies each state message from the foreground process on the dispatcher.
        /// _updateStatusForUI is set for the whole block so setters triggered here do not send the
        /// values back.
        /// </summary>
        private void ReceiveMsg(object obj)
        {
            var data = (PerseusRevMsg)obj;

            Application.Current.Dispatcher.Invoke(() =>
            {
                // Update Status for UI
                _updateStatusForUI = true;

                switch ((PipeOpCode)data.FuncType)
                {
                    case PipeOpCode.HPPerfOC_GetCurrentMode:
                        // The string payload is parsed as an int and cast, for example "2" becomes
                        // PerformanceMode value 2. Each button's MenuChecked is then set to
                        // whether its Mode matches. Default and Balanced both carry
                        // PerformanceMode.Default, so both are checked together if both are
                        // present.
                        CurrentPerformanceMode = (PerformanceMode)Convert.ToInt32(data.SendParameter.ToString());
                        if (FanModeCollection != null && FanModeCollection.Count > 0)
                        {
                            foreach (var fanMode in FanModeCollection)
                            {
                                fanMode.MenuChecked = (fanMode.Mode == CurrentPerformanceMode) ? true : false;
                            }
                        }
                        break;
                    case PipeOpCode.HPPerfOC_GetIsAutoSwitchingToEco:
                        // Convert.ToBoolean accepts "True" or "False" in any letter case. Any
                        // other text throws FormatException, which propagates out of the
                        // dispatcher call.
                        IsAutoSwitchingToEcoMode = Convert.ToBoolean(data.SendParameter.ToString());
                        break;
                    case PipeOpCode.HPPerfOC_GetCurrentThermalMode:
                        // The ThermalMode setter calls OnThermalModeClick, which sends nothing
                        // here because _updateStatusForUI is true.
                        ThermalMode = (ThermalControl)Convert.ToInt32(data.SendParameter.ToString());
                        break;
                    case PipeOpCode.HPPerfOC_GetCurrentLegacyFanMode:
                        // As with ThermalMode, the setter's send is suppressed while the flag is
                        // set.
                        CurrentLegacyFanMode = (FanMode)Convert.ToInt32(data.SendParameter.ToString());
                        break;
                    case PipeOpCode.HPPerfOC_UpdateVisibility:
                        // Unlike the other cases, a bad payload here is swallowed and the
                        // visibilities stay unchanged.
                        try
                        {
                            var isAvalalbe = Convert.ToBoolean(data.SendParameter.ToString());
                            // This is already running on the dispatcher thread, so this nested
                            // Invoke executes inline.
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                DataVisibility = isAvalalbe ? Visibility.Visible : Visibility.Collapsed;
                                MaskVisibility = isAvalalbe ? Visibility.Collapsed : Visibility.Visible;
                            });
                        }
                        catch { }
                        break;
                    case PipeOpCode.HPPerfOC_GetInitData:
                        // Only the first init reply is applied. Later GetInitData replies fall
                        // through to the common recomputation below.
                        if (!_initialized)
                        {
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                // Runs inline on the dispatcher thread. The payload must be a JSON
                                // string; the as cast gives null for any other type.
                                var initData = JsonConvert.DeserializeObject<PerformanceControlInitial>(data.SendParameter as string);
                                #region Update
                                CurrentPerformanceMode = initData.CurrentMode;
                                IsExtremeModeEnabled = initData.IsExtremeModeUnlock;
                                // The setter's call to OnThermalModeClick is suppressed by
                                // _updateStatusForUI, so the initial thermal mode is not echoed
                                // back.
                                ThermalMode = initData.CurrentThermalMode;
                                // UnleashIdle support is recorded before
                                // HandleSpecialThermalControlMode runs at the end of ReceiveMsg.
                                IsUnleashModeOnUI = initData.SupportModeList.Contains(PerformanceModeOnUI.UnleashIdle);
                                CurrentLegacyFanMode = initData.CurrentLegacyFanMode;
                                CurrentThermalModeOnUI = initData.ThermalModeUIType;
                                DataVisibility = initData.IsAvalalbe ? Visibility.Visible : Visibility.Collapsed;
                                MaskVisibility = initData.IsAvalalbe ? Visibility.Collapsed : Visibility.Visible;

                                // FanMode Buttons
                                FanModeCollection = GetFanModeCollection(initData.SupportModeList);

                                // Thermal Control Panel
                                switch (initData.ThermalModeUIType)
                                {
                                    // Only the panel that matches the reported layout is made
                                    // visible. An unrecognized layout leaves every panel
                                    // collapsed.
                                    case ThermalModeOnUI.MAX_AutoManual:
                                        ThermalControlVisibiligy_MaxAutoManual = Visibility.Visible;
                                        break;
                                    case ThermalModeOnUI.MAX_Auto:
                                        ThermalControlVisibiligy_MaxAuto = Visibility.Visible;
                                        break;
                                    case ThermalModeOnUI.AutoManual:
                                        ThermalControlVisibiligy_AutoManual = Visibility.Visible;
                                        break;
                                    case ThermalModeOnUI.QuietNormalTurbo:
                                        ThermalControlVisibiligy_QuietNormalTurbo = Visibility.Visible;
                                        break;
                                    case ThermalModeOnUI.AutoOnly:
                                        ThermalControlVisibiligy_AutoOnly = Visibility.Visible;
                                        break;
                                    default:
                                        break;
                                }

                                // Computed here so the log line shows it. It is recomputed again
                                // after the switch for every message.
                                IsThermalControlEnabled = CheckIsThermalControlEnabled();
                                #endregion
                                // Logs the applied init values, then each supported mode, for
                                // troubleshooting.
                                _log.Info($"ReceiveMsg() : Initailization - CurrentPerformanceMode={CurrentPerformanceMode}, IsExtremeModeEnabled={IsExtremeModeEnabled}, ThermalMode={ThermalMode}, CurrentThermalModeOnUI={CurrentThermalModeOnUI}, CurrentLegacyFanMode={CurrentLegacyFanMode}, IsThermalControlEnabled={IsThermalControlEnabled}, IsAvalalbe={initData.IsAvalalbe}, IsUnleashModeOnUI={IsUnleashModeOnUI}");
                                _log.Info($"ReceiveMsg() : Initailization - SupportModeList.Count={initData.SupportModeList.Count}");
                                foreach (PerformanceModeOnUI performanceModeOnUI in initData.SupportModeList)
                                {
                                    _log.Info($"ReceiveMsg() : Initailization - SupportModeList: {performanceModeOnUI.ToString()}");
                                }

                                Task.Delay(10);                                
                            });
                            // Set after the nested Invoke has finished. This stops the
                            // constructor's resend loop and allows UpdateConfig to run.
                            _initialized = true;
                        }
                        break;
                }

                // Every message ends by recomputing thermal-control availability and the
                // Unleash-dependent panel visibility from the current state.
                IsThermalControlEnabled = CheckIsThermalControlEnabled();
                HandleSpecialThermalControlMode();

                Task.Delay(30);
                // Every step above runs synchronously on the dispatcher, so every setter triggered
                // by this message saw the flag as true before it is cleared here.
                _updateStatusForUI = false;
            });
        }

        /// <summary>
        /// Builds all eight candidate buttons, then adds them in the order given by supportModes.
        /// Unknown entries are skipped, and a repeated entry adds the same button instance twice.
        /// It is virtual, so a subclass can supply a different list.
        /// </summary>
        public virtual ObservableCollection<FanModeButton<PerformanceMode>> GetFanModeCollection(List<PerformanceModeOnUI> supportModes)
        {
            // Bind RadioButton command
            FanModeButton<PerformanceMode> ecoModeConfig = CreateFanModeButton(PerformanceMode.Eco,
                                                                              PerformanceMode.Eco.Equals(CurrentPerformanceMode),
                                                                              Resources.Text_Eco,
                                                                              Resources.Text_Eco,
                                                                              ECO_MODE_UNSELECTED_IMG,
                                                                              ECO_MODE_SELECTED_IMG,
                                                                              "",
                                                                              "Eco",
                                                                              "FanModeBtnGroupName",
                                                                              true,
                                                                              "EcoModeButton",
                                                                              Application.Current.Resources["PerformanceControlOverlay_PerformanceControlFanModeSubMenuTextBlock"] as Style);

            FanModeButton<PerformanceMode> defaultModeConfig = CreateFanModeButton(PerformanceMode.Default,
                                                                                   PerformanceMode.Default.Equals(CurrentPerformanceMode),
                                                                                   Resources.Text_Default,
                                                                                   Resources.Text_Default,
                                                                                   DEFAULT_MODE_UNSELECTED_IMG,
                                                                                   DEFAULT_MODE_SELECTED_IMG,
                                                                                   "",
                                                                                   "Default",
                                                                                   "FanModeBtnGroupName",
                                                                                   true,
                                                                                   "DefaultModeButton",
                                                                                   Application.Current.Resources["PerformanceControlOverlay_PerformanceControlFanModeSubMenuTextBlock"] as Style);

            // Balanced uses the same PerformanceMode.Default as the Default button and differs
            // only in its label, icon pair and automation id.
            FanModeButton<PerformanceMode> balancedModeConfig = CreateFanModeButton(PerformanceMode.Default,
                                                                                    PerformanceMode.Default.Equals(CurrentPerformanceMode),
                                                                                    Resources.Text_Balanced,
                                                                                    Resources.Text_Balanced,
                                                                                    DEFAULT_MODE_UNSELECTED_IMG,
                                                                                    DEFAULT_MODE_SELECTED_IMG,
                                                                                    "",
                                                                                    "Balanced",
                                                                                    "FanModeBtnGroupName",
                                                                                    true,
                                                                                    "BalancedModeButton",
                                                                                    Application.Current.Resources["PerformanceControlOverlay_PerformanceControlFanModeSubMenuTextBlock"] as Style);

            FanModeButton<PerformanceMode> performanceModeConfig = CreateFanModeButton(PerformanceMode.Performance,
                                                                                       PerformanceMode.Performance.Equals(CurrentPerformanceMode),
                                                                                       Resources.Text_Performance,
                                                                                       Resources.Text_Performance,
                                                                                       PERFORMANCE_MODE_UNSELECTED_IMG,
                                                                                       PERFORMANCE_MODE_SELECTED_IMG,
                                                                                       "",
                                                                                       "Performance",
                                                                                       "FanModeBtnGroupName",
                                                                                       true,
                                                                                       "PerformanceModeButton",
                                                                                       Application.Current.Resources["PerformanceControlOverlay_PerformanceControlFanModeSubMenuTextBlock"] as Style);

            // Extreme is the only button whose enabled state varies, following
            // IsExtremeModeEnabled. Every other button is always enabled.
            FanModeButton<PerformanceMode> extremeModeConfig = CreateFanModeButton(PerformanceMode.Extreme,
                                                                                   PerformanceMode.Extreme.Equals(CurrentPerformanceMode),
                                                                                   Resources.Text_Extreme,
                                                                                   Resources.Text_Extreme,
                                                                                   EXTREME_MODE_UNSELECTED_IMG,
                                                                                   EXTREME_MODE_SELECTED_IMG,
                                                                                   "",
                                                                                   "Extreme",
                                                                                   "FanModeBtnGroupName",
                                                                                   IsExtremeModeEnabled,
                                                                                   "ExtremeModeButton",
                                                                                   Application.Current.Resources["PerformanceControlOverlay_PerformanceControlFanModeSubMenuTextBlock"] as Style);

            FanModeButton<PerformanceMode> quietModeConfig = CreateFanModeButton(PerformanceMode.Quiet,
                                                                                 PerformanceMode.Quiet.Equals(CurrentPerformanceMode),
                                                                                 Resources.Text_Quiet,
                                                                                 Resources.Text_Quiet,
                                                                                 QUIET_MODE_UNSELECTED_IMG,
                                                                                 QUIET_MODE_SELECTED_IMG,
                                                                                 "",
                                                                                 "Quiet",
                                                                                 "FanModeBtnGroupName",
                                                                                 true,
                                                                                 "QuietModeButton",
                                                                                 Application.Current.Resources["PerformanceControlOverlay_PerformanceControlFanModeSubMenuTextBlock"] as Style);

            FanModeButton<PerformanceMode> coolModeConfig = CreateFanModeButton(PerformanceMode.Cool,
                                                                                PerformanceMode.Cool.Equals(CurrentPerformanceMode),
                                                                                Resources.Text_Cool,
                                                                                Resources.Text_Cool,
                                                                                COOL_MODE_UNSELECTED_IMG,
                                                                                COOL_MODE_SELECTED_IMG,
                                                                                "",
                                                                                "Cool",
                                                                                "FanModeBtnGroupName",
                                                                                true,
                                                                                "CoolModeButton",
                                                                                Application.Current.Resources["PerformanceControlOverlay_PerformanceControlFanModeSubMenuTextBlock"] as Style);

            FanModeButton<PerformanceMode> unleashModeConfig = CreateFanModeButton(PerformanceMode.Unleash,
                                                                                PerformanceMode.Unleash.Equals(CurrentPerformanceMode),
                                                                                Resources.Text_Unleash,
                                                                                Resources.Text_Unleash,
                                                                                UNLEASH_MODE_UNSELECTED_IMG,
                                                                                UNLEASH_MODE_SELECTED_IMG,
                                                                                "",
                                                                                "Unleash",
                                                                                "FanModeBtnGroupName",
                                                                                true,
                                                                                "UnleashModeButton",
                                                                                Application.Current.Resources["PerformanceControlOverlay_PerformanceControlFanModeSubMenuTextBlock"] as Style);

            // A new collection is returned each time. ReceiveMsg assigns it to FanModeCollection,
            // which notifies the view.
            var fanModeCollection = new ObservableCollection<FanModeButton<PerformanceMode>>();

            // The mapping from PerformanceModeOnUI to a button is fixed. For example, Quiet_Cool
            // adds the Cool button and UnleashIdle adds the Unleash button.
            foreach (PerformanceModeOnUI performanceModeOnUI in supportModes)
            {
                switch (performanceModeOnUI)
                {
                    case PerformanceModeOnUI.Eco_ECO:
                        fanModeCollection.Add(ecoModeConfig);
                        break;
                    case PerformanceModeOnUI.Default_Default:
                        fanModeCollection.Add(defaultModeConfig);
                        break;
                    case PerformanceModeOnUI.Default_Balanced:
                        fanModeCollection.Add(balancedModeConfig);
                        break;
                    case PerformanceModeOnUI.Default_Performance:
                        fanModeCollection.Add(performanceModeConfig);
                        break;
                    case PerformanceModeOnUI.Quiet_Quiet:
                        fanModeCollection.Add(quietModeConfig);
                        break;
                    case PerformanceModeOnUI.Quiet_Cool:
                        fanModeCollection.Add(coolModeConfig);
                        break;
                    case PerformanceModeOnUI.Performance_Extreme:
                        fanModeCollection.Add(extremeModeConfig);
                        break;
                    case PerformanceModeOnUI.UnleashIdle:
                        fanModeCollection.Add(unleashModeConfig);
                        break;
                    default:
                        break;
                }
            }

            return fanModeCollection;
        }

        /// <summary>
        /// borderVisibility becomes MenuChecked. Every button shares ModeClickCommand. The string
        /// passed as modeDisabledDescription, such as "Eco", is what OnFanModeClick later sends as
        /// the analytics label.
        /// </summary>
        protected FanModeButton<T> CreateFanModeButton<T>(T mode, bool borderVisibility, string modeName, string modeDescription, string modeImg, string modeImgPressed, string imgDisabled = "", string modeDisabledDescription = "", string group = "FanModeBtnGroupName", bool isEnabled = true, string automationId = "", Style subMenuItemStyle = null)
        {
            return new FanModeButton<T>
            {
                ModeName = new MenuItem
                {
                    MenuName = modeName,
                },
                SubMenuItem = new MenuItem
                {
                    MenuName = modeDescription,
                    MenuStyle = subMenuItemStyle,
                    MenuVisibility = false
                },
                ModeEnabled = new MenuItem
                {
                    MenuName = Resources.Text_Enabled,
                },
                Mode = mode,
                MenuImage = modeImg,
                MenuImagePressed = modeImgPressed,
                MenuImageDisabled = imgDisabled,
                MenuChecked = borderVisibility,
                MenuEnabled = isEnabled,
                MenuGroupName = group,
                ModeClick = ModeClickCommand,
                MenuAutomationId = automationId,
                ModeDisabledDescription = modeDisabledDescription
            };
        }

        /// <summary>
        /// Created on first access and then reused, so every button from every GetFanModeCollection
        /// call shares one command per view model.
        /// </summary>
        private DelegateCommand<object> _modeClickCommand;
        private DelegateCommand<object> ModeClickCommand
        {
            get
            {
                return _modeClickCommand ?? (_modeClickCommand = new DelegateCommand<object>(OnFanModeClick));
            }
        }

        /// <summary>
        /// Expects the command parameter to be a RadioButton whose DataContext is a FanModeButton.
        /// A non-null parameter of another type leaves radioBtn null, and reading its DataContext
        /// then throws NullReferenceException.
        /// </summary>
        protected virtual void OnFanModeClick(object obj)
        {
            if (obj is null)
            {
                return;
            }

            var radioBtn = obj as RadioButton;
            var fanButton = radioBtn.DataContext as FanModeButton<PerformanceMode>;
            if (fanButton is null)
            {
                return;
            }

            // Marks the clicked button as checked. This method does not clear the other buttons.
            fanButton.MenuChecked = true;

            CurrentPerformanceMode = fanButton.Mode;

            // The new mode is sent to the foreground process only for user clicks, not while
            // ReceiveMsg is applying pipe state.
            if (!_updateStatusForUI)
            {
                ModeUpdateToPerfControlBG(CurrentPerformanceMode);
            }

            // Related logic updates
            if ((IsAutoSwitchingToEcoMode) && (CurrentPerformanceMode != PerformanceMode.Eco))
            {
                // Choosing any mode other than Eco turns off Eco auto-switching locally. No
                // separate message is sent for this.
                IsAutoSwitchingToEcoMode = false;
            }

            // In the QuietNormalTurbo layout, Performance or Extreme forces the legacy fan mode to
            // Turbo. The setter then sends SetNewLegacyFanMode when the flag is clear.
            if (CurrentThermalModeOnUI == ThermalModeOnUI.QuietNormalTurbo)
            {
                if (CurrentPerformanceMode == PerformanceMode.Performance || CurrentPerformanceMode == PerformanceMode.Extreme)
                {
                    CurrentLegacyFanMode = FanMode.Turbo;
                }
            }

            // Recomputed after the mode-dependent updates above so the view reflects the newly
            // chosen mode.
            IsThermalControlEnabled = CheckIsThermalControlEnabled();

            HandleSpecialThermalControlMode();

            // The analytics client is created once and stored statically. The existence check
            // below runs on every click.
            if (_pipeOverlaySelector_GA == null)
            {
                _pipeOverlaySelector_GA = new PipeClientV3(@"IXVEVO.Omen.Overlay.BG.GA" + System.Diagnostics.Process.GetCurrentProcess().SessionId);
            }

            // The analytics message, with FuncType 1, is sent only if its server exists. It is
            // fire-and-forget, so the click handler never waits on it.
            if (_pipeOverlaySelector_GA?.IsServerExist() == true)
            {
                Task.Run(async () =>
                {
                    // The label is the button's ModeDisabledDescription, for example "Performance"
                    // for the Performance button.
                    OverlayGAArgs overlayGAArgs = new OverlayGAArgs("PerformanceControlSelected", fanButton.ModeDisabledDescription);
                    var message = new PerseusRevMsg
                    {
                        FuncType = 1,
                        SendParameter = overlayGAArgs
                    };
                    await _pipeOverlaySelector_GA.SendMsgAsync(message).ConfigureAwait(false);
                }).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Sends the new legacy fan mode to the foreground process unless the change came in from
        /// ReceiveMsg.
        /// </summary>
        private void OnLegacyFanModeClick(FanMode mode)
        {
            if (!_updateStatusForUI)
            {
                var message = new PerseusRevMsg
                {
                    SendParameter = new PerformanceControlMsg
                    {
                        Command = (int)PipeOpCode.HPPerfOC_SetNewLegacyFanMode,
                        Data = mode
                    }
                };
                SendPipeMessageOverlay(message);
            }
        }

        /// <summary>
        /// QuietNormalTurbo layout: disabled only for Performance or Extreme. Any other layout:
        /// enabled only when Eco auto-switching is off and the mode is not Eco. For example, Eco
        /// with the AutoOnly layout gives false, while Eco with QuietNormalTurbo gives true.
        /// </summary>
        private bool CheckIsThermalControlEnabled()
        {
            bool isEnabled = true;

            if (CurrentThermalModeOnUI == ThermalModeOnUI.QuietNormalTurbo)
            {
                if (CurrentPerformanceMode == PerformanceMode.Performance || CurrentPerformanceMode == PerformanceMode.Extreme)
                {
                    isEnabled = false;
                }
            }
            else
            {
                isEnabled = (!IsAutoSwitchingToEcoMode && (CurrentPerformanceMode != PerformanceMode.Eco));
            }
            return isEnabled;
        }

        /// <summary>
        /// Applies only when Unleash is supported. Unleash shows the MaxAutoManual panel; any other
        /// mode shows MaxAuto, and the other of the two is collapsed.
        /// </summary>
        private void HandleSpecialThermalControlMode()
        {
            if (IsUnleashModeOnUI)
            {
                if (CurrentPerformanceMode == PerformanceMode.Unleash)
                {
                    ThermalControlVisibiligy_MaxAutoManual = Visibility.Visible;
                    ThermalControlVisibiligy_MaxAuto = Visibility.Collapsed;
                }
                else
                {
                    ThermalControlVisibiligy_MaxAuto = Visibility.Visible;
                    ThermalControlVisibiligy_MaxAutoManual = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Packs the performance mode and the thermal mode into one number and sends it, unless the
        /// change came from ReceiveMsg.
        /// </summary>
        private void OnThermalModeClick(ThermalControl mode)
        {
            if (!_updateStatusForUI)
            {
                // The value is the performance mode times 1000 plus the thermal mode. For example,
                // a performance mode of 2 and a thermal mode of 1 give 2001.
                double value = ((int)CurrentPerformanceMode * 1000) + (int)mode;
                var message = new PerseusRevMsg
                {
                    SendParameter = new PerformanceControlMsg
                    {
                        Command = (int)PipeOpCode.HPPerfOC_SetNewThermalMode,
                        Data = value
                    }
                };
                SendPipeMessageOverlay(message);
            }
        }

        /// <summary>
        /// Sends the chosen performance mode as HPPerfOC_SetNewMode to the foreground process.
        /// </summary>
        private void ModeUpdateToPerfControlBG(PerformanceMode mode)
        {
            var message = new PerseusRevMsg
            {
                SendParameter = new PerformanceControlMsg
                {
                    Command = (int)PipeOpCode.HPPerfOC_SetNewMode,
                    Data = mode
                }
            };
            SendPipeMessageOverlay(message);
        }

        /// <summary>
        /// Creates a new client for every call and sends on the thread pool without waiting. It
        /// does not check that the server exists, so the caller never sees whether delivery
        /// succeeded.
        /// </summary>
        public void SendPipeMessageOverlay(PerseusRevMsg message)
        {
            PipeClientV2 pipePerformanceControlPlugin = new PipeClientV2(@"PerformanceControlFg" + System.Diagnostics.Process.GetCurrentProcess().SessionId);

            Task.Run(() =>
            {
                return pipePerformanceControlPlugin.SendMsgAsync(message);
            });
        }
        #endregion
    }
}
