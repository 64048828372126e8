/*
 * Runs a small widget that shows CPU, GPU, RAM, FPS and network readings as a collection of menu
 * items, each with its own style, colours and opacity. The constructor loads the config list and
 * opens named pipes. StartMonitor then builds the items, sets the init flag and starts a loop that
 * copies the latest readings into the items about every 1.1 seconds. Incoming pipe messages store
 * FPS text and JSON performance snapshots in static fields on the dispatcher, and the loop reads
 * those fields on the same dispatcher. Metrics are registered or unregistered with the outside
 * monitors whenever the widget's _closed, _activated and _locked flags or the config change. Each
 * change to data, style, colour or opacity is broadcast by publishing the whole collection through
 * a pub/sub event.
 */
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Core.Utilities.Enums;
using log4net;
using Microsoft.Win32;
using Newtonsoft.Json;
using Prism.Mvvm;
using SystemVitals.Models;
using SystemVitals.Properties;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using Application = System.Windows.Application;
using FileHandler = SystemVitals.Models.FileHandler;
using MenuItem = SystemVitals.Models.MenuItem;
using SystemColors = System.Windows.SystemColors;
using Color = System.Windows.Media.Color;
using Brush = System.Windows.Media.Brush;
using SolidColorBrush = System.Windows.Media.SolidColorBrush;
using Style = System.Windows.Style;
using ResourceDictionary = System.Windows.ResourceDictionary;
using Thickness = System.Windows.Thickness;

namespace SystemVitals.ViewModels
{
    /// <summary>
    /// SystemVitalsWidgetViewModel Class
    /// </summary>
    public class SystemVitalsWidgetViewModel : BindableBase
    {
        #region Private Fields

        private static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Stays null until StartMonitor runs, and StartMonitor checks it so that a second call on
        /// the same instance neither rebuilds the collection nor starts a second loop.
        /// </summary>
        private Thread utilizationThread;
        /// <summary>
        /// Only the first entry is read or changed here, so LoadConfig must return at least one
        /// entry or every configs[0] access throws. SaveConfig writes the whole list back.
        /// </summary>
        private List<FileHandler.Config> configs;
        /// <summary>
        /// Maps each temperature state to the colour used for the CPU and GPU secondary text
        /// outside high-contrast themes. The polling loop looks states up with the indexer, so a
        /// state missing from this map throws there; the loop's catch logs it and that pass is
        /// abandoned.
        /// </summary>
        public static readonly Dictionary<TemperatureState, SolidColorBrush> _temperatureColor = new Dictionary<TemperatureState, SolidColorBrush>
        {
            { TemperatureState.Unknown, new SolidColorBrush(Color.FromArgb(255, 238, 238, 238)) },
            { TemperatureState.Normal, new SolidColorBrush(Color.FromArgb(255, 15, 250, 132)) },
            { TemperatureState.Warning, new SolidColorBrush(Color.FromArgb(255, 255, 163, 56)) },
            { TemperatureState.Overheating, new SolidColorBrush(Color.FromArgb(255, 249, 53, 15)) }
        };

        /// <summary>
        /// Static, so the pipe fields are shared by every instance and created only by the first
        /// constructor. The callbacks bound to them belong to that first instance, which still
        /// works because they write only static fields.
        /// </summary>
        private static PipeServer _pipeServer = null;
        private static PipeClient _pipeOverlayHelperClient = null;
        private static PipeServer _pipeServer_PerformanceMonitor = null;
        /// <summary>
        /// Rebuilt by every constructor, but within one process it always gets the same value. Each
        /// registration call passes it so the monitor knows which pipe should receive the data.
        /// </summary>
        private static string _pipeServer_PerformanceMonitorName = string.Empty;

        /// <summary>
        /// Latest FPS text from the helper app, "N/A" until the first message arrives. ReceiveMsg
        /// writes it on the dispatcher, and the polling pass reads it there.
        /// </summary>
        private static string _fps = "N/A";

        /// <summary>
        /// Static snapshots that ReceiveMsg_PerformanceMonitor updates in place through the copy
        /// helpers; the polling loop only reads them.
        /// </summary>
        private static PerformanceMonitorData_Simple _gpu_Perf_Data = new PerformanceMonitorData_Simple();
        private static PerformanceMonitorData_Simple _cpu_Perf_Data = new PerformanceMonitorData_Simple();
        private static PerformanceMonitorData_Net _net_Perf_Data = new PerformanceMonitorData_Net();

        /// <summary>
        /// Both transparencies start fully opaque and are copied onto every item by
        /// UpdateTextOpacity and UpdateBGOpacity.
        /// </summary>
        private double _textTransparency = 1.0;
        private double _backgroundTransparency = 1.0;
        private Brush _textColor = new SolidColorBrush { Color = Color.FromRgb(238, 238, 238) };
        private Brush _widgetBackgroundColor = new SolidColorBrush { Color = Color.FromRgb(33, 33, 33) };
        private Brush _widgetBorderColor = new SolidColorBrush { Color = Color.FromRgb(33, 33, 33) };
        private Brush _infoBackgroundColor = new SolidColorBrush { Color = Color.FromRgb(50, 50, 50) };
        /// <summary>
        /// Used as the CPU and GPU secondary colour in high-contrast themes, and replaced whenever
        /// an accessibility preference changes.
        /// </summary>
        private Brush _sysHighLightColor = new SolidColorBrush { Color = SystemColors.HighlightColor };
        private ObservableCollection<MenuItem> _systemPerformanceCollection = new ObservableCollection<MenuItem>();
        private FileHandler fh = new FileHandler();
        private SystemVitalsWidgetModel _model = new SystemVitalsWidgetModel();
        private ThemeSelector _theme = new ThemeSelector();
        /// <summary>
        /// Set only at the end of InitSysPerfCollection; UpdateConfig does nothing until then
        /// because the items it edits do not exist yet.
        /// </summary>
        private bool _initFinished = false;

        #endregion Private Fields

        #region Public Properties

        public double TextTransparency
        {
            get => _textTransparency;
            set
            {
                if (_textTransparency != value)
                {
                    SetProperty(ref _textTransparency, value);
                }
            }
        }

        public double BackgroundTransparency
        {
            get => _backgroundTransparency;
            set
            {
                if (_backgroundTransparency != value)
                {
                    SetProperty(ref _backgroundTransparency, value);
                }
            }
        }

        public Brush TextColor
        {
            get => _textColor;
            set
            {
                if (_textColor != value)
                {
                    SetProperty(ref _textColor, value);
                }
            }
        }

        public Brush WidgetBackgroundColor
        {
            get => _widgetBackgroundColor;
            set => SetProperty(ref _widgetBackgroundColor, value);
        }

        public Brush WidgetBorderColor
        {
            get => _widgetBorderColor;
            set => SetProperty(ref _widgetBorderColor, value);
        }

        public Brush InfoBackgroundColor
        {
            get => _infoBackgroundColor;
            set => SetProperty(ref _infoBackgroundColor, value);
        }

        /// <summary>
        /// The items are edited in place rather than replaced, so listeners see changes through the
        /// published event as well as through this binding.
        /// </summary>
        public ObservableCollection<MenuItem> SystemPerformanceCollection
        {
            get => _systemPerformanceCollection;
            set => SetProperty(ref _systemPerformanceCollection, value);
        }

        #endregion Public Properties

        /// <summary>
        /// Filled from the XAML dictionary in the constructor. The lookups use as, so a missing key
        /// leaves the style null instead of throwing.
        /// </summary>
        private ResourceDictionary StyleResource;
        private Style Style_SysBasic;
        private Style Style_SysExtended;

        /// <summary>
        /// Leaves the collection empty; the items are built later by StartMonitor. The pipe objects
        /// are created only when the static fields are still null, so later instances reuse the
        /// first ones.
        /// </summary>
        public SystemVitalsWidgetViewModel()
        {
            StyleResource = new ResourceDictionary { Source = new Uri("/SystemVitals;component/Styles/SystemVitalsStyle.xaml", UriKind.RelativeOrAbsolute) };
            Style_SysBasic = StyleResource["SystemMenuButtonStyle_Basic"] as Style;
            Style_SysExtended = StyleResource["SystemMenuButtonStyle_Basic_Extended"] as Style;

            configs = _model.LoadConfig();

            if (_pipeServer == null)
            {
                // The session id suffix gives each Windows session its own pipe. The name is not
                // randomized, so the sender can build the same name.
                _pipeServer = new PipeServerV3("IXVEVO.Omen.Overlay.SystemVitals" + Process.GetCurrentProcess().SessionId, ReceiveMsg, isNameRandomized: false, serializer: null);
                _pipeServer.StartServer();
            }

            if (_pipeOverlayHelperClient == null)
            {
                // Used only by RegisterForMonitoringFPS, which first checks that the helper's
                // server exists before sending.
                _pipeOverlayHelperClient = new PipeClientV3("IXVEVO.Omen.OverlayHelper.DesktopApp" + Process.GetCurrentProcess().SessionId);
            }

            // Assigned before the null check so the name is set even when another instance already
            // created the server.
            _pipeServer_PerformanceMonitorName = "IXVEVO.Omen.Overlay.SystemVitals.PerformanceMonitor" + Process.GetCurrentProcess().SessionId;

            if (_pipeServer_PerformanceMonitor == null)
            {
                _pipeServer_PerformanceMonitor = new PipeServerV3(_pipeServer_PerformanceMonitorName, ReceiveMsg_PerformanceMonitor, isNameRandomized: false, serializer: null);
                _pipeServer_PerformanceMonitor.StartServer();
            }

            _theme.ApplyTheme();
            // Re-applies the theme and backgrounds when an accessibility preference changes; see
            // SystemEvents_UserPreferenceChanged.
            SystemEvents.UserPreferenceChanged += SystemEvents_UserPreferenceChanged;
        }

        /// <summary>
        /// Builds five items but adds them in display order CPU, GPU, RAM, FPS, NET, and adds GPU
        /// only when a discrete GPU exists. NET gets its fixed network style and takes no part in
        /// the basic or extended style rule.
        /// </summary>
        private void InitSysPerfCollection()
        {
            // The styles set while building are provisional. UpdateStyles recomputes them over the
            // items actually added, because a GPU item may be styled here and then left out.
            bool isLastExtendedStyle = IsLastExtendedStyle();

            // FPS
            MenuItem fpsMenuItem = new MenuItem();
            fpsMenuItem.MenuName = "FPS";
            fpsMenuItem.MenuDescription = Resources.Text_Tooltip_FPS;
            fpsMenuItem.MenuChecked = configs[0].FPS;
            fpsMenuItem.MenuData = "--";
            fpsMenuItem.MenuTextTransparency = TextTransparency;
            fpsMenuItem.MenuBGTransparency = BackgroundTransparency;
            fpsMenuItem.MenuAutomationId = fpsMenuItem.MenuName;
            UpdateStyle(ref isLastExtendedStyle, fpsMenuItem);

            // RAM
            MenuItem ramMenuItem = new MenuItem();
            ramMenuItem.MenuName = "RAM";
            ramMenuItem.MenuDescription = Resources.Text_Tooltip_RAM;
            ramMenuItem.MenuChecked = configs[0].RAM;
            ramMenuItem.MenuData = "--";
            ramMenuItem.MenuTextTransparency = TextTransparency;
            ramMenuItem.MenuBGTransparency = BackgroundTransparency;
            ramMenuItem.MenuAutomationId = ramMenuItem.MenuName;
            UpdateStyle(ref isLastExtendedStyle, ramMenuItem);

            // GPU
            MenuItem gpuMenuItem = new MenuItem();
            gpuMenuItem.MenuName = "GPU";
            gpuMenuItem.MenuDescription = Resources.Text_Tooltip_GPU;
            gpuMenuItem.MenuChecked = configs[0].GPU;
            gpuMenuItem.MenuData = "--";
            gpuMenuItem.MenuData2 = "--";
            gpuMenuItem.MenuTextTransparency = TextTransparency;
            gpuMenuItem.MenuBGTransparency = BackgroundTransparency;
            gpuMenuItem.MenuAutomationId = gpuMenuItem.MenuName;
            UpdateStyle(ref isLastExtendedStyle, gpuMenuItem);

            // CPU
            MenuItem cpuMenuItem = new MenuItem();
            cpuMenuItem.MenuName = "CPU";
            cpuMenuItem.MenuDescription = Resources.Text_Tooltip_CPU;
            cpuMenuItem.MenuChecked = configs[0].CPU;
            cpuMenuItem.MenuData = "--";
            cpuMenuItem.MenuData2 = "--";
            cpuMenuItem.MenuTextTransparency = TextTransparency;
            cpuMenuItem.MenuBGTransparency = BackgroundTransparency;
            cpuMenuItem.MenuAutomationId = cpuMenuItem.MenuName;
            UpdateStyle(ref isLastExtendedStyle, cpuMenuItem);

            // NET
            MenuItem netMenuItem = new MenuItem();
            netMenuItem.MenuName = "NET";
            netMenuItem.MenuDescription = Resources.Text_Tooltip_NETWORK;
            netMenuItem.MenuChecked = configs[0].NET;
            netMenuItem.MenuData = "--";
            netMenuItem.MenuData2 = "--";
            netMenuItem.MenuTextTransparency = TextTransparency;
            netMenuItem.MenuBGTransparency = BackgroundTransparency;
            netMenuItem.MenuImageSource = @"/SystemVitals;component/Resources/Images/Icon_Upload.png";
            netMenuItem.MenuStyle = StyleResource["SystemMenuButtonStyle_Network"] as Style;
            netMenuItem.MenuAutomationId = netMenuItem.MenuName;

            _systemPerformanceCollection.Add(cpuMenuItem);
            // Later code finds items by name and treats a missing GPU item as absent, so leaving
            // it out here is the only GPU check those lookups need.
            if (HardwareInfo.DiscreteGPUNumber > 0)
            {
                _systemPerformanceCollection.Add(gpuMenuItem);
            }
            _systemPerformanceCollection.Add(ramMenuItem);
            _systemPerformanceCollection.Add(fpsMenuItem);
            _systemPerformanceCollection.Add(netMenuItem);

            // Restyles and publishes once the collection is complete; this is the first publish
            // carrying real items.
            UpdateStyles();

            // Registration happens only while the widget is open and either activated or locked.
            // Each metric is passed its own config flag, so unchecked metrics are passed false.
            if (!SystemVitals._closed)
            {
                if (SystemVitals._activated || SystemVitals._locked)
                {
                    // FPS
                    RegisterForMonitoringFPS(configs[0].FPS);

                    // CPU
                    PerformanceMonitorHelper.RegisterPerformanceMonitoring(
                        configs[0].CPU,
                        _pipeServer_PerformanceMonitorName,
                        PerformanceMonitorRegisterType.CPU_GetStatus);

                    // GPU
                    if (HardwareInfo.DiscreteGPUNumber > 0)
                    {
                        PerformanceMonitorHelper.RegisterPerformanceMonitoring(
                            configs[0].GPU,
                            _pipeServer_PerformanceMonitorName,
                            PerformanceMonitorRegisterType.GPU_GetStatus);
                    }

                    PerformanceMonitorHelper.RegisterPerformanceMonitoring(
                        configs[0].NET,
                        _pipeServer_PerformanceMonitorName,
                        PerformanceMonitorRegisterType.NET_GetStatus);
                }
            }

            // The current opacity and colour are applied before _initFinished is set, so
            // UpdateConfig cannot act on a half-built collection.
            UpdateTextOpacity();
            UpdateTextColor();
            UpdateBGOpacity();
            _initFinished = true;
        }

        /// <summary>
        /// Sends the unregister calls for FPS, CPU, NET and GPU (GPU only when a discrete GPU
        /// exists), after closing the model. The static pipe servers are left running.
        /// </summary>
        public void Close()
        {
            _model.Close();

            // FPS UnRegister
            RegisterForMonitoringFPS(false);

            // CPU UnRegister
            PerformanceMonitorHelper.RegisterPerformanceMonitoring(
                false,
                _pipeServer_PerformanceMonitorName,
                PerformanceMonitorRegisterType.CPU_GetStatus);

            // NET UnRegister
            PerformanceMonitorHelper.RegisterPerformanceMonitoring(
                false,
                _pipeServer_PerformanceMonitorName,
                PerformanceMonitorRegisterType.NET_GetStatus);

            // GPU UnRegister
            if (HardwareInfo.DiscreteGPUNumber > 0)
            {
                PerformanceMonitorHelper.RegisterPerformanceMonitoring(
                    false,
                    _pipeServer_PerformanceMonitorName,
                    PerformanceMonitorRegisterType.GPU_GetStatus);
            }
        }

        /// <summary>
        /// The property setter notifies the binding, and UpdateBGOpacity then pushes the value onto
        /// every item and rebuilds the background brushes.
        /// </summary>
        public void BackgroundTransparencyChanged(double transparency)
        {
            BackgroundTransparency = transparency;
            UpdateBGOpacity();
        }

        public void TextTransparencyChanged(double transparency)
        {
            TextTransparency = transparency;
            UpdateTextOpacity();
        }

        public void TextColorChanged(int r, int g, int b)
        {
            // Convert.ToByte throws OverflowException for values outside 0–255, so callers must
            // pass channels in that range. For example, (255, 128, 0) gives an orange brush that
            // UpdateTextColor then copies to the items.
            TextColor = new SolidColorBrush(Color.FromRgb(Convert.ToByte(r), Convert.ToByte(g), Convert.ToByte(b)));
            UpdateTextColor();
        }

        /// <summary>
        /// Counts the checked metrics that take part in the style rule: CPU, GPU (only with a
        /// discrete GPU, matching when its item exists), RAM and FPS. NET is left out. An odd count
        /// returns true. For example, CPU, RAM and FPS checked gives 3, so the result is true.
        /// </summary>
        private bool IsLastExtendedStyle()
        {
            int count = 0;
            if (configs[0].CPU)
            {
                count += 1;
            }
            if (HardwareInfo.DiscreteGPUNumber > 0 && configs[0].GPU)
            {
                count += 1;
            }
            if (configs[0].RAM)
            {
                count += 1;
            }
            if (configs[0].FPS)
            {
                count += 1;
            }

            return (count % 2) == 1;
        }

        /// <summary>
        /// The ref flag is consumed by the first checked item visited: that item gets the extended
        /// style and the flag turns false. Every other item, checked or not, gets the basic style.
        /// The style is assigned only when it differs from the current one.
        /// </summary>
        private void UpdateStyle(ref bool isLastExtendedStyle, MenuItem item)
        {
            if (item.MenuChecked && isLastExtendedStyle)
            {
                isLastExtendedStyle = false;
                if (item.MenuStyle != Style_SysExtended)
                {
                    item.MenuStyle = Style_SysExtended;
                }
            }
            else
            {
                if (item.MenuStyle != Style_SysBasic)
                {
                    item.MenuStyle = Style_SysBasic;
                }
            }

        }

        /// <summary>
        /// Visits FPS, RAM, GPU, CPU, which is the reverse of the display order, so the extended
        /// style lands on the checked item shown last. For example, with CPU, RAM and FPS checked,
        /// FPS is visited first and takes the extended style, while RAM and CPU get the basic one.
        /// </summary>
        private void UpdateStyles()
        {
            bool isLastExtendedStyle = IsLastExtendedStyle();

            // FPS
            MenuItem fpsMenuItem = _systemPerformanceCollection.FirstOrDefault(x => x.MenuName.Equals("FPS"));
            if (fpsMenuItem != null)
            {
                UpdateStyle(ref isLastExtendedStyle, fpsMenuItem);
            }

            // RAM
            MenuItem ramMenuItem = _systemPerformanceCollection.FirstOrDefault(x => x.MenuName.Equals("RAM"));
            if (ramMenuItem != null)
            {
                UpdateStyle(ref isLastExtendedStyle, ramMenuItem);
            }

            // GPU
            MenuItem gpuMenuItem = _systemPerformanceCollection.FirstOrDefault(x => x.MenuName.Equals("GPU"));
            if (gpuMenuItem != null)
            {
                UpdateStyle(ref isLastExtendedStyle, gpuMenuItem);
            }

            // CPU
            MenuItem cpuMenuItem = _systemPerformanceCollection.FirstOrDefault(x => x.MenuName.Equals("CPU"));
            if (cpuMenuItem != null)
            {
                UpdateStyle(ref isLastExtendedStyle, cpuMenuItem);
            }

            // Publishes after the style changes; UpdateBGOpacity below publishes again after
            // rebuilding the backgrounds.
            OmenPubSubEventBase<SystemPerformanceEvent, ObservableCollection<MenuItem>>.Instance.Publish(_systemPerformanceCollection);

            UpdateBGOpacity();
        }

        /// <summary>
        /// Copies the current text transparency to every item, then publishes once.
        /// </summary>
        private void UpdateTextOpacity()
        {
            foreach (MenuItem item in _systemPerformanceCollection)
            {
                item.MenuTextTransparency = TextTransparency;
            }
            OmenPubSubEventBase<SystemPerformanceEvent, ObservableCollection<MenuItem>>.Instance.Publish(_systemPerformanceCollection);
        }

        /// <summary>
        /// Sets each item's background transparency and gives each item a newly built
        /// info-background brush. The brush is a solid system window colour in high-contrast
        /// themes, and otherwise a gradient from grey 50 to grey 40 at 90 degrees. Each brush has
        /// BackgroundTransparency as its opacity. It then sets the widget border and background
        /// brushes.
        /// </summary>
        private void UpdateBGOpacity()
        {
            foreach (MenuItem item in _systemPerformanceCollection)
            {
                item.MenuBGTransparency = BackgroundTransparency;

                if (_theme.CurrentTheme == ThemesEnum.HighContrastDarkTheme || _theme.CurrentTheme == ThemesEnum.HighContrastLightTheme)
                {
                    SolidColorBrush tmp = new SolidColorBrush { Color = SystemColors.WindowColor };
                    tmp.Opacity = BackgroundTransparency;
                    // InfoBackgroundColor is replaced on every pass of the loop, so each item ends
                    // up with its own brush instance and the property keeps the last one.
                    InfoBackgroundColor = tmp;
                }
                else
                {
                    LinearGradientBrush tmp = new LinearGradientBrush(
                    Color.FromArgb(255, (byte)50, (byte)50, (byte)50),
                    Color.FromArgb(255, (byte)40, (byte)40, (byte)40), 90);
                    tmp.Opacity = BackgroundTransparency;
                    InfoBackgroundColor = tmp;
                }
                item.MenuColorBackgroundEx = InfoBackgroundColor;
            }

            OmenPubSubEventBase<SystemPerformanceEvent, ObservableCollection<MenuItem>>.Instance.Publish(_systemPerformanceCollection);

            // In high-contrast themes the border and background share one brush in the system
            // window-text colour, faded by the same background transparency.
            if (_theme.CurrentTheme == ThemesEnum.HighContrastDarkTheme || _theme.CurrentTheme == ThemesEnum.HighContrastLightTheme)
            {
                SolidColorBrush tmp = new SolidColorBrush { Color = SystemColors.WindowTextColor };
                tmp.Opacity = BackgroundTransparency;
                WidgetBorderColor = tmp;
                WidgetBackgroundColor = tmp;
            }
            else
            {
                LinearGradientBrush tmp = new LinearGradientBrush(
                    Color.FromArgb(255, (byte)50, (byte)50, (byte)50),
                    Color.FromArgb(255, (byte)40, (byte)40, (byte)40), 180);
                tmp.Opacity = BackgroundTransparency;
                SolidColorBrush tmp2 = new SolidColorBrush { Color = Color.FromRgb(33, 33, 33) };
                tmp2.Opacity = BackgroundTransparency;
                // Outside high contrast, both properties get the same solid 33,33,33 brush with
                // the background opacity applied.
                WidgetBackgroundColor = WidgetBorderColor = tmp2;
            }
        }

        [ExcludeFromCodeCoverage]
        private void UpdateTextColor()
        {
            // MenuColor follows the text colour for every item. MenuColorEx is skipped for CPU and
            // GPU because the polling loop sets it from the temperature state or the system
            // highlight.
            foreach (MenuItem item in _systemPerformanceCollection)
            {
                item.MenuColor = TextColor;
                if (!(item.MenuName.Equals("GPU") || item.MenuName.Equals("CPU")))
                {
                    item.MenuColorEx = TextColor;
                }
            }
            OmenPubSubEventBase<SystemPerformanceEvent, ObservableCollection<MenuItem>>.Instance.Publish(_systemPerformanceCollection);
        }

        /// <summary>
        /// Only delegates to StartMonitor, so it shares that method's guard against running twice.
        /// </summary>
        public void InitSystemMonitoring()
        {
            StartMonitor();
        }

        /// <summary>
        /// Called when the widget's flags change. While the widget is open and activated or locked,
        /// each metric is registered with its config flag; in any other state, all of them are sent
        /// the unregister call. The GPU call is made only when a discrete GPU exists.
        /// </summary>
        public void WidgetStatusChanged()
        {
            if (!SystemVitals._closed)
            {
                if (SystemVitals._activated || SystemVitals._locked)
                {
                    // Open
                    RegisterForMonitoringFPS(configs[0].FPS);

                    // CPU
                    PerformanceMonitorHelper.RegisterPerformanceMonitoring(
                        configs[0].CPU,
                        _pipeServer_PerformanceMonitorName,
                        PerformanceMonitorRegisterType.CPU_GetStatus);

                    // GPU
                    if (HardwareInfo.DiscreteGPUNumber > 0)
                    {
                        PerformanceMonitorHelper.RegisterPerformanceMonitoring(
                            configs[0].GPU,
                            _pipeServer_PerformanceMonitorName,
                            PerformanceMonitorRegisterType.GPU_GetStatus);
                    }

                    PerformanceMonitorHelper.RegisterPerformanceMonitoring(
                        configs[0].NET,
                        _pipeServer_PerformanceMonitorName,
                        PerformanceMonitorRegisterType.NET_GetStatus);
                }
                else
                {
                    // UnRegister FPS
                    RegisterForMonitoringFPS(false);

                    // CPU UnRegister
                    PerformanceMonitorHelper.RegisterPerformanceMonitoring(
                        false,
                        _pipeServer_PerformanceMonitorName,
                        PerformanceMonitorRegisterType.CPU_GetStatus);

                    // NET UnRegister
                    PerformanceMonitorHelper.RegisterPerformanceMonitoring(
                        false,
                        _pipeServer_PerformanceMonitorName,
                        PerformanceMonitorRegisterType.NET_GetStatus);

                    // GPU UnRegister
                    if (HardwareInfo.DiscreteGPUNumber > 0)
                    {
                        PerformanceMonitorHelper.RegisterPerformanceMonitoring(
                            false,
                            _pipeServer_PerformanceMonitorName,
                            PerformanceMonitorRegisterType.GPU_GetStatus);
                    }
                }
            }
            else
            {
                // UnRegister FPS
                RegisterForMonitoringFPS(false);

                // CPU UnRegister
                PerformanceMonitorHelper.RegisterPerformanceMonitoring(
                    false,
                    _pipeServer_PerformanceMonitorName,
                    PerformanceMonitorRegisterType.CPU_GetStatus);

                // NET UnRegister
                PerformanceMonitorHelper.RegisterPerformanceMonitoring(
                    false,
                    _pipeServer_PerformanceMonitorName,
                    PerformanceMonitorRegisterType.NET_GetStatus);

                // GPU UnRegister
                if (HardwareInfo.DiscreteGPUNumber > 0)
                {
                    PerformanceMonitorHelper.RegisterPerformanceMonitoring(
                        false,
                        _pipeServer_PerformanceMonitorName,
                        PerformanceMonitorRegisterType.GPU_GetStatus);
                }
            }
        }

        /// <summary>
        /// Only accessibility preference changes are handled. The theme is applied again, the
        /// highlight brush is re-read, and the backgrounds are rebuilt, so high-contrast changes
        /// take effect without a restart.
        /// </summary>
        private void SystemEvents_UserPreferenceChanged(object b, UserPreferenceChangedEventArgs userPreferenceChangedEventArgs)
        {
            if (userPreferenceChangedEventArgs.Category == UserPreferenceCategory.Accessibility)
            {
                _theme.ApplyTheme();
                _sysHighLightColor = new SolidColorBrush { Color = SystemColors.HighlightColor };
                UpdateBGOpacity();
            }
        }

        #region StartMonitor
        /// <summary>
        /// Starts the model trace, builds the collection and starts the polling thread. The null
        /// check on utilizationThread makes later calls do nothing.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public void StartMonitor()
        {
            if (utilizationThread == null)
            {
                _log.Info($"StartMonitor() Start");
                _model.StartTrace();
                InitSysPerfCollection();

                // Polls roughly every 1.1 seconds, plus however long each pass on the dispatcher
                // takes. Exceptions are logged and the loop keeps going. Updates are
                // only pushed while the widget is open and either activated or locked.
                utilizationThread = new Thread(
                        async () =>
                        {
                            // The delegate is async, so the dedicated thread runs only until the
                            // first await; later passes continue on thread-pool threads. The try
                            // covers each whole pass, so a failure ends only that pass and not the
                            // loop.
                            while (true)
                            {
                                try
                                {
                                    if (!SystemVitals._closed && (SystemVitals._activated || SystemVitals._locked))
                                    {
                                        // InvokeAsync of a Func<Task> gives an operation whose
                                        // result is the lambda's task. The first await gets that
                                        // task, and the second waits for the whole async pass to
                                        // finish. This lets exceptions from inside the pass reach
                                        // the catch, and the delay starts only after the pass
                                        // ends.
                                        await await Application.Current.Dispatcher.InvokeAsync(new Func<Task>(async () =>
                                        {
                                            // Only the RAM percentage is taken from this result;
                                            // FPS, CPU, GPU and NET come from the static fields
                                            // that the pipe callbacks fill.
                                            SystemPerformanceItem sysItem = await _model.GetSystemPerformance();

                                            // Recomputed on every pass so config changes made
                                            // through UpdateConfig also steer the styles here.
                                            bool isLastExtendedStyle = IsLastExtendedStyle();

                                            // FPS
                                            MenuItem fpsMenuItem = _systemPerformanceCollection.FirstOrDefault(x => x.MenuName.Equals("FPS"));
                                            if (fpsMenuItem != null)
                                            {
                                                fpsMenuItem.MenuData = _fps;
                                                // The automation id carries the name plus the
                                                // current value, so UI Automation clients read the
                                                // live number, for example "FPS 60".
                                                fpsMenuItem.MenuAutomationId = fpsMenuItem.MenuName + " " + fpsMenuItem.MenuData;
                                                UpdateStyle(ref isLastExtendedStyle, fpsMenuItem);
                                            }

                                            // RAM
                                            MenuItem ramMenuItem = _systemPerformanceCollection.FirstOrDefault(x => x.MenuName.Equals("RAM"));
                                            if (ramMenuItem != null)
                                            {
                                                ramMenuItem.MenuData = sysItem.ram_Percentage;
                                                ramMenuItem.MenuAutomationId = ramMenuItem.MenuName + " " + ramMenuItem.MenuData;
                                                UpdateStyle(ref isLastExtendedStyle, ramMenuItem);
                                            }

                                            // GPU
                                            MenuItem gpuMenuItem = _systemPerformanceCollection.FirstOrDefault(x => x.MenuName.Equals("GPU"));
                                            if (gpuMenuItem != null)
                                            {
                                                gpuMenuItem.MenuData = _gpu_Perf_Data.UsageString;
                                                gpuMenuItem.MenuData2 = _gpu_Perf_Data.TemperatureString;
                                                gpuMenuItem.MenuAutomationId = gpuMenuItem.MenuName + " " + gpuMenuItem.MenuData + " " + gpuMenuItem.MenuData2;
                                                // In high-contrast themes the temperature colours
                                                // are replaced by the system highlight colour.
                                                if (_theme.CurrentTheme == ThemesEnum.HighContrastDarkTheme || _theme.CurrentTheme == ThemesEnum.HighContrastLightTheme)
                                                {
                                                    gpuMenuItem.MenuColorEx = _sysHighLightColor;
                                                }
                                                else
                                                {
                                                    // Uses the indexer, so a temperature state missing
                                                    // from the colour map throws and ends this pass.
                                                    gpuMenuItem.MenuColorEx = _temperatureColor[_gpu_Perf_Data.TemperatureState];
                                                }

                                                UpdateStyle(ref isLastExtendedStyle, gpuMenuItem);
                                            }

                                            // CPU
                                            MenuItem cpuMenuItem = _systemPerformanceCollection.FirstOrDefault(x => x.MenuName.Equals("CPU"));
                                            if (cpuMenuItem != null)
                                            {
                                                cpuMenuItem.MenuData = _cpu_Perf_Data.UsageString;
                                                cpuMenuItem.MenuData2 = _cpu_Perf_Data.TemperatureString;
                                                cpuMenuItem.MenuAutomationId = cpuMenuItem.MenuName + " " + cpuMenuItem.MenuData + " " + cpuMenuItem.MenuData2;
                                                if (_theme.CurrentTheme == ThemesEnum.HighContrastDarkTheme || _theme.CurrentTheme == ThemesEnum.HighContrastLightTheme)
                                                {
                                                    cpuMenuItem.MenuColorEx = _sysHighLightColor;
                                                }
                                                else
                                                {
                                                    cpuMenuItem.MenuColorEx = _temperatureColor[_cpu_Perf_Data.TemperatureState];
                                                }
                                                UpdateStyle(ref isLastExtendedStyle, cpuMenuItem);
                                            }

                                            //NET
                                            MenuItem netMenuItem = _systemPerformanceCollection.FirstOrDefault(x => x.MenuName.Equals("NET"));
                                            if (netMenuItem != null)
                                            {
                                                // "F1" rounds to one decimal in the current culture,
                                                // so 12.345 becomes "12.3". NET has no style update
                                                // because it keeps its fixed network style.
                                                netMenuItem.MenuData = _net_Perf_Data.UploadDouble.ToString("F1");
                                                netMenuItem.MenuData2 = _net_Perf_Data.DownloadDouble.ToString("F1");
                                                netMenuItem.MenuAutomationId = netMenuItem.MenuName + " " + netMenuItem.MenuData + " " + netMenuItem.MenuData2;
                                            }

                                            // Published once per pass, after all items are
                                            // updated, rather than once per item.
                                            OmenPubSubEventBase<SystemPerformanceEvent, ObservableCollection<MenuItem>>.Instance.Publish(_systemPerformanceCollection);
                                        }));
                                    }
                                }
                                catch (Exception e)
                                {
                                    _log.Info($"StartMonitor() Exception: {e.Message}");
                                }
                                // Runs even when the pass was skipped, so a hidden or closed
                                // widget still checks its flags about every 1.1 seconds.
                                await Task.Delay(1100);
                            }
                        })
                    { IsBackground = true };

                utilizationThread.Priority = ThreadPriority.Lowest;
                utilizationThread.Start();
            }
        }
        #endregion StartMonitor

        #region 1. FPS Getter

        /// <summary>
        /// Casts the incoming object to the message type, so any other type throws
        /// InvalidCastException. Only the FPS message is handled, and an empty parameter is
        /// ignored, so the last FPS text stays on screen.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private void ReceiveMsg(Object obj)
        {
            PerseusRevMsg message = (PerseusRevMsg)obj;

            switch (message.FuncType)
            {
                // ReceiveMsg: Get FPS
                case (int)PerseusFunctionType.Get_FPS_Msg:
                    if (message.SendParameter.ToString() != string.Empty)
                    {
                        // The update runs on the dispatcher, the same thread where the polling
                        // pass reads _fps.
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            _fps = message.SendParameter.ToString();
                        });
                    }
                    break;
            }
        }

        /// <summary>
        /// Chooses the target snapshot by FuncType: GPU and CPU messages carry a simple JSON
        /// snapshot, and NET messages carry the network one. Other types are ignored. Each snapshot
        /// is deserialized and copied on the dispatcher, so a pass never sees a half-written
        /// snapshot.
        /// </summary>
        private void ReceiveMsg_PerformanceMonitor(Object obj)
        {
            var message = (PerseusRevMsg)obj;
            if (message.FuncType == (int)PerformanceMonitorRegisterType.GPU_GetStatus)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    PerformanceMonitorData_Simple data
                    = JsonConvert.DeserializeObject<PerformanceMonitorData_Simple>(message.SendParameter as string);
                    // The helper copies through a ref into the existing static object instead of
                    // replacing the field.
                    PerformanceMonitorHelper.Copy_PerformanceMonitorData_Simple(ref _gpu_Perf_Data, data);
                });
            }
            else if (message.FuncType == (int)PerformanceMonitorRegisterType.CPU_GetStatus)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    PerformanceMonitorData_Simple data
                    = JsonConvert.DeserializeObject<PerformanceMonitorData_Simple>(message.SendParameter as string);
                    PerformanceMonitorHelper.Copy_PerformanceMonitorData_Simple(ref _cpu_Perf_Data, data);
                });
            }
            else if (message.FuncType == (int)PerformanceMonitorRegisterType.NET_GetStatus)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    PerformanceMonitorData_Net data
                    = JsonConvert.DeserializeObject<PerformanceMonitorData_Net>(message.SendParameter as string);
                    PerformanceMonitorHelper.Copy_PerformanceMonitorData_Net(ref _net_Perf_Data, data);
                });
            }
        }

        /// <summary>
        /// Sends either the register or the unregister FPS message, depending on the flag. If the
        /// helper's server does not exist, nothing is sent and nothing is retried here. The next
        /// status change or config update tries again.
        /// </summary>
        private void RegisterForMonitoringFPS(bool register)
        {
            if (_pipeOverlayHelperClient?.IsServerExist() == true)
            {
                PerseusRevMsg msg = new PerseusRevMsg
                {
                    FuncType = register ? (int)PerseusFunctionType.Register_Monitoring_FPS : (int)PerseusFunctionType.UnRegister_Monitoring_FPS,
                    SendParameter = "RegisterForMonitoringFPS"
                };

                _pipeOverlayHelperClient.SendMsg(msg);
            }
        }

        #endregion 1. FPS Getter

        #region Async Update Data Source

        /// <summary>
        /// Does nothing until the collection is built. Only keys present in the dictionary are
        /// applied, and unknown keys are ignored. For a GPU key without a GPU item, the config
        /// still changes, and the empty catch absorbs the throw from First. Styles and
        /// registrations are then recomputed. For example, {"FPS": false} unchecks FPS, changes the
        /// parity used by IsLastExtendedStyle, and passes false to the FPS registration.
        /// </summary>
        public void UpdateConfig(Dictionary<string, bool> newConfig)
        {
            if (!_initFinished)
            {
                return;
            }

            // configs
            if (newConfig.ContainsKey("CPU"))
            {
                configs[0].CPU = newConfig["CPU"];
                try
                {
                    _systemPerformanceCollection.First(x => x.MenuName == "CPU").MenuChecked = newConfig["CPU"];
                }
                catch { }
            }
            if (newConfig.ContainsKey("GPU"))
            {
                configs[0].GPU = newConfig["GPU"];
                try
                {
                    _systemPerformanceCollection.First(x => x.MenuName == "GPU").MenuChecked = newConfig["GPU"];
                }
                catch { }
            }
            if (newConfig.ContainsKey("RAM"))
            {
                configs[0].RAM = newConfig["RAM"];
                try
                {
                    _systemPerformanceCollection.First(x => x.MenuName == "RAM").MenuChecked = newConfig["RAM"];
                }
                catch { }
            }
            if (newConfig.ContainsKey("FPS"))
            {
                configs[0].FPS = newConfig["FPS"];
                try
                {
                    _systemPerformanceCollection.First(x => x.MenuName == "FPS").MenuChecked = newConfig["FPS"];
                }
                catch { }
            }
            if (newConfig.ContainsKey("NET"))
            {
                configs[0].NET = newConfig["NET"];
                try
                {
                    _systemPerformanceCollection.First(x => x.MenuName == "NET").MenuChecked = newConfig["NET"];
                }
                catch { }
            }

            // Restyles before registering so the published collection already reflects the new
            // checked states.
            UpdateStyles();
            if (!SystemVitals._closed)
            {
                if (SystemVitals._activated || SystemVitals._locked)
                {
                    // FPS
                    RegisterForMonitoringFPS(configs[0].FPS);

                    // CPU
                    PerformanceMonitorHelper.RegisterPerformanceMonitoring(
                        configs[0].CPU,
                        _pipeServer_PerformanceMonitorName,
                        PerformanceMonitorRegisterType.CPU_GetStatus);

                    // GPU
                    if (HardwareInfo.DiscreteGPUNumber > 0)
                    {
                        PerformanceMonitorHelper.RegisterPerformanceMonitoring(
                            configs[0].GPU,
                            _pipeServer_PerformanceMonitorName,
                            PerformanceMonitorRegisterType.GPU_GetStatus);
                    }

                    PerformanceMonitorHelper.RegisterPerformanceMonitoring(
                        configs[0].NET,
                        _pipeServer_PerformanceMonitorName,
                        PerformanceMonitorRegisterType.NET_GetStatus);
                }
            }
        }

        /// <summary>
        /// Returns at once and saves on a thread-pool task. The caller learns neither when nor
        /// whether the save finished.
        /// </summary>
        public void SaveConfig()
        {
            Task.Run(async () =>
            {
                await _model.SaveConfigFile(configs).ConfigureAwait(continueOnCapturedContext: false);
            });
        }

        /// <summary>
        /// Builds a new dictionary from configs[0]. The GPU key is added only with a discrete GPU,
        /// mirroring which items exist, so the result can be passed straight back to UpdateConfig.
        /// </summary>
        public Dictionary<string, bool> ReadConfig()
        {
            Dictionary<string, bool> settings = new Dictionary<string, bool>();
            settings.Add("CPU", configs[0].CPU);
            if (HardwareInfo.DiscreteGPUNumber > 0)
            {
                settings.Add("GPU", configs[0].GPU);
            }
            settings.Add("RAM", configs[0].RAM);
            settings.Add("FPS", configs[0].FPS);
            settings.Add("NET", configs[0].NET);
            return settings;
        }

        #endregion Async Update Data Source
    }
}
