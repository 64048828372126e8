/*
 * Drives the lighting of daisy-chained fans: it records the detected fan layout per port under a
 * global registry key, reads per-fan lighting settings from profile storage, and turns them into
 * SqDaisyChainControl calls. Initialize registers the fan-change, profile-change and device-change
 * handlers. A fan change rewrites the layout and then reads rotation back onto the fans, and a
 * profile change reapplies lighting through ResetLighting. Music and system vitals modes run as
 * background loops that ResetLighting stops before it starts new ones; static reset events and
 * performance snapshots are shared between those loops and the monitor callback. Rotation previews
 * and device identification temporarily override lighting, and a one-shot timer or a final
 * ResetLighting call restores it.
 */
using IXVEVO.Omen.Core.Background.Basic;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.DaisyChain;
using IXVEVO.Omen.Core.Common.DialogAware.DaisyChain;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Storage;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Common.WindowsLighting;
using IXVEVO.Omen.Core.Model.DataStructure;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.ArticunoLighting.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.ArticunoLighting.Structs;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.OrisaLighting;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using ProfileService = IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Interop;
using Media = System.Windows.Media;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.ArticunoLighting.Const;

namespace IXVEVO.Omen.Background.DaisyChainLightingBg;

public class DaisyChainLightingControl
{
    #region Variables

    /// <summary>
    /// Stays false until the first FanChange completes; FanChange passes its negation to
    /// DetectConnectedDevice, so only the first fan-change notification is treated as initializing.
    /// </summary>
    private bool _isInitialized = false;
    /// <summary>
    /// Receives the audio levels on every tick of the audio pulse loop, as the tuples (0, low) and
    /// (1, high).
    /// </summary>
    private readonly System.Action<List<Tuple<int, int>>> _audioMonitorAction;
    /// <summary>
    /// Notified when IdentifyDevice or SetRotate finishes, with the event kind and the device id
    /// that was passed in.
    /// </summary>
    private readonly System.Action<SnowballEvent, int> _devicePreviewAction;
    /// <summary>
    /// Per-profile storage holding the EasyMode lighting data, the CustomLighting zone subkeys and
    /// the IsEasyMode flag.
    /// </summary>
    private readonly Core.Common.Storage.IStorage _storage = ProfileService.ProfileFactory.CreateProfileStorage("DaisyChainLighting", null);
    // Need to write firmware info to global key for "Driver API" such as, LED count.
    private readonly Core.Common.Storage.IStorage _globalStorage = new RegistryStorage(@"SOFTWARE\IXVEVO\OMEN Ally\DaisyChainLighting");

    /// <summary>
    /// Lazily loaded colour tables that the system vitals loop indexes by a value clamped to 0–100,
    /// so each table is relied on to hold at least 101 entries.
    /// </summary>
    private static List<Color> _systemVitalsGradient1ColorTable;
    private static List<Color> _systemVitalsGradient2ColorTable;

    /// <summary>
    /// Loaded from the embedded JSON resource on first read and kept for later reads; the empty
    /// list assigned first is replaced by the deserialized one.
    /// </summary>
    public static List<Color> SystemVitalsGradient1ColorTable
    {
        get
        {
            if (_systemVitalsGradient1ColorTable == null)
            {
                _systemVitalsGradient1ColorTable = new List<Color>();

                using (Stream stream = CommonDataStructureHelper.GetAJsonStreamFromCommonDataStructure(
                    "IXVEVO.Omen.Core.Model.DataStructure.JSON.Gradient1.json"))
                {
                    //Obtaining Gradient1 color position information from json
                    _systemVitalsGradient1ColorTable = JsonConvert.DeserializeObject<List<Color>>(
                        new StreamReader(stream).ReadToEnd());
                }
            }

            return _systemVitalsGradient1ColorTable;
        }
    }

    /// <summary>
    /// Same lazy loading as the Gradient1 table; the vitals loop picks this table for any preset
    /// other than Gradient1.
    /// </summary>
    public static List<Color> SystemVitalsGradient2ColorTable
    {
        get
        {
            if (_systemVitalsGradient2ColorTable == null)
            {
                _systemVitalsGradient2ColorTable = new List<Color>();

                using (Stream stream = CommonDataStructureHelper.GetAJsonStreamFromCommonDataStructure(
                    "IXVEVO.Omen.Core.Model.DataStructure.JSON.Gradient2.json"))
                {
                    //Obtaining Gradient2 color position information from json
                    _systemVitalsGradient2ColorTable = JsonConvert.DeserializeObject<List<Color>>(
                        new StreamReader(stream).ReadToEnd());
                }
            }

            return _systemVitalsGradient2ColorTable;
        }
    }

    /// <summary>
    /// Static, so every instance shares them: Set makes a loop's WaitOne return true and end the
    /// loop, and each loop calls Reset when it starts.
    /// </summary>
    private static readonly ManualResetEvent _systemVitalsManualResetEvent = new ManualResetEvent(false);
    private static readonly ManualResetEvent _audioPulseManualResetEvent = new ManualResetEvent(false);
    protected WindowsLightingHelper _windowsLightingHelper;

    /// <summary>
    /// Static snapshots written by ReceiveMsg_PerformanceMonitor and read once a second by the
    /// vitals loop; they keep their last values between loop runs.
    /// </summary>
    private static PerformanceMonitorData_Simple _gpu_Perf_Data = new PerformanceMonitorData_Simple();
    private static PerformanceMonitorData_Simple _cpu_Perf_Data = new PerformanceMonitorData_Simple();
    /// <summary>
    /// nameof on the namespace gives its last segment, and this key registers and later dismisses
    /// the performance monitor callback.
    /// </summary>
    private const string PERFMONITORID = nameof(DaisyChainLightingBg);
    /// <summary>
    /// Raised on each fan change, after the layout has been written and the rotation synced.
    /// </summary>
    public event DeviceChange FanChangeEvent;
    private AudioMonitor _audioMonitor;
    /// <summary>
    /// Non-null only between a loop's start and the matching Stop call, which sets the field back
    /// to null; ResetLighting stops both before it starts new loops, so each field tracks at most
    /// one thread.
    /// </summary>
    private Thread _systemVitalsThread;
    private Thread _audioPulseThread;
    #endregion

    #region Control/Helper members

    /// <summary>
    /// Builds only the Windows lighting helper and stores the callbacks; the hardware is not
    /// touched until Initialize and ResetLighting are called.
    /// </summary>
    public DaisyChainLightingControl(Action<List<Tuple<int, int>>> audioMonitorAction, Action<SnowballEvent, int> devicePreviewAction)
    {
        _windowsLightingHelper = new WindowsLightingHelper($"DaisyChain", SharedConfigsChangedHandler);
        _audioMonitorAction = audioMonitorAction;
        _devicePreviewAction = devicePreviewAction;
    }

    /// <summary>
    /// Once Windows lighting control is enabled, the two animation loops are stopped so they no
    /// longer write colours; lighting already set on the fans is left as it is.
    /// </summary>
    protected void SharedConfigsChangedHandler()
    {
        if (_windowsLightingHelper?.IsWindowsLightingControlEnabled == true)
        {
            StopAudioPulseThread();
            StopSystemVitalsThread();
        }
    }

    /// <summary>
    /// Registers the fan-change callback before checking attachment, then stores the audio monitor
    /// and subscribes to profile and device changes. Any exception is logged and reported but not
    /// rethrown, so registrations made before the failure stay in place.
    /// </summary>
    public void Initialize()
    {
        try
        {
            this.LogInfo("Initialize Entry");
            SqDaisyChainControl.RegisterFanChange(FanChange);

            // detect a connected accessory.
            if (DeviceModel.Instance.IsAccessoryAttached(Core.Model.Device.Models.AccessoryEnums.AccessoryType.Fan_DaisyChain))
            {
                // Initialize only ever sets the flag to true; clearing it is left to
                // DeviceChangeEventHandler.
                SqDaisyChainControl.IsAttached = true;
            }

            // Kept for the audio pulse loop and for StopAudioPulseThread and Dispose.
            _audioMonitor = AudioMonitor.Instance();
            ProfileService.ProfileManager.Instance.SubscribeProfileChanged(OnProfileChanged);
            OmenHwndSourceHook.Instance.RegisterDeviceChangeEvent(DeviceChangeEventHandler);
        }
        catch (System.Exception ex)
        {
            this.LogError($"Initialize {ex}");
            VSAppCenterLogger.Instance?.SendEvent("RpcCallEvent", "Initialize lighting control: " + ex.Message);
        }
    }

    /// <summary>
    /// Re-checks attachment on every device change and writes the result in both branches, so a
    /// detach clears IsAttached.
    /// </summary>
    private void DeviceChangeEventHandler(DeviceChangeEventObject obj)
    {
        if (DeviceModel.Instance.IsAccessoryAttached(Core.Model.Device.Models.AccessoryEnums.AccessoryType.Fan_DaisyChain))
        {
            this.LogInfo("DeviceChangeEventHandler: Attached = true");
            SqDaisyChainControl.IsAttached = true;
        }
        else
        {
            this.LogInfo("DeviceChangeEventHandler: Attached = false");
            SqDaisyChainControl.IsAttached = false;
        }
    }

    /// <summary>
    /// The order matters: the layout is written first, SyncRotateData then reads that layout back,
    /// listeners are notified, and only after that is the instance marked as initialized.
    /// </summary>
    private void FanChange()
    {
        DetectConnectedDevice(!_isInitialized);
        SyncRotateData();
        FanChangeEvent?.Invoke();
        _isInitialized = true;
    }

    /// <summary>
    /// Reads FanCount and the indexed ZoneNumber and Rotate values of Port0 and Port1 from the
    /// global key, and copies each rotation onto the fan on that port with the same zone number.
    /// </summary>
    public void SyncRotateData()
    {
        for (int i = 0; i <= 1; i++)
        {
            string portName = $"Port{i}";

            // A port subkey with fewer than four values is treated as having no connected device,
            // and that port is skipped.
            if (_globalStorage.GetValueNames(portName).Length < 4)
            {
                this.LogInfo($"{portName} no device connected");
                continue;
            }

            // FindAll returns a new list that holds the same fan objects, so setting Rotate below
            // updates the entries in SqDaisyChainControl.FanList.
            List<SqFan> fans = SqDaisyChainControl.FanList.FindAll(x => x.PortNumber == i);

            byte fanCount = Convert.ToByte(_globalStorage.GetValue(portName, RegistryConst.FanCount));

            // The index j is used as the key suffix, while DetectConnectedDevice writes the suffix
            // from fan.FanNumber, so this relies on fan numbers running from 0 to count−1 on each
            // port; for example, FanCount 3 reads ZoneNumber0 through ZoneNumber2.
            for (byte j = 0; j < fanCount; j++)
            {
                string zoneNumberKey = $"{RegistryConst.ZoneNumber}{j}";
                string rotateKey = $"{RegistryConst.Rotate}{j}";

                int deviceIdValue = Convert.ToInt32(_globalStorage.GetValue(portName, zoneNumberKey));
                int rotate = Convert.ToInt32(_globalStorage.GetValue(portName, rotateKey));

                var fan = fans.FirstOrDefault(x => x.ZoneNumber == deviceIdValue);
                // A stored zone that matches no fan leaves every rotation unchanged, and the entry
                // is still logged.
                if (fan != null)
                {
                    fans.FirstOrDefault(x => x.ZoneNumber == deviceIdValue).Rotate = rotate;
                }

                this.LogInfo($"Port: {portName} index = {j}, zone number = {deviceIdValue}, Rotate = {rotate}");
            }
        }
    }

    // This function is used to detect the Fon number/port number/rotation of fan sticker
    // The meaning of 'ported type' in the device json file is the same as the port number in the 'GetDevices' function
    public void DetectConnectedDevice(bool isInitializing = false)
    {
        this.LogInfo("DetectConnectedDevice Entry");

        var first = _globalStorage.IsExist(RegistryConst.FanCount); // Indicate it's first startup. There're records in DB.
        var fanCount = 0;

        if (first)
        {
            // The top-level total is written only at the end of this method, and only when FanList
            // is not empty.
            fanCount = Convert.ToByte(_globalStorage.GetValue(RegistryConst.FanCount));
        }

        /// Do not need rewrite the Rotate property
        /// "first" means AMB would Clear DB before calling this API. Need compare the first flag because this function is called in other time.
        if (isInitializing & first && fanCount != 0)
        {
            // For example, on the initializing call with a stored total of 4, nothing is rewritten
            // and the saved rotations are kept; with no total, or a total of 0, the layout is
            // rewritten.
            return;
        }

        // Both ports are seeded so that each port subkey gets a FanCount value even with no fans;
        // a fan on any other port number is logged and left out.
        Dictionary<int, List<SqFan>> fanListPerPort =
            new Dictionary<int, List<SqFan>>()
            {
                { 0, new List<SqFan>() },
                { 1, new List<SqFan>() }
            };

        foreach (var fan in SqDaisyChainControl.FanList)
        {
            if (fanListPerPort.ContainsKey(fan.PortNumber))
            {
                fanListPerPort[fan.PortNumber].Add(fan);
            }
            else
            {
                this.LogWarn($"DetectConnectedDevice: Gets weird port number:{fan.PortNumber}, fan number:{fan.FanNumber}");
            }
        }

        // The subkey names are read once before the loop; deleting a port subkey removes entries
        // from an earlier, larger layout, so a port that drops from three fans to two loses its
        // index-2 values.
        var portNames = _globalStorage.GetSubKeyNames();

        for (byte i = 0; i <= 1; i++)
        {
            string portName = $"Port{i}";

            if (portNames.Contains(portName))
            {
                _globalStorage.DeleteSubKey($"Port{i}");
            }

            // A port with no fans ends up with only this one value, which is fewer than four, so
            // SyncRotateData treats it as having no device connected.
            _globalStorage.SetValue(portName, RegistryConst.FanCount, fanListPerPort[i].Count);
            this.LogInfo($"DetectConnectedDevice {portName}, Fan count = {fanListPerPort[i].Count}");

            foreach (var fan in fanListPerPort[i])
            {
                string zoneNumberKey = $"{RegistryConst.ZoneNumber}{fan.FanNumber}";
                string ledCountKey = $"{RegistryConst.LedCount}{fan.FanNumber}";
                string deviceTypeKey = $"{RegistryConst.DeviceType}{fan.FanNumber}";
                string rotateKey = $"{RegistryConst.Rotate}{fan.FanNumber}";

                _globalStorage.SetValue(portName, zoneNumberKey, fan.ZoneNumber);
                // Each fan is recorded with the same LED count,
                // SqDaisyChainControl.MAX_LED_NUMBER.
                _globalStorage.SetValue(portName, ledCountKey, SqDaisyChainControl.MAX_LED_NUMBER);
                _globalStorage.SetValue(portName, deviceTypeKey, 1 /* LightingDeviceType.Fan of 200 ArticunoLightingModule */);
                _globalStorage.SetValue(portName, rotateKey, 0);
                this.LogInfo($"DetectConnectedDevice port = {fan.PortNumber}, fan = {fan.FanNumber}, zone = {fan.ZoneNumber}");
            }

        }

        // An empty fan list leaves the previously stored total in place.
        if (SqDaisyChainControl.FanList.Count != 0)
        {
            _globalStorage.SetValue(RegistryConst.FanCount, SqDaisyChainControl.FanList.Count);
            this.LogInfo($"DetectConnectedDevice total fans count = {SqDaisyChainControl.FanList.Count}");
        }
    }

    /// <summary>
    /// Runs ResetLighting on the thread pool after a 200 ms delay, so the profile-change handler
    /// returns at once; exceptions inside the task are not observed here.
    /// </summary>
    private void OnProfileChanged()
    {
        Task.Run(async () =>
        {
            await Task.Delay(200);
            ResetLighting();
        });
    }


    /// <summary>
    /// Stops both loops, picks per-fan settings from either the shared EasyMode data or the
    /// per-zone custom data, and turns each entry into SqDaisyChainControl calls. Music and system
    /// vitals entries are collected and handed to the loops afterwards. With setAllZoneOff, each
    /// fan gets the mode code used by the OFF case and no loop is started.
    /// </summary>
    public void ResetLighting(bool setAllZoneOff = false)
    {
        StopSystemVitalsThread();
        StopAudioPulseThread();

        Dictionary<string, SnowballLightingData> lightingData;
        var allZoneClearColor = new Dictionary<string, SnowballLightingData>();

        // The EasyMode data is read once and cloned for each fan, so each fan's entry is a
        // separate object.
        var defaultLightingConfigs = GetLightingData("EasyMode");
        foreach (var fan in SqDaisyChainControl.FanList)
        {
            // Fan names key the dictionary, so they have to be unique for Add to succeed.
            allZoneClearColor.Add(fan.Name, defaultLightingConfigs.Clone() as SnowballLightingData);
        }
        var currentSnowBallConfig = GetSnowballCustomLighting();
        // A missing IsEasyMode value counts as easy mode, so a profile without that flag uses the
        // shared EasyMode settings for every fan.
        if (_storage.GetValue(RegistryConst.IsEasyMode) == null || Convert.ToBoolean(_storage.GetValue(RegistryConst.IsEasyMode)))
        {
            lightingData = allZoneClearColor;
        }
        else
        {
            lightingData = currentSnowBallConfig;
        }

        List<Tuple<string, SnowballLightingData>> lightingDatas = new List<Tuple<string, SnowballLightingData>>();
        List<Tuple<string, SnowballLightingData>> systemVitalsLightingDatas = new List<Tuple<string, SnowballLightingData>>();

        this.LogInfo($"ResetLighting SetAllZoneOff: {setAllZoneOff}");

        // Only the STATIC branch stores SetLighting's result in this flag.
        var bSucceed = true;

        foreach (KeyValuePair<string, SnowballLightingData> data in lightingData)
        {
            if (setAllZoneOff)
            {
                // Every fan gets the same mode code as the OFF case, with zero brightness, speed
                // and direction and no colour list.
                SqDaisyChainControl.SetLighting(data.Key, 32, 0, 0, 0, null);
            }
            else
            {
                List<Color> colors = new List<Color>();
                // RAINBOW uses six fixed hues, the four named themes convert the ThemeColorTable
                // entries channel by channel into opaque colours, Custom converts the stored
                // custom colours, and any other theme leaves the list empty.
                switch (data.Value.Theme)
                {
                    case CommonAnimationTheme.RAINBOW:
                        colors.Add(Color.FromArgb(255, 0, 0));
                        colors.Add(Color.FromArgb(255, 255, 0));
                        colors.Add(Color.FromArgb(0, 255, 0));
                        colors.Add(Color.FromArgb(0, 255, 255));
                        colors.Add(Color.FromArgb(0, 0, 255));
                        colors.Add(Color.FromArgb(255, 0, 255));
                        break;
                    case CommonAnimationTheme.Volcano:
                    case CommonAnimationTheme.Jungle:
                    case CommonAnimationTheme.Galaxy:
                    case CommonAnimationTheme.Ocean:
                        foreach (var vColor in LightingAniColorSpeedHelper.ThemeColorTable[data.Value.Theme])
                        {
                            var systemColor = Color.FromArgb(vColor.R, vColor.G, vColor.B);
                            colors.Add(systemColor);
                        }
                        break;
                    case CommonAnimationTheme.Custom:
                        foreach (var customColor in data.Value.CustomColors)
                        {
                            var systemColor = Color.FromArgb(customColor.R, customColor.G, customColor.B);
                            colors.Add(systemColor);
                        }
                        break;
                    default:
                        break;
                }

                int speed = 0;
                // Fast, Medium and Slow map to Fastest, Medium and Slowest; any other value leaves
                // the speed at 0, and the direction switch below falls back to 0 in the same way.
                switch (data.Value.Speed)
                {
                    case LedRunSpeed.Fast:
                        speed = (int)ArgbGen2Speed.Fastest;
                        break;
                    case LedRunSpeed.Medium:
                        speed = (int)ArgbGen2Speed.Medium;
                        break;
                    case LedRunSpeed.Slow:
                        speed = (int)ArgbGen2Speed.Slowest;
                        break;
                }

                int bri = data.Value.Brightness;

                int direction = 0;
                switch (data.Value.Direction)
                {
                    case LedDirections.CounterClockwise:
                        direction = (int)ArgbGen2WaveDirection.CounterClockwise;
                        break;
                    case LedDirections.Clockwise:
                        direction = (int)ArgbGen2WaveDirection.Clockwise;
                        break;
                }

                // The rotation is looked up by fan name and applied as an LED offset only for the
                // VALVARA, WAVE and SPIRAL modes, before their mode is set; those modes also need
                // the fan name to parse as a 16-bit number.
                var rotate = SqDaisyChainControl.FanList.FirstOrDefault(x => x.Name == data.Key)?.Rotate;
                switch (data.Value.LightingMode)
                {
                    case ArgbGen2ChassisLightingMode.VALVARA:
                        SqDaisyChainControl.SetLedOffset(Convert.ToInt16(data.Key), rotate.Value);
                        SqDaisyChainControl.SetLighting(data.Key, 30, bri, speed, direction, colors);
                        break;
                    case ArgbGen2ChassisLightingMode.WAVE:
                        SqDaisyChainControl.SetLedOffset(Convert.ToInt16(data.Key), rotate.Value);
                        SqDaisyChainControl.SetLighting(data.Key, 7, bri, speed, direction, colors);
                        break;
                    case ArgbGen2ChassisLightingMode.BREATHING:
                        SqDaisyChainControl.SetLighting(data.Key, 2, bri, speed, direction, colors);
                        break;
                    case ArgbGen2ChassisLightingMode.COLOR_CYCLE:
                        SqDaisyChainControl.SetLighting(data.Key, 4, bri, speed, direction, colors);
                        break;
                    case ArgbGen2ChassisLightingMode.IdleMode:
                        SqDaisyChainControl.SetLighting(data.Key, 31, bri, speed, direction, colors);
                        break;
                    case ArgbGen2ChassisLightingMode.SPIRAL:
                        SqDaisyChainControl.SetLedOffset(Convert.ToInt16(data.Key), rotate.Value);
                        SqDaisyChainControl.SetLighting(data.Key, 6, bri, speed, direction, colors);
                        break;
                    // STATIC ignores the theme colours and sends only the entry's single Color
                    // value.
                    case ArgbGen2ChassisLightingMode.STATIC:
                        colors.Clear();
                        colors.Add(Color.FromArgb(data.Value.Color.R, data.Value.Color.G, data.Value.Color.B));
                        bSucceed = SqDaisyChainControl.SetLighting(data.Key, 3, bri, speed, direction, colors);
                        break;
                    case ArgbGen2ChassisLightingMode.OFF:
                        SqDaisyChainControl.SetLighting(data.Key, 32, bri, speed, direction, colors);
                        break;
                    // MUSIC and SYSTEM_VITALS fans are not written here; the loops started after
                    // this loop drive them.
                    case ArgbGen2ChassisLightingMode.MUSIC:
                        lightingDatas.Add(Tuple.Create(data.Key, data.Value));
                        break;
                    case ArgbGen2ChassisLightingMode.SYSTEM_VITALS:
                        systemVitalsLightingDatas.Add(Tuple.Create(data.Key, data.Value));
                        break;
                    default:
                        break;
                }
                if (!bSucceed)
                {
                    this.LogInfo($"ResetLighting Error: device id: {data.Key}, mode: {data.Value.LightingMode}");
                }
            }
        }

        // A loop starts only when at least one fan uses its mode, and since both loops were
        // stopped at the top, only fans in the current configuration are animated.
        if (lightingDatas.Count != 0 && !setAllZoneOff)
        {
            // Got audio pulse mode
            ResetAudioPulseForMultiZone(lightingDatas);
        }
        if (systemVitalsLightingDatas.Count != 0 && !setAllZoneOff)
        {
            //Got system vital mode
            ResetSystemVitalForMultiZone(systemVitalsLightingDatas);
        }
    }

    public void SetAllZoneOff()
    {
        // Goes through ResetLighting, so the animation loops are stopped as well as the fans being
        // set dark.
        ResetLighting(true);
    }

    /// <summary>
    /// Null JSON values are skipped, so constructor defaults survive; unknown members are ignored;
    /// and Replace makes lists from the JSON replace default lists instead of being appended to
    /// them.
    /// </summary>
    private T DeserializeData<T>(string jsonString)
    {
        JsonSerializerSettings settings = new JsonSerializerSettings
        {
            NullValueHandling = NullValueHandling.Ignore,
            MissingMemberHandling = MissingMemberHandling.Ignore,
            ObjectCreationHandling = ObjectCreationHandling.Replace
        };

        return JsonConvert.DeserializeObject<T>(jsonString, settings);
    }
    /// <summary>
    /// Starts from a SnowballLightingData(false) default and returns it unchanged when the key
    /// holds no LightingData value; otherwise it returns the deserialized data and logs its custom
    /// colours.
    /// </summary>
    private SnowballLightingData GetLightingData(string keyName = "EasyMode")
    {
        SnowballLightingData data = new SnowballLightingData(false);
        var json = _storage.GetValue(keyName, RegistryConst.LightingData);
        if (json != null)
        {
            data = DeserializeData<SnowballLightingData>(json.ToString());
        }
        this.LogInfo($"GetLightingData mode: {data.LightingMode}, theme: {data.Theme}, speed: {data.Speed}, brightness: {data.Brightness}, color: {data.Color}, system vitals: {data.SystemVitals}, preset: {data.SystemVitalsPreset}, audio pulse: {data.AudioPulse}");
        if (data.Theme == CommonAnimationTheme.Custom)
        {
            for (var i = 0; i < data.CustomColors.Count; i++)
            {
                this.LogInfo($"Color index: {i}, R: {data.CustomColors[i].R}, G: {data.CustomColors[i].G}, B: {data.CustomColors[i].B}");
            }
        }
        return data;
    }

    /// <summary>
    /// If CustomLighting has no subkeys, every fan gets default data. Otherwise each fan reads the
    /// subkey named by its zone number under CustomLighting, for example zone 2 gives
    /// CustomLighting\2 on Windows, and the result is keyed by fan name; a missing zone subkey
    /// yields the default through GetLightingData.
    /// </summary>
    public Dictionary<string, SnowballLightingData> GetSnowballCustomLighting()
    {
        Dictionary<string, SnowballLightingData> lightingData = new Dictionary<string, SnowballLightingData>();
        string customLightingKeyName = @"CustomLighting";
        if (_storage.GetSubKeyNames(customLightingKeyName).Length == 0)
        {
            return GetDefaultCustomLighting();
        }
        else
        {
            foreach (var fan in SqDaisyChainControl.FanList)
            {
                // storage does not recognize zone names, it only has 'CustomLighting/Zone0'
                // If need to reset something ,e.g., color,  only the key must be passed
                string snoballFanZoneKeyName = System.IO.Path.Combine(customLightingKeyName, fan.ZoneNumber.ToString());
                lightingData.Add(fan.Name, GetLightingData(snoballFanZoneKeyName));
            }
            return lightingData;
        }
    }

    /// <summary>
    /// Gives each fan, keyed by name, a fresh SnowballLightingData(false) instance.
    /// </summary>
    private Dictionary<string, SnowballLightingData> GetDefaultCustomLighting()
    {
        Dictionary<string, SnowballLightingData> lightingData = new Dictionary<string, SnowballLightingData>();
        foreach (var fan in SqDaisyChainControl.FanList)
        {
            lightingData.Add(fan.Name, new SnowballLightingData(false));
        }
        return lightingData;
    }


    /// <summary>
    /// Setting the event lets the loop's WaitOne return true so the loop ends on its own. Abort
    /// throws PlatformNotSupportedException on runtimes that do not support it, and that exception
    /// is swallowed, so on those runtimes the event alone stops the loop. Dismissing the callback
    /// stops further performance updates.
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
        SystemVitalsInfoUtility.Instance.DismissPerformanceMonitorCallback(PERFMONITORID);
    }

    /// <summary>
    /// Stops the audio loop in the same way as the vitals loop and then turns the audio monitor
    /// off.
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

    /// <summary>
    /// The thread resets the event, turns on audio monitoring, and every 200 ms reports the low and
    /// high levels through the callback. It then writes mode code 3 to each music fan, with the
    /// fan's colour and the chosen level as brightness: Bass uses the low level, Treble the high
    /// level, and anything else 0.
    /// </summary>
    private void ResetAudioPulseForMultiZone(List<Tuple<string, SnowballLightingData>> lightingDatas)
    {
        _audioPulseThread = new Thread(() =>
        {
            _audioPulseManualResetEvent.Reset();

            _audioMonitor.SetAudioMonitor(true);

            while (!_audioPulseManualResetEvent.WaitOne(TimeSpan.FromMilliseconds(200)))
            {
                try
                {
                    List<Tuple<int, int>> audioMonitorValue = new List<Tuple<int, int>>();
                    int lowValue = _audioMonitor.LowValue;
                    int highValue = _audioMonitor.HighValue;

                    audioMonitorValue.Add(Tuple.Create(0, lowValue));
                    audioMonitorValue.Add(Tuple.Create(1, highValue));
                    _audioMonitorAction.Invoke(audioMonitorValue);

                    foreach (Tuple<string, SnowballLightingData> lightingVitalsData in lightingDatas)
                    {
                        byte value = 0;

                        switch (lightingVitalsData.Item2.AudioPulse)
                        {
                            case AudioPulse.Bass:
                                // The byte cast keeps only the low 8 bits in the default unchecked
                                // context, so a level of 300 becomes 44.
                                value = (byte)lowValue;
                                break;
                            case AudioPulse.Treble:
                                value = (byte)highValue;
                                break;
                        }
                        SqDaisyChainControl.SetLighting(lightingVitalsData.Item1, 3,
                            value, 0, 0, new List<Color>()
                            {
                                Color.FromArgb(lightingVitalsData.Item2.Color.R, lightingVitalsData.Item2.Color.G, lightingVitalsData.Item2.Color.B)
                            });
                    }
                }
                catch (Exception e)
                {
                    this.LogError("ResetAudioPulse " + e.ToString());
                    // Any exception ends the loop for good; the thread field stays set until a
                    // Stop call clears it.
                    break;
                }
            }
        });
        // A background thread does not keep the process alive, and the lowest priority keeps the
        // loop behind other work.
        _audioPulseThread.IsBackground = true;
        _audioPulseThread.Priority = ThreadPriority.Lowest;
        _audioPulseThread.Start();
    }

    /// <summary>
    /// The thread registers the performance callback, resets the event, and once a second maps each
    /// fan's chosen vital to a value clamped to 0–100. That value indexes the preset's gradient
    /// table, and the colour found there is written with mode code 3 at the fan's brightness. For
    /// example, a GPU temperature of 105 clamps to 100 and gives gradient[100]; an unknown vital
    /// gives gradient[0].
    /// </summary>
    private void ResetSystemVitalForMultiZone(List<Tuple<string, SnowballLightingData>> lightingDatas)
    {
        _systemVitalsThread = new Thread(() =>
        {
            SystemVitalsInfoUtility.Instance.AddPerformanceMonitorCallback(PERFMONITORID, ReceiveMsg_PerformanceMonitor);
            _systemVitalsManualResetEvent.Reset();

            while (!_systemVitalsManualResetEvent.WaitOne(TimeSpan.FromSeconds(1)))
            {
                try
                {
                    foreach (Tuple<string, SnowballLightingData> lightingVitalsData in lightingDatas)
                    {
                        double value = 0;

                        switch (lightingVitalsData.Item2.SystemVitals)
                        {
                            case Core.Model.DataStructure.Enums.SystemVitals.CpuUtilization:
                                value = _cpu_Perf_Data.UsageInt;
                                break;
                            case Core.Model.DataStructure.Enums.SystemVitals.GpuUtilization:
                                value = _gpu_Perf_Data.UsageInt;
                                break;
                            case Core.Model.DataStructure.Enums.SystemVitals.CpuTemperature:
                                value = _cpu_Perf_Data.TemperatureInt;
                                break;
                            case Core.Model.DataStructure.Enums.SystemVitals.GpuTemperature:
                                value = _gpu_Perf_Data.TemperatureInt;
                                break;
                            default:
                                break;
                        }

                        // The clamp keeps the index inside 0–100; for example, a CPU usage of 73
                        // selects gradient[73].
                        if (value > 100)
                        {
                            value = 100;
                        }
                        else if (value < 0)
                        {
                            value = 0;
                        }
                        List<Color> gradient = lightingVitalsData.Item2.SystemVitalsPreset == SystemVitalsPreset.Gradient1 ? SystemVitalsGradient1ColorTable : SystemVitalsGradient2ColorTable;
                        List<Color> colors = new List<Color>(){ gradient[(int)value]};
                        SqDaisyChainControl.SetLighting(lightingVitalsData.Item1, 3,
                            lightingVitalsData.Item2.Brightness, 0, 0, colors);
                    }
                }
                catch (Exception e)
                {
                    this.LogError("ResetSystemVital " + e.ToString());
                    // As in the audio loop, an exception ends this loop, and the thread field
                    // stays set until StopSystemVitalsThread runs.
                    break;
                }
            }
        });
        _systemVitalsThread.IsBackground = true;
        _systemVitalsThread.Priority = ThreadPriority.Lowest;
        _systemVitalsThread.Start();
    }

    /// <summary>
    /// Routes a performance message by its function type, 0 for GPU and 1 for CPU. The JSON payload
    /// is deserialized and copied into the matching static snapshot through the helper, and other
    /// types are ignored.
    /// </summary>
    private void ReceiveMsg_PerformanceMonitor(object obj)
    {
        PerseusRevMsg recv = (PerseusRevMsg)obj;
        const int funcType_Gpu = 0;
        const int funcType_Cpu = 1;

        if (recv.FuncType == funcType_Gpu)
        {
            // GPU
            string json_Gpu = recv.SendParameter as string;
            PerformanceMonitorData_Simple data_Gpu = JsonConvert.DeserializeObject<PerformanceMonitorData_Simple>(json_Gpu);
            PerformanceMonitorHelper.Copy_PerformanceMonitorData_Simple(ref _gpu_Perf_Data, data_Gpu);
            return;
        }
        else if (recv.FuncType == funcType_Cpu)
        {
            // CPU
            string json_Cpu = recv.SendParameter as string;
            PerformanceMonitorData_Simple data_Cpu = JsonConvert.DeserializeObject<PerformanceMonitorData_Simple>(json_Cpu);
            PerformanceMonitorHelper.Copy_PerformanceMonitorData_Simple(ref _cpu_Perf_Data, data_Cpu);
            return;
        }
        else
        {
            return;
        }
    }

    /// <summary>
    /// Stops the preview timer so it cannot restore lighting partway through. Three cycles follow:
    /// all zones off, one second of waiting, then the fan whose zone number equals deviceId is
    /// shown red and every other fan black, followed by another second. After about 6.3 seconds in
    /// total, lighting is restored and the callback is notified.
    /// </summary>
    public async Task IdentifyDevice(int deviceId)
    {
        if (_previewTimer != null)
        {
            _previewTimer.Stop();
        }
        for (int i = 0; i < 3; i++)
        {
            ResetLighting(true);
            await Task.Delay(TimeSpan.FromSeconds(1));
            foreach (var fan in SqDaisyChainControl.FanList)
            {
                List<Color> colors = new List<Color>();
                if (fan.ZoneNumber == deviceId)
                {
                    colors.Add(Color.Red);
                }
                else
                {
                    colors.Add(Color.Black);
                }
                SqDaisyChainControl.SetLighting(fan.Name, 3, 100, 0, 0, colors);
            }
            await Task.Delay(TimeSpan.FromSeconds(1));
        }
        await Task.Delay(TimeSpan.FromMilliseconds(300));
        ResetLighting(false);
        _devicePreviewAction.Invoke(SnowballEvent.IdentifyDeviceCompleted, deviceId);
    }

    /// <summary>
    /// A one-shot five-second timer that restores normal lighting after a rotation preview.
    /// </summary>
    private System.Timers.Timer _previewTimer;

    /// <summary>
    /// Creates and starts a new timer when none exists or the current one is not running; otherwise
    /// it restarts the running timer, so repeated SetRotate calls three seconds apart restore
    /// lighting five seconds after the last call.
    /// </summary>
    private void CreatePreviewTimer()
    {
        if (_previewTimer == null || _previewTimer.Enabled == false)
        {
            _previewTimer = new System.Timers.Timer();
            _previewTimer.Interval = 5000;
            _previewTimer.AutoReset = false;
            _previewTimer.Elapsed += PreviewTimer_Elapsed;
            _previewTimer.Start();
        }
        else
        {
            _previewTimer.Stop();
            _previewTimer.Start();
        }
    }

    /// <summary>
    /// Runs on a timer thread: it clears the per-LED preview colours and then reapplies the profile
    /// lighting.
    /// </summary>
    private void PreviewTimer_Elapsed(object sender, ElapsedEventArgs e)
    {
        SqDaisyChainControl.ClearPerLedColor();
        ResetLighting();
    }

    /// <summary>
    /// The timer is started first, so lighting comes back five seconds later. Next come all zones
    /// off, a 300 ms wait, and the new rotation stored on the fan with the matching zone number (in
    /// memory only, not in the registry). The offset is then applied and exactly one LED is lit
    /// red; rotate 5 lights LED 5, and a value outside 0 to MAX_LED_NUMBER−1 leaves every LED
    /// black.
    /// </summary>
    public async Task SetRotate(int deviceId, int rotate)
    {
        CreatePreviewTimer();
        ResetLighting(true);
        await Task.Delay(TimeSpan.FromMilliseconds(300));
        var fan = SqDaisyChainControl.FanList.FirstOrDefault(x => x.ZoneNumber == deviceId);
        if (fan != null)
        {
            fan.Rotate = rotate;
        }
        SqDaisyChainControl.SetLedOffset(deviceId, rotate);
        List<Color> colors = new List<Color>();
        for (int i = 0; i < SqDaisyChainControl.MAX_LED_NUMBER; i++)
        {
            if (i == rotate)
            {
                colors.Add(Color.Red);
            }
            else
            {
                colors.Add(Color.Black);
            }
        }
        SqDaisyChainControl.SetPerLedColor(deviceId, colors);
        _devicePreviewAction.Invoke(SnowballEvent.SetRotateCompleted, deviceId);
    }

    /// <summary>
    /// The loops are stopped before the audio monitor is disposed, because StopAudioPulseThread
    /// still calls into the monitor; the shared fan controller is disposed last.
    /// </summary>
    public void Dispose()
    {
        this.StopSystemVitalsThread();
        this.StopAudioPulseThread();
        this._audioMonitor?.Dispose();
        SqDaisyChainControl.Dispose();
    }

    #endregion
}
