/*
 * Tracks which attached monitors belong to each accessory display product. It keeps one list of
 * physical-monitor handles per product, plus a table that maps each handle back to a display name.
 * UpdateConnectedDisplay takes a snapshot of the displays through WindowsDisplayAPI. UpdateList
 * then finds the snapshot entries whose device paths contain given ID strings and turns each match
 * into a dxva2 physical-monitor handle, recording it in the lookup table. Later queries (DPI,
 * device path, serial number, frame rate) go from handle to name to snapshot entry, so the
 * snapshot and UpdateList must run before them. A system display-settings change triggers a rescan
 * and, when enabled, an HDR status publish that runs after a delay.
 */
using IXVEVO.Omen.Core.Api.User32;
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Monitor;
using IXVEVO.Omen.Core.Common.Monitor.Events;
using IXVEVO.Omen.Core.Model.Device.Enums;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryDisplay.CCDAPIsNative;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryDisplay.CCDAPIsNative.Enums;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryDisplay.CCDAPIsNative.Structs;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using WindowsDisplayAPI;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
using Application = System.Windows.Application;

namespace IXVEVO.Omen.Core.Model.Device.Models.AccessoryDisplay
{
    public class AccessoryDisplayHelper
    {
        /// <summary>
        /// Standard MonitorFromPoint flags for when no monitor contains the point: return null, the
        /// primary monitor, or the nearest monitor. Only the nearest variant is passed in this
        /// class.
        /// </summary>
        internal const uint MONITOR_DEFAULTTONULL = 0x00000000;
        internal const uint MONITOR_DEFAULTTOPRIMARY = 0x00000001;
        internal const uint MONITOR_DEFAULTTONEAREST = 0x00000002;

        /// <summary>
        /// Singleton instance. It is created lazily the first time Instance is read, and that is
        /// also when the display-change subscription starts.
        /// </summary>
        private static AccessoryDisplayHelper _instance;
        /// <summary>
        /// Physical-monitor handle lists, one per product, with Kimura split by output interface.
        /// UpdateList replaces each list wholesale, so a caller that kept the old reference keeps
        /// the stale list.
        /// </summary>
        private List<IntPtr> _connectedKimura_DP;
        private List<IntPtr> _connectedKimura_HDMI;
        private List<IntPtr> _connectedTurbulence;
        private List<IntPtr> _connectedJawa;
        private List<IntPtr> _connectedEwok;
        private List<IntPtr> _connectedCirrus;
        private List<IntPtr> _connectedRath;
        private List<IntPtr> _connectedHypno;
        private List<IntPtr> _connectedRedd;
        private List<IntPtr> _connectedNook;
        private List<IntPtr> _connectedKKSlider;
        private List<IntPtr> _connectedGulliver;
        private List<IntPtr> _connectedIsabelle;
        private List<IntPtr> _connectedBlathers;
        private List<IntPtr> _connectedResetti;
        private List<IntPtr> _connectedJynx;
        private List<IntPtr> _connectedMew;
        private List<IntPtr> _connectedRaiden;
        private List<IntPtr> _connectedSpyro;
        private List<IntPtr> _connectedPaRappa;
        private List<IntPtr> _connectedRatchet;
        private List<IntPtr> _connectedClank;
        private List<IntPtr> _connectedDrake;
        private List<IntPtr> _connectedCrash;
        private List<IntPtr> _connectedSpike;
        private List<IntPtr> _connectedSly;
        private List<IntPtr> _connectedMegaDrive;
        private List<IntPtr> _connectedSackboy;
        /// <summary>
        /// Snapshot filled by UpdateConnectedDisplay. It stays null until that method first runs,
        /// and UpdateDisplayList and the handle-based lookups depend on it.
        /// </summary>
        private List<Display> _connectedDisplay;
        /// <summary>
        /// Starts as true, so each display-settings change schedules an HDR publish until a caller
        /// turns it off.
        /// </summary>
        private bool _hdrPublishRequire = true;
        /// <summary>
        /// When true, DisplaySettingsChanged returns at once: no rescan and no HDR publish.
        /// </summary>
        private bool _ignoreDisplayChange;
        /// <summary>
        /// Maps a physical-monitor handle to the DisplayFullName of its snapshot entry.
        /// UpdateLookUpTable keeps it one-to-one in both directions.
        /// </summary>
        private Dictionary<IntPtr, string> _displayLookUpTable = new Dictionary<IntPtr, string>();
        /// <summary>
        /// Built once on first access and shared by all callers, since it is static.
        /// </summary>
        private static Dictionary<DisplayProductEnum, AccessoryType> _displayConvertAccessoryTypeTable;
        /// <summary>
        /// Maps each display accessory type to its hardware ID strings. It is built once from
        /// DeviceModel.OmenAccessoryInfo, so later changes to that data are not reflected.
        /// </summary>
        private static Dictionary<AccessoryType, List<string>> _displayHWIDTable;

        /// <summary>
        /// Returns the HMONITOR for a screen point. The flags argument decides the result when the
        /// point lies on no monitor.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto, ExactSpelling = true, SetLastError = true)]
        private static extern IntPtr MonitorFromPoint(POINT point, uint flags);

        /// <summary>
        /// Fills a caller-sized array with the physical monitors behind an HMONITOR. The size
        /// normally comes from GetNumberOfPhysicalMonitorsFromHMONITOR first.
        /// </summary>
        [DllImport("dxva2.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool GetPhysicalMonitorsFromHMONITOR(IntPtr monitorHandle, uint physicalMonitorArraySize, [Out] PHYSICAL_MONITOR[] physicalMonitorArray);

        /// <summary>
        /// Reports how many physical monitors sit behind an HMONITOR. UpdateDisplayList uses it to
        /// size the array for the call above.
        /// </summary>
        [DllImport("dxva2.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool GetNumberOfPhysicalMonitorsFromHMONITOR(IntPtr monitorHandle, out uint numberOfPhysicalMonitors);

        /// <summary>
        /// Reads a monitor's DPI of the requested kind into dpiX and dpiY. The returned status
        /// value is discarded by the callers here.
        /// </summary>
        [DllImport("Shcore.dll")]
        private static extern IntPtr GetDpiForMonitor([In] IntPtr hmonitor,
            [In] DpiType dpiType, out uint dpiX, out uint dpiY);

        /// <summary>
        /// DPI kinds accepted by GetDpiForMonitor. Only Effective is used in this class, and it
        /// reflects the user's scaling setting.
        /// </summary>
        public enum DpiType
        {
            Effective = 0,
            Angular = 1,
            Raw = 2,
        }

        /// <summary>
        /// Lazily creates the shared instance on first access.
        /// </summary>
        public static AccessoryDisplayHelper Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new AccessoryDisplayHelper();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Converts a DisplayProductEnum value to its AccessoryType, with one entry per product. It
        /// is built on first access.
        /// </summary>
        public static Dictionary<DisplayProductEnum, AccessoryType> DisplayConvertAccessoryTypeTable
        {
            get
            {
                if (_displayConvertAccessoryTypeTable == null)
                {
                    _displayConvertAccessoryTypeTable = new Dictionary<DisplayProductEnum, AccessoryType>
                    {
                        { DisplayProductEnum.Cirrus, AccessoryType.Display_Cirrus },
                        { DisplayProductEnum.Ewok, AccessoryType.Display_Ewok },
                        { DisplayProductEnum.Jawa, AccessoryType.Display_Jawa },
                        { DisplayProductEnum.Kimura, AccessoryType.Display_Kimura },
                        { DisplayProductEnum.Rath, AccessoryType.Display_Rath },
                        { DisplayProductEnum.Turbulence, AccessoryType.Display_Turbulence },
                        { DisplayProductEnum.Hypno, AccessoryType.Display_Hypno },
                        { DisplayProductEnum.Redd, AccessoryType.Display_Redd },
                        { DisplayProductEnum.Nook, AccessoryType.Display_Nook },
                        { DisplayProductEnum.KKSlider, AccessoryType.Display_KKSlider },
                        { DisplayProductEnum.Gulliver, AccessoryType.Display_Gulliver},
                        { DisplayProductEnum.Isabelle, AccessoryType.Display_Isabelle},
                        { DisplayProductEnum.Blathers, AccessoryType.Display_Blathers },
                        { DisplayProductEnum.Resetti, AccessoryType.Display_Resetti },
                        { DisplayProductEnum.Jynx, AccessoryType.Display_Jynx },
                        { DisplayProductEnum.Mew, AccessoryType.Display_Mew },
                        { DisplayProductEnum.Raiden, AccessoryType.Display_Raiden },
                        { DisplayProductEnum.Spyro, AccessoryType.Display_Spyro },
                        { DisplayProductEnum.PaRappa, AccessoryType.Display_PaRappa },
                        { DisplayProductEnum.Ratchet, AccessoryType.Display_Ratchet },
                        { DisplayProductEnum.Clank, AccessoryType.Display_Clank },
                        { DisplayProductEnum.Drake, AccessoryType.Display_Drake },
                        { DisplayProductEnum.Crash, AccessoryType.Display_Crash },
                        { DisplayProductEnum.Spike, AccessoryType.Display_Spike },
                        { DisplayProductEnum.Sly, AccessoryType.Display_Sly },
                        { DisplayProductEnum.MegaDrive, AccessoryType.Display_MegaDrive },
                        { DisplayProductEnum.Sackboy, AccessoryType.Display_Sackboy }
                    };
                }
                return _displayConvertAccessoryTypeTable;
            }
        }

        /// <summary>
        /// Starts with an empty ID list for every display accessory type, then fills each list from
        /// DeviceModel.OmenAccessoryInfo, HDMI IDs first and DisplayPort IDs second.
        /// </summary>
        public static Dictionary<AccessoryType, List<string>> DisplayHWIDTable
        {
            get
            {
                if (_displayHWIDTable == null)
                {
                    _displayHWIDTable = new Dictionary<AccessoryType, List<string>>
                    {
                        { AccessoryType.Display_Cirrus, new List<string>() },
                        { AccessoryType.Display_Ewok, new List<string>() },
                        { AccessoryType.Display_Jawa, new List<string>() },
                        { AccessoryType.Display_Kimura, new List<string>() },
                        { AccessoryType.Display_Rath, new List<string>() },
                        { AccessoryType.Display_Turbulence, new List<string>() },
                        { AccessoryType.Display_Hypno, new List<string>() },
                        { AccessoryType.Display_Redd, new List<string>() },
                        { AccessoryType.Display_Nook, new List<string>() },
                        { AccessoryType.Display_KKSlider, new List<string>() },
                        { AccessoryType.Display_Gulliver, new List<string>() },
                        { AccessoryType.Display_Isabelle, new List<string>() },
                        { AccessoryType.Display_Blathers, new List<string>() },
                        { AccessoryType.Display_Resetti, new List<string>() },
                        { AccessoryType.Display_Jynx, new List<string>() },
                        { AccessoryType.Display_Mew, new List<string>() },
                        { AccessoryType.Display_Raiden, new List<string>() },
                        { AccessoryType.Display_Spyro, new List<string>() },
                        { AccessoryType.Display_PaRappa, new List<string>() },
                        { AccessoryType.Display_Ratchet, new List<string>() },
                        { AccessoryType.Display_Clank, new List<string>() },
                        { AccessoryType.Display_Drake, new List<string>() },
                        { AccessoryType.Display_Crash, new List<string>() },
                        { AccessoryType.Display_Spike, new List<string>() },
                        { AccessoryType.Display_Sly, new List<string>() },
                        { AccessoryType.Display_MegaDrive, new List<string>() },
                        { AccessoryType.Display_Sackboy, new List<string>() }
                    };

                    // Accessory entries whose type has no key in the table are skipped, so only
                    // display types get IDs.
                    foreach (var displayInfo in DeviceModel.OmenAccessoryInfo)
                    {
                        if (_displayHWIDTable.ContainsKey(displayInfo.Type))
                        {
                            // Duplicate IDs are not filtered out. The same string listed under
                            // both interfaces appears twice.
                            foreach (var idHdmi in displayInfo.ID_HDMI)
                            {
                                _displayHWIDTable[displayInfo.Type].Add(idHdmi);
                            }
                            foreach (var idDp in displayInfo.ID_DP)
                            {
                                _displayHWIDTable[displayInfo.Type].Add(idDp);
                            }
                        }
                    }
                }
                return _displayHWIDTable;
            }
        }

        /// <summary>
        /// Kimura DisplayPort handles. GetDisplayCount and GetConnectedDisplayHandles use only this
        /// list for Kimura.
        /// </summary>
        public List<IntPtr> ConnectedKimura_DP
        {
            get { return _connectedKimura_DP; }
        }

        /// <summary>
        /// Kimura HDMI handles. UpdateList fills this list, but the count and handle lookups here
        /// never read it.
        /// </summary>
        public List<IntPtr> ConnectedKimura_HDMI
        {
            get { return _connectedKimura_HDMI; }
        }

        public List<IntPtr> ConnectedTurbulence
        {
            get { return _connectedTurbulence; }
        }

        public List<IntPtr> ConnectedJawa
        {
            get { return _connectedJawa; }
        }

        public List<IntPtr> ConnectedEwok
        {
            get { return _connectedEwok; }
        }

        public List<IntPtr> ConnectedCirrus
        {
            get { return _connectedCirrus; }
        }

        public List<IntPtr> ConnectedRath
        {
            get { return _connectedRath; }
        }

        public List<IntPtr> ConnectedHypno
        {
            get { return _connectedHypno; }
        }

        public List<IntPtr> ConnectedRedd
        {
            get { return _connectedRedd; }
        }

        public List<IntPtr> ConnectedNook
        {
            get { return _connectedNook; }
        }

        public List<IntPtr> ConnectedKKSlider
        {
            get { return _connectedKKSlider; }
        }
        public List<IntPtr> ConnectedGulliver
        {
            get { return _connectedGulliver; }
        }

        public List<IntPtr> ConnectedIsabelle
        {
            get { return _connectedIsabelle; }
        }

        public List<IntPtr> ConnectedBlathers
        {
            get { return _connectedBlathers; }
        }

        public List<IntPtr> ConnectedResetti
        {
            get { return _connectedResetti; }
        }
        public List<IntPtr> ConnectedJynx
        {
            get
            {
                return _connectedJynx;
            }
        }

        public List<IntPtr> ConnectedMew
        {
            get
            {
                return _connectedMew;
            }
        }

        public List<IntPtr> ConnectedRaiden
        {
            get
            {
                return _connectedRaiden;
            }
        }

        public List<IntPtr> ConnectedSpyro
        {
            get
            {
                return _connectedSpyro;
            }
        }

        public List<IntPtr> ConnectedPaRappa
        {
            get
            {
                return _connectedPaRappa;
            }
        }

        public List<IntPtr> ConnectedRatchet
        {
            get
            {
                return _connectedRatchet;
            }
        }

        public List<IntPtr> ConnectedClank
        {
            get
            {
                return _connectedClank;
            }
        }

        public List<IntPtr> ConnectedDrake
        {
            get
            {
                return _connectedDrake;
            }
        }

        public List<IntPtr> ConnectedCrash
        {
            get
            {
                return _connectedCrash;
            }
        }

        public List<IntPtr> ConnectedSpike
        {
            get
            {
                return _connectedSpike;
            }
        }

        public List<IntPtr> ConnectedSly
        {
            get
            {
                return _connectedSly;
            }
        }

        public List<IntPtr> ConnectedMegaDrive
        {
            get
            {
                return _connectedMegaDrive;
            }
        }

        public List<IntPtr> ConnectedSackboy
        {
            get
            {
                return _connectedSackboy;
            }
        }

        /// <summary>
        /// Null until UpdateConnectedDisplay has run at least once.
        /// </summary>
        public List<Display> ConnectedDisplay
        {
            get { return _connectedDisplay; }
        }

        /// <summary>
        /// The live table itself, not a copy, so callers that modify it affect every handle-based
        /// lookup.
        /// </summary>
        public Dictionary<IntPtr, string> DisplayLookUpTable
        {
            get { return _displayLookUpTable; }
        }

        /// <summary>
        /// When true, each display-settings change publishes HDR status for all known handles after
        /// five seconds.
        /// </summary>
        public bool HDRPublishRequire
        {
            get { return _hdrPublishRequire; }
            set { _hdrPublishRequire = value; }
        }

        /// <summary>
        /// Lets callers silence DisplaySettingsChanged, for example around changes they make
        /// themselves.
        /// </summary>
        public bool IgnoreDisplayChange
        {
            get { return _ignoreDisplayChange; }
            set { _ignoreDisplayChange = value; }
        }

        /// <summary>
        /// Creates every product list empty, so the getters never return null before the first
        /// UpdateList.
        /// </summary>
        private AccessoryDisplayHelper()
        {
            _connectedKimura_DP = new List<IntPtr>();
            _connectedKimura_HDMI = new List<IntPtr>();
            _connectedTurbulence = new List<IntPtr>();
            _connectedJawa = new List<IntPtr>();
            _connectedEwok = new List<IntPtr>();
            _connectedCirrus = new List<IntPtr>();
            _connectedRath = new List<IntPtr>();
            _connectedHypno = new List<IntPtr>();
            _connectedRedd = new List<IntPtr>();
            _connectedNook = new List<IntPtr>();
            _connectedKKSlider = new List<IntPtr>();
            _connectedGulliver = new List<IntPtr>();
            _connectedIsabelle = new List<IntPtr>();
            _connectedBlathers = new List<IntPtr>();
            _connectedResetti = new List<IntPtr>();
            _connectedJynx = new List<IntPtr>();
            _connectedMew = new List<IntPtr>();
            _connectedRaiden = new List<IntPtr>();
            _connectedSpyro = new List<IntPtr>();
            _connectedPaRappa = new List<IntPtr>();
            _connectedRatchet = new List<IntPtr>();
            _connectedClank = new List<IntPtr>();
            _connectedDrake = new List<IntPtr>();
            _connectedCrash = new List<IntPtr>();
            _connectedSpike = new List<IntPtr>();
            _connectedSly = new List<IntPtr>();
            _connectedMegaDrive = new List<IntPtr>();
            _connectedSackboy = new List<IntPtr>();

            // This static subscription keeps the singleton reachable for the life of the process,
            // unless OnExit removes it.
            SystemEvents.DisplaySettingsChanged += DisplaySettingsChanged;

            // Outside a WPF application there is no Exit hook, so the subscription is never
            // removed. Exit is attached through the dispatcher because the Application object
            // belongs to its dispatcher thread.
            if (Application.Current != null)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    Application.Current.Exit += OnExit;
                });
            }
        }

        /// <summary>
        /// Rebuilds the handle list for one product from the given ID strings. As a side effect,
        /// the lookup table is refreshed for every matched display. UpdateConnectedDisplay must
        /// have run first.
        /// </summary>
        public void UpdateList(List<string> idList, DisplayProductEnum production, DisplayOutputInterface outputInterface)
        {
            switch (production)
            {
                case DisplayProductEnum.Kimura:
                    // Kimura updates only the list for the given interface. Any other interface
                    // value leaves both Kimura lists unchanged.
                    if (outputInterface == DisplayOutputInterface.DisplayPort)
                        _connectedKimura_DP = UpdateDisplayList(idList);
                    else if (outputInterface == DisplayOutputInterface.HDMI)
                        _connectedKimura_HDMI = UpdateDisplayList(idList);
                    break;
                case DisplayProductEnum.Turbulence:
                    _connectedTurbulence = UpdateDisplayList(idList);
                    break;
                case DisplayProductEnum.Jawa:
                    _connectedJawa = UpdateDisplayList(idList);
                    break;
                case DisplayProductEnum.Ewok:
                    _connectedEwok = UpdateDisplayList(idList);
                    break;
                case DisplayProductEnum.Cirrus:
                    _connectedCirrus = UpdateDisplayList(idList);
                    break;
                case DisplayProductEnum.Rath:
                    _connectedRath = UpdateDisplayList(idList);
                    break;
                case DisplayProductEnum.Hypno:
                    _connectedHypno = UpdateDisplayList(idList);
                    break;
                case DisplayProductEnum.Redd:
                    _connectedRedd = UpdateDisplayList(idList);
                    break;
                case DisplayProductEnum.Nook:
                    _connectedNook = UpdateDisplayList(idList);
                    break;
                case DisplayProductEnum.KKSlider:
                    _connectedKKSlider = UpdateDisplayList(idList);
                    break;
                case DisplayProductEnum.Gulliver:
                    _connectedGulliver = UpdateDisplayList(idList);
                    break;
                case DisplayProductEnum.Isabelle:
                    _connectedIsabelle = UpdateDisplayList(idList);
                    break;
                case DisplayProductEnum.Blathers:
                    _connectedBlathers = UpdateDisplayList(idList);
                    break;
                case DisplayProductEnum.Resetti:
                    _connectedResetti = UpdateDisplayList(idList);
                    break;
                case DisplayProductEnum.Jynx:
                    _connectedJynx = UpdateDisplayList(idList);
                    break;
                case DisplayProductEnum.Mew:
                    _connectedMew = UpdateDisplayList(idList);
                    break;
                case DisplayProductEnum.Raiden:
                    _connectedRaiden = UpdateDisplayList(idList);
                    break;
                case DisplayProductEnum.Spyro:
                    _connectedSpyro = UpdateDisplayList(idList);
                    break;
                case DisplayProductEnum.PaRappa:
                    _connectedPaRappa = UpdateDisplayList(idList);
                    break;
                case DisplayProductEnum.Ratchet:
                    _connectedRatchet = UpdateDisplayList(idList);
                    break;
                case DisplayProductEnum.Clank:
                    _connectedClank = UpdateDisplayList(idList);
                    break;
                case DisplayProductEnum.Drake:
                    _connectedDrake = UpdateDisplayList(idList);
                    break;
                case DisplayProductEnum.Crash:
                    _connectedCrash = UpdateDisplayList(idList);
                    break;
                case DisplayProductEnum.Spike:
                    _connectedSpike = UpdateDisplayList(idList);
                    break;
                case DisplayProductEnum.Sly:
                    _connectedSly = UpdateDisplayList(idList);
                    break;
                case DisplayProductEnum.MegaDrive:
                    _connectedMegaDrive = UpdateDisplayList(idList);
                    break;
                case DisplayProductEnum.Sackboy:
                    _connectedSackboy = UpdateDisplayList(idList);
                    break;
                // Products with no case here are ignored, and their lists and the lookup table
                // stay unchanged.
                default:
                    break;
            }
               
        }

        /// <summary>
        /// Replaces the snapshot with a new list on each call, so displays that were removed drop
        /// out. Handles already in the lookup table are not touched.
        /// </summary>
        public void UpdateConnectedDisplay()
        {
            _connectedDisplay = new List<Display>();
            var displays = Display.GetDisplays().ToList();
            foreach (Display display in displays)
            {
                _connectedDisplay.Add(display);
                this.LogInfo($"Found display: {display.DevicePath}");
            }
        }

        /// <summary>
        /// True only when two or more handles are recorded for the product. For Kimura this counts
        /// only the DisplayPort list.
        /// </summary>
        public bool IsDeviceDuplicate(DisplayProductEnum device)
        {
            return GetDisplayCount(device) > 1;
        }

        /// <summary>
        /// Returns the size of the product's handle list, or 0 for a product with no case. Kimura
        /// counts DisplayPort handles only.
        /// </summary>
        public int GetDisplayCount(DisplayProductEnum device)
        {
            var handlesCount = 0;
            switch (device)
            {
                case DisplayProductEnum.Kimura:
                    return ConnectedKimura_DP.Count;
                case DisplayProductEnum.Turbulence:
                    return ConnectedTurbulence.Count;
                case DisplayProductEnum.Jawa:
                    return ConnectedJawa.Count;
                case DisplayProductEnum.Ewok:
                    return ConnectedEwok.Count;
                case DisplayProductEnum.Cirrus:
                    return ConnectedCirrus.Count;
                case DisplayProductEnum.Rath:
                    return ConnectedRath.Count;
                case DisplayProductEnum.Hypno:
                    return ConnectedHypno.Count;
                case DisplayProductEnum.Redd:
                    return ConnectedRedd.Count;
                case DisplayProductEnum.Nook:
                    return ConnectedNook.Count;
                case DisplayProductEnum.KKSlider:
                    return ConnectedKKSlider.Count;
                case DisplayProductEnum.Gulliver:
                    return ConnectedGulliver.Count;
                case DisplayProductEnum.Isabelle:
                    return ConnectedIsabelle.Count;
                case DisplayProductEnum.Blathers:
                    return ConnectedBlathers.Count;
                case DisplayProductEnum.Resetti:
                    return ConnectedResetti.Count;
                case DisplayProductEnum.Jynx:
                    return ConnectedJynx.Count;
                case DisplayProductEnum.Mew:
                    return ConnectedMew.Count;
                case DisplayProductEnum.Raiden:
                    return ConnectedRaiden.Count;
                case DisplayProductEnum.Spyro:
                    return ConnectedSpyro.Count;
                case DisplayProductEnum.PaRappa:
                    return ConnectedPaRappa.Count;
                case DisplayProductEnum.Ratchet:
                    return ConnectedRatchet.Count;
                case DisplayProductEnum.Clank:
                    return ConnectedClank.Count;
                case DisplayProductEnum.Drake:
                    return ConnectedDrake.Count;
                case DisplayProductEnum.Crash:
                    return ConnectedCrash.Count;
                case DisplayProductEnum.Spike:
                    return ConnectedSpike.Count;
                case DisplayProductEnum.Sly:
                    return ConnectedSly.Count;
                case DisplayProductEnum.MegaDrive:
                    return ConnectedMegaDrive.Count;
                case DisplayProductEnum.Sackboy:
                    return ConnectedSackboy.Count;
                default:
                    break;
            }
            return handlesCount;
        }

        /// <summary>
        /// Get Primary Display DPI of the Display setting
        /// </summary>
        /// <returns></returns>
        public double GetPrimaryDisplayDPI()
        {
            // Uses the display Windows marks as the GDI primary. It returns 0 when the snapshot
            // has no primary.
            var display = _connectedDisplay.Where(i => i.IsGDIPrimary).FirstOrDefault();
            if (display == null)
            {
                return 0;
            }

            var settings = display.CurrentSetting;
            double dpiX = 0;
            try
            {
                uint rawdpiX; uint rawdpiY;
                // Finds the HMONITOR at the display's top-left desktop position, with the nearest
                // monitor as fallback, and reads its effective DPI.
                GetDpiForMonitor(MonitorFromPoint(new POINT() { X = settings.Position.X, Y = settings.Position.Y }, MONITOR_DEFAULTTONEAREST),
                                 DpiType.Effective, out rawdpiX, out rawdpiY);
                // Converts raw DPI to a scale factor against the 96 DPI baseline. For example, 144
                // gives 1.5 and 96 gives 1.0.
                dpiX = (double)rawdpiX / 96.0;
            }
            catch (Exception ex)
            {
                // On an exception the method logs it and returns 0.
                this.LogError("GetPrimaryDisplayDPI Error: " + ex.Message);
            }
            return dpiX;
        }

        /// <summary>
        /// Resolves handle to display name to snapshot entry, then reads the DPI as
        /// GetPrimaryDisplayDPI does. An unknown handle or a missing display gives 0.
        /// </summary>
        public double GetDisplayDPI(IntPtr handle)
        {
            if (!_displayLookUpTable.ContainsKey(handle))
            {
                return 0;
            }

            var displayName = _displayLookUpTable[handle];
            var display = _connectedDisplay.Where(i => i.DisplayFullName == displayName).FirstOrDefault();
            if (display == null)
            {
                return 0;
            }

            var settings = display.CurrentSetting;
            double dpiX = 0;
            try
            {
                uint rawdpiX; uint rawdpiY;
                GetDpiForMonitor(MonitorFromPoint(new POINT() { X = settings.Position.X, Y = settings.Position.Y }, MONITOR_DEFAULTTONEAREST),
                                 DpiType.Effective, out rawdpiX, out rawdpiY);
                dpiX = (double)rawdpiX / 96.0;
            }
            catch(Exception ex)
            {
                this.LogError("GetDisplayDPI Error: " + ex.Message);
            }
            return dpiX;
        }

        /// <summary>
        /// Returns the monitor device path for a known handle. It returns an empty string when the
        /// handle is null, not in the table, or its display is no longer in the snapshot.
        /// </summary>
        public string GetDevicePath(IntPtr? handle)
        {
            if (handle == null || !_displayLookUpTable.ContainsKey(handle.Value))
            {
                return string.Empty;
            }

            var displayName = _displayLookUpTable[handle.Value];
            var display = _connectedDisplay.Where(i => i.DisplayFullName == displayName).FirstOrDefault();
            if (display == null)
            {
                return string.Empty;
            }

            return display.DevicePath;
        }

        /// <summary>
        /// Returns the snapshot entry for a handle. It returns null when the handle is null or
        /// unknown, or when no entry has the recorded name.
        /// </summary>
        public Display GetDeviceDisplay(IntPtr? handle)
        {
            if (handle == null || !_displayLookUpTable.ContainsKey(handle.Value))
            {
                return null;
            }

            var displayName = _displayLookUpTable[handle.Value];
            var display = _connectedDisplay.Where(i => i.DisplayFullName == displayName).FirstOrDefault();

            return display;
        }

        /// <summary>
        /// Looks up the public property named "Connected" plus the product name through reflection.
        /// For example, Jawa reads ConnectedJawa. Kimura is handled first because there is no
        /// ConnectedKimura property, and it maps to the DisplayPort list.
        /// </summary>
        public List<IntPtr> GetConnectedDisplayHandles(DisplayProductEnum product)
        {
            if (product == DisplayProductEnum.Kimura)
            {
                return Instance.ConnectedKimura_DP;
            }
            var fieldName = string.Format("Connected{0}", product);
            var property = GetType().GetProperty(fieldName);
            // A product with no matching property gets a new empty list rather than null. Renaming
            // a Connected property therefore makes its product look empty here.
            return property?.GetValue(this) as List<IntPtr> ?? new List<IntPtr>();
        }
        /// <summary>
        /// True when any product with at least one handle has a handle whose device path contains
        /// devicePath. This is a substring test, not an equality test. A null devicePath gives
        /// false.
        /// </summary>
        public bool IsConnectedOmenDisplay(string devicePath)
        {
            return Enum.GetValues(typeof(DisplayProductEnum)).Cast<DisplayProductEnum>().Any(displayType =>
                GetDisplayCount(displayType) > 0 &&
                GetConnectedDisplayHandles(displayType).Select(handle => GetDevicePath(handle))
                                                       .Any(e => !string.IsNullOrEmpty(e) && devicePath != null && e.Contains(devicePath)));
        }

        /// <summary>
        /// Finds the UID segment of the display's device path and uses it to pick a WMI
        /// WmiMonitorID entry, then turns its SerialNumberID array into text. It returns an empty
        /// string when the handle or display is unknown, there is no UID segment, there is no WMI
        /// match, or an exception occurs.
        /// </summary>
        public string GetSerialNumber(IntPtr? handle)
        {
            if (handle == null || !_displayLookUpTable.ContainsKey(handle.Value))
            {
                return string.Empty;
            }

            var displayName = _displayLookUpTable[handle.Value];
            var display = _connectedDisplay.Where(i => i.DisplayFullName == displayName).FirstOrDefault();
            if (display == null)
            {
                return string.Empty;
            }

            // Splits the path on '&' and '#', and the first piece containing "UID" is used as the
            // search key.
            var displaySplitPath = display.DevicePath.Split(new char[] { '&', '#' }, StringSplitOptions.RemoveEmptyEntries);
            var UID = displaySplitPath.Where(i => i.Contains("UID")).FirstOrDefault();
            if (UID == null)
            {
                return string.Empty;
            }

            var serialB64String = string.Empty;
            try
            {
                ManagementObjectSearcher managementObjectSearcher =
                    new ManagementObjectSearcher(@"root\WMI", "SELECT * FROM WmiMonitorID");
                // This is also a substring match against InstanceName, and only the first matching
                // WMI entry is used.
                var wmiMonitorIDs = managementObjectSearcher.Get().Cast<ManagementObject>().Where(item => item.Properties["InstanceName"].Value.ToString().Contains(UID));
                if (wmiMonitorIDs != null && wmiMonitorIDs.Count() > 0)
                {
                    ushort[] serialNumberIDs = wmiMonitorIDs.FirstOrDefault()["SerialNumberID"] as ushort[];
                    // Each ushort takes two bytes, so BlockCopy gives twice as many bytes in
                    // memory order. On a little-endian machine the value 0x0041 becomes the bytes
                    // 41 00.
                    var byteArrayIDs = new byte[serialNumberIDs.Length * 2];
                    Buffer.BlockCopy(serialNumberIDs, 0, byteArrayIDs, 0, byteArrayIDs.Length);
                    // Decodes the bytes as ASCII and strips the zero bytes. The 41 00 pair from
                    // the example above ends up as "A".
                    serialB64String = Encoding.ASCII.GetString(byteArrayIDs).Replace("\0", string.Empty);
                }
            }
            catch(Exception ex) 
            {
                this.LogError("GetSerialNumber Error: " + ex.Message);
            }

            return serialB64String;
        }

        /// <summary>
        /// Reads the first Jawa handle's firmware version over VCP. When the read succeeds and
        /// reports the non-lighting firmware, it removes the JawaLighting feature name from the
        /// Jawa accessory entry. It returns false when the read fails, leaving the features
        /// unchanged.
        /// </summary>
        public bool UpdateJawaFeature()
        {
            var fieldName = DeviceEnums.DeviceFeature.JawaLighting.ToString();
            // First throws when DeviceModel.OmenAccessoryInfo has no Display_Jawa entry, so that
            // entry must exist before this is called.
            var jawa = DeviceModel.OmenAccessoryInfo.Where(i => i.Type == AccessoryType.Display_Jawa).First();
            if (!CheckJawaFirmwareVersion(out var isNonLightingFirmware))
            {
                return false;
            }
            // The removal is one-way: a later call that finds lighting firmware does not add the
            // feature back.
            if (isNonLightingFirmware)
            {
                if (jawa.Feature.Contains(fieldName))
                {
                    jawa.Feature.Remove(fieldName);
                }
            }
            return true;
        }

        /// <summary>
        /// Writes a value to VCP code 0xE1 on the monitor handle, then reads the same code back.
        /// The result is On only when the read value is a uint equal to 0x2801.
        /// </summary>
        public OnOffSwitch GetHDRStatus(IntPtr handle)
        {
            var hdrStatus = OnOffSwitch.Off;
            MonitorVCPConfiguration.SetVCPValue(handle, 0xE1u, 0xA800u);
            // If GetVCPValue gives anything other than a uint, the pattern fails and the status
            // stays Off.
            if (MonitorVCPConfiguration.GetVCPValue(handle, 0xE1u) is uint inputSource)
            {
                hdrStatus = (inputSource == 0x2801u) ? OnOffSwitch.On : OnOffSwitch.Off;
            }
            return hdrStatus;
        }

        /// <summary>
        /// Resolves the handle to its snapshot entry and asks the display configuration API for its
        /// refresh rate. An unknown handle or display gives -1.
        /// </summary>
        public int GetCurrentFrameRate(IntPtr? handle)
        {
            if (handle == null || !_displayLookUpTable.ContainsKey(handle.Value))
            {
                return -1;
            }

            var displayName = _displayLookUpTable[handle.Value];
            var display = _connectedDisplay.Where(i => i.DisplayFullName == displayName).FirstOrDefault();
            if (display == null)
            {
                return -1;
            }

            return GetDisplayFrameRate(display.DisplayName, display.DevicePath);
        }

        /// <summary>
        /// Turns ID strings into physical-monitor handles in two passes. The first pass collects
        /// matching snapshot displays in idList order. The second maps each display to its GDI
        /// screen, its HMONITOR and then one physical monitor, chosen by the display's position
        /// among the monitors attached on that adapter.
        /// </summary>
        private List<IntPtr> UpdateDisplayList(List<string> idList)
        {
            List<IntPtr> deviceList = new List<IntPtr>();
            var finalDisplayList = new List<Display>();

            // find and ordering idList
            foreach (var idStr in idList)
            {
                // A substring match, so one ID can match several displays. A display matched by
                // two IDs is added twice and gets processed twice.
                var findDisplayList = _connectedDisplay.Where(item => item.DevicePath.Contains(idStr)).ToList();
                finalDisplayList.AddRange(findDisplayList);
            }

            foreach (Display display in finalDisplayList)
            {
                var displayName = display.DisplayName;
                // Pairs the snapshot entry with a Windows Forms screen by GDI device name,
                // ignoring case. A display with no such screen is skipped and gets no handle.
                var gdiDisplay = Screen.AllScreens.Where(s => s.DeviceName.Equals(displayName, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
                if (gdiDisplay == null)
                    continue;

                // The top-left corner of the working area lies on that screen, so MonitorFromPoint
                // returns that screen's HMONITOR.
                var hMonitor = MonitorFromPoint(new POINT(){ X = gdiDisplay.WorkingArea.Left, Y = gdiDisplay.WorkingArea.Top}, MONITOR_DEFAULTTONEAREST);
                if (GetNumberOfPhysicalMonitorsFromHMONITOR(hMonitor, out uint pdwNumberOfPhysicalMonitors))
                {
                    // The array is sized from the reported count, so the next call fills exactly
                    // that many entries.
                    var physicalMonitors = new PHYSICAL_MONITOR[pdwNumberOfPhysicalMonitors];
                    if (GetPhysicalMonitorsFromHMONITOR(hMonitor, pdwNumberOfPhysicalMonitors, physicalMonitors))
                    {
                        if (physicalMonitors.Length > 0)
                        {
                            // The index counts attached monitors under this display's adapter
                            // name. It is used as the position in the physical-monitor array
                            // returned for the same HMONITOR. For example, index 1 picks the
                            // second entry.
                            var handleIndex = GetDisplayHandleIndex(display.DisplayName, display.DevicePath);
                            if (handleIndex > -1)
                            {
                                if (handleIndex < physicalMonitors.Length)
                                {
                                    deviceList.Add(physicalMonitors[handleIndex].Handle);
                                    // Records the new handle against the display name, which drops
                                    // any older handle recorded for the same name.
                                    UpdateLookUpTable(physicalMonitors[handleIndex].Handle, display.DisplayFullName);
                                }
                                else
                                {
                                    // An index past the end of the array only logs the error, and
                                    // that display gets no handle.
                                    this.LogError($"handleIndex: {handleIndex} out of range.");
                                }
                            }
                            else
                            {
                                this.LogError($"GetDisplayHandleIndex not found handleIndex: {handleIndex}");
                            }
                        }
                    }
                } 
            }

            return deviceList;
        }

        /// <summary>
        /// Inserts handle → name after removing the handle's old entry and any other handle mapped
        /// to the same name. For example, if A→"X" exists and B→"X" is added, A is removed and only
        /// B remains.
        /// </summary>
        private void UpdateLookUpTable(IntPtr handle, string displayName)
        {
            if (_displayLookUpTable.ContainsKey(handle))
            {
                _displayLookUpTable.Remove(handle);
            }

            // ToList copies the matches first because entries cannot be removed from a dictionary
            // while it is being enumerated.
            foreach(var item in _displayLookUpTable.Where(i => i.Value == displayName).ToList())
            {
                _displayLookUpTable.Remove(item.Key);
            }

            _displayLookUpTable.Add(handle, displayName);
        }

        /// <summary>
        /// Reads HDR status for every handle in the lookup table and publishes the results as one
        /// dictionary through HDRStatusEvent. Nothing is published when the table is empty.
        /// </summary>
        private void PublishHDRStatus()
        {
            var result = new Dictionary<IntPtr, OnOffSwitch>();
            if (DisplayLookUpTable.Count == 0)
            {
                return;
            }
            // Copies the keys so that the VCP round-trips run over a fixed set of handles.
            var handleKeys = DisplayLookUpTable.Keys.ToList();
            foreach (var handle in handleKeys)
            {
                var hdrStatus = GetHDRStatus(handle);
                result.Add(handle, hdrStatus);
            }
            HDRStatusEvent.Instance.Publish(result);
        }

        /// <summary>
        /// Handles the system display-settings event. It returns at once when IgnoreDisplayChange
        /// is set, otherwise it asks DeviceModel to rescan the attached displays.
        /// </summary>
        private void DisplaySettingsChanged(object sender, EventArgs e)
        {
            if (IgnoreDisplayChange)
            {
                return;
            }
            DeviceModel.Instance.GetAllDisplayAttached();

            // run when the third HDR Monitor mode changed or the new display is connected
            if (HDRPublishRequire)
            {
                // Runs the publish on the thread pool so the event handler returns without
                // waiting. Each change schedules its own delayed publish, so a burst of changes
                // gives several publishes.
                Task.Run(async () =>
                {
                    // wait 5s for the monitor OSD's third HDR mode status updated
                    await Task.Delay(5000);
                    // Runs after the five-second wait, so it reads whatever the lookup table holds
                    // at that moment, including handles added by the rescan.
                    this.PublishHDRStatus();
                });
            }
        }

        /// <summary>
        /// Removes the static event subscription when the WPF application exits.
        /// </summary>
        private void OnExit(object sender, EventArgs e)
        {
            SystemEvents.DisplaySettingsChanged -= DisplaySettingsChanged;
        }

        /// <summary>
        /// Reads the Jawa firmware version with a VCP feature query on the first Jawa handle. It
        /// returns false when the query does not succeed, and in that case also reports the
        /// non-lighting firmware. When it succeeds, non-lighting means the high value equals
        /// 0x0202.
        /// </summary>
        private bool CheckJawaFirmwareVersion(out bool isNonLightingFirmware)
        {
            // Info serves as the "not succeeded" starting value, so the failure branch below also
            // covers exceptions.
            var status = NtStatus.Info;
            uint high = 0;
            uint low = 0;
           
            try
            {
                // When ConnectedJawa is empty, indexing throws. The exception is caught, and the
                // method returns false.
                status = MonitorVCPConfiguration.GetVCPFeature(ConnectedJawa[0], (int)MCCSCommandEnum.JawaFirmwareVersion, out high, out low);
            }
            catch(Exception ex)
            {
                this.LogError(ex.ToString());
                status = NtStatus.Info;
            }
            if (status != NtStatus.Success)
            {
                this.LogError(string.Format("Get Jawa firmware version failed", (int)MCCSCommandEnum.JawaFirmwareVersion, status.ToString(), high, low));
                isNonLightingFirmware = true;
                return false;
            }
            if (high == 0x0202)
            {
                isNonLightingFirmware = true;
            }
            else
            {
                isNonLightingFirmware = false;
            }
            return true;
        }

        /// <summary>
        /// Uses the CCD API in three steps: size the buffers for the active paths, query the paths
        /// and modes, then get the source and target names of each path. It returns the rounded
        /// refresh rate of the path whose GDI source name and monitor device path both match. It
        /// returns -1 when any call fails or no path matches.
        /// </summary>
        private int GetDisplayFrameRate(string displayName, string devicePath)
        {
            int error = 0;
            uint pathCount = 0;
            uint modeCount = 0;
            error = CCDAPIsNativeHelper.GetDisplayConfigBufferSizes(
                QueryDisplayFlags.OnlyActivePaths, out pathCount, out modeCount);

            if (error != 0)
            {
                this.LogError("GetDisplayConfigBufferSizes fail code: 0x" + error.ToString("X"));
                return -1;
            }

            // Buffers sized from the counts reported by GetDisplayConfigBufferSizes.
            // QueryDisplayConfig fills them and writes back the actual counts.
            DisplayConfigPathInfo[] displayPaths = new DisplayConfigPathInfo[pathCount];
            DisplayConfigModeInfo[] displayModes = new DisplayConfigModeInfo[modeCount];

            error = CCDAPIsNativeHelper.QueryDisplayConfig(
                QueryDisplayFlags.OnlyActivePaths,
                out pathCount,
                displayPaths,
                out modeCount,
                displayModes,
                IntPtr.Zero);

            if (error != 0)
            {
                this.LogError("QueryDisplayConfig fail code: 0x" + error.ToString("X"));
                return -1;
            }

            foreach (var path in displayPaths)
            {
                var tempPath = path;
                // The header Size must equal the marshalled size of the structure being requested,
                // or the device-info call fails. The same rule applies to the source request
                // below.
                DisplayConfigTargetDeviceName targetDeviceName = new DisplayConfigTargetDeviceName()
                {
                    Header = new DisplayConfigDeviceInfoHeader
                    {
                        AdapterId = tempPath.TargetInfo.AdapterId,
                        ID = tempPath.TargetInfo.ID,
                        Size = Marshal.SizeOf(typeof(DisplayConfigTargetDeviceName)),
                        Type = DisplayConfigDeviceInfoType.GetTargetName
                    }
                };
                error = CCDAPIsNativeHelper.DisplayConfigGetDeviceInfo(ref targetDeviceName);
                // An error on any single path stops the whole search with -1, even if a later path
                // would have matched.
                if (error != 0)
                {
                    this.LogError("DisplayConfigGetDeviceInfo(DisplayConfigTargetDeviceName) fail code: 0x" + error.ToString("X"));
                    return -1;
                }

                DisplayConfigSourceDeviceName sourceDeviceName = new DisplayConfigSourceDeviceName()
                {
                    Header = new DisplayConfigDeviceInfoHeader
                    {
                        AdapterId = tempPath.SourceInfo.AdapterId,
                        ID = tempPath.SourceInfo.ID,
                        Size = Marshal.SizeOf(typeof(DisplayConfigSourceDeviceName)),
                        Type = DisplayConfigDeviceInfoType.GetSourceName
                    }
                };
                error = CCDAPIsNativeHelper.DisplayConfigGetDeviceInfo(ref sourceDeviceName);
                if (error != 0)
                {
                    this.LogError("DisplayConfigGetDeviceInfo(DisplayConfigSourceDeviceName) fail code: 0x" + error.ToString("X"));
                    return -1;
                }

                // Both names must match because one GDI source can drive several targets and the
                // same monitor path can appear under other sources.
                if (sourceDeviceName.ViewGdiDeviceName == displayName
                    && targetDeviceName.MonitorDevicePath == devicePath)
                {
                    // The refresh rate is a fraction. For example, 59940/1000 gives 59.94, which
                    // rounds to 60, and 144000/1000 gives 144.
                    return (int)Math.Round((double)tempPath.TargetInfo.RefreshRate.Numerator / (double)tempPath.TargetInfo.RefreshRate.Denominator);
                }
            }
            return -1;
        }

        /// <summary>
        /// Enumerates the monitors under the adapter displayName with EnumDisplayDevices flag 1,
        /// which makes DeviceId the device interface path. It counts only monitors attached to the
        /// desktop and returns the zero-based position of the one whose path equals devicePath, or
        /// -1.
        /// </summary>
        private int GetDisplayHandleIndex(string displayName, string devicePath)
        {
            var handleIndex = -1;
            // Enumeration stops at the first index Windows rejects. The 2000 limit only caps the
            // loop.
            for (uint i = 0; i < 2000; ++i)
            {
                try
                {
                    DisplayDevice d = DisplayDevice.Create();
                    var status = Imports.EnumDisplayDevices(displayName, i, ref d, 1);

                    if (!status)
                        break;

                    if ((d.StateFlags & DisplayDeviceStateFlags.AttachedToDesktop) != 0)
                    {
                        // Only attached monitors advance the index. For example, with entries
                        // attached, detached, then attached and matching, the result is 1.
                        handleIndex += 1;
                        if (d.DeviceId == devicePath)
                        {
                            return handleIndex;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // An exception is logged and enumeration continues with the next device index.
                    this.LogError($"GetDisplayHandleIndex exception: {ex.ToString()}");
                }
            }
            return -1;
        }
    }
}
