/*
 * Drives the on-screen preview of one lighting device as a collection of LED view models whose
 * brushes are repainted by DispatcherTimer tick handlers. StartAnimation runs on one static timer
 * shared by every instance. Devices with the same LED count share a static color index and
 * per-device tick counters, so their colors advance in step. StartCustomAnimation instead keeps
 * one static timer per EffectCategory string, so devices with equal mode, speed and, for some
 * modes, LED count tick together. Menu actions are published as pub-sub events; preview state and
 * performance data arrive the same way.
 */
using IXVEVO.Omen.ArticunoLightingModule.Enums;
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.DataStructure;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.ArticunoLighting.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.ArticunoLighting.Structs;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.OrisaLighting;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Application = System.Windows.Application;
using Color = System.Windows.Media.Color;
using LightingDeviceType = IXVEVO.Omen.ArticunoLightingModule.Enums.LightingDeviceType;
using Resources = IXVEVO.Omen.ArticunoLightingModule.Properties.Resources;

namespace IXVEVO.Omen.ArticunoLightingModule.Models
{
    public class LightingDeviceDataContext : BindableBase
    {
        /// <summary>
        /// GetLEDCollection runs before the menu is built, so DeviceType and LEDCollection are set
        /// by the time DotMenuDataContext reads DeviceType. Only Fan, Legacy_Fan, None and LCS_Cap
        /// build a collection; any other type leaves LEDCollection null.
        /// </summary>
        public LightingDeviceDataContext(int portNumber, int deviceId, int ledCount, int rotate, LightingDeviceType deviceType, bool isDeviceSetup = false)
        {
            // Each table entry contributes its Color in table order; a null table leaves the list
            // empty.
            CommonDataStructureHelper.SystemVitalsGradient1ColorTable?.ForEach(x => _systemVitalsGradient1ColorList.Add(x.Color));
            CommonDataStructureHelper.SystemVitalsGradient2ColorTable?.ForEach(x => _systemVitalsGradient2ColorList.Add(x.Color));
            IsDeviceSetup = isDeviceSetup;
            PortNumber = portNumber;
            DeviceID = deviceId;
            LEDNumber = ledCount;
            Rotate = rotate;
            GetLEDCollection(deviceType);

            DotMenuDataContext = new DotMenuDataContext(DeviceType, isDeviceSetup);
            // The menu's events are wired to the handlers below, which turn menu choices into
            // device-config publications carrying DeviceID and, where needed, PortNumber.
            DotMenuDataContext.DeviceTypeChangedEvent += DotMenuDataContext_DeviceTypeChangedEvent;
            DotMenuDataContext.LedRotateEvent += DotMenuDataContext_LedRotateEvent;
            DotMenuDataContext.IdentifyDeviceEvent += DotMenuDataContext_IdentifyDeviceEvent;
            DotMenuDataContext.DotButtonClickedEvent += HandleClicked;
            DotMenuDataContext.DeleteButtonClickedEvent += HandleDeleteClicked;
            // Preview start and end are not filtered by DeviceID, so every instance flips
            // PreviewShowing on each such event. PublisherThread runs the handler on the thread
            // that publishes.
            OmenPubSubEventBase<SnowballLightingDataEvent<SnowballDeviceConfigData>, SnowballDeviceConfigData>.Instance.Subscribe(DevicePreviewStart, ThreadOption.PublisherThread, false,
                data => data.SnowballEvent == SnowballEvent.PreviewStart || data.SnowballEvent == SnowballEvent.FanConfigPreview);
            OmenPubSubEventBase<SnowballLightingDataEvent<SnowballDeviceConfigData>, SnowballDeviceConfigData>.Instance.Subscribe(DevicePreviewCompleted, ThreadOption.PublisherThread, false,
                data => data.SnowballEvent == SnowballEvent.PreviewEnd || data.SnowballEvent == SnowballEvent.FanConfigCancelPreview);
            // Samples land in static fields, so whichever instance receives them, every instance's
            // system-vitals effect reads the same values.
            OmenPubSubEventBase<SnowballLightingDataEvent<Dictionary<PerformanceMonitorRegisterType, PerformanceMonitorData_Simple>>, Dictionary<PerformanceMonitorRegisterType, PerformanceMonitorData_Simple>>.Instance.Subscribe(PerformanceDataUpdate);

            // Keeps the static timer that all instances share.
            _previewTimer = _previewTimer ?? new DispatcherTimer();

            // Setup mode shows the dot button; otherwise ShowDotButton keeps its default false.
            if (isDeviceSetup)
            {
                ShowDotButton = true;
            }
        }
#region member

        private bool _isDeviceSetup;
        private bool _isSelected;
        private bool _previewShowing;
        private bool _canBeSelected;
        private int _portNumber;
        private int _deviceID;
        private int _ledNumber;
        /// <summary>
        /// Replaced as a whole by the Get*LEDCollection methods; tick handlers address LEDs by
        /// their position in it.
        /// </summary>
        private ObservableCollection<LEDDataContext> _ledCollection;
        private Style _previewStyle;
        private DotMenuDataContext _dotMenuDataContext;
        private bool _showDotButton;
        private DelegateCommand _clickCommand;
        /// <summary>
        /// Color list for the standard preview, set from the theme in StartAnimation; a Custom
        /// theme leaves the previous list in place.
        /// </summary>
        private List<Color> _effectColors;
        /// <summary>
        /// Kept only so StopAnimation can freeze and release the last animations; every tick builds
        /// new ones.
        /// </summary>
        private DoubleAnimation _breathingDa;
        private ColorAnimation _colorCycleDa;
        private DoubleAnimation _blinkingDa;
        private List<Color> _gradientColors;
        /// <summary>
        /// Snapshot made with Clone in StartAnimation; the standard tick handlers read speed, mode,
        /// pulse source and vital from it.
        /// </summary>
        private SnowballLightingData _aniData;
        /// <summary>
        /// Color list and snapshot for the custom preview, set in StartCustomAnimation.
        /// </summary>
        private List<Color> _customEffectColors;
        private SnowballLightingData _customAniData;
        private LightingDeviceType _deviceType = LightingDeviceType.Fan;
        private string _deviceTypeName = Resources.Text_Fan;
        /// <summary>
        /// On/off phase of the MUSIC blink; StartAnimation sets it true so the first tick shows the
        /// color.
        /// </summary>
        private bool _blinkLightOn = true;
        private readonly List<Color> _systemVitalsGradient1ColorList = new List<Color>();
        private readonly List<Color> _systemVitalsGradient2ColorList = new List<Color>();
        /// <summary>
        /// Per-instance position of the moving LED, keyed by LED count. Handlers look it up with
        /// the current LEDCollection.Count, so an entry for that count must be written by a start
        /// or stop before the first tick.
        /// </summary>
        private readonly Dictionary<int, int> _ledIndex = new Dictionary<int, int>();
        /// <summary>
        /// Instance locks: they serialize calls on this object only, not between devices that share
        /// the static state below.
        /// </summary>
        private readonly object _aniLock = new object();
        private readonly object _stopAniLock = new object();

        /// <summary>
        /// Static and keyed by LED count, so every device with the same number of LEDs reads and
        /// advances one shared color position.
        /// </summary>
        public static Dictionary<int, int> _effectColorIndex = new Dictionary<int, int>();

#region static

        /// <summary>
        /// LED count → (DeviceID → ticks since the last color step). The color steps only once no
        /// registered device in the group still has 0, meaning every device has ticked at least
        /// once in the round.
        /// </summary>
        private static readonly Dictionary<int, Dictionary<int, int>> _previewSyncCounter = new Dictionary<int, Dictionary<int, int>>();
        /// <summary>
        /// Shared by all instances. Constructors keep the existing timer, so StartAnimation and
        /// StopAnimation always use the same one.
        /// </summary>
        private static DispatcherTimer _previewTimer = new DispatcherTimer();
        /// <summary>
        /// Latest CPU and GPU samples shared by all instances, written by PerformanceDataUpdate and
        /// ReceiveMsg_PerformanceMonitor.
        /// </summary>
        private static PerformanceMonitorData_Simple _gpu_Perf_Data;
        private static PerformanceMonitorData_Simple _cpu_Perf_Data;

#endregion

#region custom member

        /// <summary>
        /// One DispatcherTimer per EffectCategory; devices whose category strings match attach
        /// their handlers to the same timer and so tick together.
        /// </summary>
        private static readonly Dictionary<string, DispatcherTimer> _customPreviewTimer = new Dictionary<string, DispatcherTimer>();
        /// <summary>
        /// Custom color position per CustomDeviceID; both custom stop methods clear the whole map,
        /// which resets every device's position.
        /// </summary>
        private static readonly Dictionary<string, int> _customEffectColorIndex = new Dictionary<string, int>();
        /// <summary>
        /// Per CustomDeviceID count of CustomEffectColorIndex reads since the last accepted write;
        /// that property uses it to gate writes.
        /// </summary>
        private static readonly Dictionary<string, int> _customPreviewSyncCounter = new Dictionary<string, int>();
        /// <summary>
        /// Blink phase and its read counter per CustomDeviceID, handled by CustomBlinkLightOn in
        /// the same way.
        /// </summary>
        private static readonly Dictionary<string, bool> _customBlinkLightOn = new Dictionary<string, bool>();
        private static readonly Dictionary<string, int> _customBlinkSyncCounter = new Dictionary<string, int>();
#endregion

#endregion

#region properties

        private bool IsDeviceSetup
        {
            get => _isDeviceSetup;
            set => SetProperty(ref _isDeviceSetup, value);
        }

        public bool IsSelected
        {
            get => _isSelected;
            set => SetProperty(ref _isSelected, value);
        }

        /// <summary>
        /// Set by the preview start and end events, and cleared when the device type changes.
        /// </summary>
        public bool PreviewShowing
        {
            get => _previewShowing;
            set => SetProperty(ref _previewShowing, value);
        }

        public bool CanBeSelected
        {
            get => _canBeSelected;
            set => SetProperty(ref _canBeSelected, value);
        }

        public int PortNumber
        {
            get => _portNumber;
            set => SetProperty(ref _portNumber, value);
        }

        public int DeviceID
        {
            get => _deviceID;
            set => SetProperty(ref _deviceID, value);
        }

        public int LEDNumber
        {
            get => _ledNumber;
            set => SetProperty(ref _ledNumber, value);
        }

        public int Rotate { get; set; }

        /// <summary>
        /// SetProperty runs first, then the display name follows the value; None and any value not
        /// listed keep the previous DeviceTypeName.
        /// </summary>
        public LightingDeviceType DeviceType
        {
            get => _deviceType;
            set
            {
                SetProperty(ref _deviceType, value);

                switch (value)
                {
                    case LightingDeviceType.Legacy_Fan:
                    case LightingDeviceType.Fan:
                        DeviceTypeName = Resources.Text_Fan;
                        break;
                    case LightingDeviceType.LCS_Cap:
                        DeviceTypeName = Resources.Text_CpuCap;
                        break;
                    case LightingDeviceType.Strip:
                        // Strip takes a fixed string rather than a resource text.
                        DeviceTypeName = "STRIP";
                        break;
                }
            }
        }

        public string DeviceTypeName
        {
            get => _deviceTypeName;
            set => SetProperty(ref _deviceTypeName, value);
        }

        public ObservableCollection<LEDDataContext> LEDCollection
        {
            get => _ledCollection;
            set => SetProperty(ref _ledCollection, value);
        }

        public Style PreviewStyle
        {
            get => _previewStyle;
            set => SetProperty(ref _previewStyle, value);
        }

        public DotMenuDataContext DotMenuDataContext
        {
            get => _dotMenuDataContext;
            set => SetProperty(ref _dotMenuDataContext, value);
        }

        public bool ShowDotButton
        {
            get => _showDotButton;
            set => SetProperty(ref _showDotButton, value);
        }

        /// <summary>
        /// Built on first read and reused; executing it publishes DeviceID on the int channel, the
        /// same as the menu's dot button.
        /// </summary>
        public DelegateCommand ClickCommand
        {
            get
            {
                return _clickCommand ?? (_clickCommand = new DelegateCommand(OnClick));
            }
        }

#endregion

#region events

        /// <summary>
        /// Sends a device request (identify, rotate, delete ...) on the Snowball device-config channel.
        /// </summary>
        private void Publish(SnowballDeviceConfigData data)
        {
            SnowballLightingDataEvent<SnowballDeviceConfigData>.Instance.Publish(data);
        }

        /// <summary>
        /// Only the event kind and DeviceID are set; port and rotation are not filled in.
        /// </summary>
        private void DotMenuDataContext_IdentifyDeviceEvent()
        {
            this.Publish(new SnowballDeviceConfigData
                         {
                             SnowballEvent = SnowballEvent.IdentifyDevice, DeviceID = DeviceID
                         });
        }

        /// <summary>
        /// Moves the LED offset one step and wraps within 0..LEDNumber−1. A clockwise request
        /// leaves a value already at or above LEDNumber unchanged. Any obj other than 1 or −1
        /// changes nothing, yet SetRotate is still published with the current value.
        /// </summary>
        private void DotMenuDataContext_LedRotateEvent(int obj)
        {
            if (obj == 1) // 1 is CW 
            {
                if (Rotate < LEDNumber)
                {
                    Rotate++;
                    // Reaching LEDNumber wraps to 0, e.g. 7 → 8 → 0 with 8 LEDs.
                    Rotate = Rotate == LEDNumber ? 0 : Rotate;
                }
            }
            else if (obj == -1) // -1 is CCW 
            {
                if (Rotate > 0)
                {
                    Rotate--;
                }
                else if (Rotate == 0)
                {
                    // Counterclockwise from 0 wraps to the last LED, e.g. 0 → 7 with 8 LEDs; a
                    // negative value is left as it is.
                    Rotate = LEDNumber - 1;
                }
            }

            // Published after every rotate request, so the device receives the resulting offset
            // with its ID and port.
            this.Publish(new SnowballDeviceConfigData
                         {
                             SnowballEvent = SnowballEvent.SetRotate, Rotate = Rotate, DeviceID = DeviceID, PortNumber = PortNumber
                         });
        }

        /// <summary>
        /// Hides the preview state, rebuilds the LED collection and preview style for the new type,
        /// and then tells the device. GetLEDCollection assigns DeviceType again; the assignment is
        /// the same value.
        /// </summary>
        private void DotMenuDataContext_DeviceTypeChangedEvent(int deviceType)
        {
            PreviewShowing = false;
            DeviceType = (LightingDeviceType)deviceType;
            GetLEDCollection(DeviceType);
            this.Publish(new SnowballDeviceConfigData
                         {
                             SnowballEvent = SnowballEvent.SetDeviceType, DeviceType = (int)DeviceType, DeviceID = DeviceID, PortNumber = PortNumber
                         });
        }

        private void DevicePreviewStart(SnowballDeviceConfigData data)
        {
            PreviewShowing = true;
        }

        private void DevicePreviewCompleted(SnowballDeviceConfigData data)
        {
            PreviewShowing = false;
        }

        /// <summary>
        /// Only GPU_SIMPLE and CPU_SIMPLE entries are kept and other keys are ignored; a null
        /// dictionary changes nothing. ToList snapshots the entries before the loop.
        /// </summary>
        private void PerformanceDataUpdate(Dictionary<PerformanceMonitorRegisterType, PerformanceMonitorData_Simple> dataList)
        {
            if (dataList != null)
            {
                dataList?.ToList()?.ForEach(data =>
                                            {
                                                switch (data.Key)
                                                {
                                                    case PerformanceMonitorRegisterType.GPU_SIMPLE:
                                                        _gpu_Perf_Data = data.Value;
                                                        break;
                                                    case PerformanceMonitorRegisterType.CPU_SIMPLE:
                                                        _cpu_Perf_Data = data.Value;
                                                        break;
                                                }
                                            });
            }
        }

        /// <summary>
        /// The dot button and ClickCommand both publish DeviceID, so listeners cannot tell which
        /// one fired.
        /// </summary>
        private void HandleClicked()
        {
            OmenPubSubEventBase<SnowballLightingDataEvent<int>, int>.Instance.Publish(DeviceID);
        }

        /// <summary>
        /// Deletion is requested with DeviceID and PortNumber.
        /// </summary>
        private void HandleDeleteClicked()
        {
            this.Publish(new SnowballDeviceConfigData
                         {
                             SnowballEvent = SnowballEvent.DeleteLegacyDevice, DeviceID = DeviceID, PortNumber = PortNumber
                         });
        }
#endregion

#region method

        private void OnClick()
        {
            OmenPubSubEventBase<SnowballLightingDataEvent<int>, int>.Instance.Publish(DeviceID);
        }

        /// <summary>
        /// Sets DeviceType and builds the matching LED collection and preview style. None is built
        /// as a fan. Strip and other values set the type but leave LEDCollection and PreviewStyle
        /// as they were.
        /// </summary>
        private void GetLEDCollection(LightingDeviceType deviceType)
        {
            DeviceType = deviceType;

            switch (DeviceType)
            {
                case LightingDeviceType.Legacy_Fan:
                case LightingDeviceType.Fan:
                case LightingDeviceType.None: // for default fan
                    CreateFanConfig();
                    break;
                case LightingDeviceType.LCS_Cap:
                    CreateCpuCapConfig();
                    break;
            }
        }

        /// <summary>
        /// Builds a fixed 16-entry collection whose LEDs get per-LED styles instead of positions
        /// from SetLEDPosition.
        /// </summary>
        private void CreateCpuCapConfig()
        {
            DeviceType = LightingDeviceType.LCS_Cap;
            // The as cast leaves PreviewStyle null when the resource entry is not a Style.
            PreviewStyle = ArticunoLightingHelper.ResourceDictionary["CpuCapPreviewStyle"] as Style;
            GetCpuCapLEDCollection();
        }

        private void CreateFanConfig()
        {
            PreviewStyle = ArticunoLightingHelper.ResourceDictionary["FanPreviewStyle"] as Style;
            GetFanLEDCollection();
        }

        /// <summary>
        /// Creates LEDNumber blank LEDs, then lays them out on a circle; with LEDNumber 0 the
        /// collection is empty.
        /// </summary>
        private void GetFanLEDCollection()
        {
            LEDCollection = new ObservableCollection<LEDDataContext>();

            for (int i = 0; i < LEDNumber; i++)
            {
                var data = new LEDDataContext();
                LEDCollection.Add(data);
            }

            SetLEDPosition();
        }

        private void GetCpuCapLEDCollection()
        {
            // List order is the index order the chase, spiral and wave handlers walk. Index 0 uses
            // CpuCapLed8Style and the order is not numeric, so reordering entries changes the path
            // the animations take.
            LEDCollection = new ObservableCollection<LEDDataContext>()
                            {
                                new LEDDataContext
                                {
                                    LEDStyle = ArticunoLightingHelper.ResourceDictionary["CpuCapLed8Style"] as Style
                                },
                                new LEDDataContext
                                {
                                    LEDStyle = ArticunoLightingHelper.ResourceDictionary["CpuCapLed12Style"] as Style
                                },
                                new LEDDataContext
                                {
                                    LEDStyle = ArticunoLightingHelper.ResourceDictionary["CpuCapLed11Style"] as Style
                                },
                                new LEDDataContext
                                {
                                    LEDStyle = ArticunoLightingHelper.ResourceDictionary["CpuCapLed10Style"] as Style
                                },
                                new LEDDataContext
                                {
                                    LEDStyle = ArticunoLightingHelper.ResourceDictionary["CpuCapLed9Style"] as Style
                                },
                                new LEDDataContext
                                {
                                    LEDStyle = ArticunoLightingHelper.ResourceDictionary["CpuCapLed7Style"] as Style
                                },
                                new LEDDataContext
                                {
                                    LEDStyle = ArticunoLightingHelper.ResourceDictionary["CpuCapLed5Style"] as Style
                                },
                                new LEDDataContext
                                {
                                    LEDStyle = ArticunoLightingHelper.ResourceDictionary["CpuCapLed1Style"] as Style
                                },
                                new LEDDataContext
                                {
                                    LEDStyle = ArticunoLightingHelper.ResourceDictionary["CpuCapLed2Style"] as Style
                                },
                                new LEDDataContext
                                {
                                    LEDStyle = ArticunoLightingHelper.ResourceDictionary["CpuCapLed3Style"] as Style
                                },
                                new LEDDataContext
                                {
                                    LEDStyle = ArticunoLightingHelper.ResourceDictionary["CpuCapLed4Style"] as Style
                                },
                                new LEDDataContext
                                {
                                    LEDStyle = ArticunoLightingHelper.ResourceDictionary["CpuCapLed6Style"] as Style
                                },
                                new LEDDataContext
                                {
                                    LEDStyle = ArticunoLightingHelper.ResourceDictionary["CpuCapOMEN_N_Style"] as Style
                                },
                                new LEDDataContext
                                {
                                    LEDStyle = ArticunoLightingHelper.ResourceDictionary["CpuCapOMEN_E_Style"] as Style
                                },
                                new LEDDataContext
                                {
                                    LEDStyle = ArticunoLightingHelper.ResourceDictionary["CpuCapOMEN_M_Style"] as Style
                                },
                                new LEDDataContext
                                {
                                    LEDStyle = ArticunoLightingHelper.ResourceDictionary["CpuCapOMEN_O_Style"] as Style
                                }
                            };
        }

        /// <summary>
        /// Places LED i at angle i·2π/count on a circle of radius (108 − 11) / 2 = 48.5. It starts
        /// at the top and turns clockwise on screen, because Top grows downward. With 4 LEDs, as
        /// (Left, Top): LED0 (48.5, 0), LED1 (97, 48.5), LED2 (48.5, 97), LED3 (0, 48.5).
        /// </summary>
        public void SetLEDPosition()
        {
            var radius = (Convert.ToDouble(108) - Convert.ToDouble(11)) / 2.0;
            var ledCount = LEDCollection.Count;
            // An empty collection makes the angle infinite, but the loop then never runs.
            var angle = 2 * Math.PI / ledCount;
            var index = 0;

            foreach (var led in LEDCollection)
            {
                led.PositionLeft = radius + Math.Sin(angle * index) * radius;
                led.PositionTop = radius - Math.Cos(angle * index) * radius;
                index++;
            }
        }

        /// <summary>
        /// Clears the sync groups of every LED count at once; StartAnimation recreates a group on
        /// the next start.
        /// </summary>
        public static void ResetPreviewSyncCounter()
        {
            _previewSyncCounter?.Clear();
        }

        /// <summary>
        /// Start Lighting Preview
        /// </summary>
        public virtual void StartAnimation(SnowballLightingData data)
        {
            // Every custom timer of every device is stopped first, so this standard preview does
            // not run alongside a custom one that was already running.
            StopAllCustomAnimations();

            // _aniLock is per instance, so starts on different devices may still interleave on the
            // shared static state.
            lock (_aniLock)
            {
                // Makes sure this LED count has a sync group before UpdatePreviewSyncCounter and
                // the handlers index into it.
                if (!_previewSyncCounter.ContainsKey(LEDCollection.Count))
                {
                    _previewSyncCounter.Add(LEDCollection.Count, new Dictionary<int, int>());
                }

                // Resets the shared color position for every device with this LED count, not just
                // for this one.
                _effectColorIndex[LEDCollection.Count] = 0;

                _ledIndex[LEDCollection.Count] = 0;

                // StopAnimation removes only this instance's handlers, but stopping the shared
                // timer pauses every other instance's standard preview until a later start calls
                // Start again. It also zeroes the counters of this group.
                StopAnimation();

                // SetPreviewLightingOff stops both kinds of preview again and queues a gray
                // repaint on the dispatcher, which runs after this method has returned.
                if (data.ResetLightingPreview)
                {
                    SetPreviewLightingOff();
                }

                // Handlers read this snapshot, not the caller's object.
                _aniData = data.Clone() as SnowballLightingData;

                // Named themes take their list from ThemeColorTable and Custom keeps whatever
                // _effectColors already holds. Any other theme gives an empty list; the color
                // handlers then throw when indexing it, and their catch blocks log the error.
                switch (_aniData.Theme)
                {
                    case CommonAnimationTheme.ArgbOriginal:
                    case CommonAnimationTheme.Aurora:
                    case CommonAnimationTheme.CandyPop:
                    case CommonAnimationTheme.Afterglow:
                    case CommonAnimationTheme.GalacticDark:
                    case CommonAnimationTheme.MeltedMetal:
                        _effectColors = LightingAniColorSpeedHelper.ThemeColorTable[_aniData.Theme];
                        break;
                    case CommonAnimationTheme.Custom:
                        break;
                    default:
                        _effectColors = new List<Color>();
                        break;
                }

                // Every timed mode except SYSTEM_VITALS registers this device in the sync group
                // first. BLINKING runs the one-LED chase handler, while MUSIC runs the on/off
                // blink in BlinkingDa_Completed.
                switch (_aniData.LightingMode)
                {
                    case ArgbGen2ChassisLightingMode.BLINKING:
                        UpdatePreviewSyncCounter();
                        // Half the blinking speed, which is also the length of each LED's color
                        // animation in the chase handler, so one LED finishes its fade as the next
                        // one starts.
                        _previewTimer.Interval = TimeSpan.FromSeconds(LightingAniColorSpeedHelper.GetBlinkingSpeed(_aniData.Speed) / 2.0f);
                        _previewTimer.Tick += OMENDa_Completed;
                        _previewTimer.Start();
                        break;
                    case ArgbGen2ChassisLightingMode.BREATHING:
                        UpdatePreviewSyncCounter();
                        _previewTimer.Interval = TimeSpan.FromSeconds(LightingAniColorSpeedHelper.GetBreatingSpeed(_aniData.Speed));
                        _previewTimer.Tick += BreathingDa_Completed;
                        _previewTimer.Start();
                        break;
                    case ArgbGen2ChassisLightingMode.COLOR_CYCLE:
                        UpdatePreviewSyncCounter();
                        _previewTimer.Interval = TimeSpan.FromSeconds(LightingAniColorSpeedHelper.GetColorCycleSpeed(_aniData.Speed));
                        _previewTimer.Tick += ColorCycleDa_Completed;
                        _previewTimer.Start();
                        break;
                    case ArgbGen2ChassisLightingMode.MUSIC:
                        // MUSIC starts in the on phase, so the first tick shows the color.
                        _blinkLightOn = true;
                        UpdatePreviewSyncCounter();
                        _previewTimer.Interval = TimeSpan.FromSeconds(LightingAniColorSpeedHelper.GetBlinkingSpeed(_aniData.Speed));
                        _previewTimer.Tick += BlinkingDa_Completed;
                        _previewTimer.Start();
                        break;
                    case ArgbGen2ChassisLightingMode.AudioRipple:
                        // AudioRipple uses no timer: each published volume list repaints the LEDs
                        // until StopMusicThread unsubscribes.
                        OmenPubSubEventBase<SnowballLightingDataEvent<List<Tuple<int, int>>>, List<Tuple<int, int>>>.Instance.Subscribe(ReceivedAudioVolume);
                        break;
                    case ArgbGen2ChassisLightingMode.SPIRAL:
                        UpdatePreviewSyncCounter();
                        // SPIRAL and WAVE both move one LED per blinking-speed interval.
                        _previewTimer.Interval = TimeSpan.FromSeconds(LightingAniColorSpeedHelper.GetBlinkingSpeed(_aniData.Speed));
                        _previewTimer.Tick += SpiralDa_Completed;
                        _previewTimer.Start();
                        break;
                    case ArgbGen2ChassisLightingMode.WAVE:
                        UpdatePreviewSyncCounter();
                        _previewTimer.Interval = TimeSpan.FromSeconds(LightingAniColorSpeedHelper.GetBlinkingSpeed(_aniData.Speed));
                        _previewTimer.Tick += WaveDa_Completed;
                        _previewTimer.Start();
                        break;
                    case ArgbGen2ChassisLightingMode.SYSTEM_VITALS:
                        // The preset picks which gradient list maps percent to color. This mode
                        // skips the sync group, since its handler never reads the counters; it
                        // samples the latest value once per second.
                        _gradientColors = _aniData?.SystemVitalsPreset == SystemVitalsPreset.Gradient1 ? _systemVitalsGradient1ColorList : _systemVitalsGradient2ColorList;
                        _previewTimer.Interval = TimeSpan.FromSeconds(1);
                        _previewTimer.Tick += SystemVitals_Completed;
                        _previewTimer.Start();
                        break;
                }
            }
        }


        /// <summary>
        /// Set Lighting off for Lighting Preview 
        /// </summary>
        public void SetPreviewLightingOff()
        {
            // Both kinds of preview are stopped before painting, so neither timer keeps repainting
            // over the gray.
            StopAnimation();
            StopAllCustomAnimations();
            // The repaint is queued on the UI dispatcher and runs later, so the old colors stay
            // until it does. LEDCollection is read when the action runs, not when it is queued.
            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                                                                 {
                                                                     foreach (var led in LEDCollection)
                                                                     {
                                                                         led.LEDColor = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0X75, 0X75, 0X75));
                                                                     }
                                                                 }));
        }

        /// <summary>
        /// Set setting static color for Lighting Preview 
        /// </summary>
        public void SetPreviewStaticColor(Color color)
        {
            StopAnimation();
            StopAllCustomAnimations();
            // Same queued repaint as SetPreviewLightingOff, with a separate brush of the given
            // color for each LED.
            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                                                                 {
                                                                     foreach (var led in LEDCollection)
                                                                     {
                                                                         led.LEDColor = new SolidColorBrush(color);
                                                                     }
                                                                 }));
        }

        /// <summary>
        /// Update Preview Sync Counter value
        /// </summary>
        private void UpdatePreviewSyncCounter()
        {
            // Adds this device with count 0 to its LED-count group, so the group waits for this
            // device's first tick before stepping the color. A missing group makes the indexer
            // throw KeyNotFoundException, which is logged.
            try
            {
                if (!_previewSyncCounter[LEDCollection.Count].ContainsKey(DeviceID))
                {
                    _previewSyncCounter[LEDCollection.Count].Add(DeviceID, 0);
                }
            }
            catch (Exception e)
            {
                this.LogError($"UpdatePreviewSyncCounter Exception: {e.Message}");
            }
        }

        /// <summary>
        /// Steps the shared color before this device's tick is counted. Trace with devices 1 and 2,
        /// both with 8 LEDs and both at 0: tick 1 → {1:1, 2:0}; tick 2 → {1:1, 2:1}. The next tick
        /// of 1 finds no 0, resets both, moves the color index 0→1 and counts itself → {1:1, 2:0}.
        /// The color moves once per round in which every device ticked.
        /// </summary>
        private void UpdatePreviewColor()
        {
            try
            {
                // An empty group also contains no 0, so it steps at once. With an empty color list
                // the modulo divides by zero and the exception is logged.
                if (!_previewSyncCounter[LEDCollection.Count].ContainsValue(0))
                {
                    // The reset builds a new dictionary with the same keys and every value 0.
                    _previewSyncCounter[LEDCollection.Count] = _previewSyncCounter[LEDCollection.Count].ToDictionary(x => x.Key, x => 0);
                    _effectColorIndex[LEDCollection.Count]++;
                    _effectColorIndex[LEDCollection.Count] = _effectColorIndex[LEDCollection.Count] %
                                                             _effectColors.Count;
                }

                if (!_previewSyncCounter[LEDCollection.Count].ContainsKey(DeviceID))
                {
                    _previewSyncCounter[LEDCollection.Count].Add(DeviceID, 0);
                }

                _previewSyncCounter[LEDCollection.Count][DeviceID]++;
            }
            catch (Exception e)
            {
                this.LogError($"UpdatePreviewColor Exception: {e.Message}");
            }
        }

        private void ReceivedAudioVolume(List<Tuple<int, int>> audioDatas)
        {
            // Picks the single entry whose Item1 equals the AudioPulse value. Single throws if
            // none or several match, and nothing here catches it. The (byte) cast keeps only the
            // low 8 bits of Item2.
            var volume = (byte)audioDatas.Single(t => t.Item1 == (int)_aniData.AudioPulse).Item2;

            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                                                                 {
                                                                     // _aniData is read when the queued action runs, not
                                                                     // when the volume arrived.
                                                                     var color = _aniData.Color;
                                                                     // Maps a volume of 0–100 onto alpha 0–255: 100 →
                                                                     // 255, and 50 → 127.5, which Convert.ToByte rounds
                                                                     // to 128. Values above 100 exceed a byte and make
                                                                     // Convert.ToByte throw.
                                                                     var alpha = Convert.ToByte(volume * 2.55);
                                                                     var ledBrush = new SolidColorBrush(Color.FromArgb(alpha, color.R, color.G, color.B));
                                                                     // One brush is shared by all LEDs; ToList snapshots
                                                                     // the collection first.
                                                                     LEDCollection?.ToList()?.ForEach(led => led.LEDColor = ledBrush);
                                                                 }));
        }

        /// <summary>
        /// Stop Lighting Preview 
        /// </summary>
        public virtual void StopAnimation()
        {
            // Animation cleanup is queued on the dispatcher, so the three animation fields are
            // cleared only after this method returns; the timer work below runs immediately.
            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                                                                 {
                                                                     _breathingDa?.Freeze();
                                                                     _blinkingDa?.Freeze();
                                                                     _colorCycleDa?.Freeze();
                                                                     _breathingDa = null;
                                                                     _blinkingDa = null;
                                                                     _colorCycleDa = null;
                                                                 }));
            // Only this instance's delegates are removed. Handlers of other devices stay attached,
            // but the Stop below halts the shared timer for all of them.
            _previewTimer.Tick -= BreathingDa_Completed;
            _previewTimer.Tick -= ColorCycleDa_Completed;
            _previewTimer.Tick -= BlinkingDa_Completed;
            _previewTimer.Tick -= WaveDa_Completed;
            _previewTimer.Tick -= OMENDa_Completed;
            _previewTimer.Tick -= SpiralDa_Completed;
            _previewTimer.Tick -= SystemVitals_Completed;
            _previewTimer.Stop();
            _previewTimer.IsEnabled = false;

            try
            {
                // Zeroes the counter of every device in this LED-count group, so the next round
                // starts fresh for the whole group.
                if (_previewSyncCounter.ContainsKey(LEDCollection.Count))
                {
                    _previewSyncCounter[LEDCollection.Count] = _previewSyncCounter[LEDCollection.Count].ToDictionary(x => x.Key, x => 0);
                }
            }
            catch (Exception e)
            {
                this.LogError($"StopAnimation Exception: {e.Message}");
            }

            // Also ends any AudioRipple subscription of this instance.
            StopMusicThread();

            // Rewinds the shared color position and this device's LED position to 0.
            _effectColorIndex[LEDCollection.Count] = 0;

            _ledIndex[LEDCollection.Count] = 0;
        }

        /// <summary>
        /// One-LED chase for BLINKING: each tick lights the LED at _ledIndex, fading it from the
        /// current color to the next one, and then moves on by one LED. Earlier LEDs keep their
        /// last brush, so each lap recolors the ring one LED at a time. The color index moves only
        /// when a sync round completes while this device's index has wrapped to 0.
        /// </summary>
        private void OMENDa_Completed(object sender, EventArgs e)
        {
            try
            {
                var beginColor = _effectColors[_effectColorIndex[LEDCollection.Count]];
                var endColor = _effectColors[(_effectColorIndex[LEDCollection.Count] + 1) % _effectColors.Count];

                _colorCycleDa = new ColorAnimation(beginColor, endColor, TimeSpan.FromSeconds(LightingAniColorSpeedHelper.GetBlinkingSpeed(_aniData.Speed) / 2.0f));
                // A new brush on every tick, so the animation always starts on an unanimated
                // brush.
                LEDCollection[_ledIndex[LEDCollection.Count]].LEDColor = new SolidColorBrush(beginColor);
                LEDCollection[_ledIndex[LEDCollection.Count]].LEDColor.BeginAnimation(SolidColorBrush.ColorProperty, _colorCycleDa,
                                                                                       HandoffBehavior.Compose);
                _ledIndex[LEDCollection.Count]++;
                _ledIndex[LEDCollection.Count] = _ledIndex[LEDCollection.Count] % LEDCollection.Count;

                if (!_previewSyncCounter[LEDCollection.Count].ContainsKey(DeviceID))
                {
                    _previewSyncCounter[LEDCollection.Count].Add(DeviceID, 0);
                }

                _previewSyncCounter[LEDCollection.Count][DeviceID]++;
                // Trace for a lone 4-LED device: every tick completes a round, because its only
                // counter becomes 1. Only the tick that wraps _ledIndex from 3 to 0 steps the
                // color, which gives one color per lap.
                if (!_previewSyncCounter[LEDCollection.Count].ContainsValue(0))
                {
                    _previewSyncCounter[LEDCollection.Count] = _previewSyncCounter[LEDCollection.Count].ToDictionary(x => x.Key, x => 0);

                    if (_ledIndex[LEDCollection.Count] == 0)
                    {
                        _effectColorIndex[LEDCollection.Count]++;
                        _effectColorIndex[LEDCollection.Count] = _effectColorIndex[LEDCollection.Count] % _effectColors.Count;
                    }
                }
            }
            catch (Exception exception)
            {
                this.LogError($"OMENDa_Completed Exception: {exception.Message}");
            }
        }

        /// <summary>
        /// UpdatePreviewColor runs first, so the color may step before this tick reads it. Every
        /// LED gets a fresh brush animated from the current color to the next over one timer
        /// interval, so each tick is one full transition.
        /// </summary>
        private void ColorCycleDa_Completed(object sender, EventArgs e)
        {
            UpdatePreviewColor();
            try
            {
                var beginColor = _effectColors[_effectColorIndex[LEDCollection.Count]];
                var endColor = _effectColors[(_effectColorIndex[LEDCollection.Count] + 1) % _effectColors.Count];

                _colorCycleDa = new ColorAnimation(beginColor, endColor, TimeSpan.FromSeconds(LightingAniColorSpeedHelper.GetColorCycleSpeed(_aniData.Speed)));
                foreach (var led in LEDCollection)
                {
                    led.LEDColor = new SolidColorBrush(beginColor);
                    led.LEDColor.BeginAnimation(SolidColorBrush.ColorProperty, _colorCycleDa, HandoffBehavior.Compose);
                }
            }
            catch (Exception exception)
            {
                this.LogError($"ColorCycleDa_Completed Exception: {exception.Message}");
            }
        }

        private void BreathingDa_Completed(object sender, EventArgs e)
        {
            UpdatePreviewColor();
            try
            {
                // Opacity rises 0→1 over half the interval and AutoReverse brings it back, so one
                // breath fills one tick.
                _breathingDa = new DoubleAnimation(0, 1, TimeSpan.FromSeconds(LightingAniColorSpeedHelper.GetBreatingSpeed(_aniData.Speed) / 2.0f))
                               {
                                   AutoReverse = true
                               };

                foreach (var led in LEDCollection)
                {
                    led.LEDColor = new SolidColorBrush(_effectColors[_effectColorIndex[LEDCollection.Count]]);
                    led.LEDColor.BeginAnimation(Brush.OpacityProperty, _breathingDa, HandoffBehavior.SnapshotAndReplace);
                }
            }
            catch (Exception exception)
            {
                this.LogError($"BreathingDa_Completed Exception: {exception.Message}");
            }
        }

        /// <summary>
        /// On/off blink used by MUSIC. Ticks alternate. An on tick may step the color and animates
        /// opacity 0.99→1, so the LEDs show; an off tick animates 0→0, so they vanish. The color
        /// therefore changes only on on ticks.
        /// </summary>
        private void BlinkingDa_Completed(object sender, EventArgs e)
        {
            if (_blinkLightOn)
            {
                UpdatePreviewColor();
            }

            try
            {
                var fromColor = _blinkLightOn ? 0.99 : 0;
                var toColor = _blinkLightOn ? 1 : 0;
                _blinkingDa = new DoubleAnimation(fromColor, toColor, TimeSpan.FromSeconds(LightingAniColorSpeedHelper.GetBlinkingSpeed(_aniData.Speed)));
                // The phase flips before painting; the animation already built uses the phase read
                // above.
                _blinkLightOn = !_blinkLightOn;

                foreach (var led in LEDCollection)
                {
                    led.LEDColor = new SolidColorBrush(_effectColors[_effectColorIndex[LEDCollection.Count]]);
                    led.LEDColor.BeginAnimation(Brush.OpacityProperty, _blinkingDa, HandoffBehavior.SnapshotAndReplace);
                }
            }
            catch (Exception exception)
            {
                this.LogError($"BlinkingDa_Completed Exception: {exception.Message}");
            }
        }

        /// <summary>
        /// Head-and-tail chase. All LEDs are reset to gray, the LED at _ledIndex gets the solid
        /// color, and the one behind it starts at alpha 0x40 of that color and fades to gray over
        /// the breathing interval. Sync and color stepping follow the same per-lap rule as the
        /// BLINKING chase.
        /// </summary>
        private void SpiralDa_Completed(object sender, EventArgs e)
        {
            LEDCollection.ToList().ForEach(led => led.LEDColor = new SolidColorBrush(Color.FromRgb(0X75, 0X75, 0X75)));

            try
            {
                var startColor = _effectColors[_effectColorIndex[LEDCollection.Count]];
                var fadeStartColor = Color.FromArgb(0x40, startColor.R, startColor.G, startColor.B);
                var fadeStopColor = Color.FromRgb(0X75, 0X75, 0X75);

                _colorCycleDa = new ColorAnimation(fadeStartColor, fadeStopColor, TimeSpan.FromSeconds(LightingAniColorSpeedHelper.GetBreatingSpeed(_aniData.Speed)));
                LEDCollection[_ledIndex[LEDCollection.Count]].LEDColor = new SolidColorBrush(startColor);

                // The tail is the previous LED, wrapping from index 0 to the last one, e.g. head 0
                // → tail 7 with 8 LEDs.
                var fadeIndex = (_ledIndex[LEDCollection.Count] > 0) ? _ledIndex[LEDCollection.Count] - 1 : LEDCollection.Count - 1;
                LEDCollection[fadeIndex].LEDColor = new SolidColorBrush(fadeStartColor);
                LEDCollection[fadeIndex].LEDColor.BeginAnimation(SolidColorBrush.ColorProperty, _colorCycleDa, HandoffBehavior.Compose);

                _ledIndex[LEDCollection.Count]++;
                _ledIndex[LEDCollection.Count] = _ledIndex[LEDCollection.Count] % LEDCollection.Count;

                if (!_previewSyncCounter[LEDCollection.Count].ContainsKey(DeviceID))
                {
                    _previewSyncCounter[LEDCollection.Count].Add(DeviceID, 0);
                }

                _previewSyncCounter[LEDCollection.Count][DeviceID]++;
                if (!_previewSyncCounter[LEDCollection.Count].ContainsValue(0))
                {
                    _previewSyncCounter[LEDCollection.Count] = _previewSyncCounter[LEDCollection.Count].ToDictionary(x => x.Key, x => 0);

                    if (_ledIndex[LEDCollection.Count] == 0)
                    {
                        _effectColorIndex[LEDCollection.Count]++;
                        _effectColorIndex[LEDCollection.Count] = _effectColorIndex[LEDCollection.Count] % _effectColors.Count;
                    }
                }
            }
            catch (Exception exception)
            {
                this.LogError($"SpiralDa_Completed Exception: {exception.Message}");
            }
        }

        /// <summary>
        /// Paints the whole ring on every tick with the color list in reverse order, starting at
        /// _ledIndex, then shifts the start by one so the pattern moves. Trace with colors [A,B,C],
        /// 4 LEDs and _ledIndex 1: LED1←C, LED2←B, LED3←A, LED0←C, then _ledIndex becomes 2. The
        /// shared color index and the sync counters are left untouched.
        /// </summary>
        private void WaveDa_Completed(object sender, EventArgs e)
        {
            var oldColorIndex = 0;

            try
            {
                for (int i = 0; i < LEDCollection.Count; i++)
                {
                    var ledIndex = (_ledIndex[LEDCollection.Count] + i) % LEDCollection.Count;
                    // colorIndex counts down C−1, C−2, …, 0 and then starts over, because
                    // oldColorIndex wraps at the list size.
                    var colorIndex = _effectColors.Count - 1 - oldColorIndex;
                    var color = _effectColors[colorIndex];

                    oldColorIndex++;
                    oldColorIndex = oldColorIndex % _effectColors.Count;

                    LEDCollection[ledIndex].LEDColor = new SolidColorBrush(color);
                }

                _ledIndex[LEDCollection.Count]++;
                _ledIndex[LEDCollection.Count] = _ledIndex[LEDCollection.Count] % LEDCollection.Count;
            }
            catch (Exception exception)
            {
                this.LogError($"WaveDa_Completed Exception: {exception.Message}");
            }
        }

        /// <summary>
        /// Takes the CPU or GPU usage or temperature from the shared samples. A null _aniData or an
        /// unmatched vital leaves percent at 0, and negative readings are raised to 0; there is no
        /// upper clamp before the value is used as a gradient index.
        /// </summary>
        private void SystemVitals_Completed(object sender, EventArgs e)
        {
            var percent = 0;

            switch (_aniData?.SystemVitals)
            {
                case SystemVitals.CpuUtilization:
                    percent = _cpu_Perf_Data.UsageInt;
                    break;

                case SystemVitals.GpuUtilization:
                    percent = _gpu_Perf_Data.UsageInt;
                    break;

                case SystemVitals.CpuTemperature:
                    percent = _cpu_Perf_Data.TemperatureInt;
                    break;

                case SystemVitals.GpuTemperature:
                    percent = _gpu_Perf_Data.TemperatureInt;
                    break;
            }

            if (percent < 0)
            {
                percent = 0;
            }

            LightingSystemVitalsEffect(percent);
        }

        public void StopMusicThread()
        {
            OmenPubSubEventBase<SnowballLightingDataEvent<List<Tuple<int, int>>>, List<Tuple<int, int>>>.Instance.Unsubscribe(ReceivedAudioVolume);
        }
#region SystemVitals

        /// <summary>
        /// Takes a callback message, deserializes its JSON SendParameter into the CPU or GPU sample
        /// on the UI thread, then applies the system-vitals effect. Because _customAniData is
        /// checked after _aniData, the custom vital wins when both name one.
        /// </summary>
        private void ReceiveMsg_PerformanceMonitor(object obj)
        {
            var message = (PerseusRevMsg)obj;

            if (message.FuncType == (int)OrisaLightingModule.Enums.PerformanceMonitorCommand.GPUCallback)
            {
                // Invoke waits for the UI thread, so the sample is updated before percent is read
                // below.
                Application.Current.Dispatcher.Invoke(() =>
                                                      {
                                                          var newPerformanceData = JsonConvert.DeserializeObject<PerformanceMonitorData_Simple>(message.SendParameter as string);
                                                          PerformanceMonitorHelper.Copy_PerformanceMonitorData_Simple(ref _gpu_Perf_Data, newPerformanceData);
                                                      });
            }
            else if (message.FuncType == (int)OrisaLightingModule.Enums.PerformanceMonitorCommand.CPUCallback)
            {
                Application.Current.Dispatcher.Invoke(() =>
                                                      {
                                                          var newPerformanceData = JsonConvert.DeserializeObject<PerformanceMonitorData_Simple>(message.SendParameter as string);
                                                          PerformanceMonitorHelper.Copy_PerformanceMonitorData_Simple(ref _cpu_Perf_Data, newPerformanceData);
                                                      });
            }

            var percent = 0;

            switch (_aniData?.SystemVitals)
            {
                case SystemVitals.CpuUtilization:
                    percent = _cpu_Perf_Data.UsageInt;
                    break;

                case SystemVitals.GpuUtilization:
                    percent = _gpu_Perf_Data.UsageInt;
                    break;

                case SystemVitals.CpuTemperature:
                    percent = _cpu_Perf_Data.TemperatureInt;
                    break;

                case SystemVitals.GpuTemperature:
                    percent = _gpu_Perf_Data.TemperatureInt;
                    break;
            }

            switch (_customAniData?.SystemVitals)
            {
                case SystemVitals.CpuUtilization:
                    percent = _cpu_Perf_Data.UsageInt;
                    break;

                case SystemVitals.GpuUtilization:
                    percent = _gpu_Perf_Data.UsageInt;
                    break;

                case SystemVitals.CpuTemperature:
                    percent = _cpu_Perf_Data.TemperatureInt;
                    break;

                case SystemVitals.GpuTemperature:
                    percent = _gpu_Perf_Data.TemperatureInt;
                    break;
            }

            if (percent < 0)
            {
                percent = 0;
            }

            LightingSystemVitalsEffect(percent);
        }

        /// <summary>
        /// Runs synchronously on the UI thread and paints every LED with one brush from
        /// _gradientColors[percent], e.g. percent 42 takes the 43rd entry. Nothing changes while no
        /// gradient list has been chosen, and an index at or past the list size makes the indexer
        /// throw.
        /// </summary>
        private void LightingSystemVitalsEffect(int percent)
        {
            Application.Current.Dispatcher.Invoke(() =>
                                                  {
                                                      if (_gradientColors != null)
                                                      {
                                                          var ledBrush = new SolidColorBrush(_gradientColors[percent]);
                                                          LEDCollection?.ToList()
                                                                       ?.ForEach(led => led.LEDColor = ledBrush);
                                                      }
                                                  });
        }
#endregion

#endregion

#region custom method

        /// <summary>
        /// Key that groups custom previews onto one timer: mode and speed, plus LED count for
        /// BLINKING, SPIRAL and WAVE. For example, BLINKING with a Speed that prints as 2 on an
        /// 8-LED fan gives "BLINKING-2-8". AudioRipple, other modes and a null _customAniData all
        /// give an empty string, so they share one "" timer slot. The value changes as soon as new
        /// custom data is stored.
        /// </summary>
        public string EffectCategory
        {
            get
            {
                switch (_customAniData?.LightingMode)
                {
                    case ArgbGen2ChassisLightingMode.COLOR_CYCLE:
                    case ArgbGen2ChassisLightingMode.BREATHING:
                    case ArgbGen2ChassisLightingMode.MUSIC:
                    case ArgbGen2ChassisLightingMode.SYSTEM_VITALS:
                        return $"{_customAniData.LightingMode}-{_customAniData.Speed}";
                    case ArgbGen2ChassisLightingMode.BLINKING:
                    case ArgbGen2ChassisLightingMode.SPIRAL:
                    case ArgbGen2ChassisLightingMode.WAVE:
                        return $"{_customAniData.LightingMode}-{_customAniData.Speed}-{LEDCollection.Count()}";

                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// Per-device key for custom color and blink state, e.g. "BLINKING-2-8-5" for DeviceID 5,
        /// so devices in one category still keep separate color positions.
        /// </summary>
        public string CustomDeviceID => EffectCategory + $"-{DeviceID}";

        /// <summary>
        /// Reading has side effects: it creates any missing entries at 0 and increments this
        /// device's read counter before returning the stored index.
        /// </summary>
        public int CustomEffectColorIndex
        {
            get
            {
                if (!_customPreviewSyncCounter.ContainsKey(CustomDeviceID))
                {
                    _customPreviewSyncCounter[CustomDeviceID] = 0;
                }

                if (!_customEffectColorIndex.ContainsKey(CustomDeviceID))
                {
                    _customEffectColorIndex[CustomDeviceID] = 0;
                }

                _customPreviewSyncCounter[CustomDeviceID]++;
                return _customEffectColorIndex[CustomDeviceID];
            }
            // A write is kept when this key's counter is non-zero or the key is absent, and it
            // then zeroes the counters of every key, for all devices. In the compound updates (++
            // and %=) the getter runs just before the setter and raises the counter, so those
            // writes always pass.
            set
            {
                var updateEffectColorIndex = _customPreviewSyncCounter?.Where(x => x.Key == CustomDeviceID)
                                                            .ToList()
                                                            .FindAll(x => x.Value == 0)
                                                            .Count == 0;

                if (updateEffectColorIndex)
                {
                    _customEffectColorIndex[CustomDeviceID] = value;
                    _customPreviewSyncCounter?.ToList()?.ForEach(x => _customPreviewSyncCounter[x.Key] = 0);
                }
            }
        }

        /// <summary>
        /// Same read-counts-then-write pattern as CustomEffectColorIndex, applied to the blink
        /// phase; a key seen for the first time starts in the on phase.
        /// </summary>
        public bool CustomBlinkLightOn
        {
            get
            {
                if (!_customBlinkLightOn.ContainsKey(CustomDeviceID))
                {
                    _customBlinkLightOn[CustomDeviceID] = true;
                }

                if (!_customBlinkSyncCounter.ContainsKey(CustomDeviceID))
                {
                    _customBlinkSyncCounter[CustomDeviceID] = 0;
                }

                _customBlinkSyncCounter[CustomDeviceID]++;
                return _customBlinkLightOn[CustomDeviceID];
            }
            // As with the color index, a write that follows a read always passes, and it zeroes
            // every key's blink counter.
            set
            {
                var tickSyncFinish = _customBlinkSyncCounter?.Where(x => x.Key == CustomDeviceID)
                                                            .ToList()
                                                            .FindAll(x => x.Value == 0)
                                                            .Count == 0;

                if (tickSyncFinish)
                {
                    _customBlinkLightOn[CustomDeviceID] = value;
                    _customBlinkSyncCounter?.ToList()?.ForEach(x => _customBlinkSyncCounter[x.Key] = 0);
                }
            }
        }


        /// <summary>
        /// Start Lighting Animation
        /// </summary>
        public virtual void StartCustomAnimation(SnowballLightingData data)
        {
            // _aniLock is per instance, so it serializes custom starts on this device only.
            lock (_aniLock)
            {
                // The old category's timer is stopped before the copy is stored. The stop then
                // runs again on the EffectCategory of the new data, which is the timer this start
                // is about to use.
                StopCustomAnimation();
                _customAniData = data.Clone() as SnowballLightingData;
                // StopAnimation halts the shared standard timer, pausing any standard preview on
                // other devices as well.
                StopAnimation();
                // This second stop also clears the color positions of every device and puts
                // _ledIndex at LedStartIndex for the new Direction.
                StopCustomAnimation();

#region colors

                // Named themes use the ThemeColorTable list itself; Custom copies
                // data.CustomColors, in order, into a new list.
                switch (_customAniData.Theme)
                {
                    case CommonAnimationTheme.ArgbOriginal:
                    case CommonAnimationTheme.Aurora:
                    case CommonAnimationTheme.CandyPop:
                    case CommonAnimationTheme.Afterglow:
                    case CommonAnimationTheme.GalacticDark:
                    case CommonAnimationTheme.MeltedMetal:
                        _customEffectColors = LightingAniColorSpeedHelper.ThemeColorTable[_customAniData.Theme];
                        break;
                    case CommonAnimationTheme.Custom:
                        _customEffectColors = new List<Color>();

                        foreach (var color in data.CustomColors)
                        {
                            _customEffectColors.Add(color);
                        }
                        break;
                    default:
                        _effectColors = new List<Color>();
                        break;
                }

#endregion

                // A DispatcherTimer ticks on the dispatcher of the thread that created it, so
                // Invoke creates it on the UI thread. An existing timer for the category is
                // reused, which keeps the devices of one category in step.
                if (!_customPreviewTimer.ContainsKey(EffectCategory))
                {
                    Application.Current.Dispatcher.Invoke(() => _customPreviewTimer[EffectCategory] = new DispatcherTimer());
                }

                // Each timed mode sets the category timer's interval, attaches this instance's
                // handler and starts the timer, so a second device in the same category adds its
                // handler to that timer. Custom SPIRAL and WAVE use the breathing-speed interval,
                // whereas the standard preview uses the blinking speed.
                switch (_customAniData.LightingMode)
                {
                    case ArgbGen2ChassisLightingMode.BLINKING:
                        if (_customPreviewTimer.ContainsKey(EffectCategory))
                        {
                            _customPreviewTimer[EffectCategory].Interval = TimeSpan.FromSeconds(LightingAniColorSpeedHelper.GetBlinkingSpeed(_customAniData.Speed) / 2.0f);
                            _customPreviewTimer[EffectCategory].Tick += Custom_OMENDa_Completed;
                            _customPreviewTimer[EffectCategory].Start();
                        }
                        break;
                    case ArgbGen2ChassisLightingMode.COLOR_CYCLE:
                        if (_customPreviewTimer.ContainsKey(EffectCategory))
                        {
                            _customPreviewTimer[EffectCategory].Interval = TimeSpan.FromSeconds(LightingAniColorSpeedHelper.GetColorCycleSpeed(_customAniData.Speed));
                            _customPreviewTimer[EffectCategory].Tick += Custom_ColorCycleDa_Completed;
                            _customPreviewTimer[EffectCategory].Start();
                        }
                        break;
                    case ArgbGen2ChassisLightingMode.BREATHING:
                        if (_customPreviewTimer.ContainsKey(EffectCategory))
                        {
                            _customPreviewTimer[EffectCategory].Interval = TimeSpan.FromSeconds(LightingAniColorSpeedHelper.GetBreatingSpeed(_customAniData.Speed));
                            _customPreviewTimer[EffectCategory].Tick += Custom_BreathingDa_Completed;
                            _customPreviewTimer[EffectCategory].Start();
                        }
                        break;
                    case ArgbGen2ChassisLightingMode.MUSIC:
                        if (_customPreviewTimer.ContainsKey(EffectCategory))
                        {
                            _customPreviewTimer[EffectCategory].Interval = TimeSpan.FromSeconds(LightingAniColorSpeedHelper.GetBlinkingSpeed(_customAniData.Speed));
                            _customPreviewTimer[EffectCategory].Tick += Custom_BlinkingDa_Completed;
                            _customPreviewTimer[EffectCategory].Start();
                        }
                        break;
                    case ArgbGen2ChassisLightingMode.SPIRAL:
                        if (_customPreviewTimer.ContainsKey(EffectCategory))
                        {
                            _customPreviewTimer[EffectCategory].Interval = TimeSpan.FromSeconds(LightingAniColorSpeedHelper.GetBreatingSpeed(_customAniData.Speed));
                            _customPreviewTimer[EffectCategory].Tick += Custom_SpiralDa_Completed;
                            _customPreviewTimer[EffectCategory].Start();
                        }
                        break;
                    case ArgbGen2ChassisLightingMode.AudioRipple:
                        OmenPubSubEventBase<SnowballLightingDataEvent<List<Tuple<int, int>>>, List<Tuple<int, int>>>.Instance.Subscribe(CustomReceivedAudioVolume);
                        break;
                    case ArgbGen2ChassisLightingMode.SYSTEM_VITALS:
                        if (_customPreviewTimer.ContainsKey(EffectCategory))
                        {
                            // _gradientColors is also used by this instance's standard
                            // system-vitals preview; whichever start ran last decides the preset.
                            _gradientColors = _customAniData?.SystemVitalsPreset == SystemVitalsPreset.Gradient1? _systemVitalsGradient1ColorList : _systemVitalsGradient2ColorList;
                            _customPreviewTimer[EffectCategory].Interval = TimeSpan.FromSeconds(1);
                            _customPreviewTimer[EffectCategory].Tick += Custom_SystemVitals_Completed;
                            _customPreviewTimer[EffectCategory].Start();
                        }
                        break;
                    case ArgbGen2ChassisLightingMode.WAVE:
                        if (_customPreviewTimer.ContainsKey(EffectCategory))
                        {
                            _customPreviewTimer[EffectCategory].Interval = TimeSpan.FromSeconds(LightingAniColorSpeedHelper.GetBreatingSpeed(_customAniData.Speed));
                            _customPreviewTimer[EffectCategory].Tick += Custom_WaveDa_Completed;
                            _customPreviewTimer[EffectCategory].Start();
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Works on the timer of the current EffectCategory, which depends on _customAniData, so
        /// calling it before or after new data is stored stops different timers. Stop halts the
        /// timer for every device in that category, while only this instance's handlers are
        /// detached.
        /// </summary>
        public virtual void StopCustomAnimation()
        {
            if (_customPreviewTimer.ContainsKey(EffectCategory))
            {
                _customPreviewTimer[EffectCategory].Tick -= Custom_OMENDa_Completed;
                _customPreviewTimer[EffectCategory].Tick -= Custom_BlinkingDa_Completed;
                _customPreviewTimer[EffectCategory].Tick -= Custom_ColorCycleDa_Completed;
                _customPreviewTimer[EffectCategory].Tick -= Custom_SpiralDa_Completed;
                _customPreviewTimer[EffectCategory].Tick -= Custom_WaveDa_Completed;
                _customPreviewTimer[EffectCategory].Tick -= Custom_SystemVitals_Completed;
                _customPreviewTimer[EffectCategory].Stop();
                _customPreviewTimer[EffectCategory].IsEnabled = false;
            }

            StopCustomMusicThread();

            // The map is static, so this clears the custom color position of every device, not
            // only this one.
            _customEffectColorIndex.Clear();

            _ledIndex[LEDCollection.Count] = LedStartIndex;
        }

        /// <summary>
        /// Stops every custom timer in the static map and then empties the map, so the next custom
        /// start of any device creates a fresh timer. Other devices' handlers stay on the discarded
        /// timers, which are stopped. Color positions and blink phases of all devices are cleared,
        /// and this device's LED returns to LedStartIndex.
        /// </summary>
        public virtual void StopAllCustomAnimations()
        {
            lock (_stopAniLock)
            {
                _customPreviewTimer?.ToList()?.ForEach(x =>
                                                       {
                                                           x.Value.Tick -= Custom_OMENDa_Completed;
                                                           x.Value.Tick -= Custom_BlinkingDa_Completed;
                                                           x.Value.Tick -= Custom_ColorCycleDa_Completed;
                                                           x.Value.Tick -= Custom_SpiralDa_Completed;
                                                           x.Value.Tick -= Custom_WaveDa_Completed;
                                                           x.Value.Tick -= Custom_SystemVitals_Completed;
                                                           x.Value?.Stop();
                                                           x.Value.IsEnabled = false;
                                                       });
                _customPreviewTimer?.Clear();

                StopCustomMusicThread();

                _customEffectColorIndex.Clear();
                _customBlinkLightOn.Clear();
                _ledIndex[LEDCollection.Count] = LedStartIndex;
            }
        }

        /// <summary>
        /// Direction-aware one-LED chase. The lit LED fades from the current custom color to the
        /// next, and the index moves one step clockwise or counterclockwise with wrap. The color
        /// steps when the index returns to LedStartIndex, so once per lap.
        /// </summary>
        private void Custom_OMENDa_Completed(object sender, EventArgs e)
        {
            try
            {
                var beginColor = _customEffectColors[CustomEffectColorIndex];
                var endColor = _customEffectColors[(CustomEffectColorIndex + 1) % _customEffectColors.Count];
                var customColorCycleDa = new ColorAnimation(beginColor, endColor, TimeSpan.FromSeconds(LightingAniColorSpeedHelper.GetBlinkingSpeed(_customAniData.Speed) / 2.0f));

                LEDCollection[_ledIndex[LEDCollection.Count]].LEDColor = new SolidColorBrush(beginColor);
                LEDCollection[_ledIndex[LEDCollection.Count]].LEDColor.BeginAnimation(SolidColorBrush.ColorProperty, customColorCycleDa,
                                                                                       HandoffBehavior.Compose);

                if (_customAniData.Direction == LedDirections.Clockwise)
                {
                    _ledIndex[LEDCollection.Count]++;
                    _ledIndex[LEDCollection.Count] = _ledIndex[LEDCollection.Count] % LEDCollection.Count;
                }
                else if (_customAniData.Direction == LedDirections.CounterClockwise)
                {
                    // Counterclockwise wraps −1 to the last LED, e.g. 0 → 15 on a 16-LED cap.
                    _ledIndex[LEDCollection.Count]--;
                    _ledIndex[LEDCollection.Count] = _ledIndex[LEDCollection.Count] < 0 ? LEDCollection.Count - 1 : _ledIndex[LEDCollection.Count];
                }

                // Trace counterclockwise on a 16-LED LCS_Cap: the index starts at 15, the ticks
                // light 15 down to 0, then the index goes −1 → 15, which equals LedStartIndex, and
                // the color steps.
                if (_ledIndex[LEDCollection.Count] == LedStartIndex)
                {
                    CustomEffectColorIndex++;
                    CustomEffectColorIndex %= _customEffectColors.Count;
                }
            }
            catch (Exception exception)
            {
                this.LogError($"Custom_OMENDa_Completed Exception: {exception.Message}");
            }
        }

        /// <summary>
        /// Only an LCS_Cap running counterclockwise starts at the last LED (15 of 16); every other
        /// case starts at 0. The stops reset _ledIndex to this value, and the chase and spiral
        /// handlers step the color when the index comes back to it.
        /// </summary>
        public int LedStartIndex
        {
            get
            {
                if (DeviceType == LightingDeviceType.LCS_Cap && _customAniData?.Direction == LedDirections.CounterClockwise)
                {
                    return LEDCollection.Count - 1;
                }

                return 0;
            }
        }

        /// <summary>
        /// Unlike the standard color cycle, the color steps after painting and on every tick, with
        /// no wait for other devices, so each tick animates one transition and the next tick starts
        /// from that tick's end color.
        /// </summary>
        private void Custom_ColorCycleDa_Completed(object sender, EventArgs e)
        {
            try
            {
                var beginColor = _customEffectColors[CustomEffectColorIndex];
                var endColor = _customEffectColors[(CustomEffectColorIndex + 1) % _customEffectColors.Count];
                var customColorCycleDa = new ColorAnimation(beginColor, endColor, TimeSpan.FromSeconds(LightingAniColorSpeedHelper.GetColorCycleSpeed(_customAniData.Speed)));
                foreach (var led in LEDCollection)
                {
                    led.LEDColor = new SolidColorBrush(beginColor);
                    led.LEDColor.BeginAnimation(SolidColorBrush.ColorProperty, customColorCycleDa, HandoffBehavior.Compose);
                }

                CustomEffectColorIndex++;
                CustomEffectColorIndex %= _customEffectColors.Count;
            }
            catch (Exception exception)
            {
                this.LogError($"Custom_ColorCycleDa_Completed Exception: {exception.Message}");
            }
        }

        private void Custom_BreathingDa_Completed(object sender, EventArgs e)
        {
            try
            {
                // Half the breathing speed with AutoReverse makes one breath per tick; the color
                // steps after each breath.
                var customBreathingDa = new DoubleAnimation(0, 1, TimeSpan.FromSeconds(LightingAniColorSpeedHelper.GetBreatingSpeed(_customAniData.Speed) / 2.0f))
                                        {
                                            AutoReverse = true
                                        };

                foreach (var led in LEDCollection)
                {
                    led.LEDColor = new SolidColorBrush(_customEffectColors[CustomEffectColorIndex]);
                    led.LEDColor.BeginAnimation(Brush.OpacityProperty, customBreathingDa, HandoffBehavior.SnapshotAndReplace);
                }

                CustomEffectColorIndex++;
                CustomEffectColorIndex %= _customEffectColors.Count;
            }
            catch (Exception exception)
            {
                this.LogError($"BreathingDa_Completed Exception: {exception.Message}");
            }
        }

        /// <summary>
        /// Takes two ticks per color. An on tick animates opacity 0.99→1. The next, off tick first
        /// steps the color and then animates 0→0, so the LEDs stay hidden while holding the new
        /// color until the following on tick shows it.
        /// </summary>
        private void Custom_BlinkingDa_Completed(object sender, EventArgs e)
        {
            try
            {
                var fromColor = CustomBlinkLightOn ? 0.99 : 0;
                var toColor = CustomBlinkLightOn ? 1 : 0;

                if (!CustomBlinkLightOn)
                {
                    CustomEffectColorIndex++;
                    CustomEffectColorIndex %= _customEffectColors.Count;
                }

                var customBlinkingDa = new DoubleAnimation(fromColor, toColor, TimeSpan.FromSeconds(LightingAniColorSpeedHelper.GetBlinkingSpeed(_customAniData.Speed)));

                // The reads above raised the blink counter, so this write passes and zeroes every
                // blink counter.
                CustomBlinkLightOn = !CustomBlinkLightOn;

                foreach (var led in LEDCollection)
                {
                    led.LEDColor = new SolidColorBrush(_customEffectColors[CustomEffectColorIndex]);
                    led.LEDColor.BeginAnimation(Brush.OpacityProperty, customBlinkingDa, HandoffBehavior.SnapshotAndReplace);
                }
            }
            catch (Exception exception)
            {
                this.LogError($"Custom_BlinkingDa_Completed Exception: {exception.Message}");
            }
        }

        /// <summary>
        /// Same head-and-tail chase as SpiralDa_Completed, with direction. The tail sits on the
        /// side the head came from: index−1 clockwise, index+1 counterclockwise, each wrapping. The
        /// color steps when the head returns to LedStartIndex.
        /// </summary>
        private void Custom_SpiralDa_Completed(object sender, EventArgs e)
        {
            LEDCollection.ToList().ForEach(led => led.LEDColor = new SolidColorBrush(Color.FromRgb(0X75, 0X75, 0X75)));

            try
            {
                var startColor = _customEffectColors[CustomEffectColorIndex];
                var fadeStartColor = Color.FromArgb(0x40, startColor.R, startColor.G, startColor.B);
                var fadeStopColor = Color.FromRgb(0X75, 0X75, 0X75);
                var customBreathingDa = new ColorAnimation(fadeStartColor, fadeStopColor, TimeSpan.FromSeconds(LightingAniColorSpeedHelper.GetBreatingSpeed(_customAniData.Speed)));

                LEDCollection[_ledIndex[LEDCollection.Count]].LEDColor = new SolidColorBrush(startColor);
                var fadeIndex = 0;

                if (_customAniData.Direction == LedDirections.Clockwise)
                {
                    fadeIndex = _ledIndex[LEDCollection.Count] > 0 ? _ledIndex[LEDCollection.Count] - 1 : LEDCollection.Count - 1;
                    LEDCollection[fadeIndex].LEDColor = new SolidColorBrush(fadeStartColor);
                    LEDCollection[fadeIndex].LEDColor.BeginAnimation(SolidColorBrush.ColorProperty, customBreathingDa, HandoffBehavior.Compose);

                    _ledIndex[LEDCollection.Count]++;
                    _ledIndex[LEDCollection.Count] = _ledIndex[LEDCollection.Count] % LEDCollection.Count;
                }
                else if (_customAniData.Direction == LedDirections.CounterClockwise)
                {
                    // E.g. on 16 LEDs counterclockwise with the head at 15, the tail is LED 0.
                    fadeIndex = _ledIndex[LEDCollection.Count] < (LEDCollection.Count - 1) ? _ledIndex[LEDCollection.Count] + 1 : 0;
                    LEDCollection[fadeIndex].LEDColor = new SolidColorBrush(fadeStartColor);
                    LEDCollection[fadeIndex].LEDColor.BeginAnimation(SolidColorBrush.ColorProperty, customBreathingDa, HandoffBehavior.Compose);

                    _ledIndex[LEDCollection.Count]--;
                    _ledIndex[LEDCollection.Count] = _ledIndex[LEDCollection.Count] < 0 ? LEDCollection.Count - 1 : _ledIndex[LEDCollection.Count];
                }

                if (_ledIndex[LEDCollection.Count] == LedStartIndex)
                {
                    CustomEffectColorIndex++;
                    CustomEffectColorIndex %= _customEffectColors.Count;
                }
            }
            catch (Exception exception)
            {
                this.LogError($"Custom_SpiralDa_Completed Exception: {exception.Message}");
            }
        }

        /// <summary>
        /// The LED at _ledIndex shows the current custom color, held opaque by an animation whose
        /// start and end are that color rebuilt with FromRgb, which sets alpha to 255. The other
        /// LEDs take the list in reverse, as in WaveDa_Completed. Trace with [A,B,C], color index
        /// 0, 4 LEDs and position 0: LED0←A, LED1←C, LED2←B, LED3←A. The start then shifts one LED
        /// in the chosen direction; the color index is not stepped.
        /// </summary>
        private void Custom_WaveDa_Completed(object sender, EventArgs e)
        {
            var oldColorIndex = 0;

            try
            {
                var firstLedColor = _customEffectColors[CustomEffectColorIndex];
                var firstLedColorDiff = Color.FromRgb(firstLedColor.R, firstLedColor.G, firstLedColor.B);
                var customBreathingDa = new ColorAnimation(firstLedColorDiff, firstLedColorDiff, TimeSpan.FromSeconds(LightingAniColorSpeedHelper.GetBreatingSpeed(_customAniData.Speed)));
                var firstLedIndex = _ledIndex[LEDCollection.Count] % LEDCollection.Count;

                LEDCollection[firstLedIndex].LEDColor = new SolidColorBrush(firstLedColor);
                LEDCollection[firstLedIndex].LEDColor.BeginAnimation(SolidColorBrush.ColorProperty, customBreathingDa, HandoffBehavior.Compose);

                for (int i = 1; i < LEDCollection.Count; i++)
                {
                    var ledIndex = (_ledIndex[LEDCollection.Count] + i) % LEDCollection.Count;
                    var colorIndex = _customEffectColors.Count - 1 - oldColorIndex;
                    var color = _customEffectColors[colorIndex];

                    oldColorIndex++;
                    oldColorIndex %= _customEffectColors.Count;

                    LEDCollection[ledIndex].LEDColor = new SolidColorBrush(color);
                }

                if (_customAniData.Direction == LedDirections.Clockwise)
                {
                    _ledIndex[LEDCollection.Count]++;
                    _ledIndex[LEDCollection.Count] = _ledIndex[LEDCollection.Count] % LEDCollection.Count;
                }
                else if (_customAniData.Direction == LedDirections.CounterClockwise)
                {
                    _ledIndex[LEDCollection.Count]--;
                    _ledIndex[LEDCollection.Count] = _ledIndex[LEDCollection.Count] < 0 ? LEDCollection.Count - 1 : _ledIndex[LEDCollection.Count];
                }
            }
            catch (Exception exception)
            {
                this.LogError($"Custom_WaveDa_Completed Exception: {exception.Message}");
            }
        }

        private void CustomReceivedAudioVolume(List<Tuple<int, int>> audioDatas)
        {
            // Same volume-to-alpha mapping as ReceivedAudioVolume, using the custom data's pulse
            // source and color.
            var volume = (byte)audioDatas.Single(t => t.Item1 == (int)_customAniData.AudioPulse).Item2;

            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                                                                 {
                                                                     var alpha = Convert.ToByte(volume * 2.55);
                                                                     var color = _customAniData.Color;
                                                                     var ledBrush = new SolidColorBrush(Color.FromArgb(alpha, color.R, color.G, color.B));

                                                                     LEDCollection?.ToList()?.ForEach(led => led.LEDColor = ledBrush);
                                                                 }));
        }

        /// <summary>
        /// Same vital selection and clamping of negatives as SystemVitals_Completed, driven by
        /// _customAniData.
        /// </summary>
        private void Custom_SystemVitals_Completed(object sender, EventArgs e)
        {
            var percent = 0;

            switch (_customAniData?.SystemVitals)
            {
                case SystemVitals.CpuUtilization:
                    percent = _cpu_Perf_Data.UsageInt;
                    break;

                case SystemVitals.GpuUtilization:
                    percent = _gpu_Perf_Data.UsageInt;
                    break;

                case SystemVitals.CpuTemperature:
                    percent = _cpu_Perf_Data.TemperatureInt;
                    break;

                case SystemVitals.GpuTemperature:
                    percent = _gpu_Perf_Data.TemperatureInt;
                    break;
            }

            if (percent < 0)
            {
                percent = 0;
            }

            LightingSystemVitalsEffect(percent);
        }

        /// <summary>
        /// Both custom stops call this, so a custom AudioRipple ends with either one.
        /// </summary>
        public void StopCustomMusicThread()
        {
            OmenPubSubEventBase<SnowballLightingDataEvent<List<Tuple<int, int>>>, List<Tuple<int, int>>>.Instance.Unsubscribe(CustomReceivedAudioVolume);
        }

#endregion
    }
}
