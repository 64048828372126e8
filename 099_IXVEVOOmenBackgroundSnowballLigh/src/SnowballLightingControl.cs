/*
 * Drives addressable RGB fan lighting on a chassis controller that is reached through a HID
 * handle. Initialize builds _deviceList from a registry cache, or by probing ports 1 to 6.
 * ResetLighting then reads the saved lighting, which is either one easy-mode setting cloned to
 * every zone or per-zone custom settings, and sends one SDK command per zone. Audio-pulse and
 * system-vitals zones are served instead by background threads that push updates every 200 ms or
 * every second until their reset events are set. Device exchanges open the handle with OpenHandle
 * and close it with CloseHandle, and both share _handleIndex.
 */
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Storage;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Common.WindowsLighting;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Enums.Lighting.McuChassis;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.ArticunoLighting.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.ArticunoLighting.Structs;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using Ixvevo.Bridge.Client.SDKs.HIDSDK;
using Ixvevo.Bridge.Client.SDKs.TyphonChasisLightingSDK;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Media;
using SDK = TyphonChasisLightingSDK.TyphonChasisLightingHelper;
using LedZoneColorInfo = TyphonChasisLightingSDK.LedZoneColorInfo;
using LedAudioZoneColorInfoV2 = TyphonChasisLightingSDK.LedAudioZoneColorInfoV2;
using LedPerformanceZoneColorInfo = TyphonChasisLightingSDK.LedPerformanceZoneColorInfo;
using DeviceEnums = IXVEVO.Omen.Core.Model.Device.Models.DeviceEnums;

namespace IXVEVO.Omen.Background.SnowballLightingBg
{
    public class SnowballLightingControl
    {
        #region Member Variables
        /// <summary>
        /// Zone keys below this value take their LED count from the matching entry in _deviceList
        /// when ResetLighting builds commands; other keys send 0 as the LEDs-per-zone argument.
        /// </summary>
        const byte MaxLegacyDeviceId = 15;
        /// <summary>
        /// Holds the handle from the latest OpenHandle call. A value of 0 or less means the last
        /// open failed. Every SDK call passes it, so each command must run between an OpenHandle
        /// and a CloseHandle.
        /// </summary>
        int _handleIndex = 0;
        /// <summary>
        /// These events are static, so every instance shares them. Setting one makes the matching
        /// worker loop's WaitOne return true, which ends the loop. The worker thread resets the
        /// event when it starts.
        /// </summary>
        static ManualResetEvent _systemVitalsManualResetEvent = new ManualResetEvent(false);
        static ManualResetEvent _audioPulseManualResetEvent = new ManualResetEvent(false);
        private AudioMonitor _audioMonitor = null;
        private Thread _systemVitalsThread = null;
        private Thread _audioPulseThread = null;
        protected WindowsLightingHelper _windowsLightingHelper;
        /// <summary>
        /// The same key registers the performance callback in ResetSystemVitalForMultiZone and
        /// dismisses it in StopSystemVitalsThread.
        /// </summary>
        private const string PERFMONITORID = "ArticunoLightingBg";
        /// <summary>
        /// These static snapshots are written by ReceiveMsg_PerformanceMonitor and read every
        /// second by the system-vitals loop, so they always hold the latest GPU and CPU readings
        /// received.
        /// </summary>
        static IXVEVO.Omen.Core.Common.PipeUtility.PerformanceMonitorData_Simple _gpu_Perf_Data = new Core.Common.PipeUtility.PerformanceMonitorData_Simple();
        static IXVEVO.Omen.Core.Common.PipeUtility.PerformanceMonitorData_Simple _cpu_Perf_Data = new Core.Common.PipeUtility.PerformanceMonitorData_Simple();
        /// <summary>
        /// Receives the bass and treble levels, 0 to 100, on every 200 ms tick of the audio-pulse
        /// thread.
        /// </summary>
        private Action<List<Tuple<int, int>>> _audioMonitorAction;
        /// <summary>
        /// Called with the device id after IdentifyDevice or SetRotate completes.
        /// </summary>
        private Action<SnowballEvent, int> _devicePreviewAction;
        /// <summary>
        /// A one-shot 5-second timer that restores the saved lighting after a rotate preview.
        /// CreatePreviewTimer restarts it on each new preview.
        /// </summary>
        private System.Timers.Timer _previewTimer = null;
        #endregion

        #region Private Variables

        /// <summary>
        /// Holds the user's lighting choices: the IsEasyMode flag, the EasyMode lighting data and
        /// the CustomLighting subkeys named by zone number.
        /// </summary>
        private readonly IXVEVO.Omen.Core.Common.Storage.IStorage _storage =
            IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService.ProfileFactory.CreateProfileStorage("ArticunoLighting");

        /// <summary>
        /// Caches the detected hardware. It holds a total FanCount value and one PortN subkey per
        /// port, each with FanCount plus ZoneNumber, LedCount, DeviceType and Rotate values indexed
        /// by fan.
        /// </summary>
        IStorage _globalStorage = new RegistryStorage(@"SOFTWARE\IXVEVO\OMEN Ally\SnowballLighting");
        /// <summary>
        /// Holds one entry per detected fan. Its ZoneNumber is the key used for lighting data, SDK
        /// device ids and lookups in the methods below.
        /// </summary>
        private List<DeviceData> _deviceList = new List<DeviceData>();
        #endregion

        #region Constructor

        /// <summary>
        /// Only stores the callbacks and registers the shared-config handler. Device detection and
        /// profile subscription wait until Initialize is called.
        /// </summary>
        public SnowballLightingControl(Action<List<Tuple<int, int>>> audioMonitorAction, Action<SnowballEvent, int> devicePreviewAction)
        {
            _windowsLightingHelper = new WindowsLightingHelper("Snowball", new Action( SharedConfigsChangedHandler));
            _audioMonitorAction = audioMonitorAction;
            _devicePreviewAction = devicePreviewAction;
        }

        protected void SharedConfigsChangedHandler()
        {
            var isEnabled = (bool)_windowsLightingHelper?.IsWindowsLightingControlEnabled;
        }


        #endregion

        #region Initalize Methods

        /// <summary>
        /// Detection must finish before the profile subscription is made, because OnProfileChanged
        /// leads to ResetLighting, which iterates _deviceList. Failures are logged and reported as
        /// an event rather than rethrown, so callers always see the returned task complete
        /// normally.
        /// </summary>
        public async Task Initialize()
        {
            try
            {
                this.LogInfo("Initialize Entry");

                _audioMonitor = AudioMonitor.Instance();

                //Initial device ID and device data
                await DetectConnectedDevice(); 

                //subscribe profile changed
                ProfileManager.Instance.SubscribeProfileChanged(OnProfileChanged);
            }
            catch (Exception e)
            {
                this.LogError($"Initialize {e}");
                VSAppCenterLogger.Instance?.SendEvent("RpcCallEvent", "Initialize lighting control: " + e.Message);
            }
        }

        /// <summary>
        /// Registers the two ARGB chassis device types with the same pair of identifiers that
        /// OpenHandle uses to open the HID device.
        /// </summary>
        public void InitializeFirmwareUpdateHelper()
        {
            PlatformLightingFirmwareUpdateHelper.Instance.Initialize(new List<DeviceEnums.DeviceType>() { DeviceEnums.DeviceType.ArgbChassisLight2Fans, DeviceEnums.DeviceType.ArgbChassisLight1Fan }, 0x5020, 0x0416);
        }

        /// <summary>
        /// Detect Connected Device
        /// </summary>
        /// <param name="ignoreLocalData">Ignore local storage data </param>
        /// <param name="targetPort">Get the device info of target port. </param>
        /// <param name="deletePortDevice">Delete this device info </param>
        public async Task DetectConnectedDevice(bool ignoreLocalData = false, int targetPort = 0, bool deletePortDevice = false)
        {
            // If a cached fan count exists and ignoreLocalData is false, the cache is loaded and
            // no hardware is probed. A targetPort of 0 rescans all six ports. Otherwise only that
            // port's list entries and registry subkey are dropped and it alone is probed. With
            // deletePortDevice set, the port is dropped and nothing is probed.
            this.LogInfo("DetectConnectedDevice Entry");
            if (_globalStorage.IsExist("FanCount") && !ignoreLocalData)
            {
                GetLocalDeviceConfig();
                return;
            }

            //Close to ensure the connection is stable.
            await CloseHandle();

            // The handle is closed first and then reopened, so probing always starts on a fresh
            // handle, even if an earlier exchange left one open.
            await OpenHandle();
            if(targetPort == 0)
            {
                _deviceList.Clear();
            }
            else
            {
                _deviceList.RemoveAll(i => i.PortNumber == targetPort);
                _globalStorage.DeleteSubKey($"Port{targetPort}");
            }
       
            // Ports are numbered 1 to 6. For example, targetPort 3 probes only i == 3, while
            // targetPort 0 probes every port.
            for (byte i = 1; i <= 6; i++)
            {
                if ((targetPort == 0 || i == targetPort) && !deletePortDevice)
                {
                    // Returns one entry per fan chained on the port. An empty result still writes
                    // FanCount 0, which leaves the port subkey with too few values for
                    // GetLocalDeviceConfig to load it.
                    var result = await SDK.GetArgbPortInfo(_handleIndex, i).ConfigureAwait(false);
                    string subKeyName = $"Port{i}";
                    _globalStorage.SetValue(subKeyName, "FanCount", result.Count);
                    this.LogInfo($"DetectConnectedDevice {subKeyName}, Fan count = {result.Count}");

                    int index = 0;
                    foreach (var item in result)
                    {
                        string keyZone = $"ZoneNumber{index}";
                        string keyLed = $"LedCount{index}";
                        string deviceType = $"DeviceType{index}";
                        string keyRotate = $"Rotate{index}";

                        _globalStorage.SetValue(subKeyName, keyZone, item.ZoneNumber);
                        _globalStorage.SetValue(subKeyName, keyLed, item.LedNumber);
                        // A fresh scan writes DeviceType and Rotate as 0 for every fan, discarding
                        // earlier values, except in the single case below.
                        _globalStorage.SetValue(subKeyName, deviceType, 0);
                        _globalStorage.SetValue(subKeyName, keyRotate, 0);

                        // On port 6, when SnowballLightingHelper.IsCpuCapArgb is true and the port
                        // reports exactly one fan with 16 LEDs, that fan is stored as device type
                        // 2. Type 2 skips the index shift in ResetLighting and SetRotate.
                        if(i == 6 && SnowballLightingHelper.IsCpuCapArgb)
                        {
                            if(result.Count == 1 && item.LedNumber == 16)
                            {
                                _globalStorage.SetValue(subKeyName, deviceType, 2);
                            }
                        }
                        
                        DeviceData tempData = new DeviceData()
                        {
                            PortNumber = i,
                            Rotate = 0,
                            FanInfo = new LEDFanInfo()
                            {
                                ZoneNumber = item.ZoneNumber,
                                LedNumber = item.LedNumber
                            }
                        };

                        _deviceList.Add(tempData);
                        // The index is incremented before the log line, so logged fan indexes
                        // start at 1 while the registry keys start at 0.
                        index++;
                        this.LogInfo($"DetectConnectedDevice index{index}, zone = {item.ZoneNumber}, LED count = {item.LedNumber}");
                    }
                }
            }

            // The total is written only when at least one fan is listed. An empty result leaves
            // any earlier stored total in place.
            if (_deviceList.Count != 0)
            {
                _globalStorage.SetValue("FanCount", _deviceList.Count);
                this.LogInfo($@"DetectConnectedDevice total fans count = {_deviceList.Count}");
            }

            //Close to ensure the connection is stable.
            await CloseHandle();
        }


        /// <summary>
        /// Rebuilds _deviceList purely from the registry, including the DeviceType and Rotate
        /// values that a rescan does not carry in memory.
        /// </summary>
        private void GetLocalDeviceConfig()
        {
            this.LogInfo("GetLocalDeviceConfig Entry");
            _deviceList.Clear();
            for (byte i = 1; i <= 6; i++)
            {
                string subKeyName = $"Port{i}";
                // A port that holds one fan has FanCount plus four values per fan. A port stored
                // with FanCount 0 holds a single value, so fewer than three value names is treated
                // as an empty port.
                if (_globalStorage.GetValueNames(subKeyName).Length < 3)
                {
                    this.LogInfo("GetLocalDeviceConfig " + subKeyName + " no device connected");
                    continue;
                }

                // The values are stored as ints and narrowed to bytes here. A missing indexed
                // value makes Convert.ToByte return 0 for null.
                var fanCount = Convert.ToByte(_globalStorage.GetValue(subKeyName, "FanCount"));
                for (byte j = 0; j < fanCount; j++)
                {
                    DeviceData tempData = new DeviceData();
                    tempData.PortNumber = i;
                    string keyRotate = $"Rotate{j}";
                    string keyZone = $"ZoneNumber{j}";
                    string keyLED = $"LedCount{j}";
                    string deviceType = $"DeviceType{j}";

                    tempData.DeviceType = Convert.ToByte(_globalStorage.GetValue(subKeyName, deviceType));
                    tempData.Rotate = Convert.ToByte(_globalStorage.GetValue(subKeyName, keyRotate));

                    tempData.FanInfo = new LEDFanInfo()
                    {
                        ZoneNumber = Convert.ToByte(_globalStorage.GetValue(subKeyName, keyZone)),
                        LedNumber = Convert.ToByte(_globalStorage.GetValue(subKeyName, keyLED))
                    };

                    _deviceList.Add(tempData);
                    this.LogInfo($"GetLocalDeviceConfig {subKeyName} index = {j}, zone number = {tempData.FanInfo.ZoneNumber}, LED number = {tempData.FanInfo.LedNumber}, Rotate = {tempData.Rotate}");
                }
            }

            if (_deviceList.Count != 0)
            {
                _globalStorage.SetValue("FanCount", _deviceList.Count);
                this.LogInfo($"GetLocalDeviceConfig total fans count = {_deviceList.Count}");
            }
        }

        #endregion

        #region Reset Lighting
        /// <summary>
        /// Runs on a pool thread so the profile-changed notifier is not blocked. The task is not
        /// awaited, and any exception inside it goes unobserved.
        /// </summary>
        private void OnProfileChanged()
        {
            Task.Run(async () =>
            {
                //ProfileSetting of performance provider is delayed 100ms after the actual systemvitals data is loaded.
                await Task.Delay(200);

                await ResetLighting();

            });
        }

        /// <summary>
        /// Builds a zone-to-setting map, stops both worker threads and then sends one command per
        /// zone. Zones set to system vitals or music are collected and handed to their worker
        /// threads after the handle is closed. When setAllZoneOff is true, a single all-zero
        /// SetLightingOff call is sent instead, and no workers start. If customLighting is empty,
        /// nothing is sent at all.
        /// </summary>
        public async Task ResetLighting(bool setAllZoneOff = false)
        {
            try
            {
                // The workers are stopped before the new map is applied, so a stale audio or
                // vitals loop cannot overwrite the new zone commands.
                await CloseHandle().ConfigureAwait(false);
                StopSystemVitalsThread();
                StopAudioPulseThread();
                Dictionary<int, SnowballLightingData> customLighting;
                var easyMode = _storage.GetValue("IsEasyMode");
                // A missing IsEasyMode value counts as easy mode. In that mode, every zone gets
                // its own clone of the single EasyMode setting.
                if (easyMode == null || Convert.ToBoolean(_storage.GetValue("IsEasyMode")))
                {
                    customLighting = new Dictionary<int, SnowballLightingData>();
                    SnowballLightingData data = GetLightingData(); //get easy mode

                    foreach (var device in _deviceList)
                    {
                        // The key is the fan's zone number. Two fans with the same zone number
                        // make Add throw, which the outer catch logs, and the reset stops there.
                        customLighting.Add(device.FanInfo.ZoneNumber, data.Clone() as SnowballLightingData);
                    }
                }
                else
                {
                    customLighting = GetSnowballCustomLighting();//easy mode off
                }

                //For multi-zone use, user thread to control
                var lightingForAudioPulse = new List<Tuple<int, SnowballLightingData>>();
                var lightingForSystemVitals = new List<Tuple<int, SnowballLightingData>>();

                await OpenHandle();
                this.LogInfo($"ResetLighting SetAllZoneOff: {setAllZoneOff}");
                bool ret = true;
                foreach (var item in customLighting)
                {
                    // Checking inside the loop means the off command goes out only when at least
                    // one zone exists. It is sent once with zeros and the loop then exits.
                    if (setAllZoneOff)
                    {
                        await SDK.SetLightingOff(_handleIndex, (byte)0, (byte)0, (byte)0);
                        break;
                    }

                    LedZoneColorInfo[,] colors = new LedZoneColorInfo[1, 1];

                    McuThemeCmd colorChangingEffect = McuThemeCmd.Change;

                    // The Joker theme uses Sequence with two fixed colors, one row per area. Every
                    // other theme maps to the McuThemeCmd member of the same name. Enum.Parse
                    // throws for a theme with no such member.
                    if (item.Value.Theme == CommonAnimationTheme.Joker)
                    {
                        colorChangingEffect = McuThemeCmd.Sequence;
                        colors = new LedZoneColorInfo[2, 1];
                        //For F area
                        colors[0, 0].Red = 15; //(0x0F)
                        colors[0, 0].Green = 211; //(0xD3)
                        colors[0, 0].Blue = 250; //(0xFA)

                        //For S area
                        colors[1, 0].Red = 191; //(0xBF)
                        colors[1, 0].Green = 15; //(0x0F)
                        colors[1, 0].Blue = 250; //(0xFA)
                    }
                    else
                    {
                        colorChangingEffect = (McuThemeCmd)Enum.Parse(typeof(McuThemeCmd), item.Value.Theme.ToString());
                        // Only the Custom theme with a non-empty list replaces the default
                        // single-row array. A Custom theme with no colors keeps one
                        // zero-initialized color.
                        if (item.Value.Theme == CommonAnimationTheme.Custom && item.Value.CustomColors.Count != 0)
                        {
                            var customColors = item.Value.CustomColors;
                            colors = new LedZoneColorInfo[customColors.Count, 1];
                            for (int i = 0; i < customColors.Count; i++)
                            {
                                colors[i, 0].Red = customColors[i].R;
                                colors[i, 0].Green = customColors[i].G;
                                colors[i, 0].Blue = customColors[i].B;
                            }
                        }
                    }

                    byte ledsPerLogicalZone = 0;
                    // The anchor is a start index on the fan ring. For Tower direction it is the
                    // stored rotate value. For other directions it is mirrored: 16 LEDs with
                    // rotate 2 gives 16 - 2 - 1 = 13.
                    byte anchor = 0;//indicates the device that needs to be rotate
                    DeviceData device = _deviceList.FirstOrDefault(i => i.FanInfo.ZoneNumber == (byte)item.Key);

                    if (device != null)
                    {
                        if (item.Value.Direction == LedDirections.Tower)
                        {
                            anchor = device.Rotate;
                            //Legacy again
                            if (device.DeviceType != 2)
                            {
                                // Any device type other than 2 has its index shifted by 8 around
                                // the ring. For example, with 16 LEDs and rotate 2, the Tower
                                // anchor becomes 10.
                                anchor = (byte)ShiftRotateIndex(anchor, 8, device.FanInfo.LedNumber);
                            };
                        }
                        else
                        {
                            anchor = (byte)(device.FanInfo.LedNumber - device.Rotate - 1);
                            //Legacy again
                            if (device.DeviceType != 2)
                            {
                                // The non-Tower shift is LedNumber - 8. For example, with 16 LEDs
                                // the anchor 13 becomes 13 + 8 = 21, which is past the end, so it
                                // wraps to 13 - (16 - 8) = 5.
                                anchor = (byte)ShiftRotateIndex(anchor, device.FanInfo.LedNumber - 8, device.FanInfo.LedNumber);
                            };
                        }
                    }

                    // Without a matching device, the legacy zone is logged and still sent, with
                    // ledsPerLogicalZone and anchor both left at 0.
                    if (item.Key < MaxLegacyDeviceId)
                    {
                        if (device != null)
                        {
                            ledsPerLogicalZone = device.FanInfo.LedNumber;
                        }
                        else
                        {
                            this.LogInfo($"ResetLighting Error: Cannot find legacy device: Device id = {item.Key}");
                        }
                    }

                    switch (item.Value.LightingMode)
                    {
                        // Stored speed is passed with 1 added, and direction is passed with 6
                        // subtracted. Only the VALVARA, WAVE and SPIRAL modes carry direction,
                        // anchor and LEDs per zone.
                        case ArgbGen2ChassisLightingMode.VALVARA:
                            ret = await SDK.SetAnimationOmenMode(
                                 _handleIndex,
                                 (byte)item.Key,
                                 (byte)(item.Value.Speed + 1),
                                 colors,
                                 (byte)item.Value.Brightness,
                                 (byte)colorChangingEffect,
                                 (byte)0,
                                 (byte)(item.Value.Direction - 6),
                                 anchor,
                                 (byte)0,
                                 ledsPerLogicalZone);
                            break;
                        case ArgbGen2ChassisLightingMode.WAVE:
                            ret = await SDK.SetAnimationWaveMode(
                                 _handleIndex,
                                 (byte)item.Key,
                                 (byte)(item.Value.Speed + 1),
                                 colors,
                                 (byte)item.Value.Brightness,
                                 (byte)colorChangingEffect,
                                 (byte)0,
                                 (byte)(item.Value.Direction - 6),
                                 anchor,
                                 (byte)0,
                                 ledsPerLogicalZone);
                            break;
                        case ArgbGen2ChassisLightingMode.COLOR_CYCLE:
                            ret = await SDK.SetAnimationColorCycleMode(
                                _handleIndex,
                                (byte)item.Key,
                                (byte)(item.Value.Speed + 1),
                                colors,
                                (byte)item.Value.Brightness,
                                (byte)colorChangingEffect,
                                (byte)0,
                                (byte)0
                                );
                            break;
                        case ArgbGen2ChassisLightingMode.BREATHING:
                            ret = await SDK.SetAnimationBreathingMode(
                                _handleIndex,
                                (byte)item.Key,
                                (byte)(item.Value.Speed + 1),
                                colors,
                                (byte)item.Value.Brightness,
                                (byte)colorChangingEffect,
                                (byte)0,
                                (byte)0
                                );
                            break;
                        case ArgbGen2ChassisLightingMode.BLINKING:
                            ret = await SDK.SetAnimationBlinkingMode(
                                _handleIndex,
                                (byte)item.Key,
                                (byte)(item.Value.Speed + 1),
                                colors,
                                (byte)item.Value.Brightness,
                                (byte)colorChangingEffect,
                                (byte)0,
                                (byte)0
                                );
                            break;
                        case ArgbGen2ChassisLightingMode.SPIRAL:
                            ret = await SDK.SetAnimationSpiralMode(
                                _handleIndex,
                                (byte)item.Key,
                                (byte)(item.Value.Speed + 1),
                                colors,
                                (byte)item.Value.Brightness,
                                (byte)colorChangingEffect,
                                (byte)0,
                                (byte)(item.Value.Direction - 6),
                                anchor,
                                (byte)0,
                                ledsPerLogicalZone);
                            break;
                        case ArgbGen2ChassisLightingMode.STATIC:
                            // Static mode sends a single color entry taken from the setting's
                            // Color, ignoring the theme colors built above.
                            LedZoneColorInfo[] zoneInfo = new LedZoneColorInfo[1];
                            for (int j = 0; j < zoneInfo.Length; j++)
                            {
                                zoneInfo[j].Red = item.Value.Color.R;
                                zoneInfo[j].Green = item.Value.Color.G;
                                zoneInfo[j].Blue = item.Value.Color.B;
                            }
                            ret = await SDK.SetStaticColorMode(_handleIndex, zoneInfo, (byte)item.Value.Brightness, (byte)0, (byte)item.Key, (byte)0);
                            break;
                        case ArgbGen2ChassisLightingMode.OFF:
                            ret = await SDK.SetLightingOff(_handleIndex, 0, (byte)item.Key, 0);
                            break;
                        case ArgbGen2ChassisLightingMode.SYSTEM_VITALS:
                            // These two modes send nothing here. Their zones are queued for the
                            // worker threads started after the handle closes.
                            lightingForSystemVitals.Add(Tuple.Create(item.Key, item.Value));
                            break;
                        case ArgbGen2ChassisLightingMode.MUSIC:
                            lightingForAudioPulse.Add(Tuple.Create(item.Key, item.Value));
                            break;
                    }

                    // ret is not reset per zone, so it reports the most recent command that
                    // returned a result.
                    if (!ret)
                    {
                        this.LogInfo($"ResetLighting Error: device id: {item.Key}, mode: { item.Value.LightingMode}");
                    }
                }

                // The handle is closed before the workers start, because each worker opens its own
                // handle through OpenHandle.
                await CloseHandle();

                //Multi zone for audio pulse
                if (lightingForAudioPulse.Count != 0 && !setAllZoneOff)
                {
                    ResetAudioPulseForMultiZone(lightingForAudioPulse);
                }

                //Multi zone for system vital
                if (lightingForSystemVitals.Count != 0 && !setAllZoneOff)
                {
                    ResetSystemVitalForMultiZone(lightingForSystemVitals);
                }
            }
            catch (Exception e)
            {
                this.LogError($"ResetLighting Error: {e}");
            }
        }

        /// <summary>
        /// Equivalent to ResetLighting(true): stops the workers and sends one all-zero off command.
        /// </summary>
        public async Task SetAllZoneOff()
        {
            await ResetLighting(true);
        }

        #endregion

        #region Helper

        /// <summary>
        /// Null JSON values are skipped so defaults survive, unknown properties are ignored, and
        /// collections are replaced rather than appended to any list the constructor created.
        /// </summary>
        private T DeserializeData<T>(string jsonString)
        {
            JsonSerializerSettings settings = new JsonSerializerSettings();
            settings.NullValueHandling = NullValueHandling.Ignore;
            settings.MissingMemberHandling = MissingMemberHandling.Ignore;
            settings.ObjectCreationHandling = ObjectCreationHandling.Replace;
            return JsonConvert.DeserializeObject<T>(jsonString, settings);
        }
        /// <summary>
        /// Starts from defaults, which for Arcane hardware are color cycle at medium speed. Any
        /// stored JSON under keyName replaces the whole object, Arcane overrides included. The
        /// keyName is EasyMode for the shared setting or CustomLighting\&lt;zone&gt; for a per-zone
        /// setting.
        /// </summary>
        private SnowballLightingData GetLightingData(string keyName = "EasyMode")
        {
            var isArcane = SnowballLightingHelper.IsArcane;
            //Default data
            SnowballLightingData data = new SnowballLightingData(isArcane);
            
            if (isArcane)
            {
                data.LightingMode = ArgbGen2ChassisLightingMode.COLOR_CYCLE;
                data.Speed = LedRunSpeed.Medium;
            }

            var storageData = _storage.GetValue(keyName, "LightingData");

            if (storageData != null)
            {
                data = DeserializeData<SnowballLightingData>(storageData.ToString());
            }

            this.LogInfo($"GetLightingData mode: {data.LightingMode}, theme: {data.Theme}, speed: {data.Speed}, brightness: {data.Brightness}, color: {data.Color}, system vitals: {data.SystemVitals}, preset: {data.SystemVitalsPreset}, audio pulse: {data.AudioPulse}");
            if (data.Theme == CommonAnimationTheme.Custom)
            {
                for (int i = 0; i < data.CustomColors.Count; i++)
                {
                    this.LogInfo($"Color index: {i}, R: {data.CustomColors[i].R}, G: {data.CustomColors[i].G}, B: {data.CustomColors[i].B}");
                }
            }

            return data;
        }


        public Dictionary<int, SnowballLightingData> GetSnowballCustomLighting()
        {
            var customLighting = new Dictionary<int, SnowballLightingData>();

            string key = @"CustomLighting";
            // Each subkey name is a zone number. The stored map is used only if its set of names
            // covers exactly the listed fans. For example, fans on zones 1 and 2 need subkeys "1"
            // and "2"; a third subkey, or "3" in place of "2", falls back to the defaults.
            var subKeys = _storage.GetSubKeyNames(key);
            if(subKeys.Length == 0)
            {
                return GetDefaultCustomLighting();
            }

            if(_deviceList.Count != subKeys.Length)
            {
                this.LogInfo("Device count changed. Return default settings");
                return GetDefaultCustomLighting();
            }

            //Check device id is correct
            foreach (var item in _deviceList)
            {
                if(!subKeys.Contains(item.FanInfo.ZoneNumber.ToString()))
                {
                    this.LogInfo("Device id changed. Return default settings");
                    return GetDefaultCustomLighting();
                }
            }

            foreach (var item in subKeys)
            {
                string subKey = Path.Combine(key, item);
                // Path.Combine joins the key and the zone name into a nested storage path.
                // int.Parse throws on a subkey name that is not numeric.
                customLighting.Add(int.Parse(item), GetLightingData(subKey));
            }

            return customLighting;
        }

        /// <summary>
        /// Gives every listed fan its own color-cycle, medium-speed setting keyed by zone number.
        /// An empty device list gives an empty map.
        /// </summary>
        private Dictionary<int, SnowballLightingData> GetDefaultCustomLighting() 
        {
            //Return default settings.
            var customLighting = new Dictionary<int, SnowballLightingData>();
            var isArcane = SnowballLightingHelper.IsArcane;
            foreach (var item in _deviceList)
            {
                var customData = new SnowballLightingData(isArcane);
                customData.LightingMode = ArgbGen2ChassisLightingMode.COLOR_CYCLE;
                customData.Speed = LedRunSpeed.Medium;
                customLighting.Add(item.FanInfo.ZoneNumber, customData);
            }

            return customLighting;
        }

        /// <summary>
        /// Setting the event first lets the worker loop end on its next wait. Thread.Abort throws
        /// PlatformNotSupportedException on .NET Core and later, and that exception is swallowed
        /// here. The performance callback is then dismissed under the same PERFMONITORID.
        /// </summary>
        public void StopSystemVitalsThread()
        {
            if (_systemVitalsThread == null)
            {
                return;
            }

            _systemVitalsManualResetEvent.Set();
            try
            {
                _systemVitalsThread.Abort();
            }
            catch (PlatformNotSupportedException)
            {
            }
            _systemVitalsThread = null;

            //DismmissAPI
            SystemVitalsInfoUtility.Instance.DismissPerformanceMonitorCallback(PERFMONITORID);
        }

        /// <summary>
        /// Mirrors StopSystemVitalsThread and also switches audio monitoring off. A null thread
        /// means nothing is running, and the method returns before touching the monitor.
        /// </summary>
        public void StopAudioPulseThread()
        {
            if (_audioPulseThread == null)
            {
                return;
            }

            _audioPulseManualResetEvent.Set();
            try
            {
                _audioPulseThread.Abort();
            }
            catch (PlatformNotSupportedException)
            {
            }
            _audioPulseThread = null;
            _audioMonitor.SetAudioMonitor(false);
        }

        private void ResetAudioPulseForMultiZone(List<Tuple<int, SnowballLightingData>> lightingDatas)
        {
            // The loop ticks every 200 ms until the shared audio event is set. Each tick reads the
            // monitor's low and high levels, reports them through _audioMonitorAction, and sends
            // an audio-mode command for every queued zone. The first exception ends the loop, and
            // the handle is then closed.
            _audioPulseThread = new Thread(async () =>
            {
                // The reset happens inside the worker, after any earlier Set from a stop call, so
                // the new loop starts in the waiting state.
                _audioPulseManualResetEvent.Reset();

                //Audio pulse command out.
                _audioMonitor.SetAudioMonitor(true);

                await OpenHandle();

                while (!_audioPulseManualResetEvent.WaitOne(TimeSpan.FromMilliseconds(200)))
                {
                    try
                    {

                        //Update lighting with new audio volume
                        var audioRatios = new List<Tuple<int, int>>();
                        int lowToneRatio = _audioMonitor.LowValue;
                        int highToneRatio = _audioMonitor.HighValue;
                        audioRatios.Add(Tuple.Create(0, lowToneRatio)); //low tone level 0-100
                        audioRatios.Add(Tuple.Create(1, highToneRatio)); //high tone level 0-100

                        //For audio visualizer in sample usage
                        _audioMonitorAction.Invoke(audioRatios);

                        foreach (var item in lightingDatas)
                        {
                            byte volume = 0;
                            // Bass zones follow the low level and Treble zones follow the high
                            // level. Any other AudioPulse value sends a volume of 0.
                            switch(item.Item2.AudioPulse)
                            {
                                case AudioPulse.Bass:
                                    volume = (byte)lowToneRatio;
                                    break;
                                case AudioPulse.Treble:
                                    volume = (byte)highToneRatio;
                                    break;
                            }

                            var audioZoneColors = new LedAudioZoneColorInfoV2[1];
                            for (int i = 0; i < audioZoneColors.Length; i++)
                            {
                                LedAudioZoneColorInfoV2 info = new LedAudioZoneColorInfoV2();
                                info.Volume = volume;
                                info.ColorR = item.Item2.Color.R;
                                info.ColorG = item.Item2.Color.G;
                                info.ColorB = item.Item2.Color.B;

                                audioZoneColors[i] = info;
                            }

                            byte deviceId = (byte)item.Item1; //set 0x6[0-5], x > 0
                            await SDK.SetAudioMode(_handleIndex, audioZoneColors, 0, deviceId, (byte)item.Item2.Brightness, 0);
                        }

                    }
                    catch (Exception e)
                    {
                        this.LogError("ResetAudioPulse " + e.ToString());
                        break;
                    }
                }

                await CloseHandle();
            });

            _audioPulseThread.IsBackground = true;
            _audioPulseThread.Priority = ThreadPriority.Lowest;
            _audioPulseThread.Start();
        }

        /// <summary>
        /// The loop ticks every second until the shared vitals event is set, and sends each queued
        /// zone its chosen metric through SetPerformanceMode. The finally block closes the handle
        /// however the loop ends, including after the first exception breaks it.
        /// </summary>
        private void ResetSystemVitalForMultiZone(List<Tuple<int, SnowballLightingData>> lightingDatas)
        {
            _systemVitalsThread = new Thread(async () =>
            {
                try
                {
                    // The callback is registered before the loop starts, so the static CPU and GPU
                    // snapshots fill in while it runs. Until the first message arrives, the loop
                    // reads whatever the snapshots already hold.
                    SystemVitalsInfoUtility.Instance.AddPerformanceMonitorCallback(PERFMONITORID, ReceiveMsg_PerformanceMonitor); //PerformanceMonitor

                    _systemVitalsManualResetEvent.Reset();
                    await OpenHandle();

                    while (!_systemVitalsManualResetEvent.WaitOne(TimeSpan.FromSeconds(1)))
                    {
                        try
                        {
                            foreach (var item in lightingDatas)
                            {
                                double systemVitalRatio = 0.0f;
                                switch (item.Item2.SystemVitals)
                                {
                                    case SystemVitals.CpuUtilization:
                                        systemVitalRatio = _cpu_Perf_Data.UsageInt;
                                        break;
                                    case SystemVitals.GpuUtilization:
                                        systemVitalRatio = _gpu_Perf_Data.UsageInt;
                                        break;
                                    case SystemVitals.CpuTemperature:
                                        systemVitalRatio = _cpu_Perf_Data.TemperatureInt;
                                        break;
                                    case SystemVitals.GpuTemperature:
                                        systemVitalRatio = _gpu_Perf_Data.TemperatureInt;
                                        break;
                                }
                                // Readings are clamped to 0 to 100 before the byte cast. For
                                // example, a temperature of 105 is sent as 100, and a negative
                                // value is sent as 0.
                                if (systemVitalRatio > 100)
                                {
                                    systemVitalRatio = 100;
                                }
                                else if (systemVitalRatio < 0)
                                {
                                    systemVitalRatio = 0;
                                }
                                byte deviceId = (byte)item.Item1; //Fan Id: 0x6[0-5]

                                LedPerformanceZoneColorInfo[] zoneInfo = new LedPerformanceZoneColorInfo[1];
                                for (int i = 0; i < zoneInfo.Length; i++)
                                {
                                    LedPerformanceZoneColorInfo info = new LedPerformanceZoneColorInfo();
                                    info.Value = (byte)systemVitalRatio;
                                    // The preset is the stored SystemVitalsPreset, so the color
                                    // mapping for the value is chosen per zone from the saved
                                    // setting.
                                    info.Preset = (byte)item.Item2.SystemVitalsPreset;
                                    info.Group = 0;

                                    zoneInfo[i] = info;
                                }
                                await SDK.SetPerformanceMode(_handleIndex, zoneInfo, (byte)item.Item2.Brightness, 0, deviceId, 0);
                            }
                        }
                        catch (Exception e)
                        {
                            this.LogError("ResetSystemVital " + e.ToString());
                            break;
                        }
                    }
                }
                finally
                {
                    await CloseHandle();
                }
            });

            _systemVitalsThread.IsBackground = true;
            _systemVitalsThread.Priority = ThreadPriority.Lowest;
            _systemVitalsThread.Start();
        }

        /// <summary>
        /// A FuncType of 0 updates the GPU snapshot and 1 updates the CPU snapshot. Any other value
        /// is ignored. The payload is expected to be a JSON string in SendParameter.
        /// </summary>
        private void ReceiveMsg_PerformanceMonitor(object obj)
        {
            PerseusRevMsg recivedMsg = obj as PerseusRevMsg;
            if (recivedMsg.FuncType == 0)
            {
                PerformanceMonitorData_Simple receivedData = JsonConvert.DeserializeObject<PerformanceMonitorData_Simple>(recivedMsg.SendParameter as string);
                PerformanceMonitorHelper.Copy_PerformanceMonitorData_Simple(ref _gpu_Perf_Data, receivedData);
            }
            else if (recivedMsg.FuncType == 1)
            {
                PerformanceMonitorData_Simple receivedData = JsonConvert.DeserializeObject<PerformanceMonitorData_Simple>(recivedMsg.SendParameter as string);
                PerformanceMonitorHelper.Copy_PerformanceMonitorData_Simple(ref _cpu_Perf_Data, receivedData);
            }
        }

        /// <summary>
        /// Stops any pending rotate-preview restore, then runs three rounds. Each round turns
        /// everything off, waits a second, lights the chosen zone full red at brightness 100 with
        /// the other zones black, and waits another second. The whole sequence takes at least six
        /// seconds before the saved lighting is restored and the preview callback fires.
        /// </summary>
        public async Task IdentifyDevice(int deviceId)
        {
            if (_previewTimer != null)
            {
                _previewTimer.Stop();
            }

            int index = 0;
            while (index < 3)
            {
                // ResetLighting(true) closes the handle at its end, so each round reopens it
                // before sending the per-zone colors.
                await ResetLighting(true);

                await Task.Delay(TimeSpan.FromSeconds(1));

                await OpenHandle();

                foreach (var device in _deviceList)
                {
                    if (device.FanInfo.ZoneNumber == deviceId)
                    {
                        LedZoneColorInfo[] zoneInfo = new LedZoneColorInfo[1];
                        for (int j = 0; j < zoneInfo.Length; j++)
                        {
                            zoneInfo[j].Red = 255;
                            zoneInfo[j].Green = 0;
                            zoneInfo[j].Blue = 0;
                        }

                        await SDK.SetStaticColorMode(_handleIndex, zoneInfo, 100, 0, device.FanInfo.ZoneNumber, 0);
                    }
                    else
                    {
                        LedZoneColorInfo[] zoneInfo = new LedZoneColorInfo[1];
                        for (int j = 0; j < zoneInfo.Length; j++)
                        {
                            zoneInfo[j].Red = 0;
                            zoneInfo[j].Green = 0;
                            zoneInfo[j].Blue = 0;
                        }

                        await SDK.SetStaticColorMode(_handleIndex, zoneInfo, 100, 0, device.FanInfo.ZoneNumber, 0);
                    }
                }

                await Task.Delay(TimeSpan.FromSeconds(1));

                index++;
            }

            await CloseHandle();
            // Waits 300 ms between closing the handle and the full reset, which reopens it.
            await Task.Delay(300); //300ms
            await ResetLighting(false);
            //restart custom mode

            _devicePreviewAction.Invoke(SnowballEvent.IdentifyDeviceCompleted, deviceId);
        }

        /// <summary>
        /// Acts as a debounce. While the timer is running, each call restarts the 5-second
        /// countdown, so the saved lighting returns 5 seconds after the last rotate preview. A
        /// stopped or missing timer is replaced with a new one.
        /// </summary>
        private void CreatePreviewTimer()
        {
            //If not enabled, reset mode
            if (_previewTimer == null || (!_previewTimer.Enabled))
            {
                _previewTimer = new System.Timers.Timer();
                _previewTimer.Interval = 5000; //5 Sec
                _previewTimer.AutoReset = false;
                _previewTimer.Elapsed += PreviewTimer_Elapsed;
                _previewTimer.Start();
            }
            else
            {
                //if enabled, restart time
                _previewTimer.Stop();
                _previewTimer.Start();
            }
        }

        /// <summary>
        /// Runs on a timer thread. The reset is pushed to a pool task that nothing awaits, so
        /// exceptions outside ResetLighting's own catch go unobserved.
        /// </summary>
        private void PreviewTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            Task.Run(async () =>
            {
                await ResetLighting();
            });
        }


        /// <summary>
        /// Stores the new rotate value only in memory on the matching fan. It then turns all zones
        /// off and lights a single LED red so the user can see where the ring now starts. The
        /// preview timer restores full lighting 5 seconds later.
        /// </summary>
        public async Task SetRotate(int deviceId, int rotate)
        {
            DeviceData device = _deviceList.FirstOrDefault(i => i.FanInfo.ZoneNumber == (byte)deviceId);
            if (device != null)
            {
                device.Rotate = (byte)rotate;
            }

            CreatePreviewTimer();

            await ResetLighting(true);

            await Task.Delay(300); //300ms

            await OpenHandle();

            // The device must have been found above, because its type and LED count are read next.
            _deviceList.Single(i => i.FanInfo.ZoneNumber == deviceId);
            if (device.DeviceType != 2)
            {
                rotate = ShiftRotateIndex(rotate, 8, device.FanInfo.LedNumber);
            }

            // Each LED takes three bytes, so rotate 5 writes red into bytes 15 to 17. The 57-byte
            // buffer holds 19 triplets, so the shifted index must stay within 0 to 18.
            int dataIndex = rotate * 3;
            byte[] colors = new byte[57];

            colors[dataIndex] = 255;
            colors[dataIndex + 1] = 0;
            colors[dataIndex + 2] = 0;

            for (int i = 0; i < colors.Length; i++)
            {
                if ((i != dataIndex) && (i != dataIndex + 1) && (i != dataIndex + 2)) { colors[i] = 0; }
            }

            await SDK.SetPerLedCommand(_handleIndex, (byte)deviceId, colors);
            await CloseHandle();

            _devicePreviewAction.Invoke(SnowballEvent.SetRotateCompleted, deviceId);
        }



        /// <summary>
        /// Moves an LED index forward by shift around a ring of deviceLedNumber LEDs. For example,
        /// with 16 LEDs and shift 8, index 3 becomes 11 and index 10 becomes 10 - (16 - 8) = 2. A
        /// one-LED device always gives 0.
        /// </summary>
        private int ShiftRotateIndex(int originalValue, int shift, int deviceLedNumber)
        {
            Int32 anchor = 0;
            if (deviceLedNumber == 1)
            {
                return anchor;
            }

            if (originalValue + shift < deviceLedNumber)
            {
                anchor = (byte)(originalValue + shift);
            }
            else
            {
                anchor = (byte)(originalValue - (deviceLedNumber - shift));
            }

            return anchor;
        }

        /// <summary>
        /// Changes only the in-memory type of the matching fan, which affects the shift choice in
        /// later ResetLighting and SetRotate calls. An unknown id is logged and otherwise ignored.
        /// </summary>
        public void SetDeviceType(int deviceId, int deviceType)
        {
            DeviceData device = _deviceList.FirstOrDefault(i => i.FanInfo.ZoneNumber == (byte)deviceId);
            if (device != null)
            {
                device.DeviceType = (byte)deviceType;
            }
            else
            {
                this.LogError($"Can not get the device with id {deviceId}");
            }
        }


        #endregion

        #region Dispose
        /// <summary>
        /// Stops both workers and disposes the audio monitor. The handle close then runs as an
        /// unawaited task, and only when the last stored handle index is positive.
        /// </summary>
        public void Dispose()
        {
            StopSystemVitalsThread();
            StopAudioPulseThread();
            _audioMonitor?.Dispose();

            if (_handleIndex > 0)
            {
                Task.Run(async () =>
                {
                    await CloseHandle();
                });
            }
        }

        #endregion

        #region Handle Methods

        /// <summary>
        /// Overwrites _handleIndex on every call, including with a failed value, so a failed open
        /// leaves later SDK calls using that value.
        /// </summary>
        public async Task<bool> OpenHandle()
        {
            try
            {
                _handleIndex = await HIDHelper.OpenDeviceAsync(0x5020, 0x0416, string.Empty);
                if (_handleIndex > 0)
                {
                    return true;
                }
                else
                {
                    this.LogWarn("GetHidHandler Fail");
                    return false;
                }
            }
            catch (Exception ex)
            {
                this.LogError($"GetHidHandler {ex}");
                return false;
            }
        }

        /// <summary>
        /// Returns the helper's task directly, so the catch only covers exceptions thrown while
        /// starting the call. Faults inside the returned task reach the awaiting caller.
        /// _handleIndex keeps its value after closing.
        /// </summary>
        public Task<bool> CloseHandle()
        {
            try
            {
                Task<bool> task = HIDHelper.CloseDeviceAsync(_handleIndex);
                return task;
            }
            catch (Exception ex)
            {
                this.LogError($"CloseHandle {ex}");
                return Task.FromResult(false);
            }
        }
        #endregion

    }



}
