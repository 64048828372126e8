/*
 * Keeps USB port ownership, mouse crossing and gear switch settings in step between this PC and a
 * peer connected through a supported monitor, by way of a native bridge SDK. Native callbacks,
 * USB, monitor and hotkey events, and UI pipe messages feed into one-shot debounce timers or into
 * handlers. Those handlers act on the host side and forward to the host from the other side. A
 * connect handshake (display data sync, side check, data request, response, force connect) fills
 * the shared connection snapshot and settings, which most handlers clone before use. Every
 * settings change is persisted, pushed to the UI over a pipe and mirrored to the peer. PIP view
 * mode adds a mapping between the PIP window, free screen edges and a normalized 0..4096 crossing
 * point.
 */
using Nito.AsyncEx;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Diagnostics;
using System.Timers;
using IXVEVO.Omen.Core.Common.Monitor;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryDisplay;
using IXVEVO.Omen.BridaRia.Enums;
using IXVEVO.Omen.BridaRia.Structs;
using IXVEVO.Omen.BridaRia.Utilities;
using MadWizard.WinUSBNet;
using Newtonsoft.Json;
using WindowsDisplayAPI;
using Display = WindowsDisplayAPI.Display;
using System.Windows;
using IXVEVO.Omen.BridaRia.Communications;
using System.Windows.Forms;

namespace IXVEVO.Omen.BridaRia
{
    /// <summary>
    /// Connection state lives in flags plus two shared objects: _currnetConnectedDisplayInfo for
    /// the matched display and OGSSettingsData for port and mouse settings. Native callbacks,
    /// timers and pipe messages can run on different threads. The lock objects are static, so they
    /// serialize work across every instance in the process.
    /// </summary>
    public class GearSwitchController : IGearSwitchController
    {
        /// <summary>
        /// Pixel edge used for cursor crossing on the PIP slave screen. Each edge list fills only
        /// the fields its test reads: left edges use Left, Top and Bottom, right edges Right, Top
        /// and Bottom, top edges Left, Right and Top, and bottom edges Left, Right and Bottom.
        /// </summary>
        public struct Boundary
        {
            public int Left;
            public int Right;
            public int Top;
            public int Bottom;
        }

        #region private

        /// <summary>
        /// Static, so the pipe passed to the most recent constructor is the one every instance uses
        /// in SendPipeToUI.
        /// </summary>
        private static Core.Common.PipeUtility.PipeClient _pipeClientUI = null;

        /// <summary>
        /// All four timers are one-shot and are restarted with Stop then Start, so a burst of
        /// triggers collapses into a single Elapsed call one interval after the last trigger.
        /// </summary>
        private readonly System.Timers.Timer _deviceChangeUpdatetimer;
        private readonly System.Timers.Timer _mouseEnterFunctiontimer;
        private readonly System.Timers.Timer _monitorDeviceChangetimer;
        private readonly System.Timers.Timer _pipSettingChangetimer;

        /// <summary>
        /// Each callback sits in a readonly field for the lifetime of the controller. The delegate
        /// handed to the SDK registration calls therefore stays reachable and is the same object
        /// every time it is passed.
        /// </summary>
        private readonly DeviceBridgeSDKWrapperHelper.GLHB_CALLBACK _gLHBcallback;
        private readonly DeviceBridgeSDKWrapperHelper.GLHB_CALLBACK_RECEIVE _gLHBcallbackReceive;
        private readonly DeviceBridgeSDKWrapperHelper.GLHB_CALLBACK_MOUSEENTER _gLHBcallbackMouseenter;
        private readonly DeviceBridgeSDKWrapperHelper.GLHB_CALLBACK_MOUSEEVENT _gLHBcallbackReceiveMouseEvent;
        private readonly DeviceBridgeSDKWrapperHelper.GLHB_CALLBACK_POINTCHANGE _gLHBcallbackReceivePointChange_PositionChange;
        private readonly DeviceBridgeSDKWrapperHelper.GLHB_CALLBACK_POINTCHANGE _gLHBcallbackReceivePointChange_PositionChangeReceive;
        private readonly DeviceBridgeSDKWrapperHelper.GLHB_CALLBACK_POINTCHANGE _gLHBcallbackReceivePointChange_PositionForDrag;

        /// <summary>
        /// Clone of the display matched during the handshake. Null means no active connection, and
        /// most handlers log and return while it is null.
        /// </summary>
        private ConnectedDipslayData _currnetConnectedDisplayInfo;
        /// <summary>
        /// _otherSideReady is set when the peer sends SIDE_CHECK_FLAG or DATA_REQUEST_SYNC.
        /// _displayDataSyncReady keeps the host from sending its data request twice. Both are
        /// cleared on disconnect.
        /// </summary>
        private bool _otherSideReady;
        private bool _displayDataSyncReady;

        /// <summary>
        /// Progress flags for the SDK lifecycle. Each step in InitialDeviceBridgeSDK and
        /// CreateDeviceBridgeConnection runs only while its flag is false, so repeated calls retry
        /// just the steps not yet done.
        /// </summary>
        private bool _dbConnected;
        private bool _dbSDKInitial;
        private bool _dbSDKCreateBridge;
        private bool _dbRegisterReceiveFunc;
        private bool _dbRegisterMouseEnterFunc;
        private bool _dbAllowConnection;

        /// <summary>
        /// Set as soon as the matching registration call is made, whatever it returns, so each of
        /// these four registrations is attempted once per instance.
        /// </summary>
        private bool _dbRegisterMouseEventByUserControl;
        private bool _dbRegisterMousePositionChange;
        private bool _dbRegisterPositionChangeReceive;
        private bool _dbRegisterPositionForDrag;

        /// <summary>
        /// The AsyncLock instances guard code that awaits while locked: port switching, PIP init
        /// and pipe writes. The plain objects guard synchronous sections with lock statements.
        /// </summary>
        private static readonly AsyncLock _switchPortlocker = new AsyncLock();
        private static readonly object _sendDatalocker = new object();
        private static readonly object _scanExDeviceslocker = new object();
        private static readonly object _scanPortlocker = new object();
        private static readonly AsyncLock _piplocker = new AsyncLock();
        private static readonly AsyncLock _pipeClientlocker = new AsyncLock();
        /// <summary>
        /// Shared by DBConnectionPreCheck, DestroyDeviceBridgeConnection and Dispose. Monitor locks
        /// are re-entrant, so DestroyDeviceBridgeConnection can run inside DBConnectionPreCheck on
        /// the same thread without blocking.
        /// </summary>
        private static readonly object _connectionPreChecklocker = new object();
        private static readonly object _scanAllPortDevicelocker = new object();

        private static readonly object _mouseEnterlocker = new object();
        /// <summary>
        /// Shared by the two receivers that restart the monitor-change timer, so their Stop and
        /// Start pairs do not interleave.
        /// </summary>
        private static readonly object _monitorChangelocker = new object();

        /// <summary>
        /// PIP role of this side: true when its input is the PIP master input, false for the slave
        /// input, and null when not in PIP view or not yet resolved. The mouse callbacks do no PIP
        /// mapping while it is null.
        /// </summary>
        private static bool? _isPIPMaster = null;


        /// <summary>
        /// Live settings object. Handlers read and write it directly, but pass Clone() copies to
        /// anything that runs later or leaves the process. DoReadConfig and DoReceiveDataForceSync
        /// replace the whole object.
        /// </summary>
        private GearSwitchDataInfo _ogsSettingsData;

        /// <summary>
        /// Determine if the uSDK initialization and registration are accomplished, and the status of all handling is ready. Otherwise, return false.
        /// </summary>
        public bool SDKInitialCompleteStatus
        {
            // Uses the non-short-circuit &, so all three flags are read. The four later
            // registrations in InitialDeviceBridgeSDK do not count toward this status.
            get { return _dbSDKInitial & _dbRegisterReceiveFunc  & _dbRegisterMouseEnterFunc; }
        }

        /// <summary>
        /// This class is the data structure of the gear switch module
        /// </summary>
        public GearSwitchDataInfo OGSSettingsData
        {
            get { return _ogsSettingsData; }
            set { _ogsSettingsData = value; }
        }

        /// <summary>
        /// True only once the peer has signalled readiness, the data request step has run, the
        /// bridge has reported connected and a display has been matched. The UI receives it as the
        /// connected flag.
        /// </summary>
        public bool AllConnectionStatus
        {
            get
            {
                return _otherSideReady && _displayDataSyncReady && _dbConnected && _currnetConnectedDisplayInfo != null;
            }
        }
        #endregion


        #region Display info

        /// <summary>
        /// Display products checked for attached handles in GetConnectedDisplayInfo; products not
        /// listed here are never matched.
        /// </summary>
        private readonly List<DisplayProductEnum> _supportList = new List<DisplayProductEnum>()
        {
            DisplayProductEnum.MegaDrive
        };

        /// <summary>
        /// Result of the last DBConnectionPreCheck: local displays still connected, with this
        /// side's input type and app version filled in. DBConnectionPostCheck matches peer data
        /// against it, and DoReceivedConnectedEvent sends it to the peer.
        /// </summary>
        private List<ConnectedDipslayData> _connectedDisplayInfoList = new List<ConnectedDipslayData>();

        /// <summary>
        /// True until the first sync response or force sync after a connection. That first message
        /// reports the connection to the UI and schedules PIP init; in the response path it also
        /// sets the mouse locate. Reset to true on disconnect.
        /// </summary>
        private bool _sendFirstConnectedStatus = true;

        #endregion

        #region PIP mode
        /// <summary>
        /// Win32 mode index that asks EnumDisplaySettings for the mode currently in use.
        /// </summary>
        public const int ENUM_CURRENT_SETTINGS = -1;

        /// <summary>
        /// PIP window rectangle in this PC's screen coordinates. InitPIPMode sets it on the PIP
        /// master from GetPIPWindowPos, in the order left, top, right, bottom.
        /// </summary>
        private int _pipWindowTopLeftX;
        private int _pipWindowTopLeftY;
        private int _pipWindowBottomRightX;
        private int _pipWindowBottomRightY;

        /// <summary>
        /// Screen showing the slave picture, resolved in InitPIPMode on the PIP slave.
        /// </summary>
        private Screen _pipScrSlave;
        /// <summary>
        /// Free edges of _pipScrSlave, rebuilt by GetSlaveBonds. The slave branch of the
        /// mouse-event callback tests them in left, right, top, bottom order.
        /// </summary>
        private List<Boundary> _slaveBond_Left = new List<Boundary>();
        private List<Boundary> _slaveBond_Right = new List<Boundary>();
        private List<Boundary> _slaveBond_Top = new List<Boundary>();
        private List<Boundary> _slaveBond_Bottom = new List<Boundary>();

        /// <summary>
        /// Last crossing point in the normalized 0..MAX_SCREEN_AXIS space. The mouse-event callback
        /// writes it and the PositionChange callback returns it to the SDK.
        /// </summary>
        private HB_POINT _cursorCross;

        /// <summary>
        /// Both axes of crossing points exchanged through the SDK run from 0 to this value. A value
        /// of 0 or 4096 on one axis marks the edge the cursor crossed.
        /// </summary>
        private const int MAX_SCREEN_AXIS = 4096;


        /// <summary>
        /// Sequential Unicode layout with 32-character name fields, following the Win32 display
        /// DEVMODE. Only dmSize and dmPelsWidth are used here, in GetDPI.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct DEVMODE
        {
            private const int CCHDEVICENAME = 32;
            private const int CCHFORMNAME = 32;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string dmDeviceName;
            public short dmSpecVersion;
            public short dmDriverVersion;
            public short dmSize;
            public short dmDriverExtra;
            public int dmFields;

            public int dmPositionX;
            public int dmPositionY;
            public ScreenOrientation dmDisplayOrientation;
            public int dmDisplayFixedOutput;

            public short dmColor;
            public short dmDuplex;
            public short dmYResolution;
            public short dmTTOption;
            public short dmCollate;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string dmFormName;
            public short dmLogPixels;
            public int dmBitsPerPel;
            public int dmPelsWidth;
            public int dmPelsHeight;

            public int dmDisplayFlags;
            public int dmDisplayFrequency;

            public int dmICMMethod;
            public int dmICMIntent;
            public int dmMediaType;
            public int dmDitherType;
            public int dmReserved1;
            public int dmReserved2;

            public int dmPanningWidth;
            public int dmPanningHeight;
        };


        /// <summary>
        /// Win32 monitor calls: the count from GetNumberOfPhysicalMonitorsFromHMONITOR sizes the
        /// array that GetPhysicalMonitorsFromHMONITOR fills.
        /// </summary>
        [DllImport("dxva2.dll", SetLastError = true)]
        private static extern bool GetPhysicalMonitorsFromHMONITOR(IntPtr monitorHandle,
            uint physicalMonitorArraySize, [Out] PHYSICAL_MONITOR[] physicalMonitorArray);

        [DllImport("dxva2.dll", SetLastError = true)]
        private static extern bool GetNumberOfPhysicalMonitorsFromHMONITOR(IntPtr monitorHandle,
            out uint numberOfPhysicalMonitors);

        /// <summary>
        /// Fills the DEVMODE for the named display; dmSize must be set before the call.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool EnumDisplaySettings(string lpszDeviceName, int iModeNum, ref DEVMODE lpDevMode);

        /// <summary>
        /// Gap in pixels added when the slave places an arriving cursor near the edge it entered
        /// from.
        /// </summary>
        private const int PIP_OFFSET_PIXEL = 2;

        /// <summary>
        /// Half of this value is added to both axes of a drag point on the slave. The icon constant
        /// is the larger gap used beside the master's PIP window and on the far half of the slave
        /// screen.
        /// </summary>
        private const int PIP_OFFSET_PIXEL_FOR_DRAG = 32;
        private const int PIP_OFFSET_PIXEL_FOR_DRAG_ICON = 150;

        #endregion PIP mode

        #region Class Fucntion
        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="pipeClientUI">The pipe client of VALVARA_UI.</param>
        public GearSwitchController(PipeClient pipeClientUI)
        {
            // Static field, so every instance uses the pipe passed last.
            _pipeClientUI = pipeClientUI;

            // Assignment for call back function for device bridge.
            if (this._gLHBcallbackReceive == null)
            {
                // Readonly fields start null here, so each check passes. Each field therefore gets
                // exactly one handler before InitialDeviceBridgeSDK registers them below.
                this._gLHBcallbackReceive += GLHostBridgeCallBackReceive;
            }

            if (this._gLHBcallback == null)
            {
                this._gLHBcallback += GLHostBridgeCallBack;
            }

            if (this._gLHBcallbackMouseenter == null)
            {
                this._gLHBcallbackMouseenter += MouseenterCallback;
            }

            if (_gLHBcallbackReceiveMouseEvent == null)
            {
                _gLHBcallbackReceiveMouseEvent += GLHostBridgeCallBackReceive_MOUSEEVENT;
            }

            if (_gLHBcallbackReceivePointChange_PositionChange == null)
            {
                _gLHBcallbackReceivePointChange_PositionChange += GLHostBridgeCallBackReceive_POINTCHANGE_PositionChange;
            }

            if (_gLHBcallbackReceivePointChange_PositionChangeReceive == null) 
            { 
                _gLHBcallbackReceivePointChange_PositionChangeReceive += GLHostBridgeCallBackReceive_POINTCHANGE_PositionChangeReceive;
            }

            if (_gLHBcallbackReceivePointChange_PositionForDrag == null)
            {
                _gLHBcallbackReceivePointChange_PositionForDrag += GLHostBridgeCallBackReceive_POINTCHANGE_PositionForDrag;
            }
            // Create a delay timer for the change in display device.
            // Must be appropriate, otherwise the behavior won't be the same as OMENGS v1.0.0.10.
            _deviceChangeUpdatetimer = new System.Timers.Timer(2000);
            // Two-second debounce for USB changes on the host. Each trigger restarts it, so
            // ScanAllPortAndDeviceInfo runs once: for example, events at 0 s and 1.5 s give one
            // rescan at 3.5 s.
            _deviceChangeUpdatetimer.AutoReset = false;
            _deviceChangeUpdatetimer.Elapsed += ScanAllPortAndDeviceInfo;

            // Create a delay timer for mouse enter other side.
            _mouseEnterFunctiontimer = new System.Timers.Timer(2000);
            // Two-second debounce before the ports follow the mouse to the other side; every
            // mouse-enter report restarts it.
            _mouseEnterFunctiontimer.AutoReset = false;
            _mouseEnterFunctiontimer.Elapsed += MouseenterTimerElapsed;

            // Create a delay timer for the change in display device.
            // Must be greater than 3000 ms, otherwise the behavior won't be the same as OMENGS v1.0.0.10.
            _monitorDeviceChangetimer = new System.Timers.Timer(4000);
            // Four-second debounce before DBConnectionPreCheck reruns after a monitor or hub
            // change. While it is pending, a UI status check skips its own pre-check.
            _monitorDeviceChangetimer.AutoReset = false;
            _monitorDeviceChangetimer.Elapsed += MonitorChangeTimerElapsed;

            // Create a delay timer for PIP setting change 
            _pipSettingChangetimer = new System.Timers.Timer(5000);
            // Five-second debounce before InitPIPMode. InitPIPMode restarts it to retry when the
            // PIP role or window cannot be read yet.
            _pipSettingChangetimer.AutoReset = false;
            _pipSettingChangetimer.Elapsed += PIPSettingChangeTimerElapsed;

            //2024.03.18 Change ignore display change flag to true.
            AccessoryDisplayHelper.Instance.IgnoreDisplayChange = true;

            // SDK setup comes first. The pre-check then creates and resumes the bridge if a
            // supported display is attached, or puts it on standby otherwise.
            InitialDeviceBridgeSDK();
            DBConnectionPreCheck();
        }

        /// <summary>
        /// Scans the devices attached to the inside ports.
        /// </summary>
        public void ScanExternalDevices(ConnectedDipslayData connectStatus)
        {
            // Clears the name and type of the first N inside ports, where N is the hub count in
            // the product's scan list, then fills them from the attached devices. The method
            // writes into OGSSettingsData, so the config must already be loaded.
            if (connectStatus == null)
            {
                OMENEventSource.Log.Info("ScanExternalDevices - connectStatus is null.");
                return;
            }
            lock (_scanExDeviceslocker)
            {
                var allAttachedDevice = UsbDeviceHelper.GetAttachedDevice(connectStatus.ConnectionInfoData.Display, connectStatus.ConnectionInfoData.SerialNumber);
                for (var i = 0; i < AccessoryMonitorDefaultConfigHelper.GetGearSwitchDevicesScanList(connectStatus.ConnectionInfoData.Display).HubList.Count; i++)
                {
                    OGSSettingsData.InsidePorts[i].DeviceName = "";
                    OGSSettingsData.InsidePorts[i].DeviceType = Core.Model.DataStructure.Modules.WinUSBNet.Enums.USBBaseClass.Unknown;
                }

                foreach (var device in allAttachedDevice)
                {
                    // AttachedPort is 1-based, so a device on port 3 lands in InsidePorts[2].
                    OGSSettingsData.InsidePorts[device.AttachedPort - 1].DeviceName = device.BusReportedDeviceDescription;
                    OGSSettingsData.InsidePorts[device.AttachedPort - 1].DeviceType = device.BaseClass;
                }
            }
        }

        /// <summary>
        /// Obatin data for other functions.
        /// </summary>
        /// <param name="connectStatus">Pointer of connection info.</param>
        public void ScanPortStatus(ConnectedDipslayData connectStatus)
        {
            // Only the host reads per-port status, and the host's settings reach the slave through
            // FORCE_CONNECT. The lock keeps two rescans from writing OGSSettingsData at the same
            // time.
            if (connectStatus == null)
            {
                OMENEventSource.Log.Info("ScanPortStatus - connectStatus is null.");
                return;
            }

            if (!connectStatus.ConnectionInfoData.IsHost)
            {
                OMENEventSource.Log.Info(string.Format("{0} - IsHost = {1}.", "ScanPortStatus",
                    connectStatus.ConnectionInfoData.IsHost));
                return;
            }

            lock (_scanPortlocker)
            {
                UsbDeviceHelper.GetEachPortStatus(connectStatus.ConnectionInfoData, OGSSettingsData);
            }
        }

        /// <summary>
        /// Obtains all display devices exist in this PC.
        /// </summary>
        /// <returns>A list of ConnectedDisplayData class, includes handle and serial number.</returns>
        public List<ConnectedDipslayData> GetConnectedDisplayInfo()
        {
            // Refreshes the attached displays, then builds one entry for each supported-product
            // handle that has a serial number.
            DeviceModel.Instance.GetAllDisplayAttached();
            var connectedDisplayInfo = new List<ConnectedDipslayData>();

            var version = Assembly.GetEntryAssembly()?.GetName().Version.ToString();
            foreach (var product in _supportList)
            {
                var connectedDisplays = new List<IntPtr>();
                if (product == DisplayProductEnum.MegaDrive)
                {
                    connectedDisplays = AccessoryDisplayHelper.Instance.ConnectedMegaDrive;
                }


                foreach (var connectedDisplayHandle in connectedDisplays)
                {
                    var connectedDisplaySerialNumber =
                        AccessoryDisplayHelper.Instance.GetSerialNumber(connectedDisplayHandle);
                    // Handles without a serial number are skipped, because matching with the peer
                    // uses the product and serial number.
                    if (connectedDisplaySerialNumber != string.Empty)
                    {
                        connectedDisplayInfo.Add(new ConnectedDipslayData
                        {
                            DisplayHandle = connectedDisplayHandle,
                            ConnectionInfoData = new ConnectionInfo
                            {
                                Display = product,
                                SerialNumber = connectedDisplaySerialNumber
                            }
                        });
                    }
                }
            }

            if (connectedDisplayInfo.Count > 0)
            {
                var connectionInfo = new List<ConnectionInfo>();
                var newConnectionInfo = new List<ConnectionInfo>();

                foreach (var info in connectedDisplayInfo)
                {
                    connectionInfo.Add(info.ConnectionInfoData);
                    // GetConnectedDisplay is called with the growing list. The result of the last
                    // call, made with every entry, is the one copied below.
                    newConnectionInfo = UsbDeviceHelper.GetConnectedDisplay(connectionInfo);
                }

                // Results are copied back by position, so GetConnectedDisplay must return its
                // entries in the order it was given them.
                for (var i = 0; i < newConnectionInfo.Count; i++)
                {
                    connectedDisplayInfo[i].ConnectionInfoData = newConnectionInfo[i];
                }

                // Keeps only displays whose USB side reports them as connected.
                connectedDisplayInfo.RemoveAll(i => !i.ConnectionInfoData.IsConnected);

                foreach (var info in connectedDisplayInfo)
                {
                    var defaultInputType = InputSourceTypes.Unknown;
                    // Makes up to four attempts to read the current input, closing the monitor
                    // menus before each one and sleeping one second after each failed read. A
                    // display that never answers keeps InputSourceTypes.Unknown and delays the
                    // call by about four seconds.
                    for (var i = 0; i < 4; i++)
                    {
                        MonitorVCPConfiguration.ExitAllMenus(info.DisplayHandle);
                        var inputType = MonitorVCPConfiguration.GetCurrentInterface(info.DisplayHandle);

                        if (inputType != null)
                        {
                            defaultInputType = (InputSourceTypes)inputType;
                            break;
                        }
                        else
                        {
                            OMENEventSource.Log.Info(string.Format("{0} - Rerty[{1}] currentInterface is Unknown", "GetConnectedDisplayInfo", i));
                            Thread.Sleep(1000);
                        }
                    }

                    // Each side fills only its own half of ConnectionInfo; DBConnectionPostCheck
                    // later takes the other half from the peer.
                    if (info.ConnectionInfoData.IsHost)
                    {
                        info.ConnectionInfoData.HostInputType = defaultInputType;
                        info.ConnectionInfoData.HostAppVersion = version;
                    }
                    else
                    {
                        info.ConnectionInfoData.SlaveInputType = defaultInputType;
                        info.ConnectionInfoData.SlaveAppVersion = version;
                    }
                }
            }

            // Returns a new list, so callers can replace _connectedDisplayInfoList without sharing
            // the working list.
            return new List<ConnectedDipslayData>(connectedDisplayInfo);
        }

        /// <summary>
        /// Rebuilds the local display list, then resumes the bridge or puts it on standby. It runs
        /// from the constructor, from the monitor-change timer, and from a UI status check made
        /// while no connection is active.
        /// </summary>
        public void DBConnectionPreCheck()
        {
            lock (_connectionPreChecklocker)
            {
                _connectedDisplayInfoList = GetConnectedDisplayInfo();
                if (_connectedDisplayInfoList.Count > 0)
                {
                    CreateDeviceBridgeConnection();
                }
                else
                {
                    OMENEventSource.Log.Info("DBConnectionPreCheck - _connectedDisplayInfoList.Count <= 0 ");
                    DestroyDeviceBridgeConnection();
                }
            }
        }

        /// <summary>
        /// Finds the first peer entry whose product and serial number match a local display, and
        /// returns a new object built from the local copy. If this side is host, the slave input
        /// type and version come from the peer; otherwise the host ones do. Returns null when
        /// nothing matches.
        /// </summary>
        public ConnectedDipslayData DBConnectionPostCheck(List<ConnectionInfo> sideConnectionInfos)
        {
            ConnectedDipslayData connectStatus = null;
            foreach (var siedConnectionInfo in sideConnectionInfos)
            {
                foreach (var connectionInfo in _connectedDisplayInfoList)
                {
                    if (connectionInfo.ConnectionInfoData.Display != siedConnectionInfo.Display ||
                        connectionInfo.ConnectionInfoData.SerialNumber != siedConnectionInfo.SerialNumber) continue;
                    connectStatus = new ConnectedDipslayData()
                    {
                        DisplayHandle = connectionInfo.DisplayHandle,
                        ConnectionInfoData = new ConnectionInfo
                        {
                            Display = connectionInfo.ConnectionInfoData.Display,
                            SerialNumber = connectionInfo.ConnectionInfoData.SerialNumber,
                            IsConnected = connectionInfo.ConnectionInfoData.IsConnected,
                            IsHost = connectionInfo.ConnectionInfoData.IsHost,
                            HostInputType = connectionInfo.ConnectionInfoData.HostInputType,
                            SlaveInputType = connectionInfo.ConnectionInfoData.SlaveInputType,
                            HostAppVersion = connectionInfo.ConnectionInfoData.HostAppVersion,
                            SlaveAppVersion = connectionInfo.ConnectionInfoData.SlaveAppVersion
                        }
                    };

                    if (connectStatus.ConnectionInfoData.IsHost)
                    {
                        connectStatus.ConnectionInfoData.SlaveInputType = siedConnectionInfo.SlaveInputType;
                        connectStatus.ConnectionInfoData.SlaveAppVersion = siedConnectionInfo.SlaveAppVersion;
                    }
                    else
                    {
                        connectStatus.ConnectionInfoData.HostInputType = siedConnectionInfo.HostInputType;
                        connectStatus.ConnectionInfoData.HostAppVersion = siedConnectionInfo.HostAppVersion;
                    }

                    var connectionPrint = JsonConvert.SerializeObject(connectStatus);
                    OMENEventSource.Log.Info("DBConnectionPostCheck - Connection information: " + connectionPrint);
                    return connectStatus;
                }
            }

            return connectStatus;
        }

        /// <summary>
        /// Order matters: load config, fill devices, read port status, publish the connection, then
        /// start the data request exchange. Config must load first because the scans write into
        /// OGSSettingsData. The connection must be set before SendDataRequestSync so that callbacks
        /// arriving later can see it.
        /// </summary>
        public void DoConnectDisplayDataSync(ConnectedDipslayData connectStatus)
        {
            OMENEventSource.Log.Info($"connectStatus -> Display = {connectStatus.ConnectionInfoData.Display}, " +
                                     $"SerialNumber = {connectStatus.ConnectionInfoData.SerialNumber}");

            DoReadConfig(connectStatus);
            ScanExternalDevices(connectStatus);
            ScanPortStatus(connectStatus);
            _currnetConnectedDisplayInfo = connectStatus?.Clone();
            SendDataRequestSync(connectStatus);
        }

        /// <summary>
        /// Sends every local display's ConnectionInfo to the peer as CONNECT_DISPLAY_DATA_SYNC; the
        /// peer matches it with DBConnectionPostCheck.
        /// </summary>
        public void DoReceivedConnectedEvent()
        {
            List<ConnectionInfo> connectionInfoList = new List<ConnectionInfo>();

            foreach (var device in _connectedDisplayInfoList)
            {
                connectionInfoList.Add(device.ConnectionInfoData?.Clone());
            }

            SendTransmitData(TransmitEventTypes.CONNECT_DISPLAY_DATA_SYNC, connectionInfoList);
        }

        /// <summary>
        /// In a frame from the peer, byte 0 is a TransmitEventTypes value and the remaining bytes
        /// are UTF-8 JSON, the inverse of SendTransmitData. For example, a 5-byte frame with the
        /// side check type followed by true decodes to SIDE_CHECK_FLAG with JSON true. Exceptions
        /// are logged and never reach the SDK caller.
        /// </summary>
        public void GLHostBridgeCallBackReceive(IntPtr pData, uint len)
        {
            try
            {
                var receiveData = new byte[len];
                Marshal.Copy(pData, receiveData, 0, (int)len);
                var receiveData_new = new byte[len - 0x01];
                Array.Copy(receiveData, 0x01, receiveData_new, 0x00, len - 0x01);
                var receiveData_json_string = Encoding.UTF8.GetString(receiveData_new);

                if (Enum.IsDefined(typeof(TransmitEventTypes), receiveData[0]))
                {
                    var eventTypes = (TransmitEventTypes)receiveData[0];
                    OMENEventSource.Log.Info($"GLHostBridgeCallBackReceive -> {eventTypes}: {receiveData_json_string}");
                }
                else
                {
                    OMENEventSource.Log.Info($"Byte value {receiveData[0]} does not correspond to any enum value.");
                }

                // Handshake start: match the peer's display list, sync local state and schedule
                // PIP init. With no match the connection stays unset.
                if (receiveData[0] == (byte)TransmitEventTypes.CONNECT_DISPLAY_DATA_SYNC)
                {
                    var connectionInfo = JsonConvert.DeserializeObject<List<ConnectionInfo>>(receiveData_json_string);
                    var displayInfo = DBConnectionPostCheck(connectionInfo);
                    if (displayInfo != null)
                    {
                        DoConnectDisplayDataSync(displayInfo);
                        DoPIPSettingUpdate();
                    }
                    else
                    {
                        OMENEventSource.Log.Info("displayInfo is null");
                    }
                }
                else if (receiveData[0] == (byte)TransmitEventTypes.SIDE_CHECK_FLAG)
                {
                    // The slave signals it is ready. SendDataRequestSync then sends
                    // DATA_REQUEST_SYNC from the host, unless it has already been sent.
                    _otherSideReady = JsonConvert.DeserializeObject<bool>(receiveData_json_string);
                    OMENEventSource.Log.Info($"_otherSideReady = {_otherSideReady}");
                    SendDataRequestSync(_currnetConnectedDisplayInfo?.Clone());
                }
                else if (receiveData[0] == (byte)TransmitEventTypes.DATA_REQUEST_SYNC)
                {
                    // A data request implies the peer is ready, so this side replies with its own
                    // settings.
                    _otherSideReady = true;
                    DoReceiveDataSyncRequest(OGSSettingsData?.Clone()
                        , _currnetConnectedDisplayInfo?.Clone());
                }
                else if (receiveData[0] == (byte)TransmitEventTypes.DATA_RESPONSE_SYNC)
                {
                    // The peer's reply to the data request, merged into the local settings.
                    var content = JsonConvert.DeserializeObject<GearSwitchDataInfo>(receiveData_json_string);
                    DoReceiveDataSyncResponse(content
                        , _currnetConnectedDisplayInfo?.Clone());
                }
                else if (receiveData[0] == (byte)TransmitEventTypes.FORCE_CONNECT)
                {
                    // The peer's full settings, which replace the local copy.
                    var content = JsonConvert.DeserializeObject<GearSwitchDataInfo>(receiveData_json_string);
                    DoReceiveDataForceSync(content
                        , _currnetConnectedDisplayInfo?.Clone());
                }
                else if (receiveData[0] == (byte)TransmitEventTypes.SLAVE_DEVICE_CHANGE)
                {
                    // The slave saw a USB change, so the host's rescan timer is restarted.
                    DeviceChangeTimerTrigger(_currnetConnectedDisplayInfo?.Clone());
                }
                else if (receiveData[0] == (byte)TransmitEventTypes.MOUSE_ENTER_OTHER_SIDE)
                {
                    // The payload is only logged; the local settings and connection decide what
                    // happens.
                    var content = JsonConvert.DeserializeObject<bool>(receiveData_json_string);
                    OMENEventSource.Log.Info($"isHostSide = {content}");
                    MouseenterTimerTrigger(OGSSettingsData?.Clone(),
                        _currnetConnectedDisplayInfo?.Clone());
                }
                else if (receiveData[0] == (byte)TransmitEventTypes.SLAVE_HOTKEY_PRESS)
                {
                    // The slave forwarded a hotkey action, which is run here against the local
                    // settings.
                    var content = JsonConvert.DeserializeObject<GearSwitchHotkeyActions>(receiveData_json_string);
                    OMENEventSource.Log.Info($"action = {content}");
                    DoReceivedHotkey(OGSSettingsData?.Clone(),
                        _currnetConnectedDisplayInfo?.Clone(),
                        content);
                }
                else if (receiveData[0] == (byte)TransmitEventTypes.SLAVE_NAMED_PIPE_EVENT)
                {
                    // The slave forwarded a UI pipe message. It runs with fromHost false, so a
                    // mouse movement change records the slave side.
                    var content = JsonConvert.DeserializeObject<PerseusRevMsg>(receiveData_json_string);
                    DoReceivedPipeMsg(OGSSettingsData?.Clone(),
                        _currnetConnectedDisplayInfo?.Clone(), content, false);
                }
                else if (receiveData[0] == (byte)TransmitEventTypes.SLAVE_PIP_MODE_INIT_EVENT)
                {
                    // The slave's result from computing its free screen edges.
                    var content = JsonConvert.DeserializeObject<bool>(receiveData_json_string);
                    DoReceivedPipModeSlaveInit(_currnetConnectedDisplayInfo?.Clone(), content);
                }
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error($"{"GLHostBridgeCallBackReceive"} exception msg: {e}");
            }
        }

        /// <summary>
        /// Handles bridge status notifications and always returns IntPtr.Zero. CONNECTED starts the
        /// handshake only once, until a disconnect clears _dbConnected. DISCONNECT and
        /// BROKENCONNECT share the same teardown.
        /// </summary>
        public IntPtr GLHostBridgeCallBack(uint msg, IntPtr wParam, IntPtr lParam)
        {
            switch (msg)
            {
                case DeviceBridgeSDKWrapperHelper.WM_HOSTBRIDGE_CONNECT:
                    OMENEventSource.Log.Info($"GLHostBridgeCallBack - WM_HOSTBRIDGE_CONNECT");
                    break;
                case DeviceBridgeSDKWrapperHelper.WM_HOSTBRIDGE_CONNECTED:
                    OMENEventSource.Log.Info($"GLHostBridgeCallBack - WM_HOSTBRIDGE_CONNECTED");
                    if (!_dbConnected)
                    {
                        _dbConnected = true;
                        DoReceivedConnectedEvent();
                    }
                    break;
                case DeviceBridgeSDKWrapperHelper.WM_HOSTBRIDGE_DISCONNECT:
                    OMENEventSource.Log.Info($"GLHostBridgeCallBack - WM_HOSTBRIDGE_DISCONNECT");
                    DoReceivedDisconnectEvent();
                    break;
                case DeviceBridgeSDKWrapperHelper.WM_HOSTBRIDGE_BROKENCONNECT:
                    OMENEventSource.Log.Info($"GLHostBridgeCallBack - WM_HOSTBRIDGE_BROKENCONNECT");
                    DoReceivedDisconnectEvent();
                    break;
                case DeviceBridgeSDKWrapperHelper.WM_HOSTBRIDGE_FILEXFER_ON:
                    OMENEventSource.Log.Info($"GLHostBridgeCallBack - WM_HOSTBRIDGE_FILEXFER_ON");
                    break;
                case DeviceBridgeSDKWrapperHelper.WM_HOSTBRIDGE_FILEXFER_OFF:
                    OMENEventSource.Log.Info($"GLHostBridgeCallBack - WM_HOSTBRIDGE_FILEXFER_OFF");
                    break;
                case DeviceBridgeSDKWrapperHelper.WM_HOSTBRIDGE_UPDATESETTING:
                    OMENEventSource.Log.Info($"GLHostBridgeCallBack - WM_HOSTBRIDGE_UPDATESETTING: wParam = {wParam.ToString()}, lParam = {lParam.ToString()}");
                    // wParam carries a SettingsUpdateTypes value; values outside the enum are
                    // logged and ignored.
                    if (Enum.IsDefined(typeof(SettingsUpdateTypes), (int)wParam))
                    {
                        var eventTypes = (SettingsUpdateTypes)(int)wParam;
                        switch (eventTypes)
                        {
                            // App-enable and file-transfer states are read back from the SDK. View
                            // mode, PIP setting and input source changes only need the PIP role
                            // recomputed after the debounce.
                            case SettingsUpdateTypes.SETTING_UPDATE_ENABLE_APP:
                            case SettingsUpdateTypes.SETTING_UPDATE_FILETRANSFER:
                                DoReceivedSettingUpdate(_currnetConnectedDisplayInfo?.Clone(), eventTypes);
                                break;
                            case SettingsUpdateTypes.SETTING_UPDATE_VIEWMODE:
                            case SettingsUpdateTypes.SETTING_UPDATE_PIP_SETTING:
                            case SettingsUpdateTypes.SETTING_UPDATE_INPUT_SOURCE:
                                DoPIPSettingUpdate();
                                break;
                        }
                    }
                    else
                    {
                        OMENEventSource.Log.Info($"SettingsUpdateTypes does not correspond to any enum value.");
                    }
                    break;
                case DeviceBridgeSDKWrapperHelper.WM_HOSTBRIDGE_FROCECONNECT:
                    OMENEventSource.Log.Info($"GLHostBridgeCallBack - WM_HOSTBRIDGE_FROCECONNECT");
                    break;
                default:
                    break;
            }

            return IntPtr.Zero;
        }

        public void MouseenterCallback()
        {
            // Snapshots are taken now, so the timer decision uses the settings as they were when
            // the cursor entered.
            MouseenterTimerTrigger(OGSSettingsData?.Clone(), _currnetConnectedDisplayInfo?.Clone());
        }

        public void USBDeviceChangeRecevier(object sender, USBEvent e)
        {
            // Any USB event reaches DeviceChangeTimerTrigger: the host debounces a rescan, and the
            // slave tells the host.
            DeviceChangeTimerTrigger(_currnetConnectedDisplayInfo?.Clone());
        }

        public void USBHubDeviceChangeReceiver(object sender, USBEvent e)
        {
            // With no connection, only the arrival of a first-layer hub device matters. It
            // restarts the monitor timer so the pre-check reruns once the hub is up. With a
            // connection, the event is handled like any other USB device change.
            if (_currnetConnectedDisplayInfo == null)
            {
                OMENEventSource.Log.Info(string.Format("{0} - Null data: connectStatus={1}", "USBHubDeviceChangeReceiver", _currnetConnectedDisplayInfo));
                if (e != null)
                {
                    if (e.Type == USBEventType.DeviceArrival)
                    {
                        if (UsbDeviceHelper.IsLayer1HubDevice(e))
                        {
                            OMENEventSource.Log.Info("USBHubDeviceChangeReceiver - Is layer1 hub device.");

                            lock (_monitorChangelocker)
                            {
                                _monitorDeviceChangetimer.Stop();
                                _monitorDeviceChangetimer.Start();
                            }
                        }
                    }
                }
            }
            else
                DeviceChangeTimerTrigger(_currnetConnectedDisplayInfo?.Clone());
        }

        public void MonitorDeviceChangeRecevier(object sender, USBEvent e)
        {
            // Puts an active bridge on standby, then restarts the four-second timer. Several
            // monitor events in quick succession therefore give one pre-check after the last one.
            lock (_monitorChangelocker)
            {
                if (_currnetConnectedDisplayInfo != null)
                {
                    DestroyDeviceBridgeConnection();
                }

               // 2024.05.08 使用者快速插拔裝置時，再次插入會沒有 GS
                _monitorDeviceChangetimer.Stop();
                _monitorDeviceChangetimer.Start();
            }
        }

        public void HotkeyRecevier(GearSwitchHotkeys hotkeyType)
        {
            // A hotkey runs only with an active connection, hotkeys enabled and an action mapped
            // for this product. The host applies it; the slave forwards it as SLAVE_HOTKEY_PRESS.
            var connectStatus = _currnetConnectedDisplayInfo?.Clone();
            if (connectStatus == null)
            {
                OMENEventSource.Log.Info("ScanPortStatus - connectStatus is null.");
                return;
            }

            if (OGSSettingsData.HotkeyEnable && AccessoryMonitorDefaultConfigHelper.GetHotkeyActions(connectStatus.ConnectionInfoData.Display)
                    .TryGetValue(hotkeyType, out var actions))
            {
                if (connectStatus.ConnectionInfoData.IsHost)
                {
                    DoReceivedHotkey(OGSSettingsData?.Clone(), connectStatus, actions);
                }
                else
                {
                    SendTransmitData(TransmitEventTypes.SLAVE_HOTKEY_PRESS, actions);
                }
            }
        }

        public void DoReceiveSlaveDeviceChange(ConnectedDipslayData connectStatus)
        {
            // Host answer to a slave device change: ask the slave to report its devices again.
            if (connectStatus == null)
            {
                OMENEventSource.Log.Info(string.Format("{0} - Null data: connectStatus={1}", "DoReceiveSlaveDeviceChange", connectStatus));
                return;
            }

            if (connectStatus.ConnectionInfoData.IsHost)
            {
                SendTransmitData(TransmitEventTypes.DATA_REQUEST_SYNC, true);
            }
        }

        public void DoReceivedDisconnectEvent()
        {
            // Tells the UI the display disconnected and schedules PIP init, which, with no
            // connection, hands mouse crossing back to the SDK.
            if (_currnetConnectedDisplayInfo != null)
            {
                SendConnectionStatusToUI(_currnetConnectedDisplayInfo?.Clone(), false, false);
                _currnetConnectedDisplayInfo = null;

                // 斷線時會拿不到其他 display 的資訊，所以暫時無法同步 PIP settings.
                DoPIPSettingUpdate();
            }

            // The flags are reset even when no connection was active, so the next CONNECTED event
            // starts a full handshake.
            _otherSideReady = false;
            _displayDataSyncReady = false;
            _dbConnected = false;
            _sendFirstConnectedStatus = true;
        }

        public async Task DoMouseMovementSwitch(ConnectedDipslayData connectStatus, GearSwitchDataInfo settings)
        {
            // Moves every switchable port to the side the cursor is on: GLIsMouseCross returning
            // false gives switchToHost true. Runs under _switchPortlocker, so it cannot interleave
            // with hotkey or UI port changes.
            if (connectStatus == null || settings == null)
            {
                OMENEventSource.Log.Info(string.Format("{0} - Null data: settings={1}, connectStatus={2}", "DoMouseMovementSwitch", settings, connectStatus));
                return;
            }

            using (await _switchPortlocker.LockAsync())
            {
                var switchToHost = !DeviceBridgeSDKWrapperHelper.GLIsMouseCross();
                OMENEventSource.Log.Info(string.Format("{0} - Do mouse movement switch: switchToHost={1}", "DoMouseMovementSwitch", switchToHost));

                foreach (var portInfo in settings.InsidePorts)
                {
                    if (!CanSwitchPort(portInfo)) continue;

                    await MonitorVCPConfiguration.SetUSBPortStatus(connectStatus.ConnectionInfoData.Display,
                        portInfo.PortIndex, switchToHost, connectStatus.DisplayHandle, 80);
                }
            }
        }

        public async Task DoReceivedHotkey(GearSwitchDataInfo settings, ConnectedDipslayData connectStatus,
            GearSwitchHotkeyActions action)
        {
            // Applies one hotkey under _switchPortlocker, then persists, updates the UI and sends
            // FORCE_CONNECT so the peer holds the same settings. Toggles read the snapshot in
            // settings and write the live OGSSettingsData.
            if (connectStatus == null || settings == null)
            {
                OMENEventSource.Log.Info(string.Format("{0} - Null data: settings={1}, connectStatus={2}", "DoReceivedHotkey", settings, connectStatus));
                return;
            }

            using (await _switchPortlocker.LockAsync())
            {
                switch (action)
                {
                    case GearSwitchHotkeyActions.GlobalSwitch:
                        {
                            // The global switch moves every switchable port to the opposite of the
                            // recorded global side: a recorded host side gives switchToHost false.
                            var switchToHost = !settings.GlobalSwitchIsHostSide;
                            OGSSettingsData.GlobalSwitchIsHostSide = switchToHost;

                            //2024.01.16僅有7+一個開關需受Switch All影響
                            if (!AccessoryMonitorDefaultConfigHelper.GetUSBPortCode(connectStatus.ConnectionInfoData.Display).ContainsKey(1)
                                && !OGSSettingsData.MouseMovementEnabled)
                            {
                                // The mouse port follows the global switch only when the product's
                                // port code map has no key 1 and mouse movement is off.
                                OGSSettingsData.MousePortIsHostSide = switchToHost;
                                DoMouseMovementOnOff(OGSSettingsData.MouseMovementEnabled,
                                    OGSSettingsData.MousePortIsHostSide);
                            }

                            foreach (var portInfo in settings.InsidePorts)
                            {
                                if (!CanSwitchPort(portInfo)) continue;

                                await MonitorVCPConfiguration.SetUSBPortStatus(connectStatus.ConnectionInfoData.Display,
                                    portInfo.PortIndex, switchToHost, connectStatus.DisplayHandle, 80);
                                // PortIndex is 1-based, so port 1 updates InsidePorts[0].
                                OGSSettingsData.InsidePorts[portInfo.PortIndex - 1].IsHostSide = switchToHost;
                            }

                            break;
                        }
                    case GearSwitchHotkeyActions.SwitchPort1:
                    case GearSwitchHotkeyActions.SwitchPort2:
                    case GearSwitchHotkeyActions.SwitchPort3:
                    case GearSwitchHotkeyActions.SwitchPort4:
                    case GearSwitchHotkeyActions.SwitchPort5:
                    case GearSwitchHotkeyActions.SwitchPort6:
                        // Subtracting 1 from the action value gives the zero-based InsidePorts
                        // index, so these six cases depend on the enum's numbering.
                        var targetIndex = (int)action - 1;

                        // Locked ports and video or audio devices stay where they are, but the
                        // common tail below still runs.
                        if (!CanSwitchPort(settings.InsidePorts[targetIndex])) break;

                        var switchKBToHost = !settings.InsidePorts[targetIndex].IsHostSide;

                        await MonitorVCPConfiguration.SetUSBPortStatus(connectStatus.ConnectionInfoData.Display,
                            settings.InsidePorts[targetIndex].PortIndex, switchKBToHost, connectStatus.DisplayHandle,
                            80);
                        OGSSettingsData.InsidePorts[targetIndex].IsHostSide = switchKBToHost;
                        break;

                    case GearSwitchHotkeyActions.SwitchMousePort:
                        // With mouse movement on, the mouse port follows the cursor instead, so
                        // this hotkey changes nothing.
                        if (!OGSSettingsData.MouseMovementEnabled)
                        {
                            OGSSettingsData.MousePortIsHostSide = !settings.MousePortIsHostSide;

                            DoMouseMovementOnOff(OGSSettingsData.MouseMovementEnabled,
                                OGSSettingsData.MousePortIsHostSide);
                            FileHandler.WriteConfigFile(connectStatus.ConnectionInfoData.Display,
                                connectStatus.ConnectionInfoData.SerialNumber, OGSSettingsData?.Clone());
                            SendPipeToUI(connectStatus,
                                GearSwitchPipeActions.DataUpdated, OGSSettingsData?.Clone());
                            SendTransmitData(TransmitEventTypes.FORCE_CONNECT, OGSSettingsData?.Clone());
                        }

                        break;

                }

                // Common tail for every action, including a skipped port, so the UI and the peer
                // always receive the current settings.
                FileHandler.WriteConfigFile(connectStatus.ConnectionInfoData.Display,
                    connectStatus.ConnectionInfoData.SerialNumber, OGSSettingsData?.Clone());

                SendPipeToUI(connectStatus, GearSwitchPipeActions.DataUpdated,
                    OGSSettingsData?.Clone());
                SendTransmitData(TransmitEventTypes.FORCE_CONNECT, OGSSettingsData?.Clone());
            }
        }

        public void DoReceivedSettingUpdate(ConnectedDipslayData connectStatus, SettingsUpdateTypes type)
        {
            // Host only: reads the changed state back from the SDK into the settings and tells the
            // UI. FORCE_CONNECT goes to the peer only for file transfer; an app-enable change
            // stays local.
            if (connectStatus == null)
            {
                OMENEventSource.Log.Info(string.Format("{0} - Null data: connectStatus: {1}.", "DoReceivedSettingUpdate", connectStatus));
                return;
            }

            if (!connectStatus.ConnectionInfoData.IsHost) { return; }

            switch (type)
            {
                case SettingsUpdateTypes.SETTING_UPDATE_ENABLE_APP:
                    OGSSettingsData.GearSwitchEnabled = DeviceBridgeSDKWrapperHelper.GLIsApEnable();
                    break;
                case SettingsUpdateTypes.SETTING_UPDATE_FILETRANSFER:
                    OGSSettingsData.FileTransferEnabled = DeviceBridgeSDKWrapperHelper.GLIsEnableFileTransfer();
                    break;
            }

            SendPipeToUI(connectStatus, GearSwitchPipeActions.DataUpdated,
                    OGSSettingsData?.Clone());

            if (SettingsUpdateTypes.SETTING_UPDATE_ENABLE_APP != type)
            {
                SendTransmitData(TransmitEventTypes.FORCE_CONNECT, OGSSettingsData?.Clone());
            }
        }

        private void ReScanPortStatusCheck(ConnectedDipslayData connectStatus, USBEvent e)
        {
            // Port status is rescanned only for events whose device path contains the vendor
            // string and the PID of a listed device or hub for this product.
            if (connectStatus == null || e == null)
            {
                OMENEventSource.Log.Info(string.Format("{0} - Null data: connectStatus: {1}, e: {2}.", "ReScanPortStatusCheck", connectStatus, e));
                return;
            }

            var scanList = AccessoryMonitorDefaultConfigHelper.GetGearSwitchDevicesScanList(connectStatus.ConnectionInfoData.Display);

            if (e.DevicePath.Contains("VID_03F0"))
            {
                if (scanList.DeviceList.Any(s => e.DevicePath.Contains("PID_" + s)) ||
                    scanList.HubList.Any(s => e.DevicePath.Contains("PID_" + s)))
                {
                    ScanPortStatus(connectStatus);
                }
            }
        }

        private object MsgParameterConvert(GearSwitchPipeActions actions, GearSwitchData_Simple data)
        {
            // Every action handled here carries a JSON bool in JsonInformation; any other action,
            // such as DataRequest, returns null.
            OMENEventSource.Log.Info($"{"MsgParameterConvert"} -> actions = {actions}");
            switch (actions)
            {
                case GearSwitchPipeActions.GearSwitchChanged:
                case GearSwitchPipeActions.FileTransferChanged:
                case GearSwitchPipeActions.HotkeyStatusChanged:
                case GearSwitchPipeActions.GlobalSwitchChanged:
                case GearSwitchPipeActions.MouseMovementChanged:
                case GearSwitchPipeActions.MousePortSwitchChanged:
                    {
                        var status = JsonConvert.DeserializeObject<bool>(data.JsonInformation);
                        OMENEventSource.Log.Info($"{"MsgParameterConvert"} -> status = {status}");
                        return status;
                    }
                case GearSwitchPipeActions.Port1Changed:
                case GearSwitchPipeActions.Port2Changed:
                case GearSwitchPipeActions.Port3Changed:
                case GearSwitchPipeActions.Port4Changed:
                case GearSwitchPipeActions.Port5Changed:
                case GearSwitchPipeActions.Port6Changed:
                    {
                        var status = JsonConvert.DeserializeObject<bool>(data.JsonInformation);
                        OMENEventSource.Log.Info($"{"MsgParameterConvert"} -> status = {status}");
                        return status;
                    }
                case GearSwitchPipeActions.LockPort1Changed:
                case GearSwitchPipeActions.LockPort2Changed:
                case GearSwitchPipeActions.LockPort3Changed:
                case GearSwitchPipeActions.LockPort4Changed:
                case GearSwitchPipeActions.LockPort5Changed:
                case GearSwitchPipeActions.LockPort6Changed:
                    {
                        var status = JsonConvert.DeserializeObject<bool>(data.JsonInformation);
                        OMENEventSource.Log.Info($"{"MsgParameterConvert"} -> status = {status}");
                        return status;
                    }
            }

            return null;
        }

        public void PipeMsgRecevier(object obj)
        {
            // Expects a PerseusRevMsg whose FuncType is a GearSwitchPipeActions value. Status
            // checks, data requests, the no-connection case and the host side are handled locally.
            // A connected slave forwards everything else, so its setting changes are applied on
            // the host.
            var eventContent = (PerseusRevMsg)obj;

            if (Enum.IsDefined(typeof(GearSwitchPipeActions), eventContent.FuncType))
            {
                OMENEventSource.Log.Info($"{"PipeMsgRecevier"} -> FuncType: {eventContent.FuncType}");

                var action = (GearSwitchPipeActions)eventContent.FuncType;
                var connectStatus = _currnetConnectedDisplayInfo?.Clone();

                if (connectStatus == null || action == GearSwitchPipeActions.ConnectionStatusCheck
                    || action == GearSwitchPipeActions.DataRequest
                    || connectStatus.ConnectionInfoData.IsHost)
                {
                    DoReceivedPipeMsg(OGSSettingsData?.Clone(), connectStatus, obj, true);
                }
                else
                {
                    SendTransmitData(TransmitEventTypes.SLAVE_NAMED_PIPE_EVENT, eventContent);
                }
            }
            else
            {
                OMENEventSource.Log.Warn("FuncType is not defined.");
            }
        }

        public async Task DoReceivedPipeMsg(GearSwitchDataInfo settings, ConnectedDipslayData connectStatus, object obj,
            bool fromHost)
        {
            // SendParameter is a JSON string of GearSwitchData_Simple whose JsonInformation holds
            // the action payload as JSON again, the same double encoding SendPipeToUI produces.
            var eventContent = (PerseusRevMsg)obj;
            var action = (GearSwitchPipeActions)eventContent.FuncType;
            OMENEventSource.Log.Info($"{"DoReceivedPipeMsg"} -> action = {action}");

            var perseusData =
                JsonConvert.DeserializeObject<GearSwitchData_Simple>((string)eventContent.SendParameter);


            // A status check answers for the display named in the message, not for the current
            // one. A different product or serial number gets a not-connected reply.
            if (action == GearSwitchPipeActions.ConnectionStatusCheck)
            {
                var displayInfo = new ConnectedDipslayData()
                {
                    DisplayHandle = IntPtr.Zero,
                    ConnectionInfoData = new ConnectionInfo
                    {
                        Display = perseusData.DisplayProduct,
                        SerialNumber = perseusData.SerialNumber
                    }
                };
                var connectionStatus = new GearSwitchConnectStatus()
                {
                    IsConnected = false,
                    IsVersionMatch = false
                };
                // No connection: report not connected and try to connect, unless the monitor timer
                // is pending and will run the pre-check itself.
                if (connectStatus == null)
                {
                    SendConnectionStatusToUI(displayInfo?.Clone(), false, false);
                    if (!_monitorDeviceChangetimer.Enabled)
                    {
                        DBConnectionPreCheck();
                    }
                }
                else if (connectStatus.ConnectionInfoData?.Display == perseusData.DisplayProduct &&
                         connectStatus.ConnectionInfoData?.SerialNumber == perseusData.SerialNumber)
                {
                    connectionStatus.IsConnected = AllConnectionStatus;
                    connectionStatus.IsVersionMatch = connectStatus.ConnectionInfoData.IsAppVersionMatch();

                    SendConnectionStatusToUI(displayInfo?.Clone(), AllConnectionStatus,
                        connectStatus.ConnectionInfoData.IsAppVersionMatch());
                }
                else
                {
                    SendConnectionStatusToUI(displayInfo?.Clone(), false, false);
                }
            }
            else
            {
                if (connectStatus == null || settings == null)
                {
                    OMENEventSource.Log.Info(string.Format("{0} - Null data: settings={1}, connectStatus={2}", "DoReceivedPipeMsg", settings, connectStatus));
                    return;
                }
                // Every setting change goes through _switchPortlocker, which is shared with hotkey
                // and mouse switching.
                using (await _switchPortlocker.LockAsync())
                {
                    var msgInformation = MsgParameterConvert(action, perseusData);
                    if (msgInformation == null)
                    {
                        OMENEventSource.Log.Info("DoReceivedPipeMsg - Null data: msgInformation");
                    }

                    switch (action)
                    {
                        // DataRequest changes nothing; the tail below then resends the current
                        // settings to the UI and the peer.
                        case GearSwitchPipeActions.DataRequest:
                            break;
                        case GearSwitchPipeActions.GearSwitchChanged:
                            OGSSettingsData.GearSwitchEnabled = (bool)msgInformation;
                            break;
                        case GearSwitchPipeActions.FileTransferChanged:
                            OGSSettingsData.FileTransferEnabled = (bool)msgInformation;
                            await MonitorVCPConfiguration.SetFileTransferStatus(OGSSettingsData.FileTransferEnabled,
                                connectStatus.DisplayHandle);
                            break;
                        case GearSwitchPipeActions.MouseMovementChanged:
                            OGSSettingsData.MouseMovementEnabled = (bool)msgInformation;
                            // Records the side the UI change came from: true when handled on the
                            // connected host, false when forwarded from the slave.
                            OGSSettingsData.MousePortIsHostSide = fromHost;
                            DoMouseMovementOnOff(OGSSettingsData.MouseMovementEnabled,
                                OGSSettingsData.MousePortIsHostSide);
                            break;
                        case GearSwitchPipeActions.HotkeyStatusChanged:
                            OGSSettingsData.HotkeyEnable = (bool)msgInformation;
                            break;
                        case GearSwitchPipeActions.GlobalSwitchChanged:
                            OGSSettingsData.GlobalSwitchIsHostSide = (bool)msgInformation;

                            //2024.01.16僅有7+一個開關需受Switch All影響
                            if (!AccessoryMonitorDefaultConfigHelper.GetUSBPortCode(connectStatus.ConnectionInfoData.Display).ContainsKey(1)
                                && !OGSSettingsData.MouseMovementEnabled)
                            {
                                OGSSettingsData.MousePortIsHostSide = (bool)msgInformation;
                                DoMouseMovementOnOff(OGSSettingsData.MouseMovementEnabled,
                                    OGSSettingsData.MousePortIsHostSide);
                            }

                            // Same rule as the hotkey global switch, but the target side comes
                            // from the message instead of a toggle.
                            foreach (var portInfo in settings.InsidePorts)
                            {
                                if (!CanSwitchPort(portInfo)) continue;

                                await MonitorVCPConfiguration.SetUSBPortStatus(connectStatus.ConnectionInfoData.Display,
                                    portInfo.PortIndex, (bool)msgInformation, connectStatus.DisplayHandle, 80);
                                OGSSettingsData.InsidePorts[portInfo.PortIndex - 1].IsHostSide = (bool)msgInformation;
                            }

                            break;
                        case GearSwitchPipeActions.Port1Changed:
                        case GearSwitchPipeActions.Port2Changed:
                        case GearSwitchPipeActions.Port3Changed:
                        case GearSwitchPipeActions.Port4Changed:
                        case GearSwitchPipeActions.Port5Changed:
                        case GearSwitchPipeActions.Port6Changed:
                            // The offset turns the action value into a zero-based InsidePorts
                            // index, which relies on the six port actions being numbered
                            // consecutively.
                            var targetIndex = (int)action - 49;

                            if (!CanSwitchPort(settings.InsidePorts[targetIndex])) break;
                            await MonitorVCPConfiguration.SetUSBPortStatus(connectStatus.ConnectionInfoData.Display,
                                settings.InsidePorts[targetIndex].PortIndex, (bool)msgInformation,
                                connectStatus.DisplayHandle, 80);
                            OGSSettingsData.InsidePorts[targetIndex].IsHostSide = (bool)msgInformation;
                            break;
                        case GearSwitchPipeActions.LockPort1Changed:
                        case GearSwitchPipeActions.LockPort2Changed:
                        case GearSwitchPipeActions.LockPort3Changed:
                        case GearSwitchPipeActions.LockPort4Changed:
                        case GearSwitchPipeActions.LockPort5Changed:
                        case GearSwitchPipeActions.LockPort6Changed:
                            // Lock actions use their own offset into InsidePorts. Locking only
                            // sets the flag; CanSwitchPort then skips that port in every later
                            // switch.
                            var targetIndex2 = (int)action - 97;
                            OGSSettingsData.InsidePorts[targetIndex2].Locked = (bool)msgInformation;
                            break;
                        case GearSwitchPipeActions.MousePortSwitchChanged:
                            OGSSettingsData.MousePortIsHostSide = (bool)msgInformation;

                            DoMouseMovementOnOff(OGSSettingsData.MouseMovementEnabled,
                                OGSSettingsData.MousePortIsHostSide);
                            break;

                    }

                    // Like every non-status action, this one ends by persisting, refreshing the UI
                    // and mirroring the settings to the peer.
                    FileHandler.WriteConfigFile(connectStatus.ConnectionInfoData.Display,
                        connectStatus.ConnectionInfoData.SerialNumber, OGSSettingsData?.Clone());

                    SendPipeToUI(connectStatus, GearSwitchPipeActions.DataUpdated,
                        OGSSettingsData?.Clone());
                    SendTransmitData(TransmitEventTypes.FORCE_CONNECT, OGSSettingsData?.Clone());
                }
            }
        }

        private async Task SendPipeToUI(ConnectedDipslayData connectStatus, GearSwitchPipeActions pipeAction,
            object data, int waiting = 50)
        {
            // Sends only when the UI is running, a connection is given and the pipe server exists.
            // The data is serialized to JSON inside a GearSwitchData_Simple, which is serialized
            // again as SendParameter.
            if (!OmenSessionHelper.IsUserOmenUiRunning)
            {
                OMENEventSource.Log.Info("SendPipeToUI - OmenSessionHelper.IsUserOmenUiRunning is false.");
                return;
            }
            if (connectStatus == null)
            {
                OMENEventSource.Log.Info("SendPipeToUI - connectStatus is null.");
                return;
            }
            if (!_pipeClientUI.IsServerExist())
            {
                OMENEventSource.Log.Info("SendPipeToUI - SendPipeToUI _pipeClientUI server not exist");
                return;
            }

            var pipeData = new GearSwitchData_Simple()
            {
                DisplayProduct = connectStatus.ConnectionInfoData.Display,
                SerialNumber = connectStatus.ConnectionInfoData.SerialNumber,
                JsonInformation = JsonConvert.SerializeObject(data)
            };

            using (await _pipeClientlocker.LockAsync())
            {
                var sendData =
                    new PerseusRevMsg()
                    {
                        FuncType = (int)pipeAction,
                        SendParameter = JsonConvert.SerializeObject(pipeData)
                    };

                await _pipeClientUI.SendMsgAsync(sendData);
                // The delay runs while _pipeClientlocker is still held, so back-to-back messages
                // reach the UI at least waiting milliseconds apart (50 by default).
                await Task.Delay(waiting);
            }
        }

        public void InitialDeviceBridgeSDK()
        {
            // SDK init and the receive and mouse-enter registrations are retried on each call
            // until they succeed. The later four registrations are marked done after one call, so
            // calling this again repeats only the first three steps if they failed.
            if (!_dbSDKInitial)
            {
                var stru = new HB_CONFIG_STRU();
                if (DeviceBridgeSDKWrapperHelper.GLInitHostBridgeAp(ref stru))
                {
                    _dbSDKInitial = true;
                    OMENEventSource.Log.Info("InitialDeviceBridgeSDK - GLInitHostBridgeAp success.");
                }
                else
                {
                    OMENEventSource.Log.Info("GLInitHostBridgeAp fail.");
                }
            }

            if (!_dbRegisterReceiveFunc)
            {
                if (DeviceBridgeSDKWrapperHelper.GLRegisterReceiveFunc(_gLHBcallbackReceive))
                {
                    _dbRegisterReceiveFunc = true;
                }
                else
                {
                    OMENEventSource.Log.Info("GLRegisterReceiveFunc fail.");
                }
            }

            if (!_dbRegisterMouseEnterFunc)
            {
                if (DeviceBridgeSDKWrapperHelper.GLRegisterMouseEnterFunc(_gLHBcallbackMouseenter))
                {
                    _dbRegisterMouseEnterFunc = true;
                }
                else
                {
                    OMENEventSource.Log.Info("GLRegisterMouseEnterFunc fail.");
                }
            }

            if (!_dbRegisterMouseEventByUserControl) {
                OMENEventSource.Log.Info($"GLRegisterMouseEventByUserControl");
                DeviceBridgeSDKWrapperHelper.GLRegisterMouseEventByUserControl(_gLHBcallbackReceiveMouseEvent);
                _dbRegisterMouseEventByUserControl = true;
            }

            if (!_dbRegisterMousePositionChange) {
                OMENEventSource.Log.Info($"GLRegisterMousePositionChange");
                DeviceBridgeSDKWrapperHelper.GLRegisterMousePositionChange(_gLHBcallbackReceivePointChange_PositionChange);
                _dbRegisterMousePositionChange = true;
            }

            if (!_dbRegisterPositionChangeReceive) {
                OMENEventSource.Log.Info($"GLRegisterMousePositionChangeReceive");
                DeviceBridgeSDKWrapperHelper.GLRegisterMousePositionChangeReceive(_gLHBcallbackReceivePointChange_PositionChangeReceive);
                _dbRegisterPositionChangeReceive = true;
            }

            if (!_dbRegisterPositionForDrag) {
                OMENEventSource.Log.Info($"GLRegisterMousePositionForDrag");
                DeviceBridgeSDKWrapperHelper.GLRegisterMousePositionForDrag(_gLHBcallbackReceivePointChange_PositionForDrag);
                _dbRegisterPositionForDrag = true;
            }
        }

        public void CreateDeviceBridgeConnection()
        {
            // Three idempotent stages: finish SDK setup, create the bridge with the status
            // callback, then resume it to allow connections. After DestroyDeviceBridgeConnection
            // only the resume stage runs again, because the bridge stays created.
            if (!SDKInitialCompleteStatus)
            {
                InitialDeviceBridgeSDK();
            }
            if (SDKInitialCompleteStatus && !_dbSDKCreateBridge)
            {
                if (DeviceBridgeSDKWrapperHelper.GLCreateHostBridgeAp(_gLHBcallback))
                {
                    _dbSDKCreateBridge = true;
                    OMENEventSource.Log.Info("CreateDeviceBridgeConnection - GLCreateHostBridgeAp success.");
                }
                else
                {
                    OMENEventSource.Log.Info("GLCreateHostBridgeAp fail.");
                }
            }

            if (SDKInitialCompleteStatus && _dbSDKCreateBridge && !_dbAllowConnection)
            {
                DeviceBridgeSDKWrapperHelper.GLResumeHostBridgeAp();
                _dbAllowConnection = true;
                OMENEventSource.Log.Info($"{"CreateDeviceBridgeConnection"} - GLResumeHostBridgeAp: {_dbAllowConnection}");
            }
        }

        public void DestroyDeviceBridgeConnection()
        {
            // Puts the bridge on standby instead of destroying it, and clears _dbAllowConnection
            // so the next CreateDeviceBridgeConnection resumes it. Does nothing when the bridge
            // was never created or is already on standby.
            lock (_connectionPreChecklocker)
            {
                if (_dbSDKCreateBridge && _dbAllowConnection)
                {
                    _dbAllowConnection = false;
                    DeviceBridgeSDKWrapperHelper.GLStandbyHostBridgeAp();
                    OMENEventSource.Log.Info($"{"DestroyDeviceBridgeConnection"} - GLStandbyHostBridgeAp(): {_dbAllowConnection}");
                }
            }
        }

        public void Dispose()
        {
            // Tears down in reverse order of setup: destroy the bridge, then uninitialize the SDK.
            // Clearing each flag first keeps a second call from repeating either step.
            lock (_connectionPreChecklocker)
            {
                if (_dbSDKCreateBridge)
                {
                    _dbSDKCreateBridge = false;
                    DeviceBridgeSDKWrapperHelper.GLDestroyHostBridgeAp();
                }

                if (_dbSDKInitial)
                {
                    _dbSDKInitial = false;
                    DeviceBridgeSDKWrapperHelper.GLUnInitialHostBridgeAp();
                }
            }
        }

        public void DoReadConfig(ConnectedDipslayData connectStatus)
        {
            // Replaces OGSSettingsData with the stored config for this product and serial number,
            // then overlays live values. These are the monitor's file-transfer state on the host
            // when it can be read, the input types from the connection, and the PIP and enable
            // flags set to true. A null connection changes nothing.
            if (connectStatus != null)
            {
                OGSSettingsData = FileHandler.ReadConfigFile(connectStatus.ConnectionInfoData.Display, connectStatus.ConnectionInfoData.SerialNumber);

                if (connectStatus.ConnectionInfoData.IsHost)
                {
                    var fileTransferStatus =
                        MonitorVCPConfiguration.GetFileTransferStatus(connectStatus.DisplayHandle);
                    if (fileTransferStatus != null)
                        OGSSettingsData.FileTransferEnabled = (bool)fileTransferStatus;
                }

                OGSSettingsData.HostInputType = connectStatus.ConnectionInfoData.HostInputType;
                OGSSettingsData.SlaveInputType = connectStatus.ConnectionInfoData.SlaveInputType;

                OGSSettingsData.PipModeSlaveInitStatus = true;
                OGSSettingsData.GearSwitchEnabled = true; // 因 DB 開啟時 UI 還未起來，要確保 GS 是啟用狀態
            }
        }

        private void ScanAllPortAndDeviceInfo(object sender, EventArgs e)
        {
            // Host-side debounce target: rescans devices and ports, then asks the slave for its
            // data so that the response merges both sides.
            if (_currnetConnectedDisplayInfo == null)
            {
                OMENEventSource.Log.Info("ScanAllPortAndDeviceInfo - _currnetConnectedDisplayInfo is null.");
                return;
            }

            ScanExternalDevices(_currnetConnectedDisplayInfo?.Clone());
            ScanPortStatus(_currnetConnectedDisplayInfo?.Clone());
            SendTransmitData(TransmitEventTypes.DATA_REQUEST_SYNC, true);
        }

        private void MouseenterTimerElapsed(object sender, ElapsedEventArgs e)
        {
            // Switches the ports using snapshots of the connection and settings taken when the
            // timer fires, two seconds after the last mouse-enter report.
            DoMouseMovementSwitch(_currnetConnectedDisplayInfo?.Clone(), OGSSettingsData?.Clone()).ConfigureAwait(true);
        }

        /// <summary>
        /// When the timer is triggered, if the device is the host side, it will make sure that both devices has opened GS.
        /// When the timer is not triggered, and the device is the slave side, it will send data to the other side.
        /// </summary>
        /// <param name="settings">This class is the data structure of the gear switch module.</param>
        /// <param name="connectStatus">Pointer of connection info.</param>
        public void MouseenterTimerTrigger(GearSwitchDataInfo settings, ConnectedDipslayData connectStatus)
        {
            // The host restarts its timer. The slave forwards MOUSE_ENTER_OTHER_SIDE, and the host
            // handles it by calling this method with its own settings, so only the host switches
            // ports. Nothing happens while mouse movement is off.
            if (connectStatus == null || settings == null)
            {
                OMENEventSource.Log.Info(string.Format("{0} - Null data: settings={1}, connectStatus={2}", "MouseenterTimerTrigger", settings, connectStatus));
                return;
            }

            if (!settings.MouseMovementEnabled)
            {
                OMENEventSource.Log.Info("MouseenterTimerTrigger - MouseMovementEnabled = false");
                return;
            }

            if (connectStatus.ConnectionInfoData.IsHost)
            {
                lock (_mouseEnterlocker)
                {
                    _mouseEnterFunctiontimer.Stop();
                    _mouseEnterFunctiontimer.Start();
                }
            }
            else
            {
                SendTransmitData(TransmitEventTypes.MOUSE_ENTER_OTHER_SIDE, false);
            }
        }

        private void DeviceChangeTimerTrigger(ConnectedDipslayData connectStatus)
        {
            // Same split as the mouse timer: the host restarts its two-second rescan timer. The
            // slave sends SLAVE_DEVICE_CHANGE with a null payload, serialized as JSON null, and
            // the host restarts its own timer when it arrives.
            if (connectStatus == null)
            {
                OMENEventSource.Log.Info(string.Format("{0} - Null data: connectStatus: {1}.", "DeviceChangeTimerTrigger", connectStatus));
                return;
            }

            if (connectStatus.ConnectionInfoData.IsHost)
            {
                lock (_scanAllPortDevicelocker)
                {
                    OMENEventSource.Log.Info("DeviceChangeTimerTrigger - _deviceChangeUpdatetimer trigger.");
                    _deviceChangeUpdatetimer.Stop();
                    _deviceChangeUpdatetimer.Start();
                }
            }
            else
            {
                SendTransmitData(TransmitEventTypes.SLAVE_DEVICE_CHANGE, null);
            }
        }

        private void MonitorChangeTimerElapsed(object sender, EventArgs e)
        {
            // Re-runs the connection pre-check once monitor and hub changes have settled.
            DBConnectionPreCheck();
        }

        public void SendDataRequestSync(ConnectedDipslayData connectStatus)
        {
            // Drives the handshake from either side. The slave marks itself synced and sends
            // SIDE_CHECK_FLAG. The host sends DATA_REQUEST_SYNC only once and only after the peer
            // is ready. The host's own sync and the slave's flag both call this method, so the
            // request goes out whichever arrives second.
            if (connectStatus == null)
            {
                OMENEventSource.Log.Info("SendDataRequestSync - connectStatus is null.");
                return;
            }
            if (connectStatus.ConnectionInfoData.IsHost)
            {
                if (_otherSideReady && !_displayDataSyncReady)
                {
                    _displayDataSyncReady = true;
                    SendTransmitData(TransmitEventTypes.DATA_REQUEST_SYNC, true);
                }
            }
            else
            {
                _displayDataSyncReady = true;
                SendTransmitData(TransmitEventTypes.SIDE_CHECK_FLAG, true);
            }
        }

        public void DoReceiveDataSyncRequest(GearSwitchDataInfo settings, ConnectedDipslayData connectStatus)
        {
            // Runs on the side that received DATA_REQUEST_SYNC: refreshes its attached devices and
            // replies with its live settings. The settings argument is checked only for null.
            if (connectStatus == null || settings == null)
            {
                OMENEventSource.Log.Info(string.Format("{0} - Null data: settings={1}, connectStatus={2}", "DoReceiveDataSyncRequest", settings, connectStatus));
                return;
            }
            ScanExternalDevices(connectStatus);
            SendTransmitData(TransmitEventTypes.DATA_RESPONSE_SYNC, OGSSettingsData?.Clone());
        }

        public void DoReceiveDataSyncResponse(GearSwitchDataInfo settings, ConnectedDipslayData connectStatus)
        {
            if (connectStatus == null || settings == null)
            {
                OMENEventSource.Log.Info(string.Format("{0} - Null data: settings={1}, connectStatus={2}", "DoReceiveDataSyncResponse", settings, connectStatus));
                return;
            }

            // Merges the peer's inside-port devices into the local settings by side and product,
            // then persists them.
            var needSwitchMouseAfterSendFirstStatus = false;
            OGSSettingsData.CopyInsidePortDevice(settings,
                connectStatus.ConnectionInfoData.IsHost,
                connectStatus.ConnectionInfoData.Display);
            FileHandler.WriteConfigFile(connectStatus.ConnectionInfoData.Display,
                connectStatus.ConnectionInfoData.SerialNumber, OGSSettingsData?.Clone());

            // The first response after connecting sets the mouse locate, reports the connection to
            // the UI and schedules PIP init.
            if (_sendFirstConnectedStatus)
            {
                DoMouseMovementOnOff(OGSSettingsData.MouseMovementEnabled,
                    OGSSettingsData.MousePortIsHostSide, true);
                _sendFirstConnectedStatus = false;
                SendConnectionStatusToUI(connectStatus?.Clone(), AllConnectionStatus,
                    connectStatus.ConnectionInfoData.IsAppVersionMatch());

                DoPIPSettingUpdate();

                if (OGSSettingsData.MouseMovementEnabled)
                {
                    needSwitchMouseAfterSendFirstStatus = true;
                }
            }

            SendPipeToUI(connectStatus,
                GearSwitchPipeActions.DataUpdated, OGSSettingsData?.Clone());
            // FORCE_CONNECT gives the peer the merged settings.
            SendTransmitData(TransmitEventTypes.FORCE_CONNECT, OGSSettingsData?.Clone());

            // When mouse movement is on, the ports are switched to follow the cursor, but only
            // after the UI and the peer have been updated.
            if (needSwitchMouseAfterSendFirstStatus)
            {
                OMENEventSource.Log.Info("DoReceiveDataSyncResponse - Need to switch USB port to the host.");
                DoMouseMovementSwitch(_currnetConnectedDisplayInfo?.Clone(), OGSSettingsData?.Clone());
            }
        }

        public void DoReceiveDataForceSync(GearSwitchDataInfo settings, ConnectedDipslayData connectStatus)
        {
            // Takes the peer's settings wholesale, persists them and updates the UI. No
            // FORCE_CONNECT is sent back, so the exchange ends here. The first force sync after
            // connecting also reports the connection and schedules PIP init.
            if (connectStatus == null || settings == null)
            {
                OMENEventSource.Log.Info(string.Format("{0} - Null data: settings={1}, connectStatus={2}", "DoReceiveDataForceSync", settings, connectStatus));
                return;
            }

            OGSSettingsData = settings;
            FileHandler.WriteConfigFile(connectStatus.ConnectionInfoData.Display,
                connectStatus.ConnectionInfoData.SerialNumber, OGSSettingsData?.Clone());

            if (_sendFirstConnectedStatus)
            {
                _sendFirstConnectedStatus = false;
                SendConnectionStatusToUI(connectStatus?.Clone(), AllConnectionStatus,
                    connectStatus.ConnectionInfoData.IsAppVersionMatch());
                DoPIPSettingUpdate();
            }

            SendPipeToUI(connectStatus,
                GearSwitchPipeActions.DataUpdated, OGSSettingsData?.Clone());
        }

        public uint SendTransmitData(TransmitEventTypes types, object data)
        {
            // Builds the frame read by GLHostBridgeCallBackReceive: one type byte, then UTF-8
            // JSON. SIDE_CHECK_FLAG with true gives JSON true, 4 bytes, and a 5-byte frame. The
            // lock serializes senders on different threads, and the SDK result code is logged and
            // returned.
            lock (_sendDatalocker)
            {
                var sendData_json_string = JsonConvert.SerializeObject(data);
                var sendData_json_byte = Encoding.UTF8.GetBytes(sendData_json_string);
                var sendLenght = ((uint)sendData_json_byte.Length) + (uint)1;

                var sendData = new byte[sendLenght];
                sendData[0] = (byte)types;
                sendData_json_byte.CopyTo(sendData, 1);

                // The frame is copied to unmanaged memory, which is freed as soon as
                // GLTransmitData returns.
                var lpSendData = Marshal.AllocCoTaskMem((int)sendLenght);
                Marshal.Copy(sendData, 0, lpSendData, (int)sendLenght);

                OMENEventSource.Log.Info($"{"SendTransmitData"} - send type: {types}, size: {sendLenght}, string: {sendData_json_string}");
                var result = DeviceBridgeSDKWrapperHelper.GLTransmitData(lpSendData, sendLenght); // 发送
                Marshal.FreeCoTaskMem(lpSendData); // 清除緩衝區

                OMENEventSource.Log.Info($"{"SendTransmitData"} - error code: {result}");
                return result;
            }
        }

        private void DoMouseMovementOnOff(bool status, bool isHostSide, bool forceSwitchMouse = false)
        {
            // Turns SDK mouse crossing on or off. When it is turned off, the mouse is placed on C1
            // for the host side and on C2 otherwise. When it is turned on, the mouse is placed on
            // C1 only if forceSwitchMouse is set, as on the first sync response.
            var mouseLocates = MouseLocates.MOUSE_LOCATE_C1;
            var ret = DeviceBridgeSDKWrapperHelper.GLEnableMouseCross(status);
            OMENEventSource.Log.Info($"{"DoMouseMovementOnOff"} - status = {status}, ret = {ret}");

            if (!status)
                mouseLocates = isHostSide ? MouseLocates.MOUSE_LOCATE_C1 : MouseLocates.MOUSE_LOCATE_C2;

            if (!status || forceSwitchMouse)
            {
                OMENEventSource.Log.Info($"{"DoMouseMovementOnOff"} - GLSetMouseLocate to {mouseLocates}");
                DeviceBridgeSDKWrapperHelper.GLSetMouseLocate((int)mouseLocates);
            }
        }

        private bool CanSwitchPort(InsidePortInfo insidePortInfo)
        {
            // A port can be switched unless it is null, locked, or holds a video, microphone or
            // speaker device.
            if (insidePortInfo == null)
            {
                OMENEventSource.Log.Info("CanSwitchPort - insidePortInfo is null.");
                return false;
            }


            if (insidePortInfo.Locked ||
                insidePortInfo.DeviceType ==
                Core.Model.DataStructure.Modules.WinUSBNet.Enums.USBBaseClass.Video ||
                insidePortInfo.DeviceType ==
                Core.Model.DataStructure.Modules.WinUSBNet.Enums.USBBaseClass.AudioMic ||
                insidePortInfo.DeviceType ==
                Core.Model.DataStructure.Modules.WinUSBNet.Enums.USBBaseClass.AudioSpeaker)
            {
                return false;
            }

            return true;
        }

        private void SendConnectionStatusToUI(ConnectedDipslayData connectStatus, bool connected, bool appVerMach)
        {
            // Wraps the two flags as GearSwitchConnectStatus and sends them to the UI as
            // ConnectionStatusResponse for the given display.
            if (connectStatus == null)
            {
                OMENEventSource.Log.Info("SendConnectionStatusToUI - connectStatus is null.");
                return;
            }
            var data = new GearSwitchConnectStatus()
            {
                IsConnected = connected,
                IsVersionMatch = appVerMach
            };
            SendPipeToUI(connectStatus, GearSwitchPipeActions.ConnectionStatusResponse, data);
        }

        #region PIP mode

        /// <summary>
        /// Checks whether the viewing mode is one of the PBP modes.
        /// </summary>
        /// <param name="type">Display devices' mode</param>
        /// <returns>True if the display device is in a PBP mode.</returns>
        private bool IsPIPMode(ViewingModeTypes type)
        {
            // Only the four PBP values give true; every other viewing mode, PIP included, gives
            // false.
            var result = false;
            switch (type)
            {
                case ViewingModeTypes.PBP_NORMAL:
                case ViewingModeTypes.PBP_DUAL_CENTER:
                case ViewingModeTypes.PBP_FULL:
                case ViewingModeTypes.PBP_DUAL_WIDE:
                    result = true;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Obtain window's area from pc aspect.
        /// </summary>
        /// <param name="connectedDipslayData">Pointer of connection info.</param>
        /// <returns>Left top X, left top Y, right bottom X and right bottom Y of the window, or an empty list.</returns>
        public List<int> GetPIPWindowPos(ConnectedDipslayData connectedDipslayData)
        {
            // Returns the PIP window from CalculatePIPWindow when the handle maps to a screen on
            // this PC. InitPIPMode accepts only four values, read as left, top, right, bottom, and
            // retries on the empty list.
            if (GetDisplayHandle(connectedDipslayData.DisplayHandle, out var scr))
            {
                return MonitorVCPConfiguration.CalculatePIPWindow(connectedDipslayData.DisplayHandle, scr);
            }

            return new List<int>();
        }

        /// <summary>
        /// Obtain the bond of the display device from pc.
        /// </summary>
        /// <param name="connectedDipslayData">Pointer of connection info</param>
        private void GetSlaveBonds(ConnectedDipslayData connectedDipslayData)
        {
            // Finds the edges of the slave screen that have no neighbouring screen, which are
            // where the cursor crosses to the peer. Neighbours are compared using unscaled bounds,
            // but the stored edges use Screen.Bounds, whose Right and Bottom are exclusive; hence
            // the -1 for the last pixel.
            OMENEventSource.Log.Info("[GetSlaveBonds]");
            _slaveBond_Left.Clear();
            _slaveBond_Right.Clear();
            _slaveBond_Top.Clear();
            _slaveBond_Bottom.Clear();

            var scrs = Screen.AllScreens;
            var leftScrFound = false;
            var rightScrFound = false;
            var topScrFound = false;
            var bottomScrFound = false;
            var slaveInitStatus = true;

            OMENEventSource.Log.Info($"[GetSlaveBonds] scrs.Count() = {scrs.Count()}");

            // A single screen has no neighbours, so all four edges are free and the found flags
            // stay false.
            if (scrs.Count() == 1)
            {
                _slaveBond_Left.Add(new Boundary()
                {
                    Left = scrs[0].Bounds.Left,
                    Top = scrs[0].Bounds.Top - 1,
                    Bottom = scrs[0].Bounds.Bottom - 1,
                });
                _slaveBond_Right.Add(new Boundary()
                {
                    Right = scrs[0].Bounds.Right - 1,
                    Top = scrs[0].Bounds.Top - 1,
                    Bottom = scrs[0].Bounds.Bottom - 1
                });
                _slaveBond_Top.Add(new Boundary()
                {
                    Left = scrs[0].Bounds.Left,
                    Right = scrs[0].Bounds.Right - 1,
                    Top = scrs[0].Bounds.Top
                });
                _slaveBond_Bottom.Add(new Boundary()
                {
                    Left = scrs[0].Bounds.Left,
                    Right = scrs[0].Bounds.Right - 1,
                    Bottom = scrs[0].Bounds.Bottom - 1
                });
                leftScrFound = rightScrFound = topScrFound = bottomScrFound = false;
            }
            else
            {
                OMENEventSource.Log.Info("[GetSlaveBonds] more than 1 screen");

                int pip_scr_slave_left = 0;
                int pip_scr_slave_right = 0;
                int pip_scr_slave_top = 0;
                int pip_scr_slave_bottom = 0;

                GetUnscaledBound(_pipScrSlave, ref pip_scr_slave_left, ref pip_scr_slave_right, ref pip_scr_slave_top, ref pip_scr_slave_bottom);
                OMENEventSource.Log.Info($"[GetSlaveBonds] PIP screen: Left = {pip_scr_slave_left}, Right = {pip_scr_slave_right}, Top = {pip_scr_slave_top}, Bottom = {pip_scr_slave_bottom}");

                // A screen counts as a neighbour on a side only if it lies wholly beyond that side
                // and overlaps the slave on the other axis. For example, with the slave at 0..1920
                // by 0..1080, a screen at 1920..3840 by 0..1080 is a right neighbour, leaving
                // left, top and bottom free.
                foreach (var scr in scrs)
                {
                    if (scr != _pipScrSlave) //避免掉自己，要找的是相對方位的螢幕
                    {
                        int unscaled_left = 0;
                        int unscaled_right = 0;
                        int unscaled_top = 0;
                        int unscaled_bottom = 0;

                        GetUnscaledBound(scr, ref unscaled_left, ref unscaled_right, ref unscaled_top, ref unscaled_bottom);
                        OMENEventSource.Log.Info($"[GetSlaveBonds] Checked screen: {scr.DeviceName} , Left = {unscaled_left}, Right = {unscaled_right}, Top = {unscaled_top}, Bottom = {unscaled_bottom}");

                        //left bond , check Y-axis of this screen and pip slave screen
                        if (!leftScrFound)
                            if (unscaled_left < pip_scr_slave_left && unscaled_right <= pip_scr_slave_left)
                                leftScrFound = CheckIntersect(unscaled_top, unscaled_bottom, pip_scr_slave_top, pip_scr_slave_bottom);

                        //right bond , check Y-axis of this screen and pip slave screen
                        if (!rightScrFound)
                            if (unscaled_right > pip_scr_slave_right && unscaled_left >= pip_scr_slave_right)
                                rightScrFound = CheckIntersect(unscaled_top, unscaled_bottom, pip_scr_slave_top, pip_scr_slave_bottom);

                        //top bond , check X-axis of this screen and pip slave screen
                        if (!topScrFound)
                            if (unscaled_top < pip_scr_slave_top && unscaled_bottom <= pip_scr_slave_top)
                                topScrFound = CheckIntersect(unscaled_left, unscaled_right, pip_scr_slave_left, pip_scr_slave_right);

                        //bottom bond , check X-axis of this screen and pip slave screen
                        if (!bottomScrFound)
                            if (unscaled_bottom > pip_scr_slave_bottom && unscaled_top >= pip_scr_slave_bottom)
                                bottomScrFound = CheckIntersect(unscaled_left, unscaled_right, pip_scr_slave_left, pip_scr_slave_right);

                        OMENEventSource.Log.Info($"[GetSlaveBonds] check result : leftScrFound: {leftScrFound} , rightScrFound = {rightScrFound} , topScrFound = {topScrFound} , bottomScrFound = {bottomScrFound}");
                    }
                    else
                    {
                        OMENEventSource.Log.Info("[GetSlaveBonds] pip screen itself , skip");
                    }
                }

                OMENEventSource.Log.Info($"[GetSlaveBonds] Final check result : leftScrFound: {leftScrFound} , rightScrFound = {rightScrFound} , topScrFound = {topScrFound} , bottomScrFound = {bottomScrFound}");

                // Each side without a neighbour becomes one crossing edge.
                if (!leftScrFound)
                {
                    _slaveBond_Left.Add(new Boundary()
                    {
                        Left = _pipScrSlave.Bounds.Left,
                        Top = _pipScrSlave.Bounds.Top - 1,
                        Bottom = _pipScrSlave.Bounds.Bottom - 1,
                    });
                }

                if (!rightScrFound)
                {
                    _slaveBond_Right.Add(new Boundary()
                    {
                        Right = _pipScrSlave.Bounds.Right - 1,
                        Top = _pipScrSlave.Bounds.Top - 1,
                        Bottom = _pipScrSlave.Bounds.Bottom - 1
                    });
                }
               


                if (!topScrFound)
                {
                    _slaveBond_Top.Add(new Boundary()
                    {
                        Left = _pipScrSlave.Bounds.Left,
                        Right = _pipScrSlave.Bounds.Right - 1,
                        Top = _pipScrSlave.Bounds.Top
                    });
                }

                if (!bottomScrFound)
                {
                    _slaveBond_Bottom.Add(new Boundary()
                    {
                        Left = _pipScrSlave.Bounds.Left,
                        Right = _pipScrSlave.Bounds.Right - 1,
                        Bottom = _pipScrSlave.Bounds.Bottom - 1
                    });
                }
               
                slaveInitStatus = true;
            }

            // With neighbours on all four sides no edge is free, so the init status reported is
            // false.
            if (leftScrFound && rightScrFound && topScrFound && bottomScrFound)
            {
                slaveInitStatus = false;
            }

            OMENEventSource.Log.Info($"[GetSlaveBonds] slaveInitStatus = {slaveInitStatus} , leftScrFound={leftScrFound} , rightScrFound={rightScrFound}, topScrFound={topScrFound}, bottomScrFound={bottomScrFound} ");
            try
            {
                if (_slaveBond_Left.Count > 0)
                {
                    OMENEventSource.Log.Info($"[GetSlaveBonds] [_slaveBond_Left] = {_slaveBond_Left[0].Left} , {_slaveBond_Left[0].Top} , {_slaveBond_Left[0].Right} , {_slaveBond_Left[0].Bottom}");
                }

                if (_slaveBond_Right.Count > 0)
                {
                    OMENEventSource.Log.Info($"[GetSlaveBonds] [_slaveBond_Right] = {_slaveBond_Right[0].Left} , {_slaveBond_Right[0].Top} , {_slaveBond_Right[0].Right} , {_slaveBond_Right[0].Bottom}");
                }

                if (_slaveBond_Top.Count > 0)
                {
                    OMENEventSource.Log.Info($"[GetSlaveBonds] [_slaveBond_Top] = {_slaveBond_Top[0].Left} , {_slaveBond_Top[0].Top} , {_slaveBond_Top[0].Right} , {_slaveBond_Top[0].Bottom}");
                }

                if (_slaveBond_Bottom.Count > 0)
                {
                    OMENEventSource.Log.Info($"[GetSlaveBonds] [_slaveBond_Bottom] = {_slaveBond_Bottom[0].Left} , {_slaveBond_Bottom[0].Top} , {_slaveBond_Bottom[0].Right} , {_slaveBond_Bottom[0].Bottom}");
                }
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Info($"[GetSlaveBonds] [Exception] = {e.Message}");
            }

            // A master applies the status locally. A slave sends it to the peer as
            // SLAVE_PIP_MODE_INIT_EVENT, and the receiver applies it there. A null role sends
            // nothing.
            if (_isPIPMaster != null)
            {
                if ((bool)_isPIPMaster)
                {
                    DoReceivedPipModeSlaveInit(connectedDipslayData?.Clone(), slaveInitStatus);
                }
                else
                {
                    SendTransmitData(TransmitEventTypes.SLAVE_PIP_MODE_INIT_EVENT, slaveInitStatus);
                }
            }

            OMENEventSource.Log.Info($"[GetSlaveBonds] end");
        }

        /// <summary>
        /// Closed-interval overlap test: true when either range has an endpoint inside the other,
        /// so touching ranges count. For example, 0..1080 and 1080..2160 give true through the
        /// shared value 1080.
        /// </summary>
        public bool CheckIntersect(int targetStart, int targetEnd, int sourceStart, int sourceEnd)
        {

            var result = false;

            if (targetStart >= sourceStart && targetStart <= sourceEnd)
            {
                result = true;
            }
            else if (targetEnd >= sourceStart && targetEnd <= sourceEnd)
            {
                result = true;
            }
            else if (sourceStart >= targetStart && sourceStart <= targetEnd)
            {
                result = true;
            }
            else if (sourceEnd >= targetStart && sourceEnd <= targetEnd)
            {
                result = true;
            }

            return result;
        }


        private void GetUnscaledBound(Screen s, ref int left , ref int right , ref int top , ref int bottom)
        {
            try
            {
                // Keeps Left and Top and scales the width and height by the GetDPI ratio. For
                // example, Bounds 0,0,1920x1080 with a 2880-pixel mode gives ratio 1.5, right 2880
                // and bottom 1620. On any exception the plain Bounds are used.
                decimal dpi = GetDPI(s);
                left = s.Bounds.Left;
                right = (int)((decimal)left + s.Bounds.Width * dpi);
                top = s.Bounds.Top;
                bottom = (int)((decimal)top + s.Bounds.Height * dpi);
            }
            catch
            {
                left = s.Bounds.Left;
                right = s.Bounds.Right;
                top = s.Bounds.Top;
                bottom = s.Bounds.Bottom;
            }
        }

        private decimal GetDPI(Screen s)
        {
            var dm = new DEVMODE();
            // dmSize tells EnumDisplaySettings which structure size it is filling.
            dm.dmSize = (short)Marshal.SizeOf(typeof(DEVMODE));

            EnumDisplaySettings(s.DeviceName, ENUM_CURRENT_SETTINGS, ref dm);
            // Ratio of the mode's pixel width to the screen's Bounds width, rounded to two
            // decimals: 3840 over 2560 gives 1.5.
            return Math.Round(decimal.Divide(dm.dmPelsWidth, s.Bounds.Width), 2);

        }

        /// <summary>
        /// Get the screen area from pc aspect to check whether this display device is matching to the message from sdk or not.
        /// </summary>
        /// <param name="displayHandle">Handle of the display device.</param>
        /// <param name="scr">Screen area of the display device from pc perspective.</param>
        /// <returns>True if the display device can be found from the PC.</returns>
        public bool GetDisplayHandle(IntPtr displayHandle, out Screen scr)
        {
            // Maps a monitor handle to a Windows Forms Screen in three steps: the device display
            // from the helper, the WindowsDisplayAPI display with the same device path, then the
            // screen whose DeviceName equals that display name, ignoring case. scr stays the
            // primary screen when nothing matches, so callers must check the returned flag.
            OMENEventSource.Log.Info($"[GetDisplayHandle] displayHandle = {displayHandle}");
            bool bMegadirve = false;
            scr = Screen.PrimaryScreen;

            #region test
            var connectedDisplay = AccessoryDisplayHelper.Instance.GetDeviceDisplay(displayHandle);
            if (connectedDisplay == null)
            {
                OMENEventSource.Log.Info("[GetDisplayHandle] connectedDisplay == null");
            }
            else
            {
                OMENEventSource.Log.Info($"[GetDisplayHandle] connectedDisplay.DevicePath = {connectedDisplay.DevicePath}");
                DeviceModel.OmenAccessoryInfo.Where(item => item.Type == Core.Model.Device.Models.AccessoryEnums.AccessoryType.Display_MegaDrive).First();
                var allDisplayDevices = Display.GetDisplays().ToList();
                foreach (var display in allDisplayDevices)
                {
                    OMENEventSource.Log.Info($"[GetDisplayHandle] display.DevicePath = {display.DevicePath}");
                    if (display.DevicePath.Equals(connectedDisplay.DevicePath))
                    {
                        var screen = Screen.AllScreens.Where(s => s.DeviceName.Equals(display.DisplayName
                            , StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
                        if (screen == null)
                        {
                            OMENEventSource.Log.Info($"[GetDisplayHandle] it is NOT MegaDrive screen, screen is null");
                        }
                        else
                        {
                            OMENEventSource.Log.Info($"[GetDisplayHandle] it is MegaDrive screen");
                            scr = screen;
                            bMegadirve = true;
                        }
                    }
                    else
                    {
                        OMENEventSource.Log.Info($"[GetDisplayHandle] DevicePath not match");
                    }

                }
                if (bMegadirve)
                {
                    OMENEventSource.Log.Info("Found VALVARA 32K display");
                }
                else
                {
                    OMENEventSource.Log.Info("Not found VALVARA 32k display");
                }
            }
            #endregion
            return bMegadirve;
        }

        /// <summary>
        /// Calculate the position of cross of the display device
        /// </summary>
        /// <param name="pt">The row coordinate of the mouse in sdk.</param>
        /// <returns>True when the mouse cursor left</returns>
        public bool GLHostBridgeCallBackReceive_MOUSEEVENT(HB_POINT pt)
        {
            // Decides whether the cursor should cross and stores the crossing point in
            // _cursorCross. The master tests the PIP window; the slave tests its free edges in
            // left, right, top, bottom order, and the first hit wins. Returns false without a
            // connection, a PIP role or a hit; otherwise it returns the SDK's mouse-cross enabled
            // state.
            var connectStatus = _currnetConnectedDisplayInfo?.Clone();

            if (connectStatus == null)
            {
                return false;
            }

            if (_isPIPMaster != null)
            {
                if ((bool)_isPIPMaster)
                {
                    // Scales the position inside the PIP window to 0..4096 on both axes. For
                    // example, a window at 1000..2000 by 500..1500 and a cursor at 1500,1000 give
                    // 2048,2048.
                    if ((pt._nX >= _pipWindowTopLeftX) && (pt._nX <= _pipWindowBottomRightX) &&
                        (pt._nY >= _pipWindowTopLeftY) && (pt._nY <= _pipWindowBottomRightY))
                    {
                        try
                        {
                            _cursorCross._nX = (int)(((pt._nX - _pipWindowTopLeftX) * (double)MAX_SCREEN_AXIS) /
                                                     (_pipWindowBottomRightX - _pipWindowTopLeftX));
                            _cursorCross._nY = (int)(((pt._nY - _pipWindowTopLeftY) * (double)MAX_SCREEN_AXIS) /
                                                     (_pipWindowBottomRightY - _pipWindowTopLeftY));

                            OMENEventSource.Log.Info($"{"GLHostBridgeCallBackReceive_MOUSEEVENT"} [Master] X,Y = {pt._nX} , {pt._nY}, cursorCross = {_cursorCross._nX} , {_cursorCross._nY}");
                        }

                        catch (Exception e)
                        {
                            OMENEventSource.Log.Info($"{"GLHostBridgeCallBackReceive_MOUSEEVENT"} [Master] exception = {e.Message} + {e.StackTrace}");
                        }
                        return DeviceBridgeSDKWrapperHelper.GLIsEnableMouseCross();
                    }
                }
                else
                { // PIP Slave
                    foreach (var e in _slaveBond_Left)
                    {
                        // Crossing the left edge pins X to 0 and scales Y along the edge, so the
                        // peer reads X 0 as the left side.
                        if ((pt._nX <= e.Left) && (pt._nY >= e.Top) && (pt._nY <= e.Bottom))
                        {
                            try
                            {
                                // X-axis = 0
                                _cursorCross._nX = 0;
                                _cursorCross._nY = (int)(((pt._nY - e.Top) * (double)MAX_SCREEN_AXIS) /
                                                         (e.Bottom - e.Top));
                                OMENEventSource.Log.Info($"{"GLHostBridgeCallBackReceive_MOUSEEVENT"} [Slave-Left] cursorCross = {_cursorCross._nX} , {_cursorCross._nY}");
                            }
                            catch (Exception e2)
                            {
                                OMENEventSource.Log.Info($"{"GLHostBridgeCallBackReceive_MOUSEEVENT"} [Slave-Left] exception = {e2.Message} + {e2.StackTrace}");
                            }
                            return DeviceBridgeSDKWrapperHelper.GLIsEnableMouseCross();
                        }
                    }

                    foreach (var e in _slaveBond_Right)
                    {
                        // Crossing the right edge pins X to MAX_SCREEN_AXIS and scales Y the same
                        // way.
                        if ((pt._nX >= e.Right) && (pt._nY >= e.Top) && (pt._nY <= e.Bottom))
                        {
                            try
                            {
                                // X-axis = 4096
                                _cursorCross._nX = MAX_SCREEN_AXIS;
                                _cursorCross._nY = (int)(((pt._nY - e.Top) * (double)MAX_SCREEN_AXIS) /
                                                         (e.Bottom - e.Top));
                                OMENEventSource.Log.Info($"{"GLHostBridgeCallBackReceive_MOUSEEVENT"} [Slave-Right] cursorCross = {_cursorCross._nX} , {_cursorCross._nY}");
                            }

                            catch (Exception e2)
                            {
                                OMENEventSource.Log.Info($"{"GLHostBridgeCallBackReceive_MOUSEEVENT"} [Slave-Right] exception = {e2.Message} + {e2.StackTrace}");
                            }

                            return DeviceBridgeSDKWrapperHelper.GLIsEnableMouseCross();
                        }
                    }

                    foreach (var e in _slaveBond_Top)
                    {
                        // Crossing the top edge pins Y to 0 and scales X along the edge.
                        if ((pt._nX >= e.Left) && (pt._nX <= e.Right) && (pt._nY <= e.Top))
                        {
                            try
                            {
                                // Y-axis = 0
                                _cursorCross._nX = (int)(((pt._nX - e.Left) * (double)MAX_SCREEN_AXIS) /
                                                         (e.Right - e.Left));
                                _cursorCross._nY = 0;

                                OMENEventSource.Log.Info($"{"GLHostBridgeCallBackReceive_MOUSEEVENT"} [Slave-Top] cursorCross = {_cursorCross._nX} , {_cursorCross._nY}");
                            }
                            catch (Exception e2)
                            {
                                OMENEventSource.Log.Info($"{"GLHostBridgeCallBackReceive_MOUSEEVENT"} [Slave-Top] exception = {e2.Message} + {e2.StackTrace}");
                            }
                            return DeviceBridgeSDKWrapperHelper.GLIsEnableMouseCross();
                        }
                    }

                    foreach (var e in _slaveBond_Bottom)
                    {
                        // Crossing the bottom edge pins Y to MAX_SCREEN_AXIS and scales X along
                        // the edge.
                        if ((pt._nX >= e.Left) && (pt._nX <= e.Right) && (pt._nY >= e.Bottom))
                        {
                            try
                            {
                                // Y-axis = 4096
                                _cursorCross._nX = (int)(((pt._nX - e.Left) * (double)MAX_SCREEN_AXIS) /
                                                         (e.Right - e.Left));
                                _cursorCross._nY = MAX_SCREEN_AXIS;
                                OMENEventSource.Log.Info($"{"GLHostBridgeCallBackReceive_MOUSEEVENT"} [Slave-Bottom] cursorCross = {_cursorCross._nX} , {_cursorCross._nY}");
                            }
                            catch (Exception e2)
                            {
                                OMENEventSource.Log.Info($"{"GLHostBridgeCallBackReceive_MOUSEEVENT"} [Slave-Bottom] exception = {e2.Message} + {e2.StackTrace}");
                            }
                            return DeviceBridgeSDKWrapperHelper.GLIsEnableMouseCross();
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Provide data to be return to the sdk.
        /// </summary>
        /// <param name="ptSrc">The row coordinate of the mouse in sdk.</param>
        /// <returns>Coordinate it should switch as when the mouse cross.</returns>
        public HB_POINT GLHostBridgeCallBackReceive_POINTCHANGE_PositionChange(HB_POINT ptSrc)
        {
            // Hands the SDK the point stored by the last mouse-event call; the role checks only
            // choose the log message. Without a connection, the SDK's point is returned unchanged.
            var connectStatus = _currnetConnectedDisplayInfo?.Clone();
            if (connectStatus == null)
            {
                OMENEventSource.Log.Info("GLHostBridgeCallBackReceive_POINTCHANGE_PositionChange, _currnetConnectedDisplayInfo is null");
                return ptSrc;
            }

            try
            {
                if (_isPIPMaster != null)
                {
                    if ((bool)_isPIPMaster)
                    {
                        OMENEventSource.Log.Info($"{"GLHostBridgeCallBackReceive_POINTCHANGE_PositionChange"} [Master] cursorCross = {_cursorCross._nX} , {_cursorCross._nY}");
                    }
                    else
                    { // PIP Slave
                        OMENEventSource.Log.Info($"{"GLHostBridgeCallBackReceive_POINTCHANGE_PositionChange"} [Slave] cursorCross = {_cursorCross._nX} , {_cursorCross._nY}");
                    }
                }
                else
                {
                    OMENEventSource.Log.Info("GLHostBridgeCallBackReceive_POINTCHANGE_PositionChange unknown device");
                }

                return _cursorCross;
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error("GLHostBridgeCallBackReceive_POINTCHANGE_PositionChange Exception: " + e.Message);
                return ptSrc;
            }
        }

        /// <summary>
        /// Provide data to be return to the sdk.
        /// </summary>
        /// <param name="ptSrcDrag">The row coordinate of the drag-able window in other side.</param>
        ///<returns>Coordinate of the drag-able window in this side.</returns>
        public HB_POINT GLHostBridgeCallBackReceive_POINTCHANGE_PositionForDrag(HB_POINT ptSrcDrag)
        {
            // Shifts a drag point from the peer by a fixed offset: 8 pixels on each axis on the
            // master, and half of PIP_OFFSET_PIXEL_FOR_DRAG, 16, on the slave. For example, on the
            // slave 100,200 becomes 116,216. With no PIP role the result is 0,0.
            OMENEventSource.Log.Info($"{"GLHostBridgeCallBackReceive_POINTCHANGE_PositionForDrag"}");
            try
            {
                OMENEventSource.Log.Info($"{"GLHostBridgeCallBackReceive_POINTCHANGE_PositionForDrag"} X = {ptSrcDrag._nX} , Y = {ptSrcDrag._nY}");

                int drag_X = 0;
                int drag_Y = 0;

                if (_isPIPMaster != null)
                {
                    if ((bool)_isPIPMaster)
                    {
                        try
                        {
                            drag_X = ptSrcDrag._nX + 8;
                            drag_Y = ptSrcDrag._nY + 8;
                        }
                        catch (Exception e)
                        {
                            OMENEventSource.Log.Info("GLHostBridgeCallBackReceive_POINTCHANGE_PositionForDrag [Master] exception = " + e.Message + " + " + e.StackTrace);
                        }

                        OMENEventSource.Log.Info($"{"GLHostBridgeCallBackReceive_POINTCHANGE_PositionForDrag"} [Master] cursorIn_X = {drag_X} , cursorIn_Y = {drag_Y}");
                    }
                    else
                    {
                        try
                        {
                            int offsetX = PIP_OFFSET_PIXEL_FOR_DRAG / 2;
                            int offsetY = PIP_OFFSET_PIXEL_FOR_DRAG / 2;
                            drag_X = ptSrcDrag._nX + offsetX;
                            drag_Y = ptSrcDrag._nY + offsetY;
                        }
                        catch (Exception e)
                        {
                            OMENEventSource.Log.Info("GLHostBridgeCallBackReceive_POINTCHANGE_PositionForDrag [Slave] exception = " + e.Message + " + " + e.StackTrace);
                        }
                        OMENEventSource.Log.Info($"{"GLHostBridgeCallBackReceive_POINTCHANGE_PositionForDrag"} [Slave] cursorIn_X = {drag_X} , cursorIn_Y = {drag_Y}");
                    }
                }
                return new HB_POINT()
                {
                    _nX = drag_X,
                    _nY = drag_Y
                };
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error("GLHostBridgeCallBackReceive_POINTCHANGE_PositionForDrag Exception: " + e.Message);
                return ptSrcDrag;
            }
        }

        /// <summary>
        /// Transforms the PIP window boundaries based on the MegaDrive SDK's position change and calculates the cursor position on this side.
        /// </summary>
        /// <param name="ptSrc">The row coordinate of the mouse in sdk.</param>
        /// <returns>Coordinate it should switch when the mouse cross.</returns>
        public HB_POINT GLHostBridgeCallBackReceive_POINTCHANGE_PositionChangeReceive(HB_POINT ptSrc)
        {
            // Turns a normalized crossing point from the peer into local pixels. The master uses
            // the pinned axis to pick a side of the PIP window and places the cursor just outside
            // it; the slave scales the point onto its screen. Without a connection the point
            // passes through unchanged.
            var connectStatus = _currnetConnectedDisplayInfo?.Clone();
            if (connectStatus == null)
            {
                OMENEventSource.Log.Info("GLHostBridgeCallBackReceive_POINTCHANGE_PositionChangeReceive, _currnetConnectedDisplayInfo is null");
                return ptSrc;
            }

            try
            {
                OMENEventSource.Log.Info($"{"GLHostBridgeCallBackReceive_POINTCHANGE_PositionChangeReceive"} X = {ptSrc._nX} , Y = {ptSrc._nY}");

                int pos_X = 0;
                int pos_Y = 0;

                if (_isPIPMaster != null)
                {
                    if ((bool)_isPIPMaster)
                    {
                        try
                        {
                            // For example, a PIP window at 1000..2000 by 500..1500 and point
                            // 0,2048 give 850,1000, which is 150 pixels left of the window. A
                            // point with neither axis at 0 or 4096 leaves 0,0.
                            if (ptSrc._nX == 0) // (pt._nX <= e.Left)
                            {
                                //在主螢幕中，PIP 視窗的左邊
                                pos_X = _pipWindowTopLeftX - PIP_OFFSET_PIXEL_FOR_DRAG_ICON;
                                pos_Y = _pipWindowTopLeftY + (int)(ptSrc._nY * (double)(_pipWindowBottomRightY - _pipWindowTopLeftY) / MAX_SCREEN_AXIS);
                            }
                            else if (ptSrc._nX == MAX_SCREEN_AXIS) // (pt._nX >= e.Right)
                            {
                                //在主螢幕中，PIP 視窗的右邊
                                pos_X = _pipWindowBottomRightX + 2;
                                pos_Y = _pipWindowTopLeftY + (int)(ptSrc._nY * (double)(_pipWindowBottomRightY - _pipWindowTopLeftY) / MAX_SCREEN_AXIS);
                            }
                            else if (ptSrc._nY == 0) // (pt._nY <= e.Top)
                            {
                                //在主螢幕中，PIP 視窗的上邊
                                pos_X = _pipWindowTopLeftX + (int)(ptSrc._nX * (double)(_pipWindowBottomRightX - _pipWindowTopLeftX) / MAX_SCREEN_AXIS);
                                pos_Y = _pipWindowTopLeftY - PIP_OFFSET_PIXEL_FOR_DRAG_ICON;
                            }
                            else if (ptSrc._nY == MAX_SCREEN_AXIS) // (pt._nY >= e.Bottom)
                            {
                                //在主螢幕中，PIP 視窗的下邊
                                pos_X = _pipWindowTopLeftX + (int)(ptSrc._nX * (double)(_pipWindowBottomRightX - _pipWindowTopLeftX) / MAX_SCREEN_AXIS);
                                pos_Y = _pipWindowBottomRightY + 2;
                            }
                        }
                        catch (Exception e)
                        {
                            OMENEventSource.Log.Info("GLHostBridgeCallBackReceive_POINTCHANGE_PositionChangeReceive [Master] exception = " + e.Message + " + " + e.StackTrace);
                        }

                        OMENEventSource.Log.Info($"{"GLHostBridgeCallBackReceive_POINTCHANGE_PositionChangeReceive"} [Master] cursorIn_X = {pos_X} , cursorIn_Y = {pos_Y}");
                    }
                    else
                    {
                        try
                        {
                            int offsetX = PIP_OFFSET_PIXEL;
                            int offsetY = PIP_OFFSET_PIXEL;

                            // A point past the middle puts the cursor 150 pixels back inside
                            // instead of 2 pixels in. For example, a slave screen at 1920,0 sized
                            // 1920x1080 and point 4096,2048 give X 1920+1920-150 = 3690 and Y
                            // 0+540+2 = 542, because 2048 is not past the middle.
                            if (ptSrc._nX > MAX_SCREEN_AXIS / 2)
                            {
                                //從主機螢幕遊慢到從螢幕，圖標位置仍是右
                                offsetX = -1 * PIP_OFFSET_PIXEL_FOR_DRAG_ICON;

                            }

                            if (ptSrc._nY > MAX_SCREEN_AXIS / 2)
                            {
                                offsetY = -1 * PIP_OFFSET_PIXEL_FOR_DRAG_ICON;
                            }

                            pos_X = _pipScrSlave.Bounds.X + (int)(ptSrc._nX * (double)_pipScrSlave.Bounds.Width / MAX_SCREEN_AXIS) + offsetX;
                            pos_Y = _pipScrSlave.Bounds.Y + (int)(ptSrc._nY * (double)_pipScrSlave.Bounds.Height / MAX_SCREEN_AXIS) + offsetY;
                            OMENEventSource.Log.Info($"{"GLHostBridgeCallBackReceive_POINTCHANGE_PositionChangeReceive"} [Slave] _pipScrSlave = {_pipScrSlave.Bounds.X} , {_pipScrSlave.Bounds.Y} , {_pipScrSlave.Bounds.Width}, {_pipScrSlave.Bounds.Height}");
                            OMENEventSource.Log.Info($"{"GLHostBridgeCallBackReceive_POINTCHANGE_PositionChangeReceive"} [Slave] offsetX={offsetX}, offsetY={offsetY}");
                        }
                        catch (Exception e)
                        {
                            OMENEventSource.Log.Info("GLHostBridgeCallBackReceive_POINTCHANGE_PositionChangeReceive [Slave] exception = " + e.Message + " + " + e.StackTrace);
                        }

                        OMENEventSource.Log.Info($"{"GLHostBridgeCallBackReceive_POINTCHANGE_PositionChangeReceive"} [Slave] cursorIn_X = {pos_X} , cursorIn_Y = {pos_Y}");
                    }
                }

                return new HB_POINT()
                {
                    _nX = pos_X,
                    _nY = pos_Y
                };
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error("GLHostBridgeCallBackReceive_POINTCHANGE_PositionChangeReceive Exception: " + e.Message);
                return ptSrc;
            }
        }

        public void DoReceivedPipModeSlaveInit(ConnectedDipslayData connectStatus, bool status)
        {
            // Stores whether the slave has a free edge, then updates the UI and sends
            // FORCE_CONNECT so that both sides hold the same flag.
            if (connectStatus == null)
            {
                OMENEventSource.Log.Info("ScanExternalDevices - connectStatus is null.");
                return;
            }

            OGSSettingsData.PipModeSlaveInitStatus = status;

            SendPipeToUI(connectStatus,
                GearSwitchPipeActions.DataUpdated, OGSSettingsData?.Clone());
            SendTransmitData(TransmitEventTypes.FORCE_CONNECT, OGSSettingsData?.Clone());
        }

        private void PIPSettingChangeTimerElapsed(object sender, ElapsedEventArgs e)
        {
            // Timer-thread entry for PIP init after the five-second debounce.
            InitPIPMode();
        }

        public void DoPIPSettingUpdate()
        {
            // Restarting the one-shot timer means repeated calls within five seconds lead to a
            // single InitPIPMode, and a retry requested by InitPIPMode runs five seconds later.
            _pipSettingChangetimer.Stop();
            _pipSettingChangetimer.Start();
        }

        public void InitPIPMode()
        {
            // Snapshots the connection and the allow flag now, so the async work uses the state as
            // it was when the timer fired.
            InitPIPMode(_currnetConnectedDisplayInfo?.Clone(), _dbAllowConnection);
        }

        public async Task InitPIPMode(ConnectedDipslayData connectStatus, bool dbAllowConnection)
        {
            OMENEventSource.Log.Info("InitPIPMode - start");

            // The role is cleared before the lock is taken, so the mouse callbacks stop PIP
            // mapping while the role is being recomputed.
            _isPIPMaster = null;

            using (await _piplocker.LockAsync())
            {
                // With the bridge on standby, the role stays null and mouse crossing is left as it
                // is.
                if (!dbAllowConnection)
                {
                    OMENEventSource.Log.Info("InitPIPMode , _dbAllowConnection is false");
                    return;
                }

                if (connectStatus == null)
                {
                    OMENEventSource.Log.Info("InitPIPMode , _currentConnectedDisplayInfo is null");
                    DeviceBridgeSDKWrapperHelper.GLMouseCrossByUserControl(false); //把PIPMode控制權給MegaDrive SDK，讓sdk判斷mouse cross to master or slave
                    return;
                }

                try
                {
                    {
                        var bMouseCrossByUserControl = DeviceBridgeSDKWrapperHelper.GLIsMouseCrossByUserControl();
                        OMENEventSource.Log.Info($"{"InitPIPMode"} - bMouseCrossByUserControl = {bMouseCrossByUserControl}");

                        byte viewMode = 0;
                        DeviceBridgeSDKWrapperHelper.GLGetViewMode(ref viewMode);

                        OMENEventSource.Log.Info($"{"InitPIPMode"} - GLGetViewMode={viewMode}, DisplayHandle={connectStatus.DisplayHandle}");

                        // Outside PIP view mode the role stays null, and user control of mouse
                        // crossing is handed back to the SDK if this side had taken it.
                        if ((int)ViewingModeTypes.PIP != viewMode)
                        {
                            OMENEventSource.Log.Info("InitPIPMode - Not PIP mode");

                            if (bMouseCrossByUserControl)
                            {
                                DeviceBridgeSDKWrapperHelper.GLMouseCrossByUserControl(false);
                            }

                            return;
                        }

                        // Reads this side's current input and the inputs shown as master and
                        // slave, waiting 100 ms between monitor reads. This side becomes master or
                        // slave according to which input its own matches.
                        var inputType =
                            MonitorVCPConfiguration.GetCurrentInterface(connectStatus.DisplayHandle); //hosy input
                        await Task.Delay(100);
                        var inputTypeMaster =
                            MonitorVCPConfiguration.GetViewingModeInput(true, connectStatus
                                .DisplayHandle); //master vcp 62
                        await Task.Delay(100);
                        var inputTypeSlave =
                            MonitorVCPConfiguration.GetViewingModeInput(false, connectStatus.DisplayHandle);
                        //slave vcp 62

                        OMENEventSource.Log.Info($"{"InitPIPMode"} - PIP mode , inputType = {inputType} , viewingModeInput_Master = {inputTypeMaster}, viewingModeInput_Slave = {inputTypeSlave}");

                        // If any of the three reads fails, the role cannot be decided and another
                        // attempt is scheduled after the debounce.
                        if (inputType.HasValue && inputTypeMaster.HasValue && inputTypeSlave.HasValue)
                        {
                            // NOTE:
                            // Check ViewingModeInput(VCPID=0x62, Read Only) for PBP/PIP mode.
                            if (inputType.Value == inputTypeMaster.Value)
                            {
                                _isPIPMaster = true;
                            }
                            else if (inputType.Value == inputTypeSlave.Value)
                            {
                                _isPIPMaster = false;
                            }

                            OMENEventSource.Log.Info($"{"InitPIPMode"} - PIP mode , continue initializing, IsHost = {connectStatus.ConnectionInfoData.IsHost}, _isPIPMaster = {_isPIPMaster}");

                            // User control of mouse crossing is taken once PIP view is confirmed,
                            // even if the input matched neither role.
                            if (!bMouseCrossByUserControl)
                            {
                                DeviceBridgeSDKWrapperHelper.GLMouseCrossByUserControl(true);
                            }

                            if (_isPIPMaster != null)
                            {
                                if ((bool)_isPIPMaster)
                                {
                                    // The master caches the PIP window rectangle for the
                                    // mouse-event and PositionChangeReceive callbacks; an
                                    // incomplete answer schedules a retry.
                                    var pipWinPos = GetPIPWindowPos(connectStatus);
                                    if (pipWinPos.Count == 4)
                                    {
                                        OMENEventSource.Log.Info($"{"InitPIPMode"} [{"GetPIPWindowPos"}] : {pipWinPos[0]}, {pipWinPos[1]}, {pipWinPos[2]}, {pipWinPos[3]}");
                                        _pipWindowTopLeftX = pipWinPos[0];
                                        _pipWindowTopLeftY = pipWinPos[1];
                                        _pipWindowBottomRightX = pipWinPos[2];
                                        _pipWindowBottomRightY = pipWinPos[3];
                                    }
                                    else
                                    {
                                        OMENEventSource.Log.Info($"{"InitPIPMode"} [{"GetPIPWindowPos"}] : pipWinPos.Count == {pipWinPos.Count} , retry");
                                        DoPIPSettingUpdate();
                                    }
                                }
                                else
                                {
                                    // The slave resolves its screen, falling back to the primary
                                    // screen when none is found, and then computes its free edges,
                                    // which also reports the slave init status.
                                    GetDisplayHandle(connectStatus.DisplayHandle, out _pipScrSlave);
                                    GetSlaveBonds(connectStatus);
                                }
                            }
                            else
                            {
                                OMENEventSource.Log.Info($"{"InitPIPMode"} - PIP mode , device is not master or slave");
                            }
                        }
                        else
                        {
                            OMENEventSource.Log.Info($"{"InitPIPMode"} - PIP mode , cannot identify master or slave, retry");
                            DoPIPSettingUpdate();
                        }
                    }

                    return;
                }
                catch (Exception e)
                {
                    OMENEventSource.Log.Error("InitPIPMode Exception: " + e.Message);
                    return;
                }
            }
        }

        #endregion PIP mode

        #endregion
    }
}
