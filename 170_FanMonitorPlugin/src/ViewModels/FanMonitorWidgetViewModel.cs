/*
 * Drives a fan and temperature overlay widget: it loads which fans are ticked from a config file,
 * gets the list of fans (from a background process on desktops, or one fixed fan otherwise), and
 * fills two bindable collections, one for fans and one for GPU/CPU temperature, from messages that
 * arrive on named pipes. The constructor must run first: it starts the pipe servers, loads the
 * config and builds both collections. WidgetStatusChanged then starts or stops the monitor
 * registrations, and the pipe handlers update item text and brushes in place. The fan collection
 * is shared between the pipe handlers and the color, transparency and check-status methods under
 * one lock, and the config list is rebuilt by UpdateConfig and persisted only when SaveConfig is
 * called.
 */
using FanMonitorPlugin.Models;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.PowerControl.Enum;
using IXVEVO.Omen.Core.Common.PowerControl.Struct;
using IXVEVO.Omen.Core.Common.Storage;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.DataStructure.Structs;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Core.Utilities.Enums;
using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using Newtonsoft.Json;
using OMENOverlay.OverlayPluginCommon;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using static IXVEVO.Omen.Core.Common.PipeUtility.PipeServer;
using static OMENOverlay.OverlayPluginCommon.IOverlayWidgetPlugin;

namespace FanMonitorPlugin.ViewModels
{
    /// <summary>
    /// Bindable state behind the widget view; item properties are changed in place, and only
    /// FanLists, the flags and the widget brushes are raised through SetProperty.
    /// </summary>
    public class FanMonitorWidgetViewModel : BindableBase
    {
        #region Members
        /// <summary>
        /// Text brush given to fan items built later and pushed to existing items by
        /// ChangeTextColor; starts white.
        /// </summary>
        SolidColorBrush _textColorBrush = Brushes.White;

        SolidColorBrush _windowTextColor = Brushes.White;
        SolidColorBrush _windowHighLightColor = Brushes.White;

        /// <summary>
        /// Text transparency value, carried to each item through MenuWidth; 100 until
        /// ChangeTextTransparency sets another value.
        /// </summary>
        double _transparency = 100;

        bool _isShowTemperature = true;

        /// <summary>
        /// Two servers: the first receives monitor readings for every device, the second is created
        /// only on desktops and receives the fan name list.
        /// </summary>
        private PipeServer _pipeServ;
        private PipeServer _pipeServPC;

        /// <summary>
        /// Brush for each TemperatureState, used for temperature text only under the default theme;
        /// other themes use the system highlight brush instead.
        /// </summary>
        readonly Dictionary<TemperatureState, SolidColorBrush> _temperatureColor = new Dictionary<TemperatureState, SolidColorBrush>() {
            { TemperatureState.Unknown,new SolidColorBrush(Color.FromArgb(255, 238, 238, 238)) },
            { TemperatureState.Normal,new SolidColorBrush(Color.FromArgb(255, 15, 250, 132)) },
            { TemperatureState.Warning,new SolidColorBrush(Color.FromArgb(255, 255, 163, 56)) },
            { TemperatureState.Overheating,new SolidColorBrush(Color.FromArgb(255, 249, 53, 15)) } };
        /// <summary>
        /// Order in which fan types are listed on desktops; fans of a type not in this list are
        /// never shown.
        /// </summary>
        readonly List<FanType> _fanOrderLst = new List<FanType>()
        {FanType.Cpu, FanType.Pump, FanType.Gpu, FanType.Intake, FanType.Exhaust};

        private Brush _widgetBorderColor = new SolidColorBrush { Color = Color.FromRgb(33, 33, 33) };
        private Brush _widgetBackgroundColor = new SolidColorBrush { Color = Color.FromRgb(33, 33, 33) };

        ThemeSelector _theme = new ThemeSelector();
        /// <summary>
        /// Static, so the profile storage is created once and shared by all instances of this view
        /// model.
        /// </summary>
        static IStorage _storage = null;

        /// <summary>
        /// Backing field for FanLists; it starts empty on desktops until the background process
        /// answers with fan names.
        /// </summary>
        private ObservableCollection<IMenuItem> _fanList = new ObservableCollection<IMenuItem>();
        const string FAN_IMAGE = @"/FanMonitorPlugin;component/Resources/Images/Normal/icon-fan-normal.png";

        /// <summary>
        /// Item height: 40 when exactly one fan is shown, 22 for each item when there are several.
        /// </summary>
        static double HEIGHT_ONE_ITEM = 40;
        static double HEIGHT_MULTI_ITEM = 22;

        /// <summary>
        /// Guards FanLists, which is both replaced and walked by pipe handlers and by the color,
        /// transparency and check-status methods.
        /// </summary>
        static readonly object _lock_FanList = new object();

        /// <summary>
        /// Entries keyed by fan index as a string plus one SHOWTEMPERATURE entry that stores the
        /// temperature toggle; the same list feeds ReadConfig, SaveConfig and UpdateFanCheckStatus.
        /// </summary>
        List<FileHandler.Config> _configs = new List<FileHandler.Config>();
        FileHandler _fh = new FileHandler();
        const string SHOWTEMPERATURE = "SHOWTEMPERATURE";

        /// <summary>
        /// Setting this also sets IsShowSpacing to the opposite value, so the view shows spacing
        /// exactly when temperature is hidden.
        /// </summary>
        public bool IsShowTemperature
        {
            get { return _isShowTemperature; }
            set { SetProperty(ref this._isShowTemperature, value); IsShowSpacing = !value; }
        }

        bool _isShowSpacing;
        public bool IsShowSpacing
        {
            get { return _isShowSpacing; }
            set { SetProperty(ref this._isShowSpacing, value); }
        }

        public ObservableCollection<IMenuItem> HWLists { get; set; }
        /// <summary>
        /// Set from outside; receives the fan settings list once it is known, and being non-null at
        /// that moment is what marks initialisation as finished.
        /// </summary>
        public IOverlayWidgetPlugin.ReceiveMsg _callbackToOverlayMenu;

        /// <summary>
        /// Becomes true only after the fan list has been handed to the overlay menu callback;
        /// UpdateConfig ignores all changes until then.
        /// </summary>
        bool _initFinished;
        #endregion

        #region Constructor
        /// <summary>
        /// Order matters: the theme is applied and the system brushes read before GetHWLists and
        /// GetFanLists, because both read the current theme to pick item brushes.
        /// </summary>
        public FanMonitorWidgetViewModel()
        {
            #region Storage
            // The first instance creates the shared storage; later instances reuse it.
            if (_storage == null)
                _storage = ProfileFactory.CreateProfileStorage("PerformanceControl", null);
            #endregion

            #region PipeServer, IPC between UWP and BG
            // Readings from registered monitors arrive here and go to
            // ReceiveMsg_PerformanceMonitor.
            if (_pipeServ == null)
            {
                _pipeServ = new PipeServerV3("IXVEVO.Omen.Overlay.Plugin.FanMonitorPlugin", (object message) => ReceiveMsg_PerformanceMonitor(message));
                _pipeServ.StartServer();
            }

            // On desktops a second server receives the background process's fan name list, handled
            // by ReceiveMsg_FanMonitorPipeClient.
            if (DeviceModel.IsDesktop && (_pipeServPC == null))
            {
                _pipeServPC = new PipeServerV3("IXVEVO.Omen.Overlay.Plugin.FanMonitorPlugin.BG", (object message) => ReceiveMsg_FanMonitorPipeClient(message));
                _pipeServPC.StartServer();
            }
            #endregion

            //Read the configFile
            Task<List<FileHandler.Config>> task = Task.Run(async () => await _fh.ReadConfigFile().ConfigureAwait(false));
            // Blocks the constructor until the config file has been read, so _configs and
            // IsShowTemperature are settled before the lists are built.
            task.Wait();
            //Set default setting to new user.
            if (task.Result.Count > 0)
            {
                _configs = task.Result;

                //To fix the scenario of already exited coustomer and without the "Temperature" config.
                FileHandler.Config hasTempConfig = _configs.Where(x => x.FanIndex.Equals(SHOWTEMPERATURE)).FirstOrDefault();
                // A config read from file without a SHOWTEMPERATURE entry gets one added as
                // checked, so temperature is shown by default and the entry exists for later
                // saves.
                if (hasTempConfig == null)
                {
                    IsShowTemperature = true;
                    FileHandler.Config temp = new FileHandler.Config()
                    {
                        FanIndex = SHOWTEMPERATURE,
                        Checked = true,
                    };
                    _configs.Add(temp);
                }
                else
                {
                    IsShowTemperature = hasTempConfig.Checked;
                }
            }
            else
            {
                // An empty or missing config becomes a default: fan index "0" checked plus
                // temperature shown.
                FileHandler.Config firstFan = new FileHandler.Config()
                {
                    FanIndex = "0",
                    Checked = true,
                };
                FileHandler.Config temp = new FileHandler.Config()
                {
                    FanIndex = SHOWTEMPERATURE,
                    Checked = true,
                };
                _configs.Add(firstFan);
                _configs.Add(temp);
                IsShowTemperature = true;
            }

            // Applied before reading system colors so CurrentTheme is current when the item
            // brushes are chosen below.
            _theme.ApplyTheme();

            _windowTextColor = new SolidColorBrush
            {
                Color = SystemColors.WindowTextColor
            };
            _windowHighLightColor = new SolidColorBrush
            {
                Color = SystemColors.HighlightColor
            };
            // On desktops GetFanLists returns an empty list and only sends the request; the real
            // fan items arrive later in ReceiveMsg_FanMonitorPipeClient.
            HWLists = GetHWLists();
            FanLists = GetFanLists();
            // Lets accessibility changes, such as switching to a high-contrast theme, restyle the
            // widget while it is open.
            Microsoft.Win32.SystemEvents.UserPreferenceChanged += SystemEvents_UserPreferenceChanged;
        }

        /// <summary>
        /// Handles the background process's answer to GetDTFanNames: turns the JSON fan list into
        /// menu items, swaps them into FanLists, reapplies saved check states and passes the list
        /// to the overlay menu. Messages with any other function type, or with an empty payload,
        /// are ignored.
        /// </summary>
        private void ReceiveMsg_FanMonitorPipeClient(object pipeMsg)
        {
            PerseusRevMsg temp = (PerseusRevMsg)pipeMsg;
            if (temp.FuncType == (int)PerformanceControlCmd.GetDTFanNames)
            {
                string jsonString = temp.SendParameter as string;
                if (!string.IsNullOrEmpty(jsonString))
                {
                    ObservableCollection<FanSettingsDT> SupportedFanList = JsonConvert.DeserializeObject<ObservableCollection<FanSettingsDT>>(jsonString);
                    ObservableCollection<IMenuItem> newFanList = new ObservableCollection<IMenuItem>();
                    // Height depends on how many fans the background process reports: one fan
                    // gives 40, two or more give 22.
                    double height = HEIGHT_MULTI_ITEM;
                    if (SupportedFanList.Count == 1)
                        height = HEIGHT_ONE_ITEM;

                    // Walks fan types in _fanOrderLst order so items are grouped by type; for
                    // example a reply holding an Exhaust fan and then a Cpu fan gives the Cpu item
                    // first. A type with no match adds nothing.
                    foreach (FanType fansType in _fanOrderLst)
                    {
                        List<FanSettingsDT> settings = SupportedFanList.Where(x => (x.FanType == fansType)).ToList();
                        if (settings != null)
                        {
                            // Both branches build the same item from each matching fan, using the
                            // current text brush and transparency so new items match the widget's
                            // current styling.
                            if (settings.Count == 1)
                            {
                                FanMenuItem Item = new FanMenuItem()
                                {
                                    MenuName = settings.First().FanName,
                                    MenuData = IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_Inactive,
                                    MenuImage = FAN_IMAGE,
                                    MenuBrush = _textColorBrush,
                                    MenuDataBrush = _textColorBrush,
                                    FanIndex = settings.First().FanIndex,
                                    MenuWidth = _transparency,
                                    MenuHeight = height
                                };
                                newFanList.Add(Item);
                            }
                            else
                            {
                                foreach (FanSettingsDT fan in settings)
                                {
                                    FanMenuItem Item = new FanMenuItem()
                                    {
                                        MenuName = fan.FanName,
                                        MenuData = IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_Inactive,
                                        MenuImage = FAN_IMAGE,
                                        MenuBrush = _textColorBrush,
                                        MenuDataBrush = _textColorBrush,
                                        FanIndex = fan.FanIndex,
                                        MenuWidth = _transparency,
                                        MenuHeight = height
                                    };
                                    newFanList.Add(Item);
                                }
                            }
                        }
                    }

                    // The new list is built outside the lock and only the reference is swapped
                    // inside it, so loops that hold the lock always see a complete list.
                    lock (_lock_FanList)
                    {
                        FanLists = newFanList;
                    }

                    // Runs after the swap so the new items get their checked state and height from
                    // _configs.
                    UpdateFanCheckStatus();

                    // _initFinished is set only if the callback is wired, so without a callback
                    // UpdateConfig keeps ignoring changes.
                    if (_callbackToOverlayMenu != null)
                    {
                        _callbackToOverlayMenu(SupportedFanList);
                        _initFinished = true;
                    }
                }

            }
        }

        /// <summary>
        /// Handles readings from the registered monitors: temperatures update the two HWLists items
        /// and fan speeds update the FanLists items. A function type not handled by the cases
        /// leaves both default data objects unused and changes nothing.
        /// </summary>
        private void ReceiveMsg_PerformanceMonitor(object pipeMsg)
        {
            PerformanceMonitorData_Fan fan_data = new PerformanceMonitorData_Fan();
            PerformanceMonitorData_Simple data = new PerformanceMonitorData_Simple();

            PerseusRevMsg message = (PerseusRevMsg)pipeMsg;
            PerformanceMonitorRegisterType RegType = (PerformanceMonitorRegisterType)message.FuncType;
            // Both temperature types carry the same simple payload and both fan types the fan
            // payload; the second switch then applies the reading.
            switch (RegType)
            {
                case PerformanceMonitorRegisterType.GPU_Temperature:
                case PerformanceMonitorRegisterType.CPU_Temperature:
                    data = JsonConvert.DeserializeObject<PerformanceMonitorData_Simple>(message.SendParameter as string);
                    break;
                case PerformanceMonitorRegisterType.Aux_FanSpeed:
                case PerformanceMonitorRegisterType.MultiFanSpeed:
                    fan_data = JsonConvert.DeserializeObject<PerformanceMonitorData_Fan>(message.SendParameter as string);
                    break;
            }

            // The fan cases hold the fan lock because FanLists may be replaced at the same time by
            // the fan name handler.
            switch (RegType)
            {
                case PerformanceMonitorRegisterType.MultiFanSpeed:
                    lock (_lock_FanList)
                    {
                        // Returns when no fan items exist yet, for example on a desktop before the
                        // fan name list has arrived.
                        if (FanLists.Count == 0)
                            return;

                        List<int> speeds = fan_data.FanSpeedList;


                        foreach (var item in FanLists)
                        {
                            // Each item reads the speed at its own FanIndex; an item whose index
                            // is beyond the reported list keeps its previous text.
                            if (speeds.Count > 0 && (item as FanMenuItem).FanIndex < speeds.Count)
                            {
                                int currentSpeed = speeds[(item as FanMenuItem).FanIndex];
                                if (currentSpeed == 0)
                                    item.MenuData = IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_Inactive;
                                else
                                {
                                    // A nonzero speed is right-padded with zeros: 5 gives "500",
                                    // 25 gives "2500", 1234 stays "1234" because PadRight never
                                    // shortens. A speed of 0 shows the inactive text instead.
                                    int pad = 4;
                                    if (currentSpeed < 10)
                                        pad = 3;

                                    item.MenuData = Convert.ToString(currentSpeed).PadRight(pad, '0');
                                }
                            }
                        }

                    }

                    break;
                case PerformanceMonitorRegisterType.Aux_FanSpeed:
                    lock (_lock_FanList)
                    {
                        if (FanLists.Count == 0)
                            return;

                        // The single speed goes to the first item: 0 gives pad 1 and shows "0", 7
                        // gives "700", 42 gives "4200".
                        int pad = 4;
                        if (fan_data.FanSpeed == 0)
                            pad = 1;
                        else if (fan_data.FanSpeed < 10)
                            pad = 3;
                        FanLists.First().MenuData = Convert.ToString(fan_data.FanSpeed).PadRight(pad, '0');
                    }
                    break;

                case PerformanceMonitorRegisterType.GPU_Temperature:
                    // GetHWLists puts GPU first and CPU last, so the GPU reading goes to First()
                    // and the CPU reading to Last(). The two are swapped on screen if the order
                    // in GetHWLists changes.
                    HWLists.First().MenuData = data.TemperatureString;
                    (HWLists.First() as FanMenuItem).MenuDataBrush = _theme.CurrentTheme == ThemesEnum.DefaultTheme ? _temperatureColor[data.TemperatureState] : _windowHighLightColor;
                    break;

                case PerformanceMonitorRegisterType.CPU_Temperature:
                    HWLists.Last().MenuData = data.TemperatureString;
                    (HWLists.Last() as FanMenuItem).MenuDataBrush = _theme.CurrentTheme == ThemesEnum.DefaultTheme ? _temperatureColor[data.TemperatureState] : _windowHighLightColor;
                    break;

            }
        }

        /// <summary>
        /// Builds the two temperature rows with "--" as placeholder text; GPU must stay first and
        /// CPU last because the temperature handler writes to First() and Last().
        /// </summary>
        private ObservableCollection<IMenuItem> GetHWLists()
        {
            return new ObservableCollection<IMenuItem>()
            {
                new FanMenuItem
                {
                     MenuName = "GPU:",
                     MenuData = "--",
                     MenuBrush = _theme.CurrentTheme == ThemesEnum.DefaultTheme ? Brushes.White : _windowTextColor,
                     MenuDataBrush = _theme.CurrentTheme == ThemesEnum.DefaultTheme ? Brushes.White : _windowHighLightColor,
                     MenuWidth = 100

                },
                new FanMenuItem
                {
                     MenuName = "CPU:",
                     MenuData = "--",
                     MenuBrush = _theme.CurrentTheme == ThemesEnum.DefaultTheme ? Brushes.White : _windowTextColor,
                     MenuDataBrush = _theme.CurrentTheme == ThemesEnum.DefaultTheme ? Brushes.White : _windowHighLightColor,
                     MenuWidth = 100
                }
            };
        }


        /// <summary>
        /// On desktops only sends the fan name request and returns an empty list; otherwise returns
        /// one fixed, checked, disabled system fan at index 0 with single-item height.
        /// </summary>
        private ObservableCollection<IMenuItem> GetFanLists()
        {
            ObservableCollection<IMenuItem> Items = new ObservableCollection<IMenuItem>();
            if (DeviceModel.IsDesktop)
            {
                SendPipeToBG();
            }
            else
            {
                Items.Add(
                    new FanMenuItem
                    {
                        MenuName = global::FanMonitorPlugin.Properties.Resources.Text_System_Fan,
                        MenuData = IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_Inactive,
                        MenuImage = FAN_IMAGE,
                        MenuBrush = _theme.CurrentTheme == ThemesEnum.DefaultTheme ? Brushes.White : _windowTextColor,
                        MenuDataBrush = _theme.CurrentTheme == ThemesEnum.DefaultTheme ? Brushes.White : _windowTextColor,
                        MenuWidth = 100,
                        MenuChecked = true,
                        MenuEnabled = false,
                        MenuHeight = HEIGHT_ONE_ITEM,
                        FanIndex = 0
                    });
            }

            return Items;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Called when the widget's plugin state changes: when closed, or neither activated nor
        /// locked, monitoring stops; otherwise monitoring starts.
        /// </summary>
        public void WidgetStatusChanged()
        {
            if (FanMonitorPlugin._closed || (!FanMonitorPlugin._activated && !FanMonitorPlugin._locked))
            {
                StopFanMonitor();
            }
            else
            {
                // Non-desktop devices have no fan name reply, so the single system fan list is
                // built here and handed to the overlay menu, which also completes initialisation.
                if (!DeviceModel.IsDesktop)
                {
                    ObservableCollection<FanSettingsDT> fans = new ObservableCollection<FanSettingsDT>();
                    FanSettingsDT FanInfo = new FanSettingsDT()
                    {
                        FanName = global::FanMonitorPlugin.Properties.Resources.Text_System_Fan,
                        FanType = FanType.Cpu,
                        FanIndex = 0
                    };
                    fans.Add(FanInfo);

                    if (_callbackToOverlayMenu != null)
                    {
                        _callbackToOverlayMenu(fans);
                        _initFinished = true;
                    }

                    UpdateFanCheckStatus();
                }

                // Started after the non-desktop fan list is in place.
                StartFanMonitor();
            }
        }

        public void Close()
        {
            StopFanMonitor();
        }

        #region Monitor
        /// <summary>
        /// Requests the fan list again on desktops, then registers temperature monitors only when
        /// temperature is shown, and the fan speed monitor always.
        /// </summary>
        internal void StartFanMonitor()
        {
            SendPipeToBG();

            if (IsShowTemperature)
                RegisterMonitors_Temperature(true);
            RegisterMonitors_Fan(true);

        }

        /// <summary>
        /// Unregisters temperature as well as fan monitors, whatever IsShowTemperature is.
        /// </summary>
        internal void StopFanMonitor()
        {
            RegisterMonitors_Temperature(false);
            RegisterMonitors_Fan(false);
        }


        void RegisterMonitors_Temperature(bool setReg)
        {
            PerformanceMonitorHelper.RegisterPerformanceMonitoring(setReg, "IXVEVO.Omen.Overlay.Plugin.FanMonitorPlugin", PerformanceMonitorRegisterType.GPU_Temperature, 1000);
            PerformanceMonitorHelper.RegisterPerformanceMonitoring(setReg, "IXVEVO.Omen.Overlay.Plugin.FanMonitorPlugin", PerformanceMonitorRegisterType.CPU_Temperature, 1000);
        }

        void RegisterMonitors_Fan(bool setReg)
        {
            PerformanceMonitorHelper.RegisterPerformanceMonitoring(setReg, "IXVEVO.Omen.Overlay.Plugin.FanMonitorPlugin", DeviceModel.IsDesktop ? PerformanceMonitorRegisterType.MultiFanSpeed : PerformanceMonitorRegisterType.Aux_FanSpeed, 1000);
        }

        /// <summary>
        /// Sends GetDTFanNames to the background process without waiting for a reply; the answer
        /// comes back through the desktop pipe server.
        /// </summary>
        private void SendPipeToBG()
        {
            //Trigger the pipe to send the fan supported list from BG.
            if (!DeviceModel.IsDesktop)
                return;

            // The pipe name ends with the current process's session id, so the request goes to the
            // instance serving this user session.
            PipeClientV2 pipeClientV2 = new PipeClientV2("PerformanceControlFg" + Process.GetCurrentProcess().SessionId);
            var command = new IXVEVO.Omen.Core.Model.DataStructure.Structs.PerformanceControlMsg
            {
                Command = (int)PerformanceControlCmd.GetDTFanNames,
                Data = null
            };
            PerseusRevMsg msg = new PerseusRevMsg { SendParameter = command };
            // Sent on a thread-pool task, so the caller, including the constructor, does not wait
            // for the pipe.
            Task.Run(() => pipeClientV2.SendMsgAsync(msg));
        }

        #endregion

        /// <summary>
        /// Replaces only MenuBrush on all items; MenuDataBrush is left alone, so temperature colors
        /// stay as set by the temperature handler.
        /// </summary>
        internal void ChangeTextColor(SolidColorBrush textColor)
        {
            // Returns early when color and opacity both match the current brush, so repeated calls
            // with the same color change nothing.
            if (_textColorBrush.Color == textColor.Color && _textColorBrush.Opacity == textColor.Opacity)
                return;

            _textColorBrush = textColor;

            lock (_lock_FanList)
            {
                foreach (var item in FanLists)
                {
                    (item as FanMenuItem).MenuBrush = textColor;
                }
            }

            // HWLists is walked without the fan lock, as it is never replaced after the
            // constructor.
            foreach (var item in HWLists)
            {
                (item as FanMenuItem).MenuBrush = textColor;
            }
        }

        /// <summary>
        /// Pushes the new value to every item through MenuWidth; an equal value returns at once.
        /// </summary>
        internal void ChangeTextTransparency(double transparency)
        {
            if (_transparency == transparency)
                return;

            _transparency = transparency;

            lock (_lock_FanList)
            {
                foreach (var item in FanLists)
                {
                    // Fan items created later pick up the value from _transparency, which is why
                    // it is stored before this loop.
                    item.MenuWidth = transparency;
                }
            }

            foreach (var item in HWLists)
            {
                item.MenuWidth = transparency;
            }
        }


        /// <summary>
        /// Opacity applied to both widget brushes by UpdateBGOpacity; starts at 1.
        /// </summary>
        double _backgroundTransparency = 1;
        public double BackgroundTransparency
        {
            get { return _backgroundTransparency; }
            set { SetProperty(ref _backgroundTransparency, value); }
        }


        public Brush WidgetBorderColor
        {
            get { return _widgetBorderColor; }
            set { SetProperty(ref this._widgetBorderColor, value); }
        }

        public Brush WidgetBackgroundColor
        {
            get { return _widgetBackgroundColor; }
            set { SetProperty(ref this._widgetBackgroundColor, value); }
        }

        /// <summary>
        /// Stores the value through the property, so the view is notified, and then rebuilds both
        /// brushes with it.
        /// </summary>
        internal void ChangeBackgroundTransparency(double transparency)
        {
            if (_backgroundTransparency == transparency)
                return;

            BackgroundTransparency = transparency;
            UpdateBGOpacity();
        }

        /// <summary>
        /// Reacts only to the Accessibility category: reapplies the theme, refreshes the system
        /// brushes, then rebuilds the background and text brushes from them.
        /// </summary>
        private void SystemEvents_UserPreferenceChanged(object sender, Microsoft.Win32.UserPreferenceChangedEventArgs e)
        {
            if (e.Category == Microsoft.Win32.UserPreferenceCategory.Accessibility)
            {
                _theme.ApplyTheme();
                _windowTextColor = new SolidColorBrush { Color = SystemColors.WindowTextColor };
                _windowHighLightColor = new SolidColorBrush { Color = SystemColors.HighlightColor };

                UpdateBGOpacity();

                ChangeTextColor(_windowTextColor);
            }

        }

        /// <summary>
        /// High-contrast themes take their background and border from system colors; all other
        /// themes use a fixed dark gradient and border. Both paths apply BackgroundTransparency as
        /// brush opacity and assign new brushes so the view is notified.
        /// </summary>
        private void UpdateBGOpacity()
        {
            if (_theme.CurrentTheme == ThemesEnum.HighContrastDarkTheme || _theme.CurrentTheme == ThemesEnum.HighContrastLightTheme)
            {
                SolidColorBrush bGCBrush = new SolidColorBrush { Color = SystemColors.WindowColor };
                bGCBrush.Opacity = BackgroundTransparency;
                WidgetBackgroundColor = bGCBrush;


                SolidColorBrush framBrush = new SolidColorBrush { Color = SystemColors.WindowTextColor };
                framBrush.Opacity = BackgroundTransparency;
                WidgetBorderColor = framBrush;
            }
            else
            {
                // Vertical gradient between two fixed dark colors at a 90 degree angle.
                LinearGradientBrush bGCBrush = new LinearGradientBrush(Color.FromArgb(255, 50, 50, 50), Color.FromArgb(255, 40, 40, 40), 90);
                bGCBrush.Opacity = BackgroundTransparency;
                WidgetBackgroundColor = bGCBrush;

                SolidColorBrush framBrush = new SolidColorBrush { Color = Color.FromRgb(33, 33, 33) };
                framBrush.Opacity = BackgroundTransparency;
                WidgetBorderColor = framBrush;
            }
        }

        /// <summary>
        /// Returns the config as fan index to checked state, SHOWTEMPERATURE included; if a key
        /// appears twice, the first entry wins.
        /// </summary>
        public Dictionary<string, bool> ReadConfig()
        {
            Dictionary<string, bool> dictionary = new Dictionary<string, bool>();
            foreach (var item in _configs)
            {
                if (!dictionary.ContainsKey(item.FanIndex))
                    dictionary.Add(item.FanIndex, item.Checked);
            }
            return dictionary;
        }

        /// <summary>
        /// Writes _configs on a thread-pool task and returns at once; callers are not told when the
        /// write finishes or whether it fails.
        /// </summary>
        public void SaveConfig()
        {
            Task.Run(async () => { await _fh.SaveConfigFile(_configs); });
        }

        /// <summary>
        /// Replaces the whole config with the given map, updates the temperature toggle and item
        /// check states, and registers or unregisters temperature monitors when the toggle changed.
        /// It does not save.
        /// </summary>
        public void UpdateConfig(Dictionary<string, bool> newConfig)
        {
            if (!_initFinished)
                return;
            // An empty map is ignored so the current config is not wiped.
            if (newConfig.Count == 0)
                return;

            bool lastValue = IsShowTemperature;


            // Cleared and rebuilt, so any fan index missing from newConfig is lost from the
            // config.
            _configs.Clear();

            foreach (KeyValuePair<string, bool> item in newConfig)
            {
                if (item.Key.Equals(SHOWTEMPERATURE))
                    IsShowTemperature = item.Value;
                try
                {
                    FileHandler.Config tempConfig = new FileHandler.Config()
                    {
                        FanIndex = item.Key,
                        Checked = item.Value,
                    };
                    _configs.Add(tempConfig);
                }
                catch
                {

                }
            }

            UpdateFanCheckStatus();

            // Monitors are touched only on a real change; for example showing temperature when it
            // was already shown registers nothing again.
            if (lastValue != IsShowTemperature)
                RegisterMonitors_Temperature(IsShowTemperature);
        }

        /// <summary>
        /// Replaced as a whole by the fan name handler; SetProperty notifies the view of the new
        /// collection.
        /// </summary>
        public ObservableCollection<IMenuItem> FanLists
        {
            get { return _fanList; }
            set
            {
                SetProperty(ref _fanList, value);
            }
        }

        /// <summary>
        /// Counts checked fan entries, leaving out SHOWTEMPERATURE, to choose the item height, then
        /// copies each item's checked state from the config entry with the same index.
        /// </summary>
        public void UpdateFanCheckStatus()
        {
            int howManyFanWasQueried = 0;
            foreach (FileHandler.Config fan in _configs)
            {
                if (!fan.FanIndex.Equals(SHOWTEMPERATURE) && fan.Checked)
                {
                    howManyFanWasQueried++;
                }
            }

            //By checking fan numbers to trigger the UI re-arrangement.
            double height = HEIGHT_MULTI_ITEM;
            // For example, with "0" checked, "1" unchecked and temperature checked the count is 1,
            // so every item gets height 40; with two checked fans they get 22.
            if (howManyFanWasQueried == 1)
            {
                height = HEIGHT_ONE_ITEM;
            }

            try
            {
                lock (_lock_FanList)
                {
                    foreach (var fan in FanLists)
                    {
                        try
                        {
                            FanMenuItem fi = fan as FanMenuItem;
                            // Matches by comparing the item's FanIndex as a string with the config
                            // key; First throws when there is no matching entry.
                            fi.MenuChecked = _configs.First(x => x.FanIndex == (fan as FanMenuItem).FanIndex.ToString()).Checked;
                            fi.MenuHeight = height;
                        }
                        catch
                        {
                            // An item without a config entry, or one that is not a FanMenuItem,
                            // falls back to checked and keeps its current height.
                            fan.MenuChecked = true;
                        }

                    }
                }
            }
            catch
            {

            }
        }
        #endregion
    }
}
