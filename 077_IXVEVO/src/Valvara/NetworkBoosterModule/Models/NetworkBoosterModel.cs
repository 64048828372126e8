/*
 * Backs the network booster screens. It keeps a snapshot of applications, adapters, booster mode
 * and dual force data in static fields, refreshes that snapshot on a background loop, and turns it
 * into menu item collections that it publishes through NetworkBoosterControlEvent. StartMonitor
 * starts the loop, which initialises the SDK with up to three tries. Each pass then pulls the app
 * list, adapters and dual force data from NetworkBoosterHSAClient and republishes every
 * collection. User actions arrive through the mouse handlers and setters: they move the selection,
 * pause or resume the app list refresh through _appUpdating, and send priority, block and dual
 * force changes to the service. The mode and the saved dual force tiers are stored as values under
 * one HKLM key, and most analytics fire only on transitions tracked by the _pre* fields.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media.Animation;
using Microsoft.Win32;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using Ixvevo.Bridge.Client.SDKs.WindowsRegistrySDK;
using Ixvevo.Bridge.Client.SDKs.WindowsRegistrySDK.Enums;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.UI.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using Ixvevo.Bridge.Client.SDKs.RealtekNetworkingSDK;
using System.ComponentModel;
using System.Windows.Controls;
using IXVEVO.Omen.Core.UI.Common.Enums;
using Prism.Commands;
using static IXVEVO.Omen.NetworkBoosterModule.Models.NetworkBoosterEnums;

namespace IXVEVO.Omen.NetworkBoosterModule.Models
{
    /// <summary>
    /// Most state is static, so every instance shares the same app list, adapter list, mode and
    /// dual force data. Instance fields hold only the UI collections, the selection tables and the
    /// pipe client.
    /// </summary>
    public class NetworkBoosterModel : INetworkBoosterModel
    {
        /// <summary>
        /// When set, the next SwitchBoosterMode call skips its analytics. SwitchBoosterMode always
        /// clears the flag afterwards, so it suppresses exactly one call.
        /// </summary>
        public bool SkipGAOnNavigatedTo { get; set; } = false;
        /// <summary>
        /// Latch that makes TotalBandwidthLegendCollection report the no-internet event once per
        /// disconnected spell. It is cleared on every read that finds a connected adapter.
        /// </summary>
        private static bool _reportNoNetworkConnected = false;
        /// <summary>
        /// These three hold the values SettingsDualForceCollection saw on its previous read.
        /// Comparing against them lets that getter raise analytics only when the state, the support
        /// code or the mode has changed since then.
        /// </summary>
        private static bool _preDualForceState = false;
        private static DualForceFeature _preSupported = DualForceFeature.NotSupported;
        private static BoosterMode _preBoosterMode = BoosterMode.Off;
        /// <summary>
        /// Click counter for DualForceWarningButtonClick; its parity picks between the Displayed
        /// and Clicked events. It is static and never reset.
        /// </summary>
        private static int _popUpClickCount = 0;
        /// <summary>
        /// Last NoDualForceConnection result, recomputed only by PrioritizationDualForceCollection
        /// in Custom mode. It enables the warning tooltip button and starts out true.
        /// </summary>
        private static bool _dualNoConnectionWarning = true;
        /// <summary>
        /// Set true by DualForceTipButtonClick while connected, and false by
        /// PrioritizationDualForceCollection when it finds no connection.
        /// </summary>
        private static bool _networkConnectStatus = false;
        /// <summary>
        /// Shared by MouseSelectChangeComboboxAction, which raises it to at most 1, and by
        /// MouseEnterAction, which reads it and resets it to 0 in its non-Custom branch.
        /// </summary>
        private static int count = 0;
        /// <summary>
        /// Item last highlighted by MouseEnterAction, kept so that its styles can be reset when
        /// another app is chosen.
        /// </summary>
        public static AppItem previousSelectedItem = null;
        /// <summary>
        /// Gate for the update loop: only while this is true does a pass rebuild
        /// _observeAppCollection and republish it. Mouse handlers clear it during interaction and
        /// set it again on enter or panel clicks.
        /// </summary>
        private static bool _appUpdating = true;
        /// <summary>
        /// Dual force state as last reported by the service.
        /// </summary>
        private static bool _dualForceState = false;
        /// <summary>
        /// Dual force state last published by the loop; the loop republishes the dual force items
        /// only when the live state differs from it.
        /// </summary>
        private static bool _keepDualForceState = false;
        /// <summary>
        /// True while a monitoring loop should run. StartMonitor sets it; StopMonitor and any
        /// exception inside the loop clear it.
        /// </summary>
        private static bool _getStarted = false;
        /// <summary>
        /// Cached result of IsDriverInstalled; null until the first check runs.
        /// </summary>
        private static bool? _isDriverInstalled = default;
        /// <summary>
        /// Collection last built by NetworkApplicationColleciton in the loop. The mouse handlers
        /// restyle its items in place.
        /// </summary>
        private ObservableCollection<AppItem> _observeAppCollection = new ObservableCollection<AppItem>();
        /// <summary>
        /// Scratch collection refilled by the mouse handlers with the restyled items;
        /// MouseEnterAction publishes it when the mode is not Custom.
        /// </summary>
        private ObservableCollection<AppItem> _tempAppCollection = new ObservableCollection<AppItem>();
        /// <summary>
        /// Replaced on every loop pass; null until the first pass completes.
        /// </summary>
        private static List<AppInfo> _appList;
        private static List<NetworkBoosterEnums.NetworkAdapterInfo> _adapterList;
        /// <summary>
        /// Live dual force info from the service. Every consumer reads entry 0, so a non-null list
        /// is expected to have at least one entry.
        /// </summary>
        private static List<NetworkBoosterEnums.NetworkDualForceInfo> _dualForceInfoList;
        /// <summary>
        /// Info list whose support code was last published; the loop compares entry 0 against the
        /// live list.
        /// </summary>
        private static List<NetworkBoosterEnums.NetworkDualForceInfo> _keepDualForceInfoList;
        /// <summary>
        /// App last chosen through a mouse handler. KeepAppListUpdate sends changes for this app,
        /// and NetworkApplicationColleciton highlights the row with its name.
        /// </summary>
        public AppInfo selectedItem = new AppInfo();
        private readonly IAnalyticsService _analyticsService;
        private PipeClientV2 _pipeClient;
        /// <summary>
        /// Block changes the service has accepted but the fetched app list may not yet show, keyed
        /// by app name. KeepAppListUpdate writes to it and the update loop reads it, both under
        /// blockAppsLock.
        /// </summary>
        private Dictionary<string, bool> blockApps = new Dictionary<string, bool>();
        private object blockAppsLock = new object();
        /// <summary>
        /// Names of apps the user has selected; every value is true. KeepAppListUpdate acts only
        /// for apps listed here.
        /// </summary>
        private Dictionary<string, bool> modifiedTable = new Dictionary<string, bool>();


        /// <summary>
        /// Requires a non-null analytics service and an existing main window, because it subscribes
        /// to that window's Closing event.
        /// </summary>
        public NetworkBoosterModel(IAnalyticsService analyticsService)
        {
            _analyticsService = analyticsService ?? throw new ArgumentNullException(nameof(analyticsService));
            // The pipe name ends with the current process's session id, so processes in different
            // sessions use different pipe names.
            string pipeName = $"IXVEVO.Omen.Background.NetworkBooster{Process.GetCurrentProcess().SessionId}";
            _pipeClient = new PipeClientV2(pipeName);
            System.Windows.Application.Current.MainWindow.Closing += MainWindow_Closing;
        }

        /// <summary>
        /// Returns the stored mode and caches it in _boosterMode for the getters that index by it.
        /// ProcNBReadRegistryValues yields 0 when the key is missing and 1 when the path check
        /// throws, so those cases come back as mode 0 and mode 1.
        /// </summary>
        public async Task<BoosterMode> GetCurrentMode()
        {
            // Read a new value from Registry
            var regMode = await ProcNBReadRegistryValues("Mode", RegistryValueKind.DWord);
            _boosterMode = regMode;
                                    // Update registry for the first time
            if (_boosterMode == null)
            {
                long tempMode = await ProcNBRegistryValues("Mode", 0);
                _boosterMode = tempMode;
            }
            return (BoosterMode)_boosterMode;
        }


        /// <summary>
        /// Passed as the timeout argument to every SendMsgAsync call on the pipe.
        /// </summary>
        private const int PIPE_CONNECT_TIMEOUT = 3000;
        /// <summary>
        /// Single item reused by TotalBandwidthUsageCollection; its properties are overwritten on
        /// every read.
        /// </summary>
        private TotalBandwidthUsageMenuItem totalBandwidthUsageMenuItem;
        private ObservableCollection<TotalBandwidthUsageMenuItem> _totalBandwidthUsageCollection;
        /// <summary>
        /// Dual force tier settings as last saved. SaveDualForceOnConfig writes them to the
        /// registry and ReadDualForceOnConfig reads them back.
        /// </summary>
        private NetworkDualForceInfo _dualForceSavedConfig;
        /// <summary>
        /// Thread created by StartMonitor to run NetworkBoosterUpdating.
        /// </summary>
        private Thread workingThread;

        // added from Reg_VALVARA Ally\Network
        public static long? _boosterMode;

        /// <summary>
        /// Reads one registry value through the helper and casts its DataValue to T. Any failure is
        /// logged and returns default(T), including a cast that doesn't match the boxed type.
        /// </summary>
        public async Task<T> ReadRegistryValue<T>(string keyPath, string keyName)
        {
            try
            {
                var registryValue = await WindowsRegistryHelper.ReadRegistryValueAsync(keyPath, keyName, false);
                return (T)registryValue.DataValue;
            }
            catch
            {
                VSAppCenterLogger.Instance.SendEvent("RpcCallEvent", "ReadRegistryValueAsync: failed to read registry values");
                return default(T);
            }
        }
        /// <summary>
        /// Writes one value, as a DWORD unless another kind is given. It returns the helper's
        /// result, and any exception is logged and reported as false.
        /// </summary>
        public async Task<bool> WriteRegistryValue(string keyPath, string keyName, object keyValue, RegistryValueDataTypes valueKind = RegistryValueDataTypes.Dword)
        {
            try
            {
                bool result = await WindowsRegistryHelper.WriteRegistryValueAsync(keyPath, keyName, valueKind, keyValue);
                return result;
            }
            catch
            {
                VSAppCenterLogger.Instance.SendEvent("RpcCallEvent", "CheckKeyPathExistsAsync: failed to write registry values");
                return false;
            }
        }
        /// <summary>
        /// Writes setValue under the fixed network key unless the value converts to 3; in that case
        /// it reads the value instead. Either way it returns setValue as an int. Convert.ToInt32
        /// turns null into 0 and throws for values that don't convert. Example:
        /// SaveDualForceOnConfig with High = 3 leaves the stored High value as it was and returns
        /// 3.
        /// </summary>
        public async Task<int> ProcNBRegistryValues(string regKey, object setValue = null, RegistryValueKind valueKind = RegistryValueKind.DWord)
        {
            int revVal = Convert.ToInt32(setValue);
            if (3 != revVal)
            {
                await WriteRegistryValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\IXVEVO\\VALVARA Ally\\Network", regKey, setValue);
            }
            else
            {
                var retVal = await ReadRegistryValue<object>("HKEY_LOCAL_MACHINE\\SOFTWARE\\IXVEVO\\VALVARA Ally\\Network", regKey);
            }
            return revVal;
        }

        /// <summary>
        /// Returns the stored value as a long, or 0 when the key path doesn't exist.
        /// ReadRegistryValue already turns read and cast failures into 0, so the catch here,
        /// returning 1, covers failures of the path check.
        /// </summary>
        public async Task<long> ProcNBReadRegistryValues(string regKey, RegistryValueKind valueKind = RegistryValueKind.DWord)
        {
            try
            {
                var exists = await WindowsRegistryHelper.CheckKeyPathExistsAsync("HKEY_LOCAL_MACHINE\\SOFTWARE\\IXVEVO\\VALVARA Ally\\Network");
                if (exists == false)
                {
                    return 0;
                }
                var regVal = await ReadRegistryValue<long>("HKEY_LOCAL_MACHINE\\SOFTWARE\\IXVEVO\\VALVARA Ally\\Network", regKey);
                return regVal;
            }
            catch (Exception ex)
            {
                VSAppCenterLogger.Instance.SendEvent("RpcCallEvent", $"ProcNBReadRegistryValues: {ex.Message}");
                return 1;
            }
        }

        /// <summary>
        /// mode must be a BoosterMode member name or its number as text; Enum.Parse throws for
        /// anything else before any state changes. After the optional analytics, the mode is
        /// cached, written to the registry, and the three dual force collections are rebuilt and
        /// published so that both views follow the new mode.
        /// </summary>
        public async Task SwitchBoosterMode(string mode)
        {
            BoosterMode t_mode = (BoosterMode)Enum.Parse(typeof(BoosterMode), mode);
            // Any mode other than Auto or Custom is reported as OFFModeClicked.
            if (SkipGAOnNavigatedTo == false)
            {
                string trackID = Guid.NewGuid().ToString();
                _analyticsService.SetCustomDimension(trackID, 19, "NetworkBooster", false);

                if (t_mode == BoosterMode.Auto)
                {
                    _analyticsService.TrackEvent(trackID, "NetworkBooster", "AUTOModeClicked", "/networkbooster_prioritization", 0);
                    VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={trackID}, Category=NetworkBooster, Action=AUTOModeClicked");
                    OMENEventSource.Log.Info($"SwitchBoosterMode TrackID={trackID}, Category=NetworkBooster, Action=AUTOModeClicked");
                }
                else if (t_mode == BoosterMode.Custom)
                {
                    _analyticsService.TrackEvent(trackID, "NetworkBooster", "CUSTOMModeClicked", "/networkbooster_prioritization", 0);
                    VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={trackID}, Category=NetworkBooster, Action=CUSTOMModeClicked");
                    OMENEventSource.Log.Info($"SwitchBoosterMode TrackID={trackID}, Category=NetworkBooster, Action=CUSTOMModeClicked");
                }
                else
                {
                    _analyticsService.TrackEvent(trackID, "NetworkBooster", "OFFModeClicked", "/networkbooster_prioritization", 0);
                    VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={trackID}, Category=NetworkBooster, Action=OFFModeClicked");
                    OMENEventSource.Log.Info($"SwitchBoosterMode TrackID={trackID}, Category=NetworkBooster, Action=OFFModeClicked");
                }
            }
            SkipGAOnNavigatedTo = false;
            // Stored as a number because the getters compare and index _boosterMode as an int.
            _boosterMode = (int)t_mode;
            await ProcNBRegistryValues("Mode", _boosterMode, RegistryValueKind.DWord);
            NetworkBoosterControlEvent<ObservableCollection<PrioritizationDualForceMenuItem>>
                .Instance.Publish(PrioritizationDualForceCollection);
            NetworkBoosterControlEvent<ObservableCollection<SettingsDualForceMenuItem>>
                .Instance.Publish(SettingsDualForceCollection);
            NetworkBoosterControlEvent<ObservableCollection<SettingsDualForceConfigMenuItem>>
                .Instance.Publish(SettingsDualForceConfigCollection);
        }

        /// <summary>
        /// Builds a fresh total-bandwidth label. The summed app usage is divided by 1024 and
        /// formatted with two decimals, so a total of 2560 shows as "2.50".
        /// </summary>
        public TotalBandwidthUsageMenuItem GetTotalBandWidthMenuItem()
        {
            double megaBits = GetTotalBandwidthUsage() / 1024.0;
            return new TotalBandwidthUsageMenuItem
            {
                MenuName = Properties.Resources.Text_Total_Bandwidth_Usage,
                MenuImage = string.Empty,
                MenuImagePressed = string.Empty,
                MenuData = megaBits.ToString("f2"),
                MenuStyle = Application.Current.Resources["TotalBandwidthUsageLabelTextStyle"] as Style
            };
        }

        /// <summary>
        /// Same content and style as GetTotalBandWidthMenuItem, typed as a settings status item.
        /// </summary>
        public SettingsStatusMenuItem GetSettingsStatusMenuItem()
        {
            double megaBits = GetTotalBandwidthUsage() / 1024.0;
            return new SettingsStatusMenuItem
            {
                MenuName = Properties.Resources.Text_Total_Bandwidth_Usage,
                MenuImage = string.Empty,
                MenuImagePressed = string.Empty,
                MenuData = megaBits.ToString("f2"),
                MenuStyle = Application.Current.Resources["TotalBandwidthUsageLabelTextStyle"] as Style
            };
        }

        /// <summary>
        /// Returns the shared list from the last loop pass, without copying it; null before the
        /// first pass.
        /// </summary>
        public List<AppInfo> GetAppList()
        {
            return _appList;
        }

        /// <summary>
        /// Sums AppBandwidthUsage over the last app list, giving 0 for a null list.
        /// GetTotalUploadUsage and GetTotalDownloadUsage sum UploadSpeed and DownloadSpeed the same
        /// way.
        /// </summary>
        public uint GetTotalBandwidthUsage()
        {
            uint totalBandwidthUsage = 0;
            List<AppInfo> appList = GetAppList();
            if (appList != null)
            {
                foreach (AppInfo appInfo in appList)
                {
                    totalBandwidthUsage += appInfo.AppBandwidthUsage;
                }
            }
            return totalBandwidthUsage;
        }
        public uint GetTotalUploadUsage()
        {
            uint totalBandwidthUsage = 0;
            List<AppInfo> appList = GetAppList();
            if (appList != null)
            {
                foreach (AppInfo appInfo in appList)
                {
                    totalBandwidthUsage += appInfo.UploadSpeed;
                }
            }
            return totalBandwidthUsage;
        }
        public uint GetTotalDownloadUsage()
        {
            uint totalBandwidthUsage = 0;
            List<AppInfo> appList = GetAppList();
            if (appList != null)
            {
                foreach (AppInfo appInfo in appList)
                {
                    totalBandwidthUsage += appInfo.DownloadSpeed;
                }
            }
            return totalBandwidthUsage;
        }

        /// <summary>
        /// Total for one app: its download speed plus its upload speed.
        /// </summary>
        public uint CalculateBandwidthUsage(AppInfo app)
        {
            return app.DownloadSpeed + app.UploadSpeed;
        }

        /// <summary>
        /// Pairs each pie color with the app of the same rank by bandwidth, largest first, and
        /// gives colors beyond the number of apps no entry. Example: apps using 500, 200 and 900
        /// with five colors give color 0 → 900, color 1 → 500, color 2 → 200. Colors are dictionary
        /// keys, so the color list must hold distinct values or Add throws.
        /// </summary>
        public Dictionary<string, uint> GetPieData(List<AppInfo> appList)
        {
            int cIndex = 0;
            Dictionary<string, uint> dic = new Dictionary<string, uint>();
            AppInfo[] tempList = appList.OrderByDescending(x => (x).AppBandwidthUsage).ToArray();
            foreach (string item in PieChartConsts.ColorList)
            {
                if (cIndex < tempList.Length)
                {
                    dic.Add(item, tempList[cIndex].AppBandwidthUsage);
                }
                cIndex++;
            }
            return dic;
        }

        /// <summary>
        /// Builds the pie legend. The first loop forms the denominator from the top apps; the
        /// second walks the pie colors, gives each color but the last its app's share, and turns
        /// the last color into an Other row. The rows' percentages are rounded, so they need not
        /// add up to exactly 100.
        /// </summary>
        public ObservableCollection<PieLegendItem> GetPieLegend(List<AppInfo> appList)
        {
            ObservableCollection<PieLegendItem> pieLegends = new ObservableCollection<PieLegendItem>();
            AppInfo[] tempList = appList.OrderByDescending(x => (x).AppBandwidthUsage).ToArray();

            // The denominator counts only as many of the largest apps as
            // ColorPickerConsts.ColorList has entries, and only their positive usage.
            int cIndex = 0;
            uint totalbandwidth = 0;
            double totalCalculatedpcnt = 0;
            foreach (string item in ColorPickerConsts.ColorList)
            {
                if (cIndex < tempList.Length)
                {
                    uint iConvert = tempList[cIndex].AppBandwidthUsage;
                    if (iConvert > 0)
                    {
                        totalbandwidth += iConvert;
                    }
                }
                cIndex++;
            }

            cIndex = 0;
            foreach (string item in PieChartConsts.ColorList)
            {
                // Stops when the apps run out, so fewer apps than colors gives fewer rows and no
                // Other row.
                if (cIndex >= tempList.Length)
                {
                    break;
                }
                // Every color except the last maps to one app. An app whose rounded share is 0
                // gets no row. If the total is 0, 0/0 is NaN, which fails the > 0 test, so no rows
                // are produced.
                if (cIndex < PieChartConsts.ColorList.Count - 1)
                {
                    var appIconPath = tempList[cIndex].AppIcon;
                    double pcnt = CalculateAppPercentage(tempList[cIndex].AppBandwidthUsage, totalbandwidth);
                    if (pcnt > 0)
                    {
                        PieLegendItem pieLegend = new PieLegendItem
                        {
                            AppColor = item,
                            AppName = tempList[cIndex].AppName,
                            AppIconPath = tempList[cIndex].AppIcon,
                            AppPercentage = pcnt.ToString() + Properties.Resources.Text_Percentage
                        };
                        // Listed shares are summed so that the Other row can take the remainder.
                        pieLegends.Add(pieLegend);
                        totalCalculatedpcnt += pcnt;
                    }
                }
                else
                {
                    // Last color: Other takes what is left. Example: listed shares of 50, 30 and
                    // 15 leave 5. The row appears only if the app at this rank has a positive
                    // share itself and the remainder is above 0, and it uses that app's icon.
                    var appIconPath = tempList[cIndex].AppIcon;
                    double pcnt = CalculateAppPercentage(tempList[cIndex].AppBandwidthUsage, totalbandwidth);
                    if (pcnt > 0)
                    {
                        double otherVal = 100 - totalCalculatedpcnt;
                        if (otherVal > 0)
                        {
                            PieLegendItem pieLegend = new PieLegendItem
                            {
                                AppColor = item,
                                AppName = Properties.Resources.Text_Other,
                                AppIconPath = tempList[cIndex].AppIcon,
                                AppPercentage = otherVal.ToString() + Properties.Resources.Text_Percentage
                            };
                            pieLegends.Add(pieLegend);
                        }
                    }
                }
                cIndex++;
            }
            return pieLegends;
        }

        /// <summary>
        /// Rounds the ratio to two decimals before scaling, so shares come out in whole-percent
        /// steps: 1 of 3 gives 0.33 and is shown as 33, up to double rounding. Math.Round's default
        /// rounds midpoints to even.
        /// </summary>
        private static double CalculateAppPercentage(double value, double total)
        {
            return Math.Round(value / total, 2) * 100d;
        }

        /// <summary>
        /// True when any adapter's adaState is exactly "Connected"; false when no adapter list is
        /// loaded. Every call also publishes the result on NetworkBoosterEvent, so each getter that
        /// calls this notifies listeners as a side effect.
        /// </summary>
        private static bool IsNetworkConnected()
        {
            bool isNetConnected = false;
            if (_adapterList != null)
            {
                foreach (NetworkAdapterInfo adapterInfo in _adapterList)
                {
                    if (adapterInfo.adaState == "Connected")
                    {
                        isNetConnected = true;
                        break;
                    }
                }
            }
            NetworkBoosterEvent.Instance.Publish(isNetConnected);
            return isNetConnected;
        }

        /// <summary>
        /// True unless every adapter reports "Connected": with one of two adapters connected it
        /// returns true, with both connected it returns false. A null list gives true, an empty
        /// list gives false because 0 equals 0. The local count hides the static field of the same
        /// name.
        /// </summary>
        private static bool NoDualForceConnection()
        {
            bool notFullConnect = true;
            if (_adapterList != null)
            {
                int count = 0;
                foreach (NetworkAdapterInfo adapterInfo in _adapterList)
                {
                    if (adapterInfo.adaState == "Connected")
                    {
                        count++;
                    }
                }
                if (_adapterList.Count == count)
                {
                    notFullConnect = false;
                }
            }
            return notFullConnect;
        }

        /// <summary>
        /// Returns the same one-item collection on every read; it is created on first use and then
        /// updated in place.
        /// </summary>
        public ObservableCollection<TotalBandwidthUsageMenuItem> TotalBandwidthUsageCollection
        {
            get
            {
                if (_totalBandwidthUsageCollection == null)
                {
                    totalBandwidthUsageMenuItem = new TotalBandwidthUsageMenuItem();
                    _totalBandwidthUsageCollection = new ObservableCollection<TotalBandwidthUsageMenuItem>
                    {
                        totalBandwidthUsageMenuItem
                    };
                }
                // UDP confirm no Internet function
                if (!IsNetworkConnected())
                {
                    totalBandwidthUsageMenuItem.MenuName = Properties.Resources.Text_No_Internet_Found;
                    totalBandwidthUsageMenuItem.MenuImagePressed = string.Empty;
                    totalBandwidthUsageMenuItem.MenuDescription = Properties.Resources.Text_No_Internet_Found_Description;
                    totalBandwidthUsageMenuItem.MenuStyle = Application.Current.Resources["NoInternetFoundButtonStyle"] as Style;

                    return _totalBandwidthUsageCollection;

                }
                // Connected path: the same megabits figure as GetTotalBandWidthMenuItem, plus pie
                // data from the current app list.
                double megaBits = GetTotalBandwidthUsage() / 1024.0;
                totalBandwidthUsageMenuItem.MenuName = Properties.Resources.Text_Total_Bandwidth_Usage;
                totalBandwidthUsageMenuItem.MenuImage = string.Empty;
                totalBandwidthUsageMenuItem.MenuImagePressed = string.Empty;
                totalBandwidthUsageMenuItem.MenuData = megaBits.ToString("f2");
                totalBandwidthUsageMenuItem.MenuDescription = Properties.Resources.Text_Mbps_Units;
                totalBandwidthUsageMenuItem.MenuPieData = GetPieData(GetAppList());
                totalBandwidthUsageMenuItem.MenuStyle = Application.Current.Resources["TotalBandwidthUsageButtonStyle"] as Style;
                totalBandwidthUsageMenuItem.MenuAutomationId = "NetworkboosterTotalBandwidthusageValue";
                return _totalBandwidthUsageCollection;
            }
        }
        /// <summary>
        /// Unlike the usage collection, this builds a new one-item collection on every read.
        /// </summary>
        public ObservableCollection<TotalBandwidthLegendMenuItem> TotalBandwidthLegendCollection
        {
            get
            {
                // UDP confirm no Internet function
                if (!IsNetworkConnected())
                {
                    // Only the first disconnected read since the last connected one raises the
                    // analytics event.
                    if (_reportNoNetworkConnected == false)
                    {
                        _reportNoNetworkConnected = true;
                        string trackID = Guid.NewGuid().ToString();
                        _analyticsService.SetCustomDimension(trackID, 19, "NetworkBooster", false);
                        _analyticsService.SetCustomDimension(trackID, 0, "No internet error", false);
                        _analyticsService.TrackEvent(trackID, "CustomError", "Displayed", "<name>=No internet found", 0);
                        VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={trackID}, Category=CustomError, Action=Displayed");
                    }
                    var legendItem = new TotalBandwidthLegendMenuItem()
                    {
                        MenuName = Properties.Resources.Text_Total_Bandwidth_Usage,
                        MenuStyle = Application.Current.Resources["TotalBandwidthLegendButtonStyle"] as Style
                    };
                    return new ObservableCollection<TotalBandwidthLegendMenuItem> { legendItem };
                }
                // Re-arms the latch so that the next disconnect is reported again, then builds the
                // total and the per-app legend from the current list.
                _reportNoNetworkConnected = false;
                double megaBits = GetTotalBandwidthUsage() / 1024.0;
                List<AppInfo> appList = GetAppList().OrderByDescending(x => (x).AppBandwidthUsage).ToList();
                var totalLegendItem = new TotalBandwidthLegendMenuItem()
                {
                    MenuName = Properties.Resources.Text_Total_Bandwidth_Usage,
                    MenuImage = string.Empty,
                    MenuImagePressed = string.Empty,
                    MenuData = megaBits.ToString("f2"),
                    MenuPieLegend = GetPieLegend(GetAppList()),
                    MenuStyle = Application.Current.Resources["TotalBandwidthLegendButtonStyle"] as Style
                };
                return new ObservableCollection<TotalBandwidthLegendMenuItem> { totalLegendItem };
            }
        }

        /// <summary>
        /// Builds three status rows: the mode with total upload, download and bandwidth, then the
        /// first adapter typed "NIC", then the first typed "WIFI".
        /// </summary>
        public ObservableCollection<SettingsStatusMenuItem> SettingsStatusCollection
        {
            get
            {
                string[] modeStr = new string[3];
                modeStr[0] = Properties.Resources.Text_Off;
                modeStr[1] = Properties.Resources.Text_Auto;
                modeStr[2] = Properties.Resources.Text_Custom;

                // The stored mode number indexes the array: 0 gives the Off text, 1 Auto and 2
                // Custom. Any other number throws IndexOutOfRangeException, and a null mode throws
                // when cast.
                string modeData = Properties.Resources.Text_Mode + ": " + modeStr[(int)_boosterMode];

                // Usage totals are divided by 1024 and shown with no decimals, so 1536 becomes
                // "2".
                string tUploadUsageMbps = (GetTotalUploadUsage() / 1024.0).ToString("f0") + Properties.Resources.Text_Mbps_Units;
                string tDownloadUsageMbps = (GetTotalDownloadUsage() / 1024.0).ToString("f0") + Properties.Resources.Text_Mbps_Units;
                string tbUsageMbps = (GetTotalBandwidthUsage() / 1024.0).ToString("f0") + Properties.Resources.Text_Mbps_Units;
                var nicInfo = _adapterList.FirstOrDefault(x => x.adaType == "NIC");
                var namTypeNic = nicInfo.adaName + " " + Properties.Resources.Text_Ethernet;
                // Adapter speeds are divided by 131072 and shown with two decimals, so 262144
                // becomes "2.00"; the Wi-Fi row below works the same way.
                var hdMaxMbpsNic = ((nicInfo.adaSpeed) / 131072.0).ToString("f2") + Properties.Resources.Text_Mbps_Units;
                var wifiInfo = _adapterList.FirstOrDefault(x => x.adaType == "WIFI");
                var namTypeWifi = wifiInfo.adaName + " " + Properties.Resources.Text_Wifi;
                var hdMaxMbpsWifi = ((wifiInfo.adaSpeed) / 131072.0).ToString("f2") + Properties.Resources.Text_Mbps_Units;

                // Each adapter row is hidden when that adapter has no MAC address.
                var legendItem = new ObservableCollection<SettingsStatusMenuItem>()
                {
                    new SettingsStatusMenuItem()
                    {
                        MenuName = modeData,
                        MenuImage = string.Empty,
                        MenuVisibility = true,
                        MenuData = tUploadUsageMbps,
                        MenuData2 = tDownloadUsageMbps,
                        MenuData3 = tbUsageMbps,
                        MenuDescription = Properties.Resources.Text_Total_Upload,
                        MenuDescription2 = Properties.Resources.Text_Total_Download,
                        MenuDescription3 = Properties.Resources.Text_Total_Bandwidth_Usage,
                        MenuStyle = Application.Current.Resources["SettingsStatusButtonStyle"] as Style
                    },
                    new SettingsStatusMenuItem()
                    {
                        MenuName = namTypeNic,
                        MenuVisibility = nicInfo.adaMAC == null ? false : true,
                        MenuData = nicInfo.adaIP,
                        MenuData2 = nicInfo.adaMAC,
                        MenuData3 = hdMaxMbpsNic,
                        MenuDescription = Properties.Resources.Text_IP_Address,
                        MenuDescription2 = Properties.Resources.Text_MAC_Address,
                        MenuDescription3 = Properties.Resources.Text_HardWare_Max__Capacity,
                        MenuStyle = Application.Current.Resources["SettingsStatusButtonStyle"] as Style,
                        ImageStyle = Application.Current.Resources["SettingsStatusButtonStyle_EthernetIcon"] as Style
                    },
                    new SettingsStatusMenuItem()
                    {
                        MenuName = namTypeWifi,
                        MenuVisibility = wifiInfo.adaMAC == null ? false : true,
                        MenuData = wifiInfo.adaIP,
                        MenuData2 = wifiInfo.adaMAC,
                        MenuData3 = hdMaxMbpsWifi,
                        MenuDescription = Properties.Resources.Text_IP_Address,
                        MenuDescription2 = Properties.Resources.Text_MAC_Address,
                        MenuDescription3 = Properties.Resources.Text_HardWare_Max__Capacity,
                        MenuStyle = Application.Current.Resources["SettingsStatusButtonStyle"] as Style,
                        ImageStyle = Application.Current.Resources["SettingsStatusButtonStyle_WiFiIcon"] as Style
                    }
                };
                return legendItem;
            }
        }

        /// <summary>
        /// Returns null unless the dual force info list is loaded and at least two adapters are
        /// known. Otherwise it builds the settings toggle from the mode, the state and the support
        /// code in entry 0. Reading it raises analytics on transitions and updates the _pre*
        /// fields, so back-to-back reads report a change only once.
        /// </summary>
        public ObservableCollection<SettingsDualForceMenuItem> SettingsDualForceCollection
        {
            get
            {
                if (_dualForceInfoList != null)
                {
                    if (_adapterList.Count >= 2)
                    {
                        string trackID = Guid.NewGuid().ToString();
                        NetworkDualForceInfo dualForceInfo = _dualForceInfoList[0];
                        bool menuVisibility = false;
                        bool menuWarningVisibility = true;
                        string menuWarningText = Properties.Resources.Text_Set_To_Custom;
                        // In Auto or Off the toggle stays disabled with the Set To Custom warning;
                        // only Custom can enable it.
                        BoosterMode mode = (BoosterMode)_boosterMode;
                        if (mode == BoosterMode.Custom)
                        {
                            // Dual force on: the four error or not-linked codes keep the toggle
                            // disabled and switch the warning to the setting troubleshoot text.
                            // Any other code enables the toggle and hides the warning.
                            DualForceFeature feature = (DualForceFeature)dualForceInfo.Supported;
                            if (_dualForceState)
                            {
                                if (_preDualForceState != _dualForceState)
                                {
                                    _analyticsService.TrackEvent(trackID, "NetworkBooster", "DualForceClicked", "ON", 0);
                                    VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={trackID}, Category=NetworkBooster, Action=DualForceClicked");
                                }
                                switch (feature)
                                {
                                    case DualForceFeature.NicErrored:
                                    case DualForceFeature.NicNotLinked:
                                    case DualForceFeature.WiFiErrored:
                                    case DualForceFeature.WiFiNotLinked:
                                        {
                                            if (_preDualForceState != _dualForceState)
                                            {
                                                trackID = Guid.NewGuid().ToString();
                                                _analyticsService.SetCustomDimension(trackID, 19, "NetworkBooster", false);
                                                _analyticsService.SetCustomDimension(trackID, 66, "/networkbooster_prioritization", false);
                                                _analyticsService.TrackEvent(trackID, "CustomError", "Clicked", $"< name >={Properties.Resources.Text_Dual_Force_Setting_TroubleShoot}", 0);
                                                VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={trackID}, Category=CustomError, Action=Clicked");
                                            }
                                            menuWarningText = Properties.Resources.Text_Dual_Force_Setting_TroubleShoot;
                                            break;
                                        }
                                    default:
                                        {
                                            menuVisibility = true;
                                            menuWarningVisibility = false;
                                            break;
                                        }
                                }
                            }
                            else
                            {
                                // Dual force off: only NotSupported enables the toggle; any other
                                // code shows the general troubleshoot warning. The support code is
                                // remembered in _preSupported only on this branch.
                                if (_preDualForceState != _dualForceState)
                                {
                                    trackID = Guid.NewGuid().ToString();
                                    _analyticsService.SetCustomDimension(trackID, 19, "NetworkBooster", false);
                                    _analyticsService.SetCustomDimension(trackID, 66, "/networkbooster_settings", false);
                                    _analyticsService.TrackEvent(trackID, "CustomError", "Displayed", $"< name >={Properties.Resources.Text_Connect_the_Ethernet_cable}", 0);
                                    VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={trackID}, Category=CustomError, Action=Displayed");
                                }
                                if (feature == DualForceFeature.NotSupported)
                                {
                                    if (_preSupported != feature)
                                    {
                                        trackID = Guid.NewGuid().ToString();
                                        _analyticsService.TrackEvent(trackID, "NetworkBooster", "DualForceClicked", "OFF", 0);
                                        VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={trackID}, Category=CustomError, Action=DualForceClicked");
                                    }
                                    menuVisibility = true;
                                    menuWarningVisibility = false;
                                }
                                else
                                {
                                    if (_preSupported != feature)
                                    {
                                        trackID = Guid.NewGuid().ToString();
                                        _analyticsService.SetCustomDimension(trackID, 19, "NetworkBooster", false);
                                        _analyticsService.SetCustomDimension(trackID, 66, "/networkbooster_prioritization", false);
                                        _analyticsService.TrackEvent(trackID, "CustomError", "Clicked", $"< name >={Properties.Resources.Text_Dual_Force_Setting_TroubleShoot}", 0);
                                        VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={trackID}, Category=CustomError, Action=Clicked");
                                    }
                                    menuWarningText = Properties.Resources.Text_Dual_Force_TroubleShoot;
                                }
                                _preSupported = feature;
                            }
                            // Updated only in Custom mode, so a state change made while in Auto or
                            // Off is reported the next time this getter runs in Custom.
                            _preDualForceState = _dualForceState;
                        }
                        else if (mode == BoosterMode.Auto)
                        {
                            // Reported only when entering Auto from another mode.
                            if (_preBoosterMode != mode)
                            {
                                trackID = Guid.NewGuid().ToString();
                                _analyticsService.SetCustomDimension(trackID, 0, "Setting info from auto", false);
                                _analyticsService.TrackEvent(trackID, "CustomError", "Displayed", $"< name >={Properties.Resources.Text_Set_To_Custom}", 0);
                                VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={trackID}, Category=CustomError, Action=Displayed");
                            }
                        }
                        else
                        {
                            if (_preBoosterMode != mode)
                            {
                                trackID = Guid.NewGuid().ToString();
                                _analyticsService.SetCustomDimension(trackID, 0, "Setting info from off", false);
                                _analyticsService.TrackEvent(trackID, "CustomError", "Displayed", $"< name >={Properties.Resources.Text_Set_To_Custom}", 0);
                                VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={trackID}, Category=CustomError, Action=Displayed");
                            }
                        }
                        // Remembered for every mode, so each mode change is reported at most once.
                        _preBoosterMode = mode;

                        // The item's visibility follows the warning flag, and its enabled flag
                        // carries the toggle's enabled state.
                        var dualForceMenu = new ObservableCollection<SettingsDualForceMenuItem>()
                        {
                            new SettingsDualForceMenuItem
                            {
                                MenuName = Properties.Resources.Text_Dual_Force,
                                MenuDescription = Properties.Resources.Text_Dual_Force_Description,
                                MenuImagePressed = string.Empty,
                                MenuVisibility = menuWarningVisibility,
                                MenuData = string.Empty,
                                MenuToggleText = Properties.Resources.Text_Off,
                                MenuToggleText2 = Properties.Resources.Text_On,
                                MenuImage = "/IXVEVO.Omen.NetworkBoosterModule;component/Assets/error-yellow.png",
                                MenuWarningText = menuWarningText,
                                MenuWarningVisibility = menuWarningVisibility,
                                MenuEnabled = menuVisibility,
                                MenuDualForceInfo = dualForceInfo,
                                MenuDualForceState = _dualForceState,
                                MenuStyle = Application.Current.Resources["SettingsDualForceButtonStyle"] as Style,
                                MenuAutomationId = "NetworkboosterSettingsDualforceToggle"
                            }
                        };
                        return dualForceMenu;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Does nothing when the requested state equals the cached one. Turning on sends the saved
        /// tier config with Supported set to 1. Turning off sends the first live info entry with
        /// Supported set to 0, or an empty entry when no list is loaded.
        /// </summary>
        public async Task SetDualForce(DualForceState state)
        {
            bool oldDualForceState = _dualForceState;
            string trackID = Guid.NewGuid().ToString();
            _analyticsService.SetCustomDimension(trackID, 19, "NetworkBooster", false);
            _analyticsService.SetCustomDimension(trackID, 0, "/networkbooster_settings", false);
            if (oldDualForceState != (state == DualForceState.ON ? true : false))
            {
                NetworkDualForceInfo monoInfo = new NetworkDualForceInfo();
                if (state == DualForceState.ON)
                {
                    _analyticsService.TrackEvent(trackID, "NetworkBooster", "DualForceClicked", "ON", 0);
                    VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={trackID}, Category=NetworkBooster, Action=DualForceClicked");
                    // Sends the saved tier configuration built from the registry or from the last
                    // time dual force turned off.
                    monoInfo = _dualForceSavedConfig;
                    monoInfo.Supported = 1;
                }
                else
                {
                    var dualForceInfo = GetDualForceInfoList();
                    if (dualForceInfo != null)
                    {
                        _analyticsService.TrackEvent(trackID, "NetworkBooster", "DualForceClicked", "OFF", 0);
                        VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={trackID}, Category=NetworkBooster, Action=DualForceClicked");
                        monoInfo = dualForceInfo[0];
                        monoInfo.Supported = 0;
                    }
                }
                // Local state changes only when the service accepts; _dualForceState is then taken
                // from the service's own report, not from the request.
                bool result = await NetworkBoosterHSAClient.SetDualForce(monoInfo);
                if (result == true)
                {
                    _dualForceState = await NetworkBoosterHSAClient.GetDualForceState();
                    NetworkBoosterControlEvent<ObservableCollection<AppItem>>
                        .Instance.Publish(NetworkApplicationColleciton);
                    // Once dual force is off, the live entry is fetched again and stored as the
                    // saved config, so a later turn-on sends it back.
                    if (_dualForceState == false)
                    {
                        _dualForceInfoList = await NetworkBoosterHSAClient.GetDualForceInfoList();
                        if (_dualForceInfoList != null)
                        {
                            _dualForceSavedConfig = _dualForceInfoList[0];
                            SaveDualForceOnConfig(_dualForceSavedConfig);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the shared list as it is; null until Initialize or the loop has fetched it.
        /// </summary>
        public List<NetworkDualForceInfo> GetDualForceInfoList()
        {
            if (_dualForceInfoList != null)
            {
                return _dualForceInfoList;
            }
            return null;
        }

        /// <summary>
        /// config is a pair: config[0] picks the tier (0 High, 1 Medium, 2 Low) and config[1] is
        /// the value to store. Arrays of any other length and other tier numbers are ignored.
        /// Example: {1, 1} with Medium at 0 reports ChangeMedium with the Wifi label, sets Medium
        /// to 1 and persists all four values.
        /// </summary>
        public void SetDualForceConfig(int[] config)
        {
            string trackID = Guid.NewGuid().ToString();
            _analyticsService.SetCustomDimension(trackID, 19, "NetworkBooster", false);
            _analyticsService.SetCustomDimension(trackID, 0, "/networkbooster_settings", false);
            if (config.Length == 2)
            {
                // Edits start from the saved config and are written back whole through
                // SaveDualForceOnConfig.
                NetworkDualForceInfo saveDualForce = _dualForceSavedConfig;
                switch (config[0])
                {
                    case 0:
                        {
                            // A value equal to the saved one changes nothing and raises no event;
                            // value 1 is labelled Wifi, any other value Ethernet.
                            if (saveDualForce.High != config[1])
                            {
                                if (config[1] == 1)
                                {
                                    _analyticsService.TrackEvent(trackID, "NetworkBooster", "ChangeHigh", "Wifi", 0);
                                    VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={trackID}, Category=NetworkBooster, Action=ChangeHigh");
                                }
                                else
                                {
                                    _analyticsService.TrackEvent(trackID, "NetworkBooster", "ChangeHigh", "Ethernet", 0);
                                    VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={trackID}, Category=NetworkBooster, Action=ChangeHigh");
                                }
                                saveDualForce.High = config[1];
                                SaveDualForceOnConfig(saveDualForce);
                            }
                            break;
                        }
                    case 1:
                        {
                            if (saveDualForce.Medium != config[1])
                            {
                                if (config[1] == 1)
                                {
                                    _analyticsService.TrackEvent(trackID, "NetworkBooster", "ChangeMedium", "Wifi", 0);
                                    VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={trackID}, Category=NetworkBooster, Action=ChangeMedium");
                                }
                                else
                                {
                                    _analyticsService.TrackEvent(trackID, "NetworkBooster", "ChangeMedium", "Ethernet", 0);
                                    VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={trackID}, Category=NetworkBooster, Action=ChangeMedium");
                                }
                                saveDualForce.Medium = config[1];
                                SaveDualForceOnConfig(saveDualForce);
                            }
                            break;
                        }
                    case 2:
                        {
                            if (saveDualForce.Low != config[1])
                            {
                                if (config[1] == 1)
                                {
                                    _analyticsService.TrackEvent(trackID, "NetworkBooster", "ChaangeLow", "Wifi", 0);
                                    VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={trackID}, Category=NetworkBooster, Action=ChaangeLow");
                                }
                                else
                                {
                                    _analyticsService.TrackEvent(trackID, "NetworkBooster", "ChaangeLow", "Ethernet", 0);
                                    VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={trackID}, Category=NetworkBooster, Action=ChaangeLow");
                                }
                                saveDualForce.Low = config[1];
                                SaveDualForceOnConfig(saveDualForce);
                            }
                            break;
                        }
                }
            }
        }
        /// <summary>
        /// Caches config, then writes High, Mid, Low and dualSupported in that order. Because the
        /// method is async void, callers continue before the writes finish and never receive its
        /// exceptions. A tier value of 3 is read rather than written by ProcNBRegistryValues.
        /// </summary>
        public async void SaveDualForceOnConfig(NetworkDualForceInfo config)
        {
            _dualForceSavedConfig = config;
            await ProcNBRegistryValues("High", _dualForceSavedConfig.High, RegistryValueKind.DWord);
            await ProcNBRegistryValues("Mid", _dualForceSavedConfig.Medium, RegistryValueKind.DWord);
            await ProcNBRegistryValues("Low", _dualForceSavedConfig.Low, RegistryValueKind.DWord);
            await ProcNBRegistryValues("dualSupported", _dualForceSavedConfig.Supported, RegistryValueKind.DWord);
        }

        /// <summary>
        /// Reads back the four values written by SaveDualForceOnConfig. Each one falls back as
        /// ProcNBReadRegistryValues does: 0 when the key path or value is missing or unreadable, 1
        /// when the path check throws. Each long is cast to int.
        /// </summary>
        public async Task<NetworkDualForceInfo> ReadDualForceOnConfig()
        {
            NetworkDualForceInfo dualForceInfo = default(NetworkDualForceInfo);
            {
                var regHigh = await ProcNBReadRegistryValues("High", RegistryValueKind.DWord);
                dualForceInfo.High = (int)regHigh;

                var regMedium = await ProcNBReadRegistryValues("Mid", RegistryValueKind.DWord);
                dualForceInfo.Medium = (int)regMedium;

                var regLow = await ProcNBReadRegistryValues("Low", RegistryValueKind.DWord);
                dualForceInfo.Low = (int)regLow;

                var regSupported = await ProcNBReadRegistryValues("dualSupported", RegistryValueKind.DWord);
                dualForceInfo.Supported = (int)regSupported;
            }
            return dualForceInfo;
        }

        /// <summary>
        /// Raises the tooltip analytics, records a connected state if there is one, and republishes
        /// the prioritization item.
        /// </summary>
        private void DualForceTipButtonClick(string obj)
        {
            string trackID = Guid.NewGuid().ToString();
            if (IsNetworkConnected()) { _networkConnectStatus = true; }
            _analyticsService.SetCustomDimension(trackID, 19, "NetworkBooster", false);
            _analyticsService.SetCustomDimension(trackID, 0, "/networkbooster_prioritization-Custom", false);
            _analyticsService.TrackEvent(trackID, "Tooltips", "Clicked", "< Tooltip name >=Dual Force", 0);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={trackID}, Category=Tooltips, Action=Clicked");
            NetworkBoosterControlEvent<ObservableCollection<PrioritizationDualForceMenuItem>>
                .Instance.Publish(PrioritizationDualForceCollection);
        }
        private void DualForceTipCloseButtonClick(string obj)
        {
            string trackID = Guid.NewGuid().ToString();
            _analyticsService.SetCustomDimension(trackID, 19, "NetworkBooster", false);
            _analyticsService.SetCustomDimension(trackID, 0, "/networkbooster_prioritization-Custom", false);
            _analyticsService.TrackEvent(trackID, "CustomError", "Clicked", "< Tooltip name >=Dual Force", 0);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={trackID}, Category=CustomError, Action=Clicked");
            NetworkBoosterControlEvent<ObservableCollection<PrioritizationDualForceMenuItem>>
                .Instance.Publish(PrioritizationDualForceCollection);
        }
        /// <summary>
        /// Odd-numbered clicks report Displayed and even ones Clicked: the first click makes the
        /// counter 1 and reports Displayed, the second makes it 2 and reports Clicked.
        /// </summary>
        private void DualForceWarningButtonClick(string obj)
        {
            string trackID = Guid.NewGuid().ToString();
            _popUpClickCount++;
            if ((_popUpClickCount % 2) == 0)
            {
                _analyticsService.SetCustomDimension(trackID, 19, "NetworkBooster", false);
                _analyticsService.TrackEvent(trackID, "CustomError", "Clicked", "< name >=Connect Ethernet Cable to enable Dual Force", 0);
                VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"DualForceWarningButtonClick: Action = Clicked");
            }
            else
            {
                _analyticsService.SetCustomDimension(trackID, 19, "NetworkBooster", false);
                _analyticsService.TrackEvent(trackID, "CustomError", "Displayed", "< name >=Connect Ethernet Cable to enable Dual Force", 0);
                VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"DualForceWarningButtonClick: Action = Displayed");
            }

            NetworkBoosterControlEvent<ObservableCollection<PrioritizationDualForceMenuItem>>
                .Instance.Publish(PrioritizationDualForceCollection);
        }
        /// <summary>
        /// Only republishes the prioritization dual force item.
        /// </summary>
        private void DualForceWarningCloseButtonClick(string obj)
        {
            NetworkBoosterControlEvent<ObservableCollection<PrioritizationDualForceMenuItem>>
                .Instance.Publish(PrioritizationDualForceCollection);
        }

        /// <summary>
        /// Same null and two-adapter gate as the settings collection. The item is visible only in
        /// Custom. There it is enabled when dual force is on with a code outside the four error
        /// states, or off with NotSupported.
        /// </summary>
        public ObservableCollection<PrioritizationDualForceMenuItem> PrioritizationDualForceCollection
        {
            get
            {
                if (_dualForceInfoList != null)
                {
                    if (_adapterList.Count >= 2)
                    {
                        NetworkDualForceInfo dualForceInfo = _dualForceInfoList[0];
                        bool menuEnabled = false;
                        bool menuVisibility = false;
                        bool isNetworkConnected = false;
                        DualForceState dfState;

                        if ((int)_boosterMode == (int)BoosterMode.Custom)
                        {
                            menuVisibility = true;
                            DualForceFeature feature = (DualForceFeature)dualForceInfo.Supported;
                            if (_dualForceState)
                            {
                                switch (feature)
                                {
                                    case DualForceFeature.NicErrored:
                                    case DualForceFeature.NicNotLinked:
                                    case DualForceFeature.WiFiErrored:
                                    case DualForceFeature.WiFiNotLinked:
                                        break;
                                    default:
                                        {
                                            menuEnabled = true;
                                            break;
                                        }
                                }
                            }
                            else
                            {
                                if (feature == DualForceFeature.NotSupported)
                                {
                                    menuEnabled = true;
                                }
                            }
                            // Also publishes NetworkBoosterEvent. Only a disconnect is written to
                            // _networkConnectStatus here; a connected state is written only by
                            // DualForceTipButtonClick.
                            isNetworkConnected = IsNetworkConnected();
                            if (isNetworkConnected == false) { _networkConnectStatus = isNetworkConnected; }
                            // The warning tooltip button is enabled while not every adapter is
                            // connected.
                            _dualNoConnectionWarning = NoDualForceConnection();
                        }

                        // dfState is the enum form of _dualForceState.
                        if (_dualForceState)
                        {
                            dfState = DualForceState.ON;
                        }
                        else
                        {
                            dfState = DualForceState.OFF;
                        }
                        var dualForceMenu = new PrioritizationDualForceMenuItem
                        {
                            InfoTooltip = new TooltipControlViewModel(
                                Properties.Resources.Text_Dual_Force_Description,
                                PopMsgType.Normal, null, "", "", ""),
                            WarningTooltip = new TooltipControlViewModel(
                                Properties.Resources.Text_Dual_Force_TroubleShoot,
                                PopMsgType.Normal, null, "", "", ""),
                            MenuEnabled = menuEnabled,
                            MenuVisibility = menuVisibility,
                            MenuDualForceInfo = dualForceInfo,
                            MenuDualForceState = _dualForceState,
                            MenuDualForceStateQuo = dfState,
                            MenuName = Properties.Resources.Text_Dual_Force,
                            MenuToggleText = Properties.Resources.Text_Off,
                            MenuToggleText2 = Properties.Resources.Text_On,
                            MenuStyle = Application.Current.Resources["PrioritizationDualForceButtonStyle"] as Style,
                            MenuAutomationId = "NetworkboosterCustomDualforceToggle"
            };
                        // Uses the last stored NoDualForceConnection result, so outside Custom the
                        // button keeps the value from the last Custom read.
                        dualForceMenu.WarningTooltip.TipButton.MenuEnabled = _dualNoConnectionWarning;
                        dualForceMenu.WarningTooltip.InfoPopup.MenuImage = "/IXVEVO.Omen.NetworkBoosterModule;component/Assets/error-yellow.png";
                        dualForceMenu.WarningTooltip.InfoPopup.MenuImagePressed = "/IXVEVO.Omen.NetworkBoosterModule;component/Assets/error-yellow.png";
                        dualForceMenu.WarningTooltip.InfoPopup.MenuEllipseVisibility = false;
                        return new ObservableCollection<PrioritizationDualForceMenuItem>() { dualForceMenu };
                    }
                }
                return null;
            }
        }
        /// <summary>
        /// Reads the property twice when it isn't null, so the builder runs twice. The second pass
        /// sees the _pre* values the first pass updated, so it raises no repeated events, and the
        /// second collection is the one returned.
        /// </summary>
        public ObservableCollection<SettingsDualForceMenuItem> GetSettingsDualForceCollection()
        {
            if (SettingsDualForceCollection != null)
            {
                return SettingsDualForceCollection;
            }
            return null;
        }
        /// <summary>
        /// Same double read for the config collection, which only builds its item twice.
        /// </summary>
        public ObservableCollection<SettingsDualForceConfigMenuItem> GetSettingsDualForceConfigCollection()
        {
            if (SettingsDualForceConfigCollection != null)
            {
                return SettingsDualForceConfigCollection;
            }
            return null;
        }
        /// <summary>
        /// Same gate. The High, Medium and Low toggles show whether each saved tier value is above
        /// 0. The tiers can be edited only in Custom with dual force off and NotSupported. The
        /// warning prompt turns on only in Custom with dual force on and a code outside the four
        /// error states, and its text is always the setting troubleshoot text.
        /// </summary>
        public ObservableCollection<SettingsDualForceConfigMenuItem> SettingsDualForceConfigCollection
        {
            get
            {
                if (_dualForceInfoList != null)
                {
                    if (_adapterList.Count >= 2)
                    {
                        NetworkDualForceInfo dualForceInfo = _dualForceInfoList[0];
                        NetworkBoosterEnums.WarningPrompt warningP = NetworkBoosterEnums.WarningPrompt.OFF;
                        string warningText = Properties.Resources.Text_Dual_Force_Setting_TroubleShoot;
                        bool menuEnabled = false;
                        bool menuDualConfigHigh = _dualForceSavedConfig.High > 0 ? true : false;
                        bool menuDualConfigMedium = _dualForceSavedConfig.Medium > 0 ? true : false;
                        bool menuDualConfigLow = _dualForceSavedConfig.Low > 0 ? true : false;

                        if ((int)_boosterMode == (int)BoosterMode.Custom)
                        {
                            DualForceFeature feature = (DualForceFeature)dualForceInfo.Supported;
                            if (_dualForceState)
                            {
                                switch (feature)
                                {
                                    case DualForceFeature.NicErrored:
                                    case DualForceFeature.NicNotLinked:
                                    case DualForceFeature.WiFiErrored:
                                    case DualForceFeature.WiFiNotLinked:
                                        break;
                                    default:
                                        {
                                            warningP = NetworkBoosterEnums.WarningPrompt.ON;
                                            break;
                                        }
                                }
                            }
                            else
                            {
                                switch (feature)
                                {
                                    case DualForceFeature.NotSupported:
                                        {
                                            menuEnabled = true;
                                            break;
                                        }
                                }
                            }
                        }

                        var dualForceConfigMenu = new SettingsDualForceConfigMenuItem
                        {
                            MenuStyle = Application.Current.Resources["SettingsDualForceConfigButtonStyle"] as Style,
                            MenuName = Properties.Resources.Text_Dual_Force_Settings,
                            MenuEnabled = menuEnabled,
                            MenuDualForceInfo = dualForceInfo,
                            MenuText1 = Properties.Resources.Text_High,
                            MenuText2 = Properties.Resources.Text_Medium,
                            MenuText3 = Properties.Resources.Text_Low,
                            MenuAutomationId1 = "NetworkboosterSettingsDualforcesettingsHighToggle",
                            MenuAutomationId2 = "NetworkboosterSettingsDualforcesettingsMediumToggle",
                            MenuAutomationId3 = "NetworkboosterSettingsDualforcesettingsLowToggle",
                            MenuDualConfigHigh = menuDualConfigHigh,
                            MenuDualConfigMedium = menuDualConfigMedium,
                            MenuDualConfigLow = menuDualConfigLow,
                            MenuWarningText = warningText,
                            MenuWarningVisibility = warningP,
                            MenuImage = "/IXVEVO.Omen.NetworkBoosterModule;component/Assets/error-yellow.png"
                        };
                        return new ObservableCollection<SettingsDualForceConfigMenuItem>() { dualForceConfigMenu };
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Applies a priority or block change to selectedItem, but only if that app is in
        /// modifiedTable, meaning it was selected through a click or enter handler first. Being
        /// async void, it returns to its caller before the service replies.
        /// </summary>
        public async void KeepAppListUpdate(NetworkBoosterEnums.AppInfoCategory category, int value)
        {
            if (modifiedTable.ContainsKey(selectedItem.AppName))
            {
                string trackID = Guid.NewGuid().ToString();
                _analyticsService.SetCustomDimension(trackID, 19, "NetworkBooster", false);
                bool result;
                switch (category)
                {
                    case NetworkBoosterEnums.AppInfoCategory.Prioirty:
                        {
                            result = false;
                            _analyticsService.SetCustomDimension(trackID, 0, "/networkbooster_prioritization-Custom", false);
                            _analyticsService.SetCustomDimension(trackID, 66, selectedItem.AppName, false);
                            // Value 0 maps to Low, 1 to High and any other value to Medium.
                            if (value == 0)
                            {
                                _analyticsService.TrackEvent(trackID, "NetworkBooster", "ChangePriority", "<change to value>LOW", 0);
                                VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={trackID}, Category=NetworkBooster, Action=ChangePriority");
                                result = await NetworkBoosterHSAClient.SetAppPriority(selectedItem, NetworkBoosterEnums.Priority.Low);
                            }
                            else if (value == 1)
                            {
                                _analyticsService.TrackEvent(trackID, "NetworkBooster", "ChangePriority", "<change to value>HIGH", 0);
                                VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={trackID}, Category=NetworkBooster, Action=ChangePriority");
                                result = await NetworkBoosterHSAClient.SetAppPriority(selectedItem, NetworkBoosterEnums.Priority.High);
                            }
                            else
                            {
                                _analyticsService.TrackEvent(trackID, "NetworkBooster", "ChangePriority", "<change to value>MEDIUM", 0);
                                VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={trackID}, Category=NetworkBooster, Action=ChangePriority");
                                result = await NetworkBoosterHSAClient.SetAppPriority(selectedItem, NetworkBoosterEnums.Priority.Medium);
                            }
                            // A confirmed priority change resumes the app list refresh and raises
                            // the app rating condition.
                            if (result == true)
                            {
                                _appUpdating = true;
                                AppRatingConditionMetEvent.Instance.Publish(AppRatingConditionType.Service);
                            }
                            break;
                        }
                    case NetworkBoosterEnums.AppInfoCategory.Block:
                        {
                            _analyticsService.SetCustomDimension(trackID, 0, "/networkbooster_prioritization-Custom", false);
                            _analyticsService.SetCustomDimension(trackID, 66, selectedItem.AppName, false);
                            // Value 0 unblocks; any other value blocks.
                            if (value == 0)
                            {
                                _analyticsService.TrackEvent(trackID, "NetworkBooster", "Block", "<change to value>No", 0);
                                VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={trackID}, Category=NetworkBooster, Action=Block");
                                result = await NetworkBoosterHSAClient.SetAppBlock(selectedItem, false);
                            }
                            else
                            {
                                _analyticsService.TrackEvent(trackID, "NetworkBooster", "Block", "<change to value>Yes", 0);
                                VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={trackID}, Category=NetworkBooster, Action=Block");
                                result = await NetworkBoosterHSAClient.SetAppBlock(selectedItem, true);
                            }
                            // A confirmed block change is stored in blockApps so that later loop
                            // passes show it even if the fetched list still has the old state.
                            // Convert.ToBoolean maps 0 to false and any other value to true.
                            if (result == true)
                            {
                                lock (blockAppsLock)
                                {
                                    if (blockApps.ContainsKey(selectedItem.AppName))
                                    {
                                        blockApps[selectedItem.AppName] = (Convert.ToBoolean(value));
                                    }
                                    else
                                    {
                                        blockApps.Add(selectedItem.AppName, Convert.ToBoolean(value));
                                    }
                                }
                                _appUpdating = true;
                            }
                            break;
                        }
                }

            }
        }

        /// <summary>
        /// Copies an app item's name, path, speeds, order and selected priority into a new AppInfo,
        /// so _app.ComboPriority must be set. With bBlockRevert the block flag is the opposite of
        /// ItemBlk: ItemBlk 1 gives AppBlock false.
        /// </summary>
        public static AppInfo SetSelectedItem(AppItem _app, bool bBlockRevert)
        {
            AppInfo selectedItem = new AppInfo();
            selectedItem.AppName = _app.MenuAppName;
            selectedItem.AppIcon = _app.MenuAppExePath;
            selectedItem.DownloadSpeed = _app.Download;
            selectedItem.UploadSpeed = _app.Upload;
            selectedItem.AppOrder = _app.MenuAppOrder;
            selectedItem.AppPriority = _app.ComboPriority.PriorityMenuData;
            if (bBlockRevert)
            {
                selectedItem.AppBlock = !Convert.ToBoolean(_app.ItemBlk);
            }
            else
            {
                selectedItem.AppBlock = Convert.ToBoolean(_app.ItemBlk);
            }
            return selectedItem;
        }


        /// <summary>
        /// Pauses the loop's refresh, highlights the item named input, restyles the rest and marks
        /// the app in modifiedTable. It then publishes the selection's block flag as 1 or 0, which,
        /// since bBlockRevert is true, is the inverse of the item's current ItemBlk. If no name
        /// matches, the previous selection's flag is published.
        /// </summary>
        public void MouseCLickDowntemAction(string input)
        {
            _appUpdating = false;
            if (_observeAppCollection.Count != 0)
            {
                _tempAppCollection.Clear();
            }
            foreach (AppItem _getApp in _observeAppCollection)
            {
                if (input.Equals(_getApp.MenuAppName))
                {
                    selectedItem = SetSelectedItem(_getApp, true);
                    _getApp.AppItemStyle = Application.Current.Resources["AppBackgroundStyle_Selected"] as Style;
                    _getApp.AppItemFGStyle = Application.Current.Resources["LabelTextStyleV2_Selected"] as Style;
                    // Removing and re-adding leaves one true entry, the same as a fresh Add.
                    if (modifiedTable.ContainsKey(_getApp.MenuAppName))
                    {
                        modifiedTable.Remove(_getApp.MenuAppName);
                        modifiedTable.Add(_getApp.MenuAppName, true);
                    }
                    else
                    {
                        modifiedTable.Add(_getApp.MenuAppName, true);
                    }
                }
                else if (!input.Equals(_getApp.MenuAppName))
                {
                    _getApp.AppItemStyle = Application.Current.Resources["AppBackgroundStyle_NonSelected"] as Style;
                    _getApp.AppItemFGStyle = Application.Current.Resources["LabelTextStyleV2"] as Style;
                }
                _tempAppCollection.Add(_getApp);
            }

            NetworkBoosterControlEvent<uint>.Instance.Publish(
            Convert.ToUInt32(selectedItem.AppBlock));
        }
        /// <summary>
        /// Mouse up on a priority combo keeps the refresh paused.
        /// </summary>
        public void MouseClickUpComboBoxItemAction(string input)
        {
            _appUpdating = false;
        }
        /// <summary>
        /// A click on the item's panel resumes the refresh.
        /// </summary>
        public void MouseClickDownStaclPanelItemAction(string input)
        {
            _appUpdating = true;
        }
        /// <summary>
        /// Resumes the refresh, moves the highlight to the app named input without marking it in
        /// modifiedTable, and republishes the observed collection so the new styles are shown.
        /// </summary>
        public void MouseEnterStackpanelItemAction(string input)
        {
            _appUpdating = true;
            foreach (AppItem _getApp in _observeAppCollection)
            {
                if (input.Equals(_getApp.MenuAppName))
                {
                    selectedItem = SetSelectedItem(_getApp, false);
                    _getApp.AppItemStyle = Application.Current.Resources["AppBackgroundStyle_Selected"] as Style;
                    _getApp.AppItemFGStyle = Application.Current.Resources["LabelTextStyleV2_Selected"] as Style;
                }
                else if (!input.Equals(_getApp.MenuAppName))
                {
                    _getApp.AppItemStyle = Application.Current.Resources["AppBackgroundStyle_NonSelected"] as Style;
                    _getApp.AppItemFGStyle = Application.Current.Resources["LabelTextStyleV2"] as Style;
                }

            }
            NetworkBoosterControlEvent<ObservableCollection<AppItem>>
                .Instance.Publish(_observeAppCollection);
        }
        /// <summary>
        /// Pauses the refresh, highlights the app and publishes its current combo priority. count
        /// is raised to at most 1, which makes the next non-Custom MouseEnterAction clear
        /// previousSelectedItem's highlight.
        /// </summary>
        public void MouseSelectChangeComboboxAction(string input)
        {
            _appUpdating = false;
            if (_observeAppCollection.Count != 0)
            {
                _tempAppCollection.Clear();
            }
            foreach (AppItem _getApp in _observeAppCollection)
            {
                if (input.Equals(_getApp.MenuAppName))
                {
                    selectedItem = SetSelectedItem(_getApp, false);
                    _getApp.AppItemStyle = Application.Current.Resources["AppBackgroundStyle_Selected"] as Style;
                    _getApp.AppItemFGStyle = Application.Current.Resources["LabelTextStyleV2_Selected"] as Style;
                    if (count < 1)
                    {
                        count++;
                    }

                }
                else if (!input.Equals(_getApp.MenuAppName))
                {
                    _getApp.AppItemStyle = Application.Current.Resources["AppBackgroundStyle_NonSelected"] as Style;
                    _getApp.AppItemFGStyle = Application.Current.Resources["LabelTextStyleV2"] as Style;

                }
                _tempAppCollection.Add(_getApp);
            }


            NetworkBoosterControlEvent<NetworkBoosterEnums.Priority>.Instance.Publish(
            selectedItem.AppPriority);
        }
        /// <summary>
        /// Command wired in every mode, with three behaviours. Custom without dual force highlights
        /// and marks the app, publishes nothing and leaves the refresh paused. Custom with dual
        /// force keeps the refresh running, marks the app, remembers it and republishes the
        /// observed collection. Other modes move the highlight and publish the refilled
        /// _tempAppCollection.
        /// </summary>
        public void MouseEnterAction(string input)
        {
            _appUpdating = true;
            if ((int)_boosterMode == (int)BoosterMode.Custom)
            {
                if (_dualForceState == false)
                {
                    if (_observeAppCollection.Count != 0)
                    {
                        _tempAppCollection.Clear();
                    }
                    foreach (AppItem _getApp in _observeAppCollection)
                    {
                        if (input.Equals(_getApp.MenuAppName))
                        {
                            selectedItem = SetSelectedItem(_getApp, false);
                            _getApp.AppItemStyle = Application.Current.Resources["AppBackgroundStyle_Selected"] as Style;
                            _getApp.AppItemFGStyle = Application.Current.Resources["LabelTextStyleV2_Selected"] as Style;
                            if (modifiedTable.ContainsKey(_getApp.MenuAppName))
                            {
                                modifiedTable.Remove(_getApp.MenuAppName);
                                modifiedTable.Add(_getApp.MenuAppName, true);
                            }
                            else
                            {
                                modifiedTable.Add(_getApp.MenuAppName, true);
                            }
                        }
                        else if (!input.Equals(_getApp.MenuAppName))
                        {
                            _getApp.AppItemStyle = Application.Current.Resources["AppBackgroundStyle_NonSelected"] as Style;
                            _getApp.AppItemFGStyle = Application.Current.Resources["LabelTextStyleV2"] as Style;
                        }

                    }
                    // _appUpdating was set true on entry; this branch ends with it false.
                    _appUpdating = false;
                }
                else
                {
                    _appUpdating = true;
                    _tempAppCollection.Clear();
                    foreach (AppItem _getApp in _observeAppCollection)
                    {
                        if (input.Equals(_getApp.MenuAppName))
                        {
                            selectedItem = SetSelectedItem(_getApp, false);
                            _getApp.AppItemStyle = Application.Current.Resources["AppBackgroundStyle_Selected"] as Style;
                            // In this branch the selected item gets the selected background but
                            // keeps the regular label style.
                            _getApp.AppItemFGStyle = Application.Current.Resources["LabelTextStyleV2"] as Style;
                            if (modifiedTable.ContainsKey(_getApp.MenuAppName))
                            {
                                modifiedTable.Remove(_getApp.MenuAppName);
                                modifiedTable.Add(_getApp.MenuAppName, true);
                            }
                            else
                            {
                                modifiedTable.Add(_getApp.MenuAppName, true);
                            }
                            previousSelectedItem = _getApp;
                        }
                        else if (!input.Equals(_getApp.MenuAppName))
                        {
                            _getApp.AppItemStyle = Application.Current.Resources["AppBackgroundStyle_NonSelected"] as Style;
                            _getApp.AppItemFGStyle = Application.Current.Resources["LabelTextStyleV2"] as Style;
                        }
                    }
                    NetworkBoosterControlEvent<ObservableCollection<AppItem>>
                        .Instance.Publish(_observeAppCollection);
                }
            }
            else
            {
                _tempAppCollection.Clear();
                foreach (AppItem _getApp in _observeAppCollection)
                {
                    if (input.Equals(_getApp.MenuAppName))
                    {
                        selectedItem = SetSelectedItem(_getApp, false);
                        // count is zeroed at the end of this branch, and elsewhere only
                        // MouseSelectChangeComboboxAction raises it. So this first path runs on
                        // most calls, and the second runs when that handler has fired since the
                        // last call and a previous item exists; the second path then clears the
                        // old item's styles explicitly.
                        if (count < 1 || previousSelectedItem == null)
                        {
                            _getApp.AppItemStyle = Application.Current.Resources["AppBackgroundStyle_Selected"] as Style;
                            _getApp.AppItemFGStyle = Application.Current.Resources["LabelTextStyleV2_Selected"] as Style;
                            previousSelectedItem = _getApp;
                            count++;
                        }
                        else
                        {
                            _getApp.AppItemStyle = Application.Current.Resources["AppBackgroundStyle_Selected"] as Style;
                            _getApp.AppItemFGStyle = Application.Current.Resources["LabelTextStyleV2_Selected"] as Style;
                            previousSelectedItem.AppItemStyle = Application.Current.Resources["AppBackgroundStyle_NonSelected"] as Style;
                            previousSelectedItem.AppItemFGStyle = Application.Current.Resources["LabelTextStyleV2"] as Style;
                            previousSelectedItem = _getApp;
                        }
                        _tempAppCollection.Add(_getApp);
                    }
                    else if (!input.Equals(_getApp.MenuAppName))
                    {
                        _getApp.AppItemStyle = Application.Current.Resources["AppBackgroundStyle_NonSelected"] as Style;
                        _getApp.AppItemFGStyle = Application.Current.Resources["LabelTextStyleV2"] as Style;
                        _tempAppCollection.Add(_getApp);
                    }
                }
                // Reset so that the next call takes the first path unless the combo handler raises
                // count again.
                count = 0;
                NetworkBoosterControlEvent<ObservableCollection<AppItem>>
                    .Instance.Publish(_tempAppCollection);
            }
        }
        /// <summary>
        /// Replaces each name found in the map with its display name, and replaces the same text
        /// inside that app's icon path. Apps not in the map are unchanged; appList must not be
        /// null.
        /// </summary>
        private static void MapSpecialAppName(List<AppInfo> appList)
        {
            ReadOnlyDictionary<string, string> map = new ReadOnlyDictionary<string, string>(new Dictionary<string, string>()
            {
                {"WWAHost","NETFLIX" },
                {"￥ﾓﾔ￥ﾓﾩ￥ﾓﾔ￥ﾓﾩ","哔哩哔哩" },
            });
            foreach (var info in appList)
            {
                if (map.ContainsKey(info.AppName))
                {
                    info.AppIcon = info.AppIcon.Replace(info.AppName, map[info.AppName]);
                    info.AppName = map[info.AppName];
                }
            }
        }
        /// <summary>
        /// Builds one row from an app. The visibility arguments are the strings "Visible" or
        /// "Collapsed", and speeds are shown as the raw number plus the unit. appIndex is appended
        /// to every automation id so each row's controls get their own ids.
        /// </summary>
        public static AppItem CreateAppItem(
            AppInfo item,
            string unit,
            NetworkBoosterEnums.BlockPriority block,
            string isShow,
            string isAppSliderShow,
            string isOFFMode,
            string isModeShow,
            string isBlockShow,
            string isComboBlockShow,
            Style blockStyle, Style comboPriorityStyle, Style comboBlockPriorityStyle, Style appItemStyle, Style appItemFGStyle, int appIndex)
        {
            var appListItem = new AppItem()
            {
                MenuAppExePath = item.AppIcon,
                MenuAppIconPath = item.AppIcon,
                MenuAppName = item.AppName,
                MenuDisplayName = item.AppName,
                MenuDownloadSpeed = (item.DownloadSpeed) + " " + unit,
                MenuUploadSpeed = (item.UploadSpeed) + " " + unit,
                ComboBlockPriority = block,
                ItemBlk = Convert.ToUInt32(item.AppBlock),
                IsShow = isShow,
                IsAppSliderShow = isAppSliderShow,
                IsOFFMode = isOFFMode,
                IsModeShow = isModeShow,
                IsBlockShow = isBlockShow,
                IsComboBlockShow = isComboBlockShow,
                MenuAppOrder = item.AppOrder,
                BlockStyle = blockStyle,
                ComboPriorityStyle = comboPriorityStyle,
                ComboBlockPriorityStyle = comboBlockPriorityStyle,
                MenuData = item.AppName,
                AppItemStyle = appItemStyle,
                AppItemFGStyle = appItemFGStyle,
                PriorityMenuAutomationId = "NetworkboosterAppPriorityDropdownlist" + appIndex.ToString(),
                BlockMenuAutomationId = "NetworkboosterAppBlockToggle" + appIndex.ToString(),
                AppNameMenuAutomationId = "NetworkboosterAppName" + appIndex.ToString(),
                DownloadMenuAutomationId = "NetworkboosterAppDownload" + appIndex.ToString(),
                UploadMenuAutomationId = "NetworkboosterAppUpload" + appIndex.ToString(),

                PriorityMenuItemsSource = new ObservableCollection<IMenuItem>()
                {
                    new PriorityComboBoxItemMenuItem
                    {
                        MenuName = Properties.Resources.Text_Low,
                        PriorityMenuData = NetworkBoosterEnums.Priority.Low,
                        MenuAutomationId = "NetworkboosterAppPriorityDropdownlistLow" + appIndex.ToString()
                    },
                    new PriorityComboBoxItemMenuItem
                    {
                        MenuName = Properties.Resources.Text_High,
                        PriorityMenuData = NetworkBoosterEnums.Priority.High,
                        MenuAutomationId = "NetworkboosterAppPriorityDropdownlistHigh" + appIndex.ToString()
                    },
                    new PriorityComboBoxItemMenuItem
                    {
                        MenuName = Properties.Resources.Text_Medium,
                        PriorityMenuData = NetworkBoosterEnums.Priority.Medium,
                        MenuAutomationId = "NetworkboosterAppPriorityDropdownlistMedium" + appIndex.ToString()
                    }
                }
            };
            // The priority choices are listed Low, High, Medium. The one whose Priority equals the
            // app's becomes ComboPriority; if none matches, ComboPriority stays unset.
            foreach (var pItem in appListItem.PriorityMenuItemsSource)
            {
                if (((PriorityComboBoxItemMenuItem)pItem).PriorityMenuData == item.AppPriority)
                {
                    appListItem.ComboPriority = (PriorityComboBoxItemMenuItem)pItem;
                }
            }
            return appListItem;
        }
        /// <summary>
        /// Builds a fresh row for every app in _appList, numbered from 1, with layout and commands
        /// chosen by the mode. Off and Auto rows carry only the enter command. Custom rows without
        /// dual force get every mouse command and an enabled block slider; Custom rows with dual
        /// force get a disabled slider and the non-selected look. A mode number outside these three
        /// adds no row but still advances the index.
        /// </summary>
        public ObservableCollection<AppItem> NetworkApplicationColleciton
        {
            get
            {
                ObservableCollection<AppItem> appListCollection = new ObservableCollection<AppItem>();

                int index = 1;
                foreach (AppInfo item in _appList)
                {
                    Style bgStyle = Application.Current.Resources["AppBackgroundStyle_NonSelected"] as Style;
                    Style fgStyle = Application.Current.Resources["LabelTextStyleV2"] as Style;
                    // The selected app's row gets the selected styles, so the highlight survives
                    // each rebuild.
                    if (selectedItem.AppName == item.AppName)
                    {
                        bgStyle = Application.Current.Resources["AppBackgroundStyle_Selected"] as Style;
                        fgStyle = Application.Current.Resources["LabelTextStyleV2_Selected"] as Style;
                    }
                    if ((int)_boosterMode == (int)BoosterMode.Off)
                    {
                        var appListItem = CreateAppItem(
                        item,
                        Properties.Resources.Text_Kbps_Units,
                        NetworkBoosterEnums.BlockPriority.Blocked,
                        "Collapsed", "Collapsed", "Visible", "Visible", "Collapsed", "Collapsed",
                        Application.Current.Resources["BlockOtherModeTextblockStyle"] as Style,
                        Application.Current.Resources["ComboBoxFlatStyle"] as Style,
                        Application.Current.Resources["ComboBoxFlatStyle"] as Style, bgStyle, fgStyle, index);

                        appListItem.MenuCommand = new DelegateCommand<string>(this.MouseEnterAction);
                        appListCollection.Add(appListItem);
                    }
                    else if ((int)_boosterMode == (int)BoosterMode.Custom)
                    {
                        // In Custom without dual force, the block combo is shown only for apps
                        // that are blocked.
                        string disableSwitch = "Collapsed";
                        if (item.AppBlock == true)
                        {
                            disableSwitch = "Visible";
                        }
                        else { disableSwitch = "Collapsed"; }
                        if (_dualForceState == true)
                        {
                            // With dual force on, blocked and unblocked rows differ only in which
                            // parts are shown and in the block text style.
                            if (item.AppBlock == true)
                            {
                                var appListItem = CreateAppItem(
                                item,
                                Properties.Resources.Text_Kbps_Units,
                                NetworkBoosterEnums.BlockPriority.Blocked,
                                "Collapsed", "Visible",
                                "Collapsed", "Collapsed", "Visible", "Visible",
                                Application.Current.Resources["BlockDualForceModeTextblockStyle"] as Style,
                                Application.Current.Resources["ComboBoxAutoModeStyle"] as Style,
                                Application.Current.Resources["ComboBoxAutoModeStyle"] as Style,
                                Application.Current.Resources["AppBackgroundStyle_NonSelected"] as Style,
                                Application.Current.Resources["LabelTextStyleV2"] as Style, index);

                                appListItem.IsAppBlockSliderEnable = "False";
                                appListItem.IsBlockSliderActivate = "False";
                                appListItem.SliderBlockStyle = Application.Current.Resources["CustomButtonNonDualForceSliderStyle"] as Style;
                                appListItem.MenuCommand = new DelegateCommand<string>(this.MouseEnterAction);
                                appListCollection.Add(appListItem);
                            }
                            else
                            {
                                var appListItem = CreateAppItem(
                                    item,
                                    Properties.Resources.Text_Kbps_Units,
                                    NetworkBoosterEnums.BlockPriority.Blocked,
                                    "Visible", "Visible",
                                    "Visible", "Collapsed", "Collapsed", "Collapsed",
                                    Application.Current.Resources["BlockOtherModeTextblockStyle"] as Style,
                                    Application.Current.Resources["ComboBoxAutoModeStyle"] as Style,
                                    Application.Current.Resources["ComboBoxAutoModeStyle"] as Style,
                                    Application.Current.Resources["AppBackgroundStyle_NonSelected"] as Style,
                                    Application.Current.Resources["LabelTextStyleV2"] as Style, index);
                                appListItem.SliderBlockStyle = Application.Current.Resources["CustomButtonNonDualForceSliderStyle"] as Style;
                                appListItem.IsAppBlockSliderEnable = "False";
                                appListItem.IsBlockSliderActivate = "False";
                                appListItem.MenuCommand = new DelegateCommand<string>(this.MouseEnterAction);
                                appListCollection.Add(appListItem);
                            }
                        }
                        else
                        {
                            var appListItem = CreateAppItem(
                                item,
                                Properties.Resources.Text_Kbps_Units,
                                NetworkBoosterEnums.BlockPriority.Blocked,
                                "Visible", "Visible",
                                "Collapsed", "Collapsed", "Collapsed", disableSwitch,
                                Application.Current.Resources["BlockOffModOfTextblockStyle"] as Style,
                                Application.Current.Resources["ComboBoxFlatStyle"] as Style,
                                Application.Current.Resources["ComboBoxBlockFlatStyle"] as Style,
                                bgStyle, fgStyle, index);
                            appListItem.SliderBlockStyle = Application.Current.Resources["CustomButtonSliderStyle"] as Style;
                            appListItem.IsAppBlockSliderEnable = "True";
                            appListItem.IsBlockSliderActivate = "True";
                            appListItem.MenuCommand = new DelegateCommand<string>(this.MouseEnterAction);
                            appListItem.MenuComboSelecedChangeCommand = new DelegateCommand<string>(this.MouseSelectChangeComboboxAction);
                            appListItem.MenuClickDownCommand = new DelegateCommand<string>(this.MouseCLickDowntemAction);
                            appListItem.MenuStackpanelClickDownCommand = new DelegateCommand<string>(this.MouseClickDownStaclPanelItemAction);

                            appListItem.MenuMouseEnterCommand = new DelegateCommand<string>(this.MouseEnterStackpanelItemAction);
                            appListItem.MenuMouseUpCommand = new DelegateCommand<string>(this.MouseClickUpComboBoxItemAction);
                            appListCollection.Add(appListItem);
                        }
                    }
                    else if ((int)_boosterMode == (int)BoosterMode.Auto)
                    {
                        var appListItem = CreateAppItem(
                            item,
                            Properties.Resources.Text_Kbps_Units,
                            NetworkBoosterEnums.BlockPriority.Blocked,
                            "Visible", "Collapsed", "Visible", "Collapsed", "Collapsed", "Collapsed",
                            Application.Current.Resources["BlockOffModeTextblockStyle"] as Style,
                            Application.Current.Resources["ComboBoxAutoModeStyle"] as Style,
                            Application.Current.Resources["ComboBoxAutoModeStyle"] as Style, bgStyle, fgStyle, index);

                        appListItem.MenuCommand = new DelegateCommand<string>(this.MouseEnterAction);
                        if (selectedItem.AppName == item.AppName)
                        {
                            appListItem.AppItemStyle = Application.Current.Resources["AppBackgroundStyle_Selected"] as Style;
                            appListItem.AppItemFGStyle = Application.Current.Resources["LabelTextStyleV2_Selected"] as Style;
                        }
                        appListCollection.Add(appListItem);
                    }
                    index++;
                }
                return appListCollection;
            }
        }

        /// <summary>
        /// Only clears the flag. The loop ends after its current pass and sleep, then sends
        /// FuncType 0 on the pipe.
        /// </summary>
        public void StopMonitor()
        {
            _getStarted = false;
        }

        /// <summary>
        /// Starts the loop on a new thread at the lowest priority unless a loop is already flagged
        /// as running.
        /// </summary>
        public void StartMonitor()
        {
            if (_getStarted == false)
            {
                _getStarted = true;
                workingThread = new Thread(NetworkBoosterUpdating);
                workingThread.Priority = ThreadPriority.Lowest;
                workingThread.Start();
            }
        }
        /// <summary>
        /// Sends FuncType 0 on the pipe from a task that nothing awaits, so closing isn't held up
        /// and a failed send isn't observed here.
        /// </summary>
        private void MainWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            var task = Task.Run(async () =>
            {
                await _pipeClient.SendMsgAsync(new PerseusRevMsg()
                {
                    FuncType = 0
                }, PIPE_CONNECT_TIMEOUT);
            });
        }
        /// <summary>
        /// Only SessionUnlock acts: it restarts monitoring, which does nothing while the loop is
        /// still flagged as running. Lock and any other flag value are ignored.
        /// </summary>
        public void UserSessionChangeEventHandler(UserSessionChangeEventObject obj)
        {
            UInt32 flags = (uint)(int)obj.Payload.Flags;
            switch (flags)
            {
                case (uint)AppEnums.SessionStatus.SessionLock:
                    {
                        break;
                    }
                case (uint)AppEnums.SessionStatus.SessionUnlock:
                    {
                        StartMonitor();
                        break;
                    }
            }
        }
        /// <summary>
        /// Initialises the SDK. On success it loads the mode, adapters, dual force state and info
        /// list, seeds the _keep* snapshots the loop compares against, works out
        /// _dualForceSavedConfig and publishes the three dual force collections. On failure it only
        /// logs the code.
        /// </summary>
        private async Task<DualForceInitial> Initialize()
        {
            int err = await NetworkBoosterHSAClient.InitialRealtekSDK();
            DualForceInitial fail_reason = (DualForceInitial)err;
            if (fail_reason == DualForceInitial.Succeed)
            {
                var regMode = await ProcNBReadRegistryValues("Mode", RegistryValueKind.DWord);
                _boosterMode = regMode;
                _adapterList = await NetworkBoosterHSAClient.GetAdapterInfo();
                _dualForceState = await NetworkBoosterHSAClient.GetDualForceState();
                _keepDualForceState = _dualForceState;
                _dualForceInfoList = await NetworkBoosterHSAClient.GetDualForceInfoList();
                _keepDualForceInfoList = _dualForceInfoList;
                if (_dualForceState)
                {
                    LogWriter<NetworkBoosterModel>.log_info($"NetworkBoosterUpdating_DualForce_FirstTime : on", "Initialize");
                    if (_dualForceInfoList != null)
                    {
                        _dualForceSavedConfig = _dualForceInfoList[0];
                        // With dual force on, a nonzero support code in entry 0 means the saved
                        // tiers come from the registry; a code of 0 makes the live entry the saved
                        // config and writes it back. With dual force off, the registry copy is
                        // always used.
                        if (_dualForceSavedConfig.Supported.ToString() != "0")
                        {
                            _dualForceSavedConfig = await ReadDualForceOnConfig();
                        }
                        else
                        {
                            _dualForceSavedConfig = _dualForceInfoList[0];
                            SaveDualForceOnConfig(_dualForceSavedConfig);
                        }
                    }
                }
                else
                {
                    _dualForceSavedConfig = await ReadDualForceOnConfig();
                }
                NetworkBoosterControlEvent<ObservableCollection<PrioritizationDualForceMenuItem>>
                    .Instance.Publish(PrioritizationDualForceCollection);
                NetworkBoosterControlEvent<ObservableCollection<SettingsDualForceMenuItem>>
                    .Instance.Publish(SettingsDualForceCollection);
                NetworkBoosterControlEvent<ObservableCollection<SettingsDualForceConfigMenuItem>>
                    .Instance.Publish(SettingsDualForceConfigCollection);
            }
            else
            {
                LogWriter<NetworkBoosterModel>.log_info(string.Format("error code = {0}", fail_reason), "Initialize");
            }
            return fail_reason;
        }
        /// <summary>
        /// 更新NetworkBooster設定值
        /// </summary>
        private async void NetworkBoosterUpdating()
        {
            // Runs the monitoring loop. It sends FuncType 1 on the pipe, initialises the SDK, then
            // on each pass refreshes data from the service and republishes every collection before
            // sleeping. An init failure publishes the reason and returns without sending FuncType
            // 0. An exception in a pass is logged and stops the loop, after which FuncType 0 is
            // sent; monitoring resumes only when StartMonitor is called again.
            await _pipeClient.SendMsgAsync(new PerseusRevMsg()
            {
                FuncType = 1
            }, PIPE_CONNECT_TIMEOUT);
            DualForceInitial fail_reason = await InitRealtekSDK();
            if (fail_reason != DualForceInitial.Succeed)
            {
                // The failure code is converted to SdkInitFailReason by its number, so the two
                // enums must keep matching values.
                NetworkBoosterControlEvent<NetworkBoosterEnums.SdkInitFailReason>
                    .Instance.Publish((NetworkBoosterEnums.SdkInitFailReason)fail_reason);
                return;
            }
            bool preDaulNoConnection = _dualNoConnectionWarning;
            NetworkBoosterForegroundAppDetect foregroundAppDetect = new NetworkBoosterForegroundAppDetect();
            LogWriter<NetworkBoosterModel>.log_info("Begin update loop", "NetworkBoosterUpdating");
            while (_getStarted)
            {
                try
                {
                    // In Auto mode the foreground window's name is sent on every pass, before the
                    // app list is fetched for the current mode.
                    if ((int)_boosterMode == (int)BoosterMode.Auto)
                    {
                        await NetworkBoosterHSAClient.SetTopProcess(foregroundAppDetect.GetActiveWindowName());
                    }
                    _appList = await NetworkBoosterHSAClient.GetAppList((int)_boosterMode);
                    MapSpecialAppName(_appList);
                    _adapterList = await NetworkBoosterHSAClient.GetAdapterInfo();
                    if (preDaulNoConnection != _dualNoConnectionWarning)
                    {
                        preDaulNoConnection = _dualNoConnectionWarning;
                    }
                    // Skipped while a mouse handler has paused refreshing, so the user's current
                    // rows and highlights stay as they are.
                    if (_appUpdating)
                    {
                        var appList = NetworkApplicationColleciton;
                        _observeAppCollection = appList;


                        lock (blockAppsLock)
                        {
                            // Reconciles pending block changes: an entry the service now agrees
                            // with is dropped, otherwise the row is forced to the pending value.
                            // Example: after the user blocks an app, blockApps holds true while
                            // the fetched row still has ItemBlk 0. The row is shown as 1 until a
                            // pass fetches ItemBlk 1 and removes the entry.
                            if (blockApps.Count > 0)
                            {
                                foreach (AppItem item in _observeAppCollection)
                                {
                                    if (blockApps.ContainsKey(item.MenuAppName))
                                    {
                                        if (blockApps[item.MenuAppName] == Convert.ToBoolean(item.ItemBlk))
                                        {
                                            blockApps.Remove(item.MenuAppName);
                                        }
                                        else
                                        {
                                            item.ItemBlk = Convert.ToUInt16(blockApps[item.MenuAppName]);

                                        }
                                    }
                                }
                            }
                        }

                        NetworkBoosterControlEvent<ObservableCollection<AppItem>>
                            .Instance.Publish(_observeAppCollection);
                    }

                    // The dual force items are republished only when the state, or entry 0's
                    // support code, differs from the last published snapshot. Both lists need an
                    // entry 0; an exception here ends the loop through the catch.
                    _dualForceState = await NetworkBoosterHSAClient.GetDualForceState();
                    if (_dualForceState != _keepDualForceState)
                    {
                        _keepDualForceState = _dualForceState;
                        NetworkBoosterControlEvent<ObservableCollection<PrioritizationDualForceMenuItem>>
                            .Instance.Publish(PrioritizationDualForceCollection);
                        NetworkBoosterControlEvent<ObservableCollection<SettingsDualForceMenuItem>>
                            .Instance.Publish(SettingsDualForceCollection);
                    }
                    _dualForceInfoList = await NetworkBoosterHSAClient.GetDualForceInfoList();
                    if (_dualForceInfoList[0].Supported != _keepDualForceInfoList[0].Supported)
                    {
                        _keepDualForceInfoList = _dualForceInfoList;
                        NetworkBoosterControlEvent<ObservableCollection<PrioritizationDualForceMenuItem>>
                            .Instance.Publish(PrioritizationDualForceCollection);
                    }
                    // Totals, legend, status and settings items are rebuilt and published on every
                    // pass, whether or not anything changed. Their getters also raise
                    // NetworkBoosterEvent and the transition analytics.
                    var tempTotalBandwidth = TotalBandwidthUsageCollection;
                    NetworkBoosterControlEvent<ObservableCollection<TotalBandwidthUsageMenuItem>>
                        .Instance.Publish(tempTotalBandwidth);

                    var legendItem = TotalBandwidthLegendCollection;
                    NetworkBoosterControlEvent<ObservableCollection<TotalBandwidthLegendMenuItem>>
                        .Instance.Publish(legendItem);

                    var statusMenu = SettingsStatusCollection;
                    NetworkBoosterControlEvent<ObservableCollection<SettingsStatusMenuItem>>
                        .Instance.Publish(statusMenu);
                    NetworkBoosterControlEvent<ObservableCollection<SettingsDualForceMenuItem>>
                        .Instance.Publish(SettingsDualForceCollection);
                    NetworkBoosterControlEvent<ObservableCollection<SettingsDualForceConfigMenuItem>>
                        .Instance.Publish(SettingsDualForceConfigCollection);
                    // Blocks whichever thread is running the loop at this point.
                    Thread.Sleep(NetworkBoosterConstants.SleepTime);
                }
                catch (Exception ex)
                {
                    // Clearing the flag ends the loop after a logged failure, so one bad pass
                    // stops monitoring.
                    LogWriter<NetworkBoosterModel>.log_error(ex, "NetworkBoosterUpdating");
                    _getStarted = false;
                }
            }
            await  _pipeClient.SendMsgAsync(new PerseusRevMsg()
            {
                FuncType = 0
            }, PIPE_CONNECT_TIMEOUT);
        }

        /// <summary>
        /// Calls Initialize up to three times in a row, stopping at the first success. It returns
        /// the last result, so three failures return the third failure code.
        /// </summary>
        private async Task<DualForceInitial> InitRealtekSDK()
        {
            DualForceInitial fail_reason = DualForceInitial.Failed;
            int retryInit = 0;
            while (retryInit < 3)
            {
                fail_reason = await Initialize();
                if (fail_reason == DualForceInitial.Succeed)
                {
                    break;
                }
                retryInit = retryInit + 1;
            }
            return fail_reason;
        }
        /// <summary>
        /// Runs the command once per process and caches whether any output line is exactly
        /// "nt_rtf64"; a non-zero exit code caches false. The cache is never cleared, so a later
        /// change is not seen until the process restarts.
        /// </summary>
        private static bool IsDriverInstalled()
        {
            if (_isDriverInstalled.HasValue == false)
            {
                _isDriverInstalled = false;
                // for /f echoes the first space-delimited word of each netcfg output line, which
                // is what the lines are compared against.
                var result = Utility.RunProcess("cmd.exe", "/c @echo off & for /f  %i in ('netcfg /s n') do echo %i");
                if (result.ReturnCode == 0)
                {
                    // Output is split on CRLF only, and the comparison is exact, so a line with
                    // any other text around the word does not match.
                    var bindings = result.ConsoleOutput?.Split(new string[] { "\r\n" }, StringSplitOptions.None);
                    var bindToAdapter = bindings?.FirstOrDefault(s => s == "nt_rtf64");
                    _isDriverInstalled = string.IsNullOrEmpty(bindToAdapter) == false;
                }
            }

            return _isDriverInstalled.Value;
        }

    }
}
