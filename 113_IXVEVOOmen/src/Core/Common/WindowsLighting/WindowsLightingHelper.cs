/*
 * Tracks which supported lighting devices Windows exposes as lamp arrays, and whether Windows' own
 * ambient-lighting control is on for them, and calls the registered callbacks when either changes.
 * A static constructor runs Initialize on the thread pool: it finds the four-zone VHF device ID
 * through WMI, then starts a device watcher that keeps a shared map from device type to device
 * IDs, plus a watcher on the global setting. Each instance maps one lighting type string to a
 * device type and watches that device's setting. Settings are read and written by running reg.exe,
 * and WMI registry events trigger the rereads.
 */
using IXVEVO.Omen.Core.Common.WindowsLighting.Enums;
using IXVEVO.Omen.Core.Common.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Diagnostics;
using System.Security.Principal;
using System.Threading.Tasks;
using System.Text;
using Windows.Devices.Enumeration;
using Windows.Devices.Lights;

namespace IXVEVO.Omen.Core.Common.WindowsLighting
{
    public class WindowsLightingHelper : IDisposable
    {
        /// <summary>
        /// IDs are matched against "VID_XXXX&amp;PID_XXXX", with each value formatted as four
        /// uppercase hex digits; Voco, for example, gives "VID_1A32&amp;PID_0D62".
        /// </summary>
        private static readonly Dictionary<WindowsLightingDeviceType, WindowsLightingDeviceInfo> _supportedDeviceList = new Dictionary<WindowsLightingDeviceType, WindowsLightingDeviceInfo>
        {
            { WindowsLightingDeviceType.FourZone, new WindowsLightingDeviceInfo(WindowsLightingDeviceType.FourZone,  0x0000, 0x0461) }, // VID_0000&PID_0461
            { WindowsLightingDeviceType.Voco,     new WindowsLightingDeviceInfo(WindowsLightingDeviceType.Voco,     0x1A32, 0x0D62) }, // VID_1A32&PID_0D62
            { WindowsLightingDeviceType.Snowball, new WindowsLightingDeviceInfo(WindowsLightingDeviceType.Snowball, 0x5020, 0x0416) }, // VID_5020&PID_0416
            { WindowsLightingDeviceType.MegaDrive,      new WindowsLightingDeviceInfo(WindowsLightingDeviceType.MegaDrive,  0x02B8, 0x03F0) }, // VID_02B8&PID_03F0
            { WindowsLightingDeviceType.DaisyChain,     new WindowsLightingDeviceInfo(WindowsLightingDeviceType.DaisyChain, 0x7375, 0x0416) }, // VID_7375&PID_0416
        };
        /// <summary>
        /// Empty until Initialize finds the four-zone VHF device; while it is empty, another
        /// Initialize call runs the WMI search again.
        /// </summary>
        private static string _deviceID_4zone = string.Empty;
        private static DeviceWatcher _deviceWatcher = null;
        /// <summary>
        /// Null until Initialize runs, and it doubles as the lock object. IsConnected reports false
        /// until Initialize has assigned it.
        /// </summary>
        private static Dictionary<WindowsLightingDeviceType, List<string>> _attachLightingDevices = null;
        /// <summary>
        /// Static and shared by every instance; each device, registry or global change invokes all
        /// entries.
        /// </summary>
        private static readonly List<Action> _callbacks = new List<Action>();
        private readonly WindowsLightingDeviceType _device = WindowsLightingDeviceType.Unknown;

        /// <summary>
        /// Only this field is stopped by Dispose, and CreateRegistryWatcher assigns it once for
        /// each new registry path.
        /// </summary>
        private ManagementEventWatcher _watcherAmbientLightingEnabled = null;
        private static ManagementEventWatcher _watcherAmbientLightingEnabledGlobal = null;
        /// <summary>
        /// Registry paths that already have a watcher, so the same path is not watched twice.
        /// </summary>
        private List<string> _watcherMark = new List<string>();

        private static bool _windowsLightingEnabledGlobal = false;
        private static bool _windowsLightingEnabled = false;
        /// <summary>
        /// Number of this device's attached IDs whose AmbientLightingEnabled value was read as
        /// ending in "1".
        /// </summary>
        private int _windowsLightingDeviceEnableCount = 0;

        private static readonly object _initLock = new object();

        /// <summary>
        /// Initialize runs in the background, so an instance can be built before the device map
        /// exists; IsConnected then reports false and the watcher setup is skipped until later.
        /// </summary>
        static WindowsLightingHelper()
        {
            Task.Run(() => Initialize());
        }

        public bool IsConnected
        {
            get
            {
                if (_attachLightingDevices == null)
                {
                    return false;
                }
                lock (_attachLightingDevices)
                {
                    return _attachLightingDevices.ContainsKey(_device);
                }
            }
        }

        public bool IsWindowsLightingControlEnabled
        {
            get
            {
                // Sets up the watcher lazily for an instance that was built before its device
                // appeared in the map.
                if (_watcherAmbientLightingEnabled == null && _device != WindowsLightingDeviceType.Unknown)
                {
                    CreateRegistryWatcher();
                    UpdateIsWindowsLightingControlEnabled();
                }

                // True only when the device is attached, at least one of its IDs has the setting
                // on, and the global setting is on too.
                return IsConnected && _windowsLightingDeviceEnableCount > 0 && _windowsLightingEnabledGlobal;
            }
        }

        public WindowsLightingHelper(string lightingType, Action callback)
        {
            // Any other type string leaves Unknown, which skips all registry work for this
            // instance.
            _device = WindowsLightingDeviceType.Unknown;
            switch (lightingType)
            {
                case "FourZoneKb":
                    _device = WindowsLightingDeviceType.FourZone;
                    break;

                case "VocoPerKeyRGB":
                    _device = WindowsLightingDeviceType.Voco;
                    break;

                case "MegaDrive":
                    _device = WindowsLightingDeviceType.MegaDrive;
                    break;

                case "Snowball":
                    _device = WindowsLightingDeviceType.Snowball;
                    break;

                case "DaisyChain":
                    _device = WindowsLightingDeviceType.DaisyChain;
                    break;
            }

            // Duplicate delegates are skipped by delegate equality; the callback stays in the
            // static list after Dispose.
            if (callback != null && !_callbacks.Contains(callback))
            {
                _callbacks.Add(callback);
            }

            if (_device != WindowsLightingDeviceType.Unknown)
            {
                CreateRegistryWatcher();
                UpdateIsWindowsLightingControlEnabled();
            }
        }

        public static void Initialize()
        {
            lock (_initLock)
            {
                // A found ID lets GetWindowsLightingDeviceType recognise four-zone lamp arrays
                // whose IDs contain "VHF" but no VID/PID.
                if (string.IsNullOrEmpty(_deviceID_4zone))
                {
                    try
                    {
                        ManagementObjectSearcher searcher = new ManagementObjectSearcher($"SELECT * FROM Win32_PnPEntity WHERE PNPClass = 'HIDClass' AND DeviceID LIKE '%HID\\\\HID_DEVICE_SYSTEM_VHF%'");
                        foreach (ManagementObject obj in searcher.Get())
                        {
                            // A missing or non-array HardwareID becomes an empty list, which
                            // matches nothing.
                            List<string> hwID = obj["HardwareID"] as string[] != null ? (obj["HardwareID"] as string[]).ToList() : new List<string>();
                            if (hwID.Any(s => s.Contains($"VID_{_supportedDeviceList[WindowsLightingDeviceType.FourZone].Vid.ToString("X4")}") &&
                                              s.Contains($"PID_{_supportedDeviceList[WindowsLightingDeviceType.FourZone].Pid.ToString("X4")}")))
                            {
                                _deviceID_4zone = obj["DeviceID"] as string;
                                // If several entries match, the last one wins.
                                _deviceID_4zone = string.IsNullOrEmpty(_deviceID_4zone) ? string.Empty : _deviceID_4zone;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        OMENEventSource.Log.Error($"WindowsLightingHelper Initialize error: {ex.Message}");
                    }
                }

                // The watcher starts after the lookup, so the devices it lists can be matched to the
                // four-zone ID.
                if (_attachLightingDevices == null)
                {
                    _attachLightingDevices = new Dictionary<WindowsLightingDeviceType, List<string>>();
                    // Handlers only fire after Start, and the map is assigned before that, so the
                    // handlers can lock on it.
                    _deviceWatcher = DeviceInformation.CreateWatcher(LampArray.GetDeviceSelector());
                    _deviceWatcher.Added += DeviceWatcher_Added;
                    _deviceWatcher.Removed += DeviceWatcher_Removed;
                    _deviceWatcher.Start();

                    CreateRegistryWatcherForGlobal();
                    UpdateIsWindowsLightingControlEnabledGlobal();
                }
            }
        }

        /// <summary>
        /// Unsupported IDs are only logged; supported ones are appended under their type, and then
        /// every callback runs while the lock is held.
        /// </summary>
        private static void DeviceWatcher_Added(DeviceWatcher sender, DeviceInformation args)
        {
            WindowsLightingDeviceType deviceIdType = GetWindowsLightingDeviceType(args.Id);
            if (deviceIdType == WindowsLightingDeviceType.Unknown)
            {
                OMENEventSource.Log.Info($"Connected OGH not supported Windows Lighting Device: ID = {args.Id}, Name = {args.Name}");
            }
            else
            {
                OMENEventSource.Log.Info($"Connected Windows Lighting Device: ID = {args.Id}, Name = {args.Name}");

                lock (_attachLightingDevices)
                {
                    if (!_attachLightingDevices.ContainsKey(deviceIdType))
                    {
                        _attachLightingDevices.Add(deviceIdType, new List<string> { args.Id });
                    }
                    else
                    {
                        _attachLightingDevices[deviceIdType]?.Add(args.Id);
                    }
                    _callbacks.ForEach(action => action?.Invoke());
                }
            }
        }

        /// <summary>
        /// Returns the first type whose VID/PID text appears in the ID, or Unknown; any exception
        /// is logged and also gives Unknown.
        /// </summary>
        private static WindowsLightingDeviceType GetWindowsLightingDeviceType(string id)
        {
            try
            {
                foreach (KeyValuePair<WindowsLightingDeviceType, WindowsLightingDeviceInfo> entry in _supportedDeviceList)
                {
                    string hwId = $"VID_{entry.Value.Vid.ToString("X4")}&PID_{entry.Value.Pid.ToString("X4")}";
                    if (id.Contains(hwId))
                    {
                        return entry.Key;
                    }

                    // For 4-zone, once Initialize has found its VHF device ID
                    if (id.Contains("VHF") && entry.Key == WindowsLightingDeviceType.FourZone && !string.IsNullOrEmpty(_deviceID_4zone) &&
                        id.ToLower().Contains(_deviceID_4zone.ToLower().Split('\\').Last()))
                    {
                        // Reached for the four-zone entry when the ID contains "VHF" and, ignoring
                        // case, the last backslash segment of the stored device ID; a stored
                        // "A\B\C", for example, needs "c" in the lowercased ID.
                        return entry.Key;
                    }
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"WindowsLightingHelper.GetWindowsLightingDeviceType Error: {ex.Message}");
            }

            return WindowsLightingDeviceType.Unknown;
        }

        /// <summary>
        /// Removing one ID drops the whole list for its type, including other IDs of that same
        /// type, so IsConnected turns false for it.
        /// </summary>
        private static void DeviceWatcher_Removed(DeviceWatcher sender, DeviceInformationUpdate args)
        {
            WindowsLightingDeviceType deviceIdType = GetWindowsLightingDeviceType(args.Id);
            if (deviceIdType == WindowsLightingDeviceType.Unknown)
            {
                OMENEventSource.Log.Info($"Disconnected OGH not supported Windows Lighting Device: ID = {args.Id}");
            }
            else
            {
                OMENEventSource.Log.Info($"Disconnected Windows Lighting Device: ID = {args.Id}");
                lock (_attachLightingDevices)
                {
                    if (_attachLightingDevices.ContainsKey(deviceIdType))
                    {
                        _attachLightingDevices.Remove(deviceIdType);
                    }
                    _callbacks.ForEach(action => action?.Invoke());
                }
            }
        }

        /// <summary>
        /// Needs the map to exist and to hold this device; otherwise it does nothing, and
        /// IsWindowsLightingControlEnabled retries later.
        /// </summary>
        private void CreateRegistryWatcher()
        {
            if (_watcherAmbientLightingEnabled == null && _attachLightingDevices != null && _attachLightingDevices.ContainsKey(_device))
            {
                try
                {
                    _attachLightingDevices[_device]?.ForEach(x =>
                    {
                        // Strips the "\\?\" prefix that device-interface paths carry, so the ID
                        // can serve as a registry subkey name.
                        string regPath = "Software\\Microsoft\\Lighting\\Devices\\" + (x.Replace("\\\\?\\", string.Empty));
                        if (!_watcherMark.Contains(regPath))
                        {
                            WindowsIdentity currentUser = WindowsIdentity.GetCurrent();
                            // WMI registry events take the HKEY_USERS hive, so the current user's
                            // SID is put in front of the path, and backslashes are doubled for the
                            // WQL string literal: "Software\Microsoft" becomes
                            // "Software\\Microsoft".
                            WqlEventQuery query = new WqlEventQuery(
                                $@"SELECT * FROM RegistryValueChangeEvent WHERE " +
                                $@"Hive='HKEY_USERS' AND " +
                                $@"KeyPath='{currentUser.User.Value + "\\\\" + regPath.Replace(@"\", @"\\")}' AND " +
                                $@"ValueName='AmbientLightingEnabled'");

                            _watcherAmbientLightingEnabled = new ManagementEventWatcher(query);
                            _watcherAmbientLightingEnabled.EventArrived += (sender, args) => OnRegChanged(sender, args);
                            _watcherAmbientLightingEnabled.Start();
                            _watcherMark.Add(regPath);
                        }
                    });
                }
                catch (Exception ex)
                {
                    OMENEventSource.Log.Error($"WindowsLightingHelper CreateRegistryWatcher Error: {ex.Message}");
                }
            }
        }

        /// <summary>
        /// Rereads both settings, then runs the callbacks 100 ms later; async void means a failure
        /// here is not returned to any caller.
        /// </summary>
        private async void OnRegChanged(object sender, EventArrivedEventArgs e)
        {
            UpdateIsWindowsLightingControlEnabledGlobal();
            UpdateIsWindowsLightingControlEnabled();
            await Task.Delay(100);
            _callbacks.ForEach(action => action?.Invoke());
        }

        /// <summary>
        /// Resets the count, then runs reg.exe once per attached ID. If the map is unset or has no
        /// entry for _device, the indexer throws, the catch logs it, and the count stays 0.
        /// </summary>
        private void UpdateIsWindowsLightingControlEnabled()
        {
            try
            {
                _windowsLightingDeviceEnableCount = 0;
                _attachLightingDevices[_device]?.ForEach(x =>
                {
                    string cmd = "query \"HKCU\\Software\\Microsoft\\Lighting\\Devices\\" + x.Replace("\\\\?\\", string.Empty) + "\" /v AmbientLightingEnabled";
                    Process pr = new Process() { StartInfo = new ProcessStartInfo() { FileName = "reg.exe", Arguments = cmd, UseShellExecute = false, RedirectStandardOutput = true, CreateNoWindow = true } };

                    pr.Start();
                    pr.WaitForExit();

                    StringBuilder output = new StringBuilder();
                    output.Append(pr.StandardOutput.ReadToEnd());
                    // Output without the value name means the value or key is missing, which
                    // counts as off.
                    if (output.ToString().Contains("AmbientLightingEnabled"))
                    {
                        string value = output.ToString().Trim();
                        OMENEventSource.Log.Info($"WindowsLightingHelper device: {_device.ToString()} AmbientLightingEnabled value: {value}");
                        // reg.exe prints the DWORD in hex, so a line ending "0x1" is counted and
                        // "0x0" is not.
                        _windowsLightingEnabled = value.EndsWith("1");
                        if (_windowsLightingEnabled)
                        {
                            _windowsLightingDeviceEnableCount++;
                        }
                    }
                    else
                    {
                        _windowsLightingEnabled = false;
                    }
                });

            }
            catch(Exception ex)
            {
                OMENEventSource.Log.Error($"WindowsLightingHelper UpdateIsWindowsLightingControlEnabled Error: {ex.Message}");
            }
        }

        // set those attatch device into unchecked to destroy the Effect
        public void RemoveControlFromWindowsLighting()
        {
            // Writes DWORD 0 for each attached ID, and /f overwrites without prompting. There is
            // no catch here, so if the map is unset or has no entry for _device, the exception
            // reaches the caller.
            _attachLightingDevices[_device]?.ForEach(x =>
            {
                string cmd = "add \"HKCU\\Software\\Microsoft\\Lighting\\Devices\\" + x.Replace("\\\\?\\", string.Empty) + "\" /v AmbientLightingEnabled /t REG_DWORD  /d 0 " + "/f";
                Process pr = new Process() { StartInfo = new ProcessStartInfo() { FileName = "reg.exe", Arguments = cmd, UseShellExecute = false, RedirectStandardOutput = true, CreateNoWindow = true } };

                pr.Start();
                pr.WaitForExit();
            });
        }

        /// <summary>
        /// Created once for the process, whichever of Initialize or later calls gets here first;
        /// Dispose leaves it running.
        /// </summary>
        private static void CreateRegistryWatcherForGlobal()
        {
            if (_watcherAmbientLightingEnabledGlobal == null)
            {
                try
                {
                    string regPath = @"Software\Microsoft\Lighting";
                    WindowsIdentity currentUser = WindowsIdentity.GetCurrent();
                    WqlEventQuery query = new WqlEventQuery(
                        $@"SELECT * FROM RegistryValueChangeEvent WHERE " +
                        $@"Hive='HKEY_USERS' AND " +
                        $@"KeyPath='{currentUser.User.Value + "\\\\" + regPath.Replace(@"\", @"\\")}' AND " +
                        $@"ValueName='AmbientLightingEnabled'");
                    _watcherAmbientLightingEnabledGlobal = new ManagementEventWatcher(query);
                    _watcherAmbientLightingEnabledGlobal.EventArrived += (sender, args) => OnRegChangedGlobal(sender, args);
                    _watcherAmbientLightingEnabledGlobal.Start();
                }
                catch (Exception ex)
                {
                    OMENEventSource.Log.Error($"WindowsLightingHelper CreateRegistryWatcherForGlobal Error: {ex.Message}");
                }
            }
        }

        /// <summary>
        /// Callbacks run only when the global setting reads as on; turning it off updates the flag
        /// without notifying anyone.
        /// </summary>
        private static async void OnRegChangedGlobal(object sender, EventArrivedEventArgs e)
        {
            UpdateIsWindowsLightingControlEnabledGlobal();
            if (_windowsLightingEnabledGlobal)
            {
                await Task.Delay(100);
                _callbacks.ForEach(action => action?.Invoke());
            }
        }

        /// <summary>
        /// Same reg.exe parsing as the per-device reader: a value ending in "1" means on, and a
        /// missing value means off.
        /// </summary>
        private static void UpdateIsWindowsLightingControlEnabledGlobal()
        {
            try
            {
                string cmd = "query HKCU\\Software\\Microsoft\\Lighting /v AmbientLightingEnabled";
                Process pr = new Process() { StartInfo = new ProcessStartInfo() { FileName = "reg.exe", Arguments = cmd, UseShellExecute = false, RedirectStandardOutput = true, CreateNoWindow = true } };

                pr.Start();
                pr.WaitForExit();

                StringBuilder output = new StringBuilder();
                output.Append(pr.StandardOutput.ReadToEnd());
                if (output.ToString().Contains("AmbientLightingEnabled"))
                {
                    string value = output.ToString().Trim();
                    OMENEventSource.Log.Info($"WindowsLightingHelper Global AmbientLightingEnabled value: {value}");
                    _windowsLightingEnabledGlobal = value.EndsWith("1");
                }
                else
                {
                    _windowsLightingEnabledGlobal = false;
                }

            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"WindowsLightingHelper UpdateIsWindowsLightingControlEnabledGlobal Error: {ex.Message}");
            }
        }

        /// <summary>
        /// Leaves the static device watcher, the global watcher and the callback list untouched;
        /// the field is not reset to null, so later lazy setup will not create a new watcher.
        /// </summary>
        public void Dispose()
        {
            if (_watcherAmbientLightingEnabled != null)
            {
                _watcherAmbientLightingEnabled.Stop();
                _watcherAmbientLightingEnabled.Dispose();
                _watcherMark.Clear();
            }
        }
    }
}
