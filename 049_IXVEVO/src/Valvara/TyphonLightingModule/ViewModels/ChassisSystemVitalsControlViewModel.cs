/*
 * Drives the chassis "system vitals" lighting mode, where each of four zones is colored by a live
 * CPU or GPU usage or temperature reading. The constructor starts a process-wide named-pipe server
 * that receives GPU and CPU snapshots as JSON and copies them into static fields. While this mode
 * is active, a background thread polls those fields once a second, clamps each reading to 0–100
 * and picks a color from a table by the zone's preset and percentage. The zones are built from the
 * saved per-zone settings in zoneInfo; the color picker edits a zone's metric and preset on its UI
 * items and writes them back to zoneInfo only on Apply. Leaving the mode or closing the main
 * window stops the polling thread, and closing also unregisters the monitors.
 */
namespace IXVEVO.Omen.TyphonLightingModule.ViewModels
{
    #region Usings

    using IXVEVO.Omen.Core.Analytics;
    using IXVEVO.Omen.Core.Analytics.Infrastructure;
    using IXVEVO.Omen.Core.Common;
    using IXVEVO.Omen.Core.Common.PipeUtility;
    using IXVEVO.Omen.Core.Common.Utilities;
    using IXVEVO.Omen.Core.UI.Common.CommonUiAnalytics;
    using IXVEVO.Omen.Core.UI.Common.Models;
    using IXVEVO.Omen.TyphonLightingModule.Enums;
    using IXVEVO.Omen.TyphonLightingModule.Models;
    using IXVEVO.Omen.TyphonLightingModule.Properties;
    using IXVEVO.Omen.Core.Model.Device;
    using Newtonsoft.Json;
    using Prism.Commands;
    using System;
    using System.Collections.ObjectModel;
    using System.Diagnostics;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls.Primitives;
    using System.Windows.Media;

    #endregion

    /// <summary>
    /// ChassisSystemVitalsControlViewModel
    /// </summary>
    public class ChassisSystemVitalsControlViewModel : ChassisBaseControlViewModel
    {
        #region Fields

        /// <summary>
        /// Static, so every instance shares it. UpdateLighting resets it when its loop starts, and
        /// AbortUpdateLightingThread sets it, which makes the loop's one-second wait return true
        /// and ends the loop.
        /// </summary>
        private static ManualResetEvent manualResetEvent = new ManualResetEvent(false);

        /// <summary>
        /// Created at most once per process, by the first instance's startup task behind a null
        /// check, and never replaced afterwards, so later instances reuse the same server and
        /// callback.
        /// </summary>
        private static PipeServer _pipeServer_PerformanceMonitor = null;
        /// <summary>
        /// Built in the constructor from a fixed prefix plus the current process's session id, so
        /// processes in different sessions use distinct pipe names. The same name is passed when
        /// registering and unregistering the monitors.
        /// </summary>
        private static string _pipeServer_PerformanceMonitorName = string.Empty;
        /// <summary>
        /// Latest GPU snapshot. It is written on the UI thread by ReceiveMsg_PerformanceMonitor and
        /// read by GetSystemInfo from the polling thread; until the first message arrives, readings
        /// come from a default-constructed instance.
        /// </summary>
        private static PerformanceMonitorData_Simple _gpu_Perf_Data = new PerformanceMonitorData_Simple();
        /// <summary>
        /// CPU counterpart of the GPU snapshot, filled from messages whose FuncType is 1.
        /// </summary>
        private static PerformanceMonitorData_Simple _cpu_Perf_Data = new PerformanceMonitorData_Simple();




        /// <summary>
        /// Selected zone button info
        /// </summary>
        private ChassisLightingInfoValue selectedSystemVitalsZone;

        /// <summary>
        ///     The zone info
        /// </summary>
        private System.Collections.Generic.List<SystemVitalsData> zoneInfo = new System.Collections.Generic.List<SystemVitalsData>();

        /// <summary>
        /// The color corresponding to the percentage
        /// </summary>
        private string[] arrayIndexColor =
         {
                    "00C9FF", "00CBFB", "00CDF7", "00CFF4", "00D2F0", "00D4EC", "00D6E8", "00D8E4", "00DAE1",
                    "00DCDD", "00DFD9", "00E1D5", "00E3D1", "00E5CE", "00E7CA", "00E9C6", "00ECC2", "00EEBE",
                    "00F0BB", "00F2B7", "00F4B3", "00F6AF", "00F9AB", "00FBA8", "00FDA4", "00FFA0", "05FF9D",
                    "0AFF9A", "0FFF96", "14FF93", "1AFF90", "1FFF8D", "24FF8A", "29FF86", "2EFF83", "33FF80",
                    "38FF7D", "3DFF7A", "42FF76", "47FF73", "4CFF70", "52FF6D", "57FF6A", "5CFF66", "61FF63",
                    "66FF60", "6BFF5D", "70FF5A", "75FF56", "7AFF53", "80FF50", "85FF4D", "8AFF4A", "8FFF46",
                    "94FF43", "99FF40", "9EFF3D", "A3FF3A", "A8FF36", "ADFF33", "B2FF30", "B8FF2D", "BDFF2A",
                    "C2FF26", "C7FF23", "CCFF20", "D1FF1D", "D6FF1A", "DBFF16", "E0FF13", "E6FF10", "EBFF0D",
                    "F0FF0A", "F5FF06", "FAFF03", "FFFF00", "FFF700", "FFEF00", "FFE600", "FFDE00", "FFD600",
                    "FFCE00", "FFC600", "FFBD00", "FFB500", "FFAD00", "FFA500", "FF9D00", "FF9400", "FF8C00",
                    "FF8400", "FF7C00", "FF7400", "FF6B00", "FF6300", "FF5B00", "FF5300", "FF4B00", "FF4200",
                    "FF3A00", "FF3200", "00FF00", "0AFF00", "14FF00", "1FFF00", "29FF00", "33FF00", "3DFF00",
                    "47FF00", "52FF00", "5CFF00", "66FF00", "70FF00", "7AFF00", "85FF00", "8FFF00", "99FF00",
                    "A3FF00", "ADFF00", "B8FF00", "C2FF00", "CCFF00", "D6FF00", "E0FF00", "EBFF00", "F5FF00",
                    "FFFF00", "FFFB00", "FFF700", "FFF300", "FFEF00", "FFEA00", "FFE600", "FFE200", "FFDE00",
                    "FFDA00", "FFD600", "FFD200", "FFCE00", "FFCA00", "FFC600", "FFC200", "FFBD00", "FFB900",
                    "FFB500", "FFB100", "FFAD00", "FFA900", "FFA500", "FFA100", "FF9D00", "FF9800", "FF9400",
                    "FF9000", "FF8C00", "FF8800", "FF8400", "FF8000", "FF7C00", "FF7800", "FF7400", "FF7000",
                    "FF6B00", "FF6700", "FF6300", "FF5F00", "FF5B00", "FF5700", "FF5300", "FF4F00", "FF4B00",
                    "FF4600", "FF4200", "FF3E00", "FF3A00", "FF3600", "FF3200", "FF3000", "FF2E00", "FF2C00",
                    "FF2A00", "FF2800", "FF2600", "FF2400", "FF2200", "FF2000", "FF1E00", "FF1C00", "FF1A00",
                    "FF1800", "FF1600", "FF1400", "FF1200", "FF1000", "FF0E00", "FF0C00", "FF0A00", "FF0800",
                    "FF0600", "FF0400", "FF0200", "FF0000", "0000FF", "000AF5", "0014EB", "001FE0", "0029D6",
                    "0033CC", "003DC2", "0047B8", "0052AD", "005CA3", "006699", "00708F", "007A85", "00857A",
                    "008F70", "009966", "00A35C", "00AD52", "00B847", "00C23D", "00CC33", "00D629", "00E01F",
                    "00EB14", "00F50A", "00FF00", "05FF00", "0AFF00", "0FFF00", "14FF00", "1AFF00", "1FFF00",
                    "24FF00", "29FF00", "2EFF00", "33FF00", "38FF00", "3DFF00", "42FF00", "47FF00", "4CFF00",
                    "52FF00", "57FF00", "5CFF00", "61FF00", "66FF00", "6BFF00", "70FF00", "75FF00", "7AFF00",
                    "80FF00", "85FF00", "8AFF00", "8FFF00", "94FF00", "99FF00", "9EFF00", "A3FF00", "A8FF00",
                    "ADFF00", "B2FF00", "B8FF00", "BDFF00", "C2FF00", "C7FF00", "CCFF00", "D1FF00", "D6FF00",
                    "DBFF00", "E0FF00", "E6FF00", "EBFF00", "F0FF00", "F5FF00", "FAFF00", "FFFF00", "FFF500",
                    "FFEB00", "FFE000", "FFD600", "FFCC00", "FFC200", "FFB800", "FFAD00", "FFA300", "FF9900",
                    "FF8F00", "FF8500", "FF7A00", "FF7000", "FF6600", "FF5C00", "FF5200", "FF4700", "FF3D00",
                    "FF3300", "FF2900", "FF1F00", "FF1400", "FF0A00", "FF0000", "000014", "00001D", "000027",
                    "000030", "00003A", "000043", "00004C", "000056", "00005F", "000069", "000072", "00007B",
                    "000085", "00008E", "000098", "0000A1", "0000AA", "0000B4", "0000BD", "0000C7", "0000D0",
                    "0000D9", "0000E3", "0000EC", "0000F6", "0000FF", "0005FA", "000AF5", "000FF0", "0014EB",
                    "001AE6", "001FE0", "0024DB", "0029D6", "002ED1", "0033CC", "0038C7", "003DC2", "0042BD",
                    "0047B8", "004CB2", "0052AD", "0057A8", "005CA3", "00619E", "006699", "006B94", "00708F",
                    "00758A", "007A85", "008080", "00857A", "008A75", "008F70", "00946B", "009966", "009E61",
                    "00A35C", "00A857", "00AD52", "00B24C", "00B847", "00BD42", "00C23D", "00C738", "00CC33",
                    "00D12E", "00D629", "00DB24", "00E01F", "00E61A", "00EB14", "00F00F", "00F50A", "00FA05",
                    "00FF00", "0AFF00", "14FF00", "1FFF00", "29FF00", "33FF00", "3DFF00", "47FF00", "52FF00",
                    "5CFF00", "66FF00", "70FF00", "7AFF00", "85FF00", "8FFF00", "99FF00", "A3FF00", "ADFF00",
                    "B8FF00", "C2FF00", "CCFF00", "D6FF00", "E0FF00", "EBFF00", "F5FF00", "FFFF00", "0000FF",
                    "0008FF", "0010FF", "0018FF", "0020FF", "0028FF", "0030FF", "0038FF", "0040FF", "0048FF",
                    "0050FF", "0058FF", "0060FF", "0069FF", "0071FF", "0079FF", "0081FF", "0089FF", "0091FF",
                    "0099FF", "00A1FF", "00A9FF", "00B1FF", "00B9FF", "00C1FF", "00C9FF", "00CAFA", "00CBF5",
                    "00CCF0", "00CDEB", "00CEE6", "00CFE0", "00D1DB", "00D2D6", "00D3D1", "00D4CC", "00D5C7",
                    "00D6C2", "00D7BD", "00D8B8", "00D9B2", "00DAAD", "00DBA8", "00DCA3", "00DE9E", "00DF99",
                    "00E094", "00E18F", "00E28A", "00E385", "00E480", "00E57A", "00E675", "00E770", "00E86B",
                    "00E966", "00EA61", "00EC5C", "00ED57", "00EE52", "00EF4C", "00F047", "00F142", "00F23D",
                    "00F338", "00F433", "00F52E", "00F629", "00F724", "00F91F", "00FA1A", "00FB14", "00FC0F",
                    "00FD0A", "00FE05", "00FF00", "0AFF00", "14FF00", "1FFF00", "29FF00", "33FF00", "3DFF00",
                    "47FF00", "52FF00", "5CFF00", "66FF00", "70FF00", "7AFF00", "85FF00", "8FFF00", "99FF00",
                    "A3FF00", "ADFF00", "B8FF00", "C2FF00", "CCFF00", "D6FF00", "E0FF00", "EBFF00", "F5FF00",
                    "FFFF00"
         };

        /// <summary>
        /// The update system performance thread
        /// </summary>
        private Thread updateSystemInfoThread;

        /// <summary>
        /// The metric combo box
        /// </summary>
        private ComboBoxMenuItem _metricComboBox;

        /// <summary>
        /// The gradient1 menu item
        /// </summary>
        private IMenuItem _gradient1MenuItem;

        /// <summary>
        /// The gradient2 menu item
        /// </summary>
        private IMenuItem _gradient2MenuItem;

        /// <summary>
        /// The color picker visible
        /// </summary>
        private bool _colorPickerVisible;

        /// <summary>
        /// The combo box selected change command
        /// </summary>
        private DelegateCommand<ComboBoxMenuItem> _comboBoxSelectedChangeCommand;

        /// <summary>
        /// The gradient button checked command
        /// </summary>
        private DelegateCommand<string> _gradientButtonCheckedCommand;

        #endregion Fields

        #region Constructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="ChassisSystemVitalsControlViewModel" /> class.
        /// </summary>
        /// <param name="lightingModel">The lighting model</param>
        /// <param name="analyticsService">analytics service</param>
        public ChassisSystemVitalsControlViewModel(ITyphonLightingModel lightingModel, IAnalyticsService analyticsService)
                    : base(lightingModel, LightingMode.SystemVitals, analyticsService)
        {
            // The combo box is built before any zone is selected; its selection command only acts
            // once a zone is picked and the picker is visible, as MetricChange checks.
            MetricComboBox = GetMetricComboBox();
            // Gradient1 carries Preset3 and Gradient2 carries Preset1. LightingZoneButtonClick
            // relies on this pairing when it checks the button that matches a zone's saved preset.
            Gradient1MenuItem = GetGradientMenuItem(SystemVitalsPreset.Preset3);
            Gradient2MenuItem = GetGradientMenuItem(SystemVitalsPreset.Preset1);

            ColorPickerApplyButton = GetColorPickerApplyButton();
            ColorPickerCancelButton = GetColorPickerCancelButton();
            // The picker starts hidden, which also makes MetricChange ignore combo box changes
            // until a zone is clicked.
            ColorPickerVisible = false;

            // Hooking window closing lets the instance stop its polling thread and unregister the
            // performance monitors when the main window closes.
            Application.Current.MainWindow.Closing += MainWindow_Closing;
            // ModeChange, subscribed here, starts or stops the polling thread depending on whether
            // this mode became the current one.
            ChassisLightingEvents<ChassisLightingConsts.BrightnessSetting>.Instance.Subscribe(BrightnessChange);
            ChassisLightingEvents<LightingMode>.Instance.Subscribe(ModeChange);


            // Example: in session 1 the pipe name is the fixed prefix followed by "1".
            _pipeServer_PerformanceMonitorName = "IXVEVO.Omen.TyphonLightingModule.ViewModels.ChassisSystemVitalsControlViewModel" + System.Diagnostics.Process.GetCurrentProcess().SessionId.ToString();

            // Pipe setup and monitor registration run on a task, so the constructor returns
            // without waiting for them.
            Task.Factory.StartNew(() =>
            {
                // Only the first instance in the process creates the server, because the field is
                // static.
                if (null == _pipeServer_PerformanceMonitor)
                {
                    // ReceiveMsg_PerformanceMonitor is the callback given each incoming message.
                    _pipeServer_PerformanceMonitor = new PipeServerV3(_pipeServer_PerformanceMonitorName, ReceiveMsg_PerformanceMonitor);
                    _pipeServer_PerformanceMonitor.StartServer();
                }

                // Registers for simple GPU data and then simple CPU data under the same pipe name,
                // passing 1000 as the interval argument. MainWindow_Closing makes matching calls
                // with false to unregister.
                PerformanceMonitorHelper.RegisterPerformanceMonitoring(true, _pipeServer_PerformanceMonitorName, Core.Common.Enums.PerformanceMonitorRegisterType.GPU_SIMPLE, 1000);
                PerformanceMonitorHelper.RegisterPerformanceMonitoring(true, _pipeServer_PerformanceMonitorName, Core.Common.Enums.PerformanceMonitorRegisterType.CPU_SIMPLE, 1000);
            });
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        ///     Gets or sets the metric combo box.
        /// </summary>
        /// <value>
        ///     The metric combo box.
        /// </value>
        public ComboBoxMenuItem MetricComboBox
        {
            get
            {
                return _metricComboBox;
            }

            set
            {
                SetProperty(ref _metricComboBox, value);
            }
        }

        /// <summary>
        ///     Gets or sets the gradient1 menu item.
        /// </summary>
        /// <value>
        ///     The gradient1 menu item.
        /// </value>
        public IMenuItem Gradient1MenuItem
        {
            get
            {
                return _gradient1MenuItem;
            }

            set
            {
                SetProperty(ref _gradient1MenuItem, value);
            }
        }

        /// <summary>
        ///     Gets or sets the gradient2 menu item.
        /// </summary>
        /// <value>
        ///     The gradient2 menu item.
        /// </value>
        public IMenuItem Gradient2MenuItem
        {
            get
            {
                return _gradient2MenuItem;
            }

            set
            {
                SetProperty(ref _gradient2MenuItem, value);
            }
        }

        /// <summary>
        ///     Gets or sets a value indicating whether [color picker visible].
        /// </summary>
        /// <value>
        ///     <c>true</c> if [color picker visible]; otherwise, <c>false</c>.
        /// </value>
        public bool ColorPickerVisible
        {
            get
            {
                return _colorPickerVisible;
            }

            set
            {
                SetProperty(ref _colorPickerVisible, value);
            }
        }

        /// <summary>
        ///     Gets the combo box selected change command.
        /// </summary>
        /// <value>
        ///     The combo box selected change command.
        /// </value>
        public DelegateCommand<ComboBoxMenuItem> ComboBoxSelectedChangeCommand
        {
            get
            {
                // Created lazily on first read and then cached, so GetMetricComboBox and any later
                // binding get the same command instance.
                return _comboBoxSelectedChangeCommand ?? (_comboBoxSelectedChangeCommand = new DelegateCommand<ComboBoxMenuItem>(MetricChange));
            }
        }

        /// <summary>
        ///     Gets the gradient button checked command.
        /// </summary>
        /// <value>
        ///     The gradient button checked command.
        /// </value>
        public DelegateCommand<string> GradientButtonCheckedCommand
        {
            get
            {
                // Cached the same way; every gradient menu item built by GetGradientMenuItem
                // shares this one command.
                return _gradientButtonCheckedCommand ?? (_gradientButtonCheckedCommand = new DelegateCommand<string>(OnGradientChecked));
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Lighting button for update system
        /// </summary>
        private void UpdateLighting()
        {
            // Clears any earlier stop signal. Without this, a Set left over from an earlier abort
            // would end the new loop at once.
            manualResetEvent.Reset();

            // Each pass waits up to one second. The wait returns true only when the event is set,
            // which ends the loop, so updates run about once a second until stopped.
            while (!manualResetEvent.WaitOne(TimeSpan.FromSeconds(1)))
            {
                // A failure in one pass is logged, and the loop continues to the next second
                // instead of ending the thread.
                try
                {
                    // Walks every metric by name. The name is then matched against each zone's
                    // percentage label, so several zones showing the same metric are all updated
                    // from one reading.
                    foreach (var name in System.Enum.GetNames(typeof(IXVEVO.Omen.TyphonLightingModule.Enums.SystemVitals)))
                    {
                        // Parsing the name back gives the enum value that GetSystemInfo switches
                        // on.
                        var type = (SystemVitals)System.Enum.Parse(typeof(SystemVitals), name);
                        // The value comes from the static snapshots; a metric with no case in
                        // GetSystemInfo reads as 0.
                        double percentage = GetSystemInfo(type);
                        // Clamps to the 0–100 range the color table is indexed by, so 120 becomes
                        // 100 and -5 becomes 0.
                        if (percentage > 100f)
                        {
                            percentage = 100f;
                        }
                        else if (percentage < 0)
                        {
                            percentage = 0;
                        }

                        // ZoneButtonCollection is read from this background thread; only the UI
                        // changes below are marshalled to the dispatcher.
                        foreach (var item in ZoneButtonCollection)
                        {
                            // Only zones whose percentage label carries this metric's enum name
                            // are updated. Those label names are set to Mode.ToString() when zones
                            // are built, changed in MetricChange and restored on Cancel.
                            if (item.ZonePercentageLabelMenuItem.MenuName == name)
                            {
                                // The zone's preset is read from its lighting item's MenuData,
                                // which holds the preset name, and becomes a zero-based block
                                // number by subtracting one from its underlying value. During an
                                // unapplied picker edit this is the edited preset, not the saved
                                // one.
                                var presettypeIndex = (byte)(SystemVitalsPreset)System.Enum.Parse(typeof(SystemVitalsPreset), item.ZoneLightingMenuItem.MenuData) - 1;

                                // This equals block * 101 + percentage, so each preset owns 101
                                // consecutive entries, one for each whole percent from 0 to 100.
                                // Example: for a preset whose value is 3, block is 2, and a
                                // reading of 47.8 gives 2*100 + 47 + 2 = 249, because the int cast
                                // drops the fraction.
                                var idx = presettypeIndex * 100 + (int)percentage + presettypeIndex;
                                // Table entries are six-digit hex strings without a leading "#".
                                // The "#" is added so the brush converter can parse the string.
                                string brushString = "#" + arrayIndexColor[idx];

                                // Invoke blocks this thread until the UI update finishes, so a
                                // zone's color and its percentage text change together before the
                                // next zone is handled.
                                Application.Current.Dispatcher.Invoke(new Action(() =>
                                {
                                    this.RefreshSingleZoneColor(item.ZoneLightingMenuItem, (SolidColorBrush)brushConverter.ConvertFromString(brushString));
                                    // The label shows the same clamped value that chose the color,
                                    // so it never reads above 100 or below 0.
                                    item.ZonePercentageLabelMenuItem.MenuData = percentage.ToString();
                                }));
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Only the exception message is logged; the next pass starts after the next
                    // one-second wait.
                    TyphonLightingHelper.LogError(ex.Message, nameof(UpdateLighting));
                }
            }
        }
        #region update PerformanceMonitor

        /// <summary>
        /// Receives the performance monitor data.
        /// </summary>
        /// <param name="obj">The object.</param>
        protected virtual void ReceiveMsg_PerformanceMonitor(object obj)
        {
            // The pipe callback receives an untyped object. It is cast to the message type, whose
            // FuncType then selects the target snapshot.
            PerseusRevMsg message = (PerseusRevMsg)obj;
            // FuncType 0 carries GPU data and 1 carries CPU data; any other value is ignored.
            if (message.FuncType == 0)
            {
                // The update runs on the UI thread through Invoke, which blocks the pipe callback
                // until it completes.
                Application.Current.Dispatcher.Invoke(new Action(() =>
               {
                   // SendParameter is treated as the JSON text of a simple performance snapshot.
                   // It is deserialized into a temporary, then passed with the static field by ref
                   // to the helper's copy method.
                   var _text = message.SendParameter as string;
                   var _gpu_Perf_DataTemp = JsonConvert.DeserializeObject<PerformanceMonitorData_Simple>(_text);
                   PerformanceMonitorHelper.Copy_PerformanceMonitorData_Simple(ref _gpu_Perf_Data, _gpu_Perf_DataTemp);
               }));
            }
            else if (message.FuncType == 1)
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    // Same steps as the GPU branch, targeting the CPU snapshot.
                    var _text = message.SendParameter as string;
                    var _cpu_Perf_DataTemp = JsonConvert.DeserializeObject<PerformanceMonitorData_Simple>(_text);
                    PerformanceMonitorHelper.Copy_PerformanceMonitorData_Simple(ref _cpu_Perf_Data, _cpu_Perf_DataTemp);
                }));
            }

        }

        #endregion


        /// <summary>
        /// Starts the update lighting thread.
        /// </summary>
        private void StartUpdateLightingThread()
        {
            // Stops any running thread first, so an instance never runs two polling loops at once.
            this.AbortUpdateLightingThread();

            // A new thread runs UpdateLighting and keeps looping until AbortUpdateLightingThread
            // signals it or aborts it.
            this.updateSystemInfoThread = new Thread(this.UpdateLighting);
            this.updateSystemInfoThread.Start();
        }

        /// <summary>
        /// Aborts the update lighting thread.
        /// </summary>
        private void AbortUpdateLightingThread()
        {
            // Does nothing when no thread was started. Otherwise it sets the shared event so the
            // loop's wait ends, aborts the thread, and clears the field so the next start creates
            // a fresh thread.
            if (this.updateSystemInfoThread != null)
            {manualResetEvent.Set();
                this.updateSystemInfoThread.Abort();
                this.updateSystemInfoThread = null;
            }
        }

        /// <summary>
        /// Refresh the Last Setting saved
        /// </summary>
        /// <param name="obj">The object</param>
        protected override void RefreshLastSetting(ChassisLightingDefaultData obj)
        {
            // The saved per-zone settings replace zoneInfo, and the zone buttons are rebuilt from
            // them. GetSystemVitalsZoneButtonCollection reads entries 0 to 3, so the saved list
            // needs at least four entries.
            zoneInfo = obj.SystemVitalsInfo;
            ZoneButtonCollection = this.GetSystemVitalsZoneButtonCollection();

            // The saved brightness is converted and applied before the base refresh runs.
            this.UpdateBrightness(TyphonLightingHelper.ConvertBrightnessFromInt(obj.BrightnessSystemVitalsMode));

            base.RefreshLastSetting(obj);
            // Launch analytics are sent only when the model reports that the saved system vitals
            // settings differ from the defaults.
            if (_lightingModel.IsSystemVitalsDefaultChange)
            {
                string[] presetStrings = new string[obj.SystemVitalsInfo.Count];
                string[] modeStrings = new string[obj.SystemVitalsInfo.Count];
                for (int i = 0; i < obj.SystemVitalsInfo.Count; i++)
                {
                    var currentInfo = obj.SystemVitalsInfo[i];
                    // Each zone's preset is encoded as "2" for Preset1 and "1" for any other
                    // preset, matching the Apply analytics. Joined with underscores, zones saved
                    // as Preset1, Preset3, Preset3, Preset1 give "2_1_1_2".
                    presetStrings[i] = currentInfo.Preset == SystemVitalsPreset.Preset1 ? "2" : "1";
                    // Mode strings are the enum names, one per zone in list order, joined the same
                    // way.
                    modeStrings[i] = currentInfo.Mode.ToString();
                }

                string preset = string.Join("_", presetStrings);
                string mode = string.Join("_", modeStrings);
                // The view hit goes out under its own id. A fresh id then ties the three custom
                // dimensions to the launch event and the activity log line.
                string trackId = Guid.NewGuid().ToString();
                ModuleAnalyticsBase.TrackViewWithTrackId(trackId, "/LaunchHits");
                trackId = Guid.NewGuid().ToString();
                ModuleAnalyticsBase.SetCustomDimension(trackId, 26, Brightness.ToString(), true);
                ModuleAnalyticsBase.SetCustomDimension(trackId, 48, preset, true);
                ModuleAnalyticsBase.SetCustomDimension(trackId, 47, mode, true);
                ModuleAnalyticsBase.TrackEvent(trackId, "Launch", "ReadSavedSystemVitals", Category, 1, true);
                // The same track id goes into the activity log text, so the log line can be
                // matched to the analytics event.
                VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={trackId}, Category=Launch, Action=ReadSavedSystemVitals");
            }
        }

        /// <summary>
        /// Modes the change.
        /// </summary>
        /// <param name="obj">The object.</param>
        protected override void ModeChange(LightingMode obj)
        {
            // Compares the helper's current mode with this view model's own mode.
            if (TyphonLightingHelper.CurrentMode == myMode)
            {
                // Pushes the stored zone settings to the device before the polling thread starts
                // recoloring the on-screen zones.
                this.SendSetColorCMD();
                this.StartUpdateLightingThread();
            }
            else
            {
                // Leaving this mode stops polling and discards any open picker edit through the
                // Cancel path. That path returns at once if no zone was ever selected.
                this.AbortUpdateLightingThread();
                this.ColorPickerColorButtonClick(IXVEVO.Omen.Core.UI.Common.Models.ColorPickerConsts.ButtonActions.Cancel);
            }
        }

        /// <summary>
        /// Sends the command to set color.
        /// </summary>
        protected override void SendSetColorCMD()
        {
            // Sends the current brightness and the whole zoneInfo list. Only Apply and
            // RefreshLastSetting change zoneInfo, so unapplied picker edits are not sent.
            _lightingModel.SetSystemVitalsMode(Brightness, zoneInfo);
        }

        /// <summary>
        /// Metrics the change.
        /// </summary>
        /// <param name="obj">The object.</param>
        private void MetricChange(ComboBoxMenuItem obj)
        {
            // A selection change that arrives while no zone is selected, or while the picker is
            // hidden, changes nothing.
            if (this.selectedSystemVitalsZone == null ||
                !this.ColorPickerVisible)
            {
                return;
            }

            // The combo box index is cast straight to the metric, so the item order built in
            // GetMetricComboBox must match the SystemVitals values.
            var type = (SystemVitals)obj.MenuSelectedIndex;
            // Only the UI items change here; zoneInfo keeps the saved metric until Apply, and
            // Cancel restores the names from it. Renaming the percentage label moves the zone to
            // the new metric in the polling loop immediately.
            this.selectedSystemVitalsZone.ZoneLabelMenuItem.MenuName = type.ToString();
            this.selectedSystemVitalsZone.ZonePercentageLabelMenuItem.MenuName = type.ToString();
            // The percentage text restarts at "0" until the next poll writes the new metric's
            // reading.
            this.selectedSystemVitalsZone.ZonePercentageLabelMenuItem.MenuData = "0";
            // Apply becomes enabled only after an edit; LightingZoneButtonClick disables it when
            // the picker opens.
            this.ColorPickerApplyButton.MenuEnabled = true;
        }

        /// <summary>
        /// Called when [gradient checked].
        /// </summary>
        /// <param name="obj">The object.</param>
        private void OnGradientChecked(string obj)
        {
            // The command parameter must be a SystemVitalsPreset name, and a zone must already
            // have been selected through LightingZoneButtonClick.
            var type = (SystemVitalsPreset)System.Enum.Parse(typeof(SystemVitalsPreset), obj);
            // Storing the name on the lighting item lets the polling loop use the new gradient
            // immediately and lets Apply parse it into zoneInfo.
            this.selectedSystemVitalsZone.ZoneLightingMenuItem.MenuData = type.ToString();
            this.ColorPickerApplyButton.MenuEnabled = true;
        }

        /// <summary>
        /// Command for user click zone button control
        /// </summary>
        /// <param name="obj">Zone button menu item</param>
        protected override void LightingZoneButtonClick(object obj)
        {
            // The clicked zone is found by comparing each entry's lighting item by reference. The
            // index stays 0 when nothing matches.
            LightingZoneMenuItem menuItem = obj as LightingZoneMenuItem;
            int selectZoneIndex = 0;
            foreach (ChassisLightingInfoValue value in ZoneButtonCollection)
            {
                if (value.ZoneLightingMenuItem == menuItem)
                {
                    selectZoneIndex = ZoneButtonCollection.IndexOf(value);
                    this.selectedSystemVitalsZone = value;
                    break;
                }
            }

            // zoneInfo and ZoneButtonCollection share positions, so the entry at the same index
            // holds the zone's saved metric and preset.
            var info = zoneInfo[selectZoneIndex];
            // The picker starts from the saved values, not from any unapplied UI edit.
            this.MetricComboBox.MenuSelectedIndex = (int)info.Mode;

            // Preset1 checks Gradient2 and Preset3 checks Gradient1, mirroring the constructor;
            // any other preset leaves both buttons unchanged.
            switch (info.Preset)
            {
                case SystemVitalsPreset.Preset1:
                    {
                        this.Gradient2MenuItem.MenuChecked = true;
                        break;
                    }

                case SystemVitalsPreset.Preset3:
                    {
                        this.Gradient1MenuItem.MenuChecked = true;
                        break;
                    }
            }

            // Visibility is set before ShowColorPicker; MetricChange reads this flag to decide
            // whether to act.
            this.ColorPickerVisible = true;
            // Apply stays disabled until MetricChange or OnGradientChecked records a change.
            this.ColorPickerApplyButton.MenuEnabled = false;
            // The picker is shown for the clicked zone's lighting item.
            this.ShowColorPicker(menuItem);
        }

        /// <summary>
        /// Command for user click color picker button
        /// </summary>
        /// <param name="obj">The button action</param>
        protected override void ColorPickerColorButtonClick(object obj)
        {
            // Before the first zone selection there is nothing to apply or restore; this also
            // covers the Cancel call from ModeChange.
            if (this.selectedSystemVitalsZone == null)
            {
                return;
            }

            // The parameter must be a button action value. Actions other than Apply and Cancel
            // skip both branches and only hide the picker.
            ColorPickerConsts.ButtonActions action = (ColorPickerConsts.ButtonActions)obj;
            string label = string.Empty;
            switch (action)
            {
                case IXVEVO.Omen.Core.UI.Common.Models.ColorPickerConsts.ButtonActions.Apply:
                    {
                        // Apply rebuilds the zone's settings from the edited UI items: the preset
                        // name in the lighting item's MenuData and the metric name in the zone
                        // label's MenuName.
                        int selectZoneIndex = ZoneButtonCollection.IndexOf(this.selectedSystemVitalsZone);
                        SystemVitalsData info = new SystemVitalsData();
                        info.Preset = (SystemVitalsPreset)System.Enum.Parse(typeof(SystemVitalsPreset), this.selectedSystemVitalsZone.ZoneLightingMenuItem.MenuData);
                        info.Mode = (SystemVitals)System.Enum.Parse(typeof(SystemVitals), this.selectedSystemVitalsZone.ZoneLabelMenuItem.MenuName);
                        // Replaces the entry at the zone's position, so the next SendSetColorCMD
                        // and any later Cancel see the new values.
                        zoneInfo[selectZoneIndex] = info;
                        // Sends all zones at once with the current brightness.
                        this.SendSetColorCMD();
                        label = "ApplyClicked";
                        // The dimensions for this single call carry the category, the mode, the
                        // metric and the preset, with the preset encoded as in RefreshLastSetting
                        // ("2" for Preset1, otherwise "1").
                        CustomDimensionsForSingleCall customDimension = new CustomDimensionsForSingleCall(this.AnalyticsService);
                        customDimension.AddCustomDimensionToSingleCall(new CustomDimension(19, Category, false));
                        customDimension.AddCustomDimensionToSingleCall(new CustomDimension(31, this.myMode.ToString(), false));
                        customDimension.AddCustomDimensionToSingleCall(new CustomDimension(47, info.Mode.ToString(), false));
                        customDimension.AddCustomDimensionToSingleCall(new CustomDimension(48, info.Preset == SystemVitalsPreset.Preset1 ? "2" : "1", false));
                        // The event value is the one-based zone number: the third zone, at index
                        // 2, is sent as "3".
                        CommonAccessoryAnalytics.SetCustomDimensionsAndTrackEvent(Category, label, (selectZoneIndex + 1).ToString(), 0, customDimension, false);
                        break;
                    }

                case IXVEVO.Omen.Core.UI.Common.Models.ColorPickerConsts.ButtonActions.Cancel:
                    {
                        // Cancel restores the zone's UI items from the saved entry at its
                        // position, undoing any edits from MetricChange or OnGradientChecked.
                        var oldInfo = this.zoneInfo[this.ZoneButtonCollection.IndexOf(this.selectedSystemVitalsZone)];
                        this.selectedSystemVitalsZone.ZoneLightingMenuItem.MenuData = oldInfo.Preset.ToString();
                        this.selectedSystemVitalsZone.ZoneLabelMenuItem.MenuName = oldInfo.Mode.ToString();
                        this.selectedSystemVitalsZone.ZonePercentageLabelMenuItem.MenuName = oldInfo.Mode.ToString();
                        // The percentage shows "0" until the polling loop writes a fresh reading
                        // for the restored metric.
                        this.selectedSystemVitalsZone.ZonePercentageLabelMenuItem.MenuData = "0";
                        // Cancel analytics are sent only while this mode is active. The Cancel
                        // that ModeChange issues when leaving the mode is therefore not tracked.
                        if (TyphonLightingHelper.CurrentMode == this.myMode)
                        {
                            // A fresh id links the three dimensions, the cancel event and the
                            // activity log line.
                            string trackId = Guid.NewGuid().ToString();
                            label = "CancelZone";
                            ModuleAnalyticsBase.SetCustomDimension(trackId, 19, Category, false);
                            ModuleAnalyticsBase.SetCustomDimension(trackId, 31, this.myMode.ToString(), false);
                            ModuleAnalyticsBase.SetCustomDimension(trackId, 47, oldInfo.Mode.ToString(), false);
                            ModuleAnalyticsBase.TrackEvent(trackId, Category, label, Label, 0, false);
                            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={trackId}, Category=LightingTyphon, Action={label}");
                        }

                        break;
                    }
            }

            // Every call that passes the null check ends by hiding the picker.
            this.HideColorPicker();
        }

        /// <summary>
        ///     Hide the Color Picker
        /// </summary>
        protected override void HideColorPicker()
        {
            // Clears this class's visibility flag before the base hides the picker, so
            // MetricChange stops acting on combo box changes.
            this.ColorPickerVisible = false;
            base.HideColorPicker();
        }
        /// <summary>
        /// Mains the window_closing.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void MainWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Stops the polling thread, then unregisters the GPU and CPU monitors that the
            // constructor registered under the same pipe name.
            this.AbortUpdateLightingThread();
            PerformanceMonitorHelper.RegisterPerformanceMonitoring(false, _pipeServer_PerformanceMonitorName, Core.Common.Enums.PerformanceMonitorRegisterType.GPU_SIMPLE, 1000);
            PerformanceMonitorHelper.RegisterPerformanceMonitoring(false, _pipeServer_PerformanceMonitorName, Core.Common.Enums.PerformanceMonitorRegisterType.CPU_SIMPLE, 1000);
        }

        /// <summary>
        /// Gets zone button collection of "System Vitals" mode.
        /// </summary>
        /// <returns>return Observable collection of "System Vitals" zone button.</returns>
        private ObservableCollection<ChassisLightingInfoValue> GetSystemVitalsZoneButtonCollection()
        {
            // Fixed layout coordinates: points 2 to 5 place the four zone buttons, points 6 to 9
            // the metric labels and points 10 to 13 the percentage labels, while every lighting
            // item sits at point1.
            Point point1 = new Point(153, 53);
            Point point2 = new Point(230, 74);
            Point point3 = new Point(405, 243);
            Point point4 = new Point(231, 416);
            Point point5 = new Point(56, 242);
            Point point6 = new Point(297, 74);
            Point point7 = new Point(472, 242);
            Point point8 = new Point(297, 417);
            Point point9 = new Point(-41, 242);
            Point point10 = new Point(223, 195);
            Point point11 = new Point(284, 254);
            Point point12 = new Point(223, 312);
            Point point13 = new Point(158, 254);
            // One scale transform instance is shared by all four lighting items.
            ScaleTransform zoneButtonRotate = new ScaleTransform(0.72, 0.78);

            // The four zones are built in order, each reading zoneInfo at its own index 0 to 3.
            // The collection's positions therefore line up with zoneInfo, as
            // LightingZoneButtonClick and ColorPickerColorButtonClick expect.
            ObservableCollection<ChassisLightingInfoValue> returnCollection = new ObservableCollection<ChassisLightingInfoValue>();

            // Each zone's metric and percentage labels both get MenuName set to the saved metric's
            // enum name. UpdateLighting matches on that name, so it must stay the enum name, not
            // display text.
            returnCollection.Add(new ChassisLightingInfoValue
            {
                ZoneButtonMenuItem = new LightingMenuItem
                                                            {
                                                                MenuName = Resources.Text_1,
                                                                MenuLeft = point2.X,
                                                                MenuTop = point2.Y,
                                                                MenuVisibility = true,
                                                                MenuStyle = TyphonLightingHelper.ResourceDictionary["TyphonZoneButton1Style"] as Style,
                                                                MenuLightingCommand = this.ZoneButtonClickCommand
                                                            },
                ZoneLightingMenuItem = new LightingZoneMenuItem
                                                            {
                                                                MenuData = this.zoneInfo[0].Preset.ToString(),
                                                                MenuLeft = point1.X,
                                                                MenuTop = point1.Y,
                                                                MenuPolygonBrush = brushConverter.ConvertFromString("#0f36fa") as SolidColorBrush,
                                                                MenuRenderTransform = zoneButtonRotate,
                                                                MenuStyle = TyphonLightingHelper.ResourceDictionary["TyphonSystemVitalsZone1LightingStyle"] as Style
                                                            },
                ZoneLabelMenuItem = new LightingMenuItem
                                                            {
                                                                MenuName = this.zoneInfo[0].Mode.ToString(),
                                                                MenuLeft = point6.X,
                                                                MenuTop = point6.Y,
                                                                MenuVisibility = true,
                                                                MenuStyle = TyphonLightingHelper.ResourceDictionary["SystemVitalsZone1LabelStyle"] as Style
                                                            },
                ZonePercentageLabelMenuItem = new LightingMenuItem
                                                            {
                                                                MenuName = this.zoneInfo[0].Mode.ToString(),
                                                                MenuData = "0",
                                                                MenuLeft = point10.X,
                                                                MenuTop = point10.Y,
                                                                MenuVisibility = true,
                                                                MenuStyle = TyphonLightingHelper.ResourceDictionary["SystemVitalsInfoLabelCenterStyle"] as Style
                                                            }
            });

            // The second zone's percentage label uses the left-aligned style, unlike the first
            // zone's centered one.
            returnCollection.Add(new ChassisLightingInfoValue
            {
                ZoneButtonMenuItem = new LightingMenuItem
                                                            {
                                                                MenuName = Resources.Text_2,
                                                                MenuLeft = point3.X,
                                                                MenuTop = point3.Y,
                                                                MenuVisibility = true,
                                                                MenuStyle = TyphonLightingHelper.ResourceDictionary["TyphonZoneButton1Style"] as Style,
                                                                MenuLightingCommand = this.ZoneButtonClickCommand
                                                            },
                ZoneLightingMenuItem = new LightingZoneMenuItem
                                                            {
                                                                MenuData = this.zoneInfo[1].Preset.ToString(),
                                                                MenuLeft = point1.X,
                                                                MenuTop = point1.Y,
                                                                MenuPolygonBrush = brushConverter.ConvertFromString("#0ffa36") as SolidColorBrush,
                                                                MenuRenderTransform = zoneButtonRotate,
                                                                MenuStyle = TyphonLightingHelper.ResourceDictionary["TyphonSystemVitalsZone2LightingStyle"] as Style
                                                            },
                ZoneLabelMenuItem = new LightingMenuItem
                                                            {
                                                                MenuName = this.zoneInfo[1].Mode.ToString(),
                                                                MenuLeft = point7.X,
                                                                MenuTop = point7.Y,
                                                                MenuVisibility = true,
                                                                MenuStyle = TyphonLightingHelper.ResourceDictionary["SystemVitalsZone1LabelStyle"] as Style
                                                            },
                ZonePercentageLabelMenuItem = new LightingMenuItem
                                                            {
                                                                MenuName = this.zoneInfo[1].Mode.ToString(),
                                                                MenuData = "0",
                                                                MenuLeft = point11.X,
                                                                MenuTop = point11.Y,
                                                                MenuVisibility = true,
                                                                MenuStyle = TyphonLightingHelper.ResourceDictionary["SystemVitalsInfoLabelLeftStyle"] as Style
                                                            }
            });

            // Unlike the other zones, the third zone also gets an image and a ZIndex of -1.
            returnCollection.Add(new ChassisLightingInfoValue
            {
                ZoneButtonMenuItem = new LightingMenuItem
                                                            {
                                                                MenuName = Resources.Text_3,
                                                                MenuLeft = point4.X,
                                                                MenuTop = point4.Y,
                                                                MenuVisibility = true,
                                                                MenuStyle = TyphonLightingHelper.ResourceDictionary["TyphonZoneButton1Style"] as Style,
                                                                MenuLightingCommand = this.ZoneButtonClickCommand
                                                            },
                ZoneLightingMenuItem = new LightingZoneMenuItem
                                                            {
                                                                MenuData = this.zoneInfo[2].Preset.ToString(),
                                                                MenuLeft = point1.X,
                                                                MenuTop = point1.Y,
                                                                MenuPolygonBrush = brushConverter.ConvertFromString("#f9350f") as SolidColorBrush,
                                                                MenuRenderTransform = zoneButtonRotate,
                                                                MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/ValvaraLogoGray.png",
                                                                MenuStyle = TyphonLightingHelper.ResourceDictionary["TyphonSystemVitalsZone3LightingStyle"] as Style
                                                            },
                ZoneLabelMenuItem = new LightingMenuItem
                                                            {
                                                                MenuName = this.zoneInfo[2].Mode.ToString(),
                                                                MenuLeft = point8.X,
                                                                MenuTop = point8.Y,
                                                                MenuVisibility = true,
                                                                MenuStyle = TyphonLightingHelper.ResourceDictionary["SystemVitalsZone1LabelStyle"] as Style
                                                            },
                ZonePercentageLabelMenuItem = new LightingMenuItem
                                                            {
                                                                MenuName = this.zoneInfo[2].Mode.ToString(),
                                                                MenuData = "0",
                                                                MenuLeft = point12.X,
                                                                MenuTop = point12.Y,
                                                                MenuVisibility = true,
                                                                MenuStyle = TyphonLightingHelper.ResourceDictionary["SystemVitalsInfoLabelCenterStyle"] as Style
                                                            },
                                                            ZIndex = -1
            });

            // The fourth zone's metric label and percentage label use styles that differ from
            // those of the other three zones.
            returnCollection.Add(new ChassisLightingInfoValue
            {
                ZoneButtonMenuItem = new LightingMenuItem
                                                            {
                                                                MenuName = Resources.Text_4,
                                                                MenuLeft = point5.X,
                                                                MenuTop = point5.Y,
                                                                MenuVisibility = true,
                                                                MenuStyle = TyphonLightingHelper.ResourceDictionary["TyphonZoneButton1Style"] as Style,
                                                                MenuLightingCommand = this.ZoneButtonClickCommand
                                                            },
                ZoneLightingMenuItem = new LightingZoneMenuItem
                                                            {
                                                                MenuData = this.zoneInfo[3].Preset.ToString(),
                                                                MenuLeft = point1.X,
                                                                MenuTop = point1.Y,
                                                                MenuPolygonBrush = brushConverter.ConvertFromString("#fafa0f") as SolidColorBrush,
                                                                MenuRenderTransform = zoneButtonRotate,
                                                                MenuStyle = TyphonLightingHelper.ResourceDictionary["TyphonSystemVitalsZone4LightingStyle"] as Style
                                                            },
                ZoneLabelMenuItem = new LightingMenuItem
                                                            {
                                                                MenuName = this.zoneInfo[3].Mode.ToString(),
                                                                MenuLeft = point9.X,
                                                                MenuTop = point9.Y,
                                                                MenuVisibility = true,
                                                                MenuStyle = TyphonLightingHelper.ResourceDictionary["SystemVitalsZone3LabelStyle"] as Style
                                                            },
                ZonePercentageLabelMenuItem = new LightingMenuItem
                                                            {
                                                                MenuName = this.zoneInfo[3].Mode.ToString(),
                                                                MenuData = "0",
                                                                MenuLeft = point13.X,
                                                                MenuTop = point13.Y,
                                                                MenuVisibility = true,
                                                                MenuStyle = TyphonLightingHelper.ResourceDictionary["SystemVitalsInfoLabelRightStyle"] as Style
                                                            }
            });

            // The caller assigns this to ZoneButtonCollection, replacing the previous zones and
            // their UI items.
            return returnCollection;
        }

        /// <summary>
        ///     Gets the metric combo box.
        /// </summary>
        /// <returns>
        ///     return combox box menu items
        /// </returns>
        private ComboBoxMenuItem GetMetricComboBox()
        {
            // The item order here defines the index that MetricChange casts to SystemVitals, so
            // reordering the items changes which metric each choice selects.
            var metricComBox = new ComboBoxMenuItem()
            {
                MenuSelectionChangedCommand = this.ComboBoxSelectedChangeCommand,
                MenuPlacement = PlacementMode.Top,
                MenuItemsSource = new ObservableCollection<IMenuItem>
                {
                    new MenuItem
                    {
                        MenuName = Resources.Text_CpuUsage
                    },
                    new MenuItem
                    {
                        MenuName = Resources.Text_GpuUsage
                    },
                    new MenuItem
                    {
                        MenuName = Resources.Text_CPUTemperature
                    },
                    new MenuItem
                    {
                        MenuName = Resources.Text_GPUTemperature
                    }
                }
            };

            return metricComBox;
        }

        /// <summary>
        ///     Gets the gradient menu item.
        /// </summary>
        /// <param name="preset">The preset.</param>
        /// <returns>
        ///     return gradient menu item
        /// </returns>
        private IMenuItem GetGradientMenuItem(SystemVitalsPreset preset)
        {
            // Preset1 gets the gradient-1 image, and every other preset gets gradient-3.
            string image = preset == SystemVitalsPreset.Preset1
                ? "gradient-1.png"
                : "gradient-3.png";

            // MenuData holds the preset name so it can be parsed back with Enum.Parse. The image
            // path points into this module's Assets folder.
            var gradient = new LightingMenuItem()
            {
                MenuImage = "/IXVEVO.Omen.TyphonLightingModule;component/Assets/" + image,
                MenuCommand = this.GradientButtonCheckedCommand,
                MenuData = preset.ToString()
            };

            return gradient;
        }

        /// <summary>
        /// return the percentage of selected mode
        /// </summary>
        /// <param name="vitals">systemVitals Mode selected</param>
        /// <returns>return double type percentage</returns>
        public double GetSystemInfo(SystemVitals vitals)
        {
            // Starts at 0, which is what any metric without a case returns.
            double value = 0.0;

            // CPU and GPU usage come from the Usage values, and temperatures from the Temperature
            // values, of the static snapshots that ReceiveMsg_PerformanceMonitor fills.
            switch (vitals)
            {
                case SystemVitals.CpuUtilization:
                    {
                        value = _cpu_Perf_Data.UsageInt;
                        break;
                    }

                case SystemVitals.GpuUtilization:
                    {
                        value = _gpu_Perf_Data.UsageInt;
                        break;
                    }

                case SystemVitals.CpuTemperature:
                    {
                        value = _cpu_Perf_Data.TemperatureInt;
                        break;
                    }

                case SystemVitals.GpuTemperature:
                    {
                        value = _gpu_Perf_Data.TemperatureInt;
                        break;
                    }
            }

            // The raw reading is returned unchanged; clamping to 0–100 happens in UpdateLighting.
            return value;
        }
            #endregion
        }
    }
