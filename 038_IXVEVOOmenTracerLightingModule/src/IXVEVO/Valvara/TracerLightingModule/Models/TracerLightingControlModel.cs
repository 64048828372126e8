/*
 * Keeps tracer lighting settings in the current user's registry for a Wake and a Sleep state, per
 * zone and per lighting mode, and mirrors them in two in-memory dictionaries. The constructor
 * first makes sure defaults exist. When the selected-zone values are missing, it seeds them from
 * an embedded JSON resource. It then loads every mode of every supported zone into OriginData and
 * clones each state into CacheData. Callers edit CacheData and then call SetZoneData, which copies
 * the edited zone into OriginData, writes it to the registry and sends a message over a named pipe
 * to a background process. Registry reads that fail fall back to JSON defaults, and those defaults
 * are written back so the next read finds values.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;
using System.Threading.Tasks;
using System.Windows.Media;
using Newtonsoft.Json;
using System.IO;
using System.Reflection;
using IXVEVO.Omen.TracerLightingModule.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.UI.Common.Converter;
using IXVEVO.Omen.Core.Model.Device.Models;
using System.Windows;

namespace IXVEVO.Omen.TracerLightingModule.Models
{
    /// <summary>
    /// Registry layout under the module's root key: each Wake or Sleep subkey holds the selected
    /// zone. Under it, each zone subkey holds the animation index and the current lighting mode.
    /// Under each zone, one subkey per lighting mode holds that mode's colors and settings.
    /// </summary>
    public class TracerLightingControlModel : ITracerLightingControlModel
    {
        
        /// <summary>
        /// Last committed state, keyed by Wake or Sleep. InitData fills it; after that, only
        /// SetZoneData changes it, one zone at a time through CopyData.
        /// </summary>
        Dictionary<WakeSleepMode, WakeSleepData> OriginData = new Dictionary<WakeSleepMode, WakeSleepData>();
        /// <summary>
        /// Working copy that GetCacheData hands out. It starts as clones of OriginData's entries.
        /// Edits to it reach OriginData and the registry only when SetZoneData is called for the
        /// edited state and zone.
        /// </summary>
        Dictionary<WakeSleepMode, WakeSleepData> CacheData = new Dictionary<WakeSleepMode, WakeSleepData>();

        //+++registry part
        private RegistryKey myRootReg { get; set; }
        /// <summary>
        /// Relative to the current user hive. Every helper opens this chain with CreateSubKey, so
        /// reads as well as writes create any missing keys.
        /// </summary>
        private const string keyPath = @"SOFTWARE\IXVEVO\VALVARA Ally";
        private const string keyRootKeyName = "TracerLighting";
        private const string KeyAnimationIndex = "AnimationIdx";
        private const string keyCurrentLightingMode = "CurrLightingMode";
        private const string keySelectedZone = "CurrSelectedZone";

        /// <summary>
        /// Color phases are stored as string values named by this prefix plus the phase index, so a
        /// four-color mode uses C0, C1, C2 and C3.
        /// </summary>
        private const string keyColorPhase = "C";
        private const string keyTheme = "Theme";
        private const string keyScheme = "Scheme";
        private const string keyDuration = "Duration";
        private const string keySystemVitals = "SysMon";
        private const string keySystemVitalPreset = "SysMonPre";
        /// <summary>
        /// Written for every lighting mode by SaveZoneMode, but read back only for AudioPulse.
        /// </summary>
        private const string keyAudioPulseSetting = "AudioPulseSetting";
        //---

        private const int staticPhaseIndex = 0;
        /// <summary>
        /// Timeout passed with each pipe message sent by this class.
        /// </summary>
        const int PipeConnectTimeout = 3000;
        /// <summary>
        /// Static, so all instances share one client, and each constructor call replaces the client
        /// that earlier instances use.
        /// </summary>
        private static PipeClientV2 pipeclient { get; set; }
        /// <summary>
        /// Upper bound for the color phases GetZoneMode reads and for the stale phase values
        /// SaveZoneMode clears before writing.
        /// </summary>
        private const int totalPhase = 4;
        /// <summary>
        /// Order matters: the pipe client must exist before InitialDefaultSetting, which may seed
        /// defaults and send a pipe message. The registry must also hold values before InitData
        /// reads them.
        /// </summary>
        public TracerLightingControlModel()
        {
            pipeclient = new PipeClientV2("IXVEVO.Omen.Background.TracerLightingBg", null, false);
            InitialDefaultSetting();
            InitData();
        }

        /// <summary>
        /// Writes a full default configuration from the embedded JSON. AnimationDefault entry 0 is
        /// Breathing for Wake, 1 is ColorLoop, 2 is Blinking and 3 is Breathing for Sleep.
        /// SystemVitalDefault entry 0 goes to Interior and entry 1 to Exterior. SystemVitals and
        /// AudioPulse are seeded only for Wake. Afterwards it records the selected zone, the
        /// animation index and the current mode for both states and notifies the background
        /// process.
        /// </summary>
        private void CreateDefaultSetting()
        {
            //read default json
            TracerLightingJsonDefaultData readJsonData;
            // The resource name must match the embedded file's path in the project, or the stream
            // is unavailable and the JSON cannot be read.
            using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("IXVEVO.Omen.TracerLightingModule.JSON.TracerLightingDefaultSetting.json"))
            {
                var result = new StreamReader(stream).ReadToEnd();
                readJsonData = JsonConvert.DeserializeObject<TracerLightingJsonDefaultData>(result);
            }

            #region WAKE: Ext, Int; SLEEP: Ext, Int; StaticColor Mode
            // One instance fills all four StaticColor slots; SaveZoneMode only reads from the
            // ZoneData it is given.
            ZoneData sc1 = new ZoneData() { Brushs = readJsonData.StaticColor };
            SaveZoneMode(Zone.Exterior, TracerLightIngMode.StaticColor, WakeSleepMode.Wake, sc1);
            SaveZoneMode(Zone.Exterior, TracerLightIngMode.StaticColor, WakeSleepMode.Sleep, sc1);
            SaveZoneMode(Zone.Interior, TracerLightIngMode.StaticColor, WakeSleepMode.Wake, sc1);
            SaveZoneMode(Zone.Interior, TracerLightIngMode.StaticColor, WakeSleepMode.Sleep, sc1);
            #endregion


            #region Breathing: Wake
            ZoneData br1 = new ZoneData() { Brushs = readJsonData.AnimationDefault[0].CustomColor, AniModeInfo = new AnimationModeZoneInfo { Theme = readJsonData.AnimationDefault[0].Theme, LedSpeed = readJsonData.AnimationDefault[0].Speed } };
            SaveZoneMode(Zone.Exterior, TracerLightIngMode.Breathing, WakeSleepMode.Wake, br1);
            SaveZoneMode(Zone.Interior, TracerLightIngMode.Breathing, WakeSleepMode.Wake, br1);
            #endregion

            #region ColorLoop
            // Only the ColorLoop default sets Scheme explicitly, to the single-color scheme; the
            // other animation defaults leave Scheme as AnimationModeZoneInfo provides it.
            ZoneData cl1 = new ZoneData() { Brushs = readJsonData.AnimationDefault[1].CustomColor, AniModeInfo = new AnimationModeZoneInfo { Scheme = KeyboardLightingConsts.KbColorScheme.COLOR_SCHEME_SINGLE, Theme = readJsonData.AnimationDefault[1].Theme, LedSpeed = readJsonData.AnimationDefault[1].Speed } };
            SaveZoneMode(Zone.Exterior, TracerLightIngMode.ColorLoop, WakeSleepMode.Wake, cl1);
            SaveZoneMode(Zone.Interior, TracerLightIngMode.ColorLoop, WakeSleepMode.Wake, cl1);
            SaveZoneMode(Zone.Exterior, TracerLightIngMode.ColorLoop, WakeSleepMode.Sleep, cl1);
            SaveZoneMode(Zone.Interior, TracerLightIngMode.ColorLoop, WakeSleepMode.Sleep, cl1);
            #endregion

            #region  Blinking
            ZoneData bk1 = new ZoneData() { Brushs = readJsonData.AnimationDefault[2].CustomColor, AniModeInfo = new AnimationModeZoneInfo { Theme = readJsonData.AnimationDefault[2].Theme, LedSpeed = readJsonData.AnimationDefault[2].Speed } };
            SaveZoneMode(Zone.Exterior, TracerLightIngMode.Blinking, WakeSleepMode.Wake, bk1);
            SaveZoneMode(Zone.Interior, TracerLightIngMode.Blinking, WakeSleepMode.Wake, bk1);
            SaveZoneMode(Zone.Exterior, TracerLightIngMode.Blinking, WakeSleepMode.Sleep, bk1);
            SaveZoneMode(Zone.Interior, TracerLightIngMode.Blinking, WakeSleepMode.Sleep, bk1);
            #endregion

            #region  Breathing: Sleep
            ZoneData br2 = new ZoneData() { Brushs = readJsonData.AnimationDefault[3].CustomColor };
            br2.AniModeInfo = new AnimationModeZoneInfo { Theme = readJsonData.AnimationDefault[3].Theme, LedSpeed = readJsonData.AnimationDefault[3].Speed };
            SaveZoneMode(Zone.Exterior, TracerLightIngMode.Breathing, WakeSleepMode.Sleep, br2);
            SaveZoneMode(Zone.Interior, TracerLightIngMode.Breathing, WakeSleepMode.Sleep, br2);
            #endregion
            #region SystemVitals: Interior
            // Interior takes the first SystemVitalDefault entry, and Exterior takes the second one
            // below.
            ZoneData sy1 = new ZoneData() { SysVitalData = new SystemVitalsData { Preset = readJsonData.SystemVitalDefault[0].Preset, Mode = readJsonData.SystemVitalDefault[0].Mode } };
            SaveZoneMode(Zone.Interior, TracerLightIngMode.SystemVitals, WakeSleepMode.Wake, sy1);
            #endregion
            #region SystemVitals: Exterior
            ZoneData sy2 = new ZoneData() { SysVitalData = new SystemVitalsData { Preset = readJsonData.SystemVitalDefault[1].Preset, Mode = readJsonData.SystemVitalDefault[1].Mode } };
            SaveZoneMode(Zone.Exterior, TracerLightIngMode.SystemVitals, WakeSleepMode.Wake, sy2);
            #endregion

            #region Audio Pulse
            ZoneData ap1 = new ZoneData();
            ap1.Brushs.Add(readJsonData.AudioColor[0]);
            // Interior pulses on Treble and Exterior on Bass; CreateDefaultZoneData uses the same
            // split when it repairs a single mode.
            ap1.AudioPulseSetting = AudioPulse.TREBLE;
            SaveZoneMode(Zone.Interior, TracerLightIngMode.AudioPulse, WakeSleepMode.Wake, ap1);
            ZoneData ap2 = new ZoneData();
            ap2.Brushs.Add(readJsonData.AudioColor[0]);
            ap2.AudioPulseSetting = AudioPulse.BASS;
            SaveZoneMode(Zone.Exterior, TracerLightIngMode.AudioPulse, WakeSleepMode.Wake, ap2);
            #endregion

            //Default 
            SetSelectedZoneToRegistry(WakeSleepMode.Wake, Zone.Exterior);
            SetSelectedZoneToRegistry(WakeSleepMode.Sleep, Zone.Exterior);
            SetAnimationIndexToRegistry(WakeSleepMode.Wake, Zone.Interior, TracerLightIngMode.ColorLoop);
            SetAnimationIndexToRegistry(WakeSleepMode.Wake, Zone.Exterior, TracerLightIngMode.ColorLoop);
            SetAnimationIndexToRegistry(WakeSleepMode.Sleep, Zone.Interior, TracerLightIngMode.Breathing);
            SetAnimationIndexToRegistry(WakeSleepMode.Sleep, Zone.Exterior, TracerLightIngMode.Breathing);

            SetCurrentLightingModeToRegistry(WakeSleepMode.Wake, Zone.Interior, TracerLightIngMode.StaticColor);
            SetCurrentLightingModeToRegistry(WakeSleepMode.Wake, Zone.Exterior, TracerLightIngMode.StaticColor);
            SetCurrentLightingModeToRegistry(WakeSleepMode.Sleep, Zone.Interior, TracerLightIngMode.Breathing);
            SetCurrentLightingModeToRegistry(WakeSleepMode.Sleep, Zone.Exterior, TracerLightIngMode.Breathing);

            // Fire and forget: the constructor does not wait for the send, so a missing or slow
            // pipe does not delay startup. Any exception inside the task is not observed here.
            _ = Task.Run(async () =>
            {
                await pipeclient.SendMsgAsync(new PerseusRevMsg
                {
                    SendParameter = 0
                }, PipeConnectTimeout);
            });
        }

        /// <summary>
        /// Stored under the state key rather than a zone key, so each state has exactly one
        /// selected zone.
        /// </summary>
        private void SetSelectedZoneToRegistry(WakeSleepMode wsmode, Zone selectedZone)
        {
            using (RegistryKey rootReg = Registry.CurrentUser.CreateSubKey(keyPath, true))
            using (RegistryKey root = rootReg.CreateSubKey(keyRootKeyName, true)) //HKEY_CURRENT_USER\SOFTWARE\IXVEVO\VALVARA Ally\TracerLighting
            using (RegistryKey subWSMode = root.CreateSubKey(wsmode.ToString(), true))
            {
                SetRegistryKey(subWSMode, keySelectedZone, selectedZone, RegistryValueKind.DWord);
            }
        }

        /// <summary>
        /// Reads the selected zone for one state. A stored value whose type cannot be unboxed as
        /// int? throws inside the try, and the method then returns Exterior.
        /// </summary>
        private Zone GetCurrentSelectedZone(WakeSleepMode status)
        {
            using (RegistryKey rootReg = Registry.CurrentUser.CreateSubKey(keyPath, true))
            using (RegistryKey root = rootReg.CreateSubKey(keyRootKeyName, true)) //HKEY_CURRENT_USER\SOFTWARE\IXVEVO\VALVARA Ally\TracerLighting
            using (RegistryKey subWSMode = root.CreateSubKey(status.ToString(), true))
            {
                Zone? result = null;
                try
                {
                    int? value = (int?)subWSMode.GetValue(keySelectedZone);
                    result = value.HasValue ? (Zone)value.Value : (Zone?)null;
                    subWSMode.Dispose();
                } catch
                {
                    return Zone.Exterior;
                }

                return (Zone)result;
            }
        }

        /// <summary>
        /// Stores the remembered animation mode for one zone as a DWORD holding the enum's value,
        /// next to the current lighting mode in the zone subkey.
        /// </summary>
        private void SetAnimationIndexToRegistry(WakeSleepMode wakeOrSleep, Zone selectedZone, TracerLightIngMode mode)
        {
            using (RegistryKey rootReg = Registry.CurrentUser.CreateSubKey(keyPath, true))
            using (RegistryKey root = rootReg.CreateSubKey(keyRootKeyName, true)) //HKEY_CURRENT_USER\SOFTWARE\IXVEVO\VALVARA Ally\TracerLighting
            using (RegistryKey subWSMode = root.CreateSubKey(wakeOrSleep.ToString(), true))
            using (RegistryKey subZoneMode = subWSMode.CreateSubKey(selectedZone.ToString(), true))
            {
                SetRegistryKey(subZoneMode, KeyAnimationIndex, mode, RegistryValueKind.DWord);
            }
        }

        /// <summary>
        /// Stores which mode the zone currently shows. GetCurrentLightingModeFromRegistry decodes
        /// it the same way GetAnimationIndexFromRegistry decodes the animation index.
        /// </summary>
        private void SetCurrentLightingModeToRegistry(WakeSleepMode wakeOrSleep, Zone selectedZone, TracerLightIngMode mode)
        {
            using (RegistryKey rootReg = Registry.CurrentUser.CreateSubKey(keyPath, true))
            using (RegistryKey root = rootReg.CreateSubKey(keyRootKeyName, true)) //HKEY_CURRENT_USER\SOFTWARE\IXVEVO\VALVARA Ally\TracerLighting
            using (RegistryKey subWSMode = root.CreateSubKey(wakeOrSleep.ToString(), true))
            using (RegistryKey subZoneMode = subWSMode.CreateSubKey(selectedZone.ToString(), true))
            {
                SetRegistryKey(subZoneMode, keyCurrentLightingMode, mode, RegistryValueKind.DWord);
            }
        }

        private TracerLightIngMode GetAnimationIndexFromRegistry(WakeSleepMode wakeOrSleep, Zone selectedZone)
        {
            using (RegistryKey rootReg = Registry.CurrentUser.CreateSubKey(keyPath, true))
            using (RegistryKey root = rootReg.CreateSubKey(keyRootKeyName, true)) //HKEY_CURRENT_USER\SOFTWARE\IXVEVO\VALVARA Ally\TracerLighting
            using (RegistryKey subWSMode = root.CreateSubKey(wakeOrSleep.ToString(), true))
            using (RegistryKey subZoneMode = subWSMode.CreateSubKey(selectedZone.ToString(), true))
            {
                TracerLightIngMode retvalue;
                try
                {
                    // The boxed DWORD is unboxed as int and narrowed to byte before becoming the
                    // enum. For example, a stored 3 becomes (byte)3 and then the member with value
                    // 3. A missing value (null) or a non-DWORD value throws, and the catch returns
                    // ColorLoop.
                    retvalue = (TracerLightIngMode)(byte)(int)subZoneMode.GetValue(KeyAnimationIndex);
                } catch {
                    retvalue = TracerLightIngMode.ColorLoop;
                }
                return retvalue;
            }
        }

        private TracerLightIngMode GetCurrentLightingModeFromRegistry(WakeSleepMode wakeOrSleep, Zone selectedZone)
        {
            using (RegistryKey rootReg = Registry.CurrentUser.CreateSubKey(keyPath, true))
            using (RegistryKey root = rootReg.CreateSubKey(keyRootKeyName, true)) //HKEY_CURRENT_USER\SOFTWARE\IXVEVO\VALVARA Ally\TracerLighting
            using (RegistryKey subWSMode = root.CreateSubKey(wakeOrSleep.ToString(), true))
            using (RegistryKey subZoneMode = subWSMode.CreateSubKey(selectedZone.ToString(), true))
            {
                TracerLightIngMode retvalue;
                try
                {
                    // Uses the same decoding and fallback as the animation index. A missing value
                    // therefore reads as ColorLoop, not the StaticColor or Breathing that
                    // CreateDefaultSetting seeds.
                    retvalue = (TracerLightIngMode)(byte)(int)subZoneMode.GetValue(keyCurrentLightingMode);
                }
                catch
                {
                    retvalue = TracerLightIngMode.ColorLoop;
                }
                return retvalue;
            }
        }

        /// <summary>
        /// Treats the selected-zone values as the marker that defaults were written. If either the
        /// Wake or the Sleep value is missing, or cannot be read as an int, CreateDefaultSetting
        /// rewrites the whole default configuration.
        /// </summary>
        private void InitialDefaultSetting()
        {
            using (RegistryKey rootReg = Registry.CurrentUser.CreateSubKey(keyPath, true))
            using (RegistryKey root = rootReg.CreateSubKey(keyRootKeyName, true)) //HKEY_CURRENT_USER\SOFTWARE\IXVEVO\VALVARA Ally\TracerLighting
            {
                using (RegistryKey subWake = root.CreateSubKey(WakeSleepMode.Wake.ToString(), true))
                using (RegistryKey subSleepMode = root.CreateSubKey(WakeSleepMode.Sleep.ToString(), true))
                {
                    #region SelectedZone
                    Zone? retWake = null, retSleep = null;
                    try
                    {
                        int? wakeValue = (int?)subWake.GetValue(keySelectedZone);
                        retWake = wakeValue.HasValue ? (Zone)wakeValue.Value : (Zone?)null;
                        int? sleepValue = (int?)subSleepMode.GetValue(keySelectedZone);
                        retSleep = sleepValue.HasValue ? (Zone)sleepValue.Value : (Zone?)null;
                    }
                    catch
                    {
                        CreateDefaultSetting();
                    }
                    if (retWake == null || retSleep == null)
                    {
                        CreateDefaultSetting();
                    }
                    #endregion

                    return;
                }
            }
        }

        /// <summary>
        /// Maps Dim to 50 and Bright to 100; any other setting also yields 100.
        /// </summary>
        private byte GetBrightnessByteValue(ChassisLightingConsts.BrightnessSetting brightness)
        {
            switch (brightness)
            {
                case ChassisLightingConsts.BrightnessSetting.Dim:
                    return 50;
                case ChassisLightingConsts.BrightnessSetting.Bright:
                    return 100;
                default:
                    return 100;
            }
        }

        #region init
        /// <summary>
        /// Builds Wake and Sleep data for a device with one zone. Only Exterior is loaded, with all
        /// seven modes per state, followed by that zone's animation index and current mode and each
        /// state's selected zone. Each GetZoneMode call may, as a side effect, rewrite a broken
        /// mode subkey with defaults.
        /// </summary>
        public Dictionary<WakeSleepMode, WakeSleepData> InitWSData_ForOneZone()
        {
            Dictionary<WakeSleepMode, WakeSleepData> retData = new Dictionary<WakeSleepMode, WakeSleepData>();

            #region WS MODE
            WakeSleepData ws1 = new WakeSleepData(WakeSleepMode.Wake);
            ws1.AddDataToCollection(Zone.Exterior, GetZoneMode(Zone.Exterior, TracerLightIngMode.StaticColor, WakeSleepMode.Wake));
            ws1.AddDataToCollection(Zone.Exterior, GetZoneMode(Zone.Exterior, TracerLightIngMode.OFF, WakeSleepMode.Wake));
            ws1.AddDataToCollection(Zone.Exterior, GetZoneMode(Zone.Exterior, TracerLightIngMode.Breathing, WakeSleepMode.Wake));
            ws1.AddDataToCollection(Zone.Exterior, GetZoneMode(Zone.Exterior, TracerLightIngMode.ColorLoop, WakeSleepMode.Wake));
            ws1.AddDataToCollection(Zone.Exterior, GetZoneMode(Zone.Exterior, TracerLightIngMode.Blinking, WakeSleepMode.Wake));
            ws1.AddDataToCollection(Zone.Exterior, GetZoneMode(Zone.Exterior, TracerLightIngMode.AudioPulse, WakeSleepMode.Wake));
            ws1.AddDataToCollection(Zone.Exterior, GetZoneMode(Zone.Exterior, TracerLightIngMode.SystemVitals, WakeSleepMode.Wake));
            ws1.ZoneDataCollection[Zone.Exterior].AnimationLightingIndex = GetAnimationIndexFromRegistry(WakeSleepMode.Wake, Zone.Exterior);
            ws1.ZoneDataCollection[Zone.Exterior].CurrentLightingMode = GetCurrentLightingModeFromRegistry(WakeSleepMode.Wake, Zone.Exterior); 
            WakeSleepData ws2 = new WakeSleepData(WakeSleepMode.Sleep);
            ws2.AddDataToCollection(Zone.Exterior, GetZoneMode(Zone.Exterior, TracerLightIngMode.StaticColor, WakeSleepMode.Sleep));
            ws2.AddDataToCollection(Zone.Exterior, GetZoneMode(Zone.Exterior, TracerLightIngMode.OFF, WakeSleepMode.Sleep));
            ws2.AddDataToCollection(Zone.Exterior, GetZoneMode(Zone.Exterior, TracerLightIngMode.Breathing, WakeSleepMode.Sleep));
            ws2.AddDataToCollection(Zone.Exterior, GetZoneMode(Zone.Exterior, TracerLightIngMode.ColorLoop, WakeSleepMode.Sleep));
            ws2.AddDataToCollection(Zone.Exterior, GetZoneMode(Zone.Exterior, TracerLightIngMode.Blinking, WakeSleepMode.Sleep));
            ws2.AddDataToCollection(Zone.Exterior, GetZoneMode(Zone.Exterior, TracerLightIngMode.AudioPulse, WakeSleepMode.Sleep));
            ws2.AddDataToCollection(Zone.Exterior, GetZoneMode(Zone.Exterior, TracerLightIngMode.SystemVitals, WakeSleepMode.Sleep));
            ws2.ZoneDataCollection[Zone.Exterior].AnimationLightingIndex = GetAnimationIndexFromRegistry(WakeSleepMode.Sleep, Zone.Exterior);
            ws2.ZoneDataCollection[Zone.Exterior].CurrentLightingMode = GetCurrentLightingModeFromRegistry(WakeSleepMode.Sleep, Zone.Exterior);
            ws1.SelectZone = GetCurrentSelectedZone(WakeSleepMode.Wake);
            ws2.SelectZone = GetCurrentSelectedZone(WakeSleepMode.Sleep);
            retData.Add(WakeSleepMode.Wake, ws1);
            retData.Add(WakeSleepMode.Sleep, ws2);
            return retData;
            #endregion
        }

        /// <summary>
        /// Same as the one-zone loader, but in each state Interior is loaded after Exterior with
        /// the same seven modes. InitWSData picks this loader when IsTwoZoneSupported returns true.
        /// </summary>
        private Dictionary<WakeSleepMode, WakeSleepData> InitWSData_ForTwoZone()
        {
            Dictionary<WakeSleepMode, WakeSleepData> retData = new Dictionary<WakeSleepMode, WakeSleepData>();

            #region WS MODE
            WakeSleepData ws1 = new WakeSleepData(WakeSleepMode.Wake);
            ws1.AddDataToCollection(Zone.Exterior, GetZoneMode(Zone.Exterior, TracerLightIngMode.StaticColor, WakeSleepMode.Wake));
            ws1.AddDataToCollection(Zone.Exterior, GetZoneMode(Zone.Exterior, TracerLightIngMode.OFF, WakeSleepMode.Wake));
            ws1.AddDataToCollection(Zone.Exterior, GetZoneMode(Zone.Exterior, TracerLightIngMode.Breathing, WakeSleepMode.Wake));
            ws1.AddDataToCollection(Zone.Exterior, GetZoneMode(Zone.Exterior, TracerLightIngMode.ColorLoop, WakeSleepMode.Wake));
            ws1.AddDataToCollection(Zone.Exterior, GetZoneMode(Zone.Exterior, TracerLightIngMode.Blinking, WakeSleepMode.Wake));
            ws1.AddDataToCollection(Zone.Exterior, GetZoneMode(Zone.Exterior, TracerLightIngMode.AudioPulse, WakeSleepMode.Wake));
            ws1.AddDataToCollection(Zone.Exterior, GetZoneMode(Zone.Exterior, TracerLightIngMode.SystemVitals, WakeSleepMode.Wake));
            ws1.ZoneDataCollection[Zone.Exterior].AnimationLightingIndex = GetAnimationIndexFromRegistry(WakeSleepMode.Wake, Zone.Exterior);
            ws1.ZoneDataCollection[Zone.Exterior].CurrentLightingMode = GetCurrentLightingModeFromRegistry(WakeSleepMode.Wake, Zone.Exterior);

            ws1.AddDataToCollection(Zone.Interior, GetZoneMode(Zone.Interior, TracerLightIngMode.StaticColor, WakeSleepMode.Wake));
            ws1.AddDataToCollection(Zone.Interior, GetZoneMode(Zone.Interior, TracerLightIngMode.OFF, WakeSleepMode.Wake));
            ws1.AddDataToCollection(Zone.Interior, GetZoneMode(Zone.Interior, TracerLightIngMode.Breathing, WakeSleepMode.Wake));
            ws1.AddDataToCollection(Zone.Interior, GetZoneMode(Zone.Interior, TracerLightIngMode.ColorLoop, WakeSleepMode.Wake));
            ws1.AddDataToCollection(Zone.Interior, GetZoneMode(Zone.Interior, TracerLightIngMode.Blinking, WakeSleepMode.Wake));
            ws1.AddDataToCollection(Zone.Interior, GetZoneMode(Zone.Interior, TracerLightIngMode.AudioPulse, WakeSleepMode.Wake));
            ws1.AddDataToCollection(Zone.Interior, GetZoneMode(Zone.Interior, TracerLightIngMode.SystemVitals, WakeSleepMode.Wake));
            ws1.ZoneDataCollection[Zone.Interior].AnimationLightingIndex = GetAnimationIndexFromRegistry(WakeSleepMode.Wake, Zone.Interior);
            ws1.ZoneDataCollection[Zone.Interior].CurrentLightingMode = GetCurrentLightingModeFromRegistry(WakeSleepMode.Wake, Zone.Interior);

            WakeSleepData ws2 = new WakeSleepData(WakeSleepMode.Sleep);
            ws2.AddDataToCollection(Zone.Exterior, GetZoneMode(Zone.Exterior, TracerLightIngMode.StaticColor, WakeSleepMode.Sleep));
            ws2.AddDataToCollection(Zone.Exterior, GetZoneMode(Zone.Exterior, TracerLightIngMode.OFF, WakeSleepMode.Sleep));
            ws2.AddDataToCollection(Zone.Exterior, GetZoneMode(Zone.Exterior, TracerLightIngMode.Breathing, WakeSleepMode.Sleep));
            ws2.AddDataToCollection(Zone.Exterior, GetZoneMode(Zone.Exterior, TracerLightIngMode.ColorLoop, WakeSleepMode.Sleep));
            ws2.AddDataToCollection(Zone.Exterior, GetZoneMode(Zone.Exterior, TracerLightIngMode.Blinking, WakeSleepMode.Sleep));
            ws2.AddDataToCollection(Zone.Exterior, GetZoneMode(Zone.Exterior, TracerLightIngMode.AudioPulse, WakeSleepMode.Sleep));
            ws2.AddDataToCollection(Zone.Exterior, GetZoneMode(Zone.Exterior, TracerLightIngMode.SystemVitals, WakeSleepMode.Sleep));
            ws2.ZoneDataCollection[Zone.Exterior].AnimationLightingIndex = GetAnimationIndexFromRegistry(WakeSleepMode.Sleep, Zone.Exterior);
            ws2.ZoneDataCollection[Zone.Exterior].CurrentLightingMode = GetCurrentLightingModeFromRegistry(WakeSleepMode.Sleep, Zone.Exterior);

            ws2.AddDataToCollection(Zone.Interior, GetZoneMode(Zone.Interior, TracerLightIngMode.StaticColor, WakeSleepMode.Sleep));
            ws2.AddDataToCollection(Zone.Interior, GetZoneMode(Zone.Interior, TracerLightIngMode.OFF, WakeSleepMode.Sleep));
            ws2.AddDataToCollection(Zone.Interior, GetZoneMode(Zone.Interior, TracerLightIngMode.Breathing, WakeSleepMode.Sleep));
            ws2.AddDataToCollection(Zone.Interior, GetZoneMode(Zone.Interior, TracerLightIngMode.ColorLoop, WakeSleepMode.Sleep));
            ws2.AddDataToCollection(Zone.Interior, GetZoneMode(Zone.Interior, TracerLightIngMode.Blinking, WakeSleepMode.Sleep));
            ws2.AddDataToCollection(Zone.Interior, GetZoneMode(Zone.Interior, TracerLightIngMode.AudioPulse, WakeSleepMode.Sleep));
            ws2.AddDataToCollection(Zone.Interior, GetZoneMode(Zone.Interior, TracerLightIngMode.SystemVitals, WakeSleepMode.Sleep));
            ws2.ZoneDataCollection[Zone.Interior].AnimationLightingIndex = GetAnimationIndexFromRegistry(WakeSleepMode.Sleep, Zone.Interior);
            ws2.ZoneDataCollection[Zone.Interior].CurrentLightingMode = GetCurrentLightingModeFromRegistry(WakeSleepMode.Sleep, Zone.Interior);

            // Selected zones are read after both states' zone data is loaded. Only the Wake and
            // Sleep keys are touched, not any zone subkey.
            ws1.SelectZone = GetCurrentSelectedZone(WakeSleepMode.Wake);
            ws2.SelectZone = GetCurrentSelectedZone(WakeSleepMode.Sleep);

            retData.Add(WakeSleepMode.Wake, ws1);
            retData.Add(WakeSleepMode.Sleep, ws2);
            return retData;
            #endregion

        }

        /// <summary>
        /// Writes one mode's settings into its own subkey. Color modes clear phases C0 to C3 and
        /// then write each brush in order. For example, saving three colors over four stored ones
        /// leaves C0 to C2 and removes C3, so GetZoneMode does not pick up a stale fourth color.
        /// </summary>
        public void SaveZoneMode(Zone ZoneToBeSave, TracerLightIngMode lightingMode, WakeSleepMode wakeOrSleep, ZoneData zoneData)
        {
            using (RegistryKey rootReg = Registry.CurrentUser.CreateSubKey(keyPath, true))
            using (RegistryKey root = rootReg.CreateSubKey(keyRootKeyName, true)) //HKEY_CURRENT_USER\SOFTWARE\IXVEVO\VALVARA Ally\TracerLighting
            using (RegistryKey subWSMode = root.CreateSubKey(wakeOrSleep.ToString(), true))
            using (RegistryKey subZoneMode = subWSMode.CreateSubKey(ZoneToBeSave.ToString(), true))
            using (RegistryKey lastedSave = subZoneMode.CreateSubKey(lightingMode.ToString(), true))
            {
                if (lightingMode == TracerLightIngMode.ColorLoop || lightingMode == TracerLightIngMode.StaticColor
                     || lightingMode == TracerLightIngMode.Breathing || lightingMode == TracerLightIngMode.Blinking || lightingMode == TracerLightIngMode.AudioPulse)
                {
                    for (int i = 0; i < totalPhase; i++)
                    {
                        // Passing false makes DeleteValue ignore values that are absent, so a
                        // first save does not throw.
                        lastedSave.DeleteValue(keyColorPhase + i, false);
                    }

                    // Colors beyond the fourth are written as C4 and up, but GetZoneMode reads
                    // only totalPhase phases.
                    for (int i = 0; i < zoneData.Brushs.Count; i++)
                    {

                        // Color.ToString gives the color's hex form; GetZoneMode turns it back
                        // into a brush through KBAdvColorConverter.
                        string brushCode = zoneData.Brushs[i].Color.ToString();

                        SetRegistryKey(lastedSave, keyColorPhase + i, brushCode, RegistryValueKind.String);
                    }

                }

                // Both branches write the same value, so every mode subkey gets an
                // AudioPulseSetting entry, stored as a DWORD by SetRegistryKey's default kind.
                if (lightingMode == TracerLightIngMode.AudioPulse)
                {
                    SetRegistryKey(lastedSave, keyAudioPulseSetting, zoneData.AudioPulseSetting);
                }
                else
                {
                    SetRegistryKey(lastedSave, keyAudioPulseSetting, zoneData.AudioPulseSetting);
                }

                // Animation modes store theme, scheme and speed, with speed under the Duration
                // name. AniModeInfo must be non-null for these modes because it is dereferenced
                // here.
                if ((lightingMode == TracerLightIngMode.Blinking || lightingMode == TracerLightIngMode.Breathing || lightingMode == TracerLightIngMode.ColorLoop))
                {
                    SetRegistryKey(lastedSave, keyTheme, zoneData.AniModeInfo.Theme);
                    SetRegistryKey(lastedSave, keyScheme, zoneData.AniModeInfo.Scheme);
                    SetRegistryKey(lastedSave, keyDuration, zoneData.AniModeInfo.LedSpeed);
                }

                // SysVitalData must be non-null when saving SystemVitals.
                if (lightingMode == TracerLightIngMode.SystemVitals)
                {
                    SetRegistryKey(lastedSave, keySystemVitals, zoneData.SysVitalData.Mode);
                    SetRegistryKey(lastedSave, keySystemVitalPreset, zoneData.SysVitalData.Preset);
                }

                return;
            }
        }


        /// <summary>
        /// Reads one mode's settings back into a new ZoneData. If any required value is missing or
        /// has the wrong type, the outer catch replaces the result with defaults and saves them.
        /// The caller then always gets a usable object, and the subkey is repaired for the next
        /// load.
        /// </summary>
        public ZoneData GetZoneMode(Zone ZoneToBeSave, TracerLightIngMode lightingMode, WakeSleepMode wakeOrSleep)
        {
            using (RegistryKey rootReg = Registry.CurrentUser.CreateSubKey(keyPath, true))
            using (RegistryKey root = rootReg.CreateSubKey(keyRootKeyName, true)) //HKEY_CURRENT_USER\SOFTWARE\IXVEVO\VALVARA Ally\TracerLighting
            using (RegistryKey subWSMode = root.CreateSubKey(wakeOrSleep.ToString(), true))
            using (RegistryKey subZoneMode = subWSMode.CreateSubKey(ZoneToBeSave.ToString(), true))
            using (RegistryKey subLightingMode = subZoneMode.CreateSubKey(lightingMode.ToString(), true))
            {
               

                ZoneData zData = new ZoneData() { ZoneInfo = ZoneToBeSave, LightingMode = lightingMode, WakeOrSleep = wakeOrSleep, Brushs = new List<SolidColorBrush>() };
                try
                {
                    switch (zData.LightingMode)
                    {
                        case TracerLightIngMode.OFF:
                            // OFF has no stored colors; it always gets a single fixed grey brush
                            // with RGB 66, 66, 66.
                            zData.Brushs.Add(new SolidColorBrush(Color.FromRgb(66, 66, 66)));
                            break;
                        case TracerLightIngMode.ColorLoop:
                        case TracerLightIngMode.StaticColor:
                        case TracerLightIngMode.Breathing:
                        case TracerLightIngMode.Blinking:
                        case TracerLightIngMode.AudioPulse:

                            // Reads the phases in order. For example, with C0 and C1 stored, if
                            // reading or converting C2 throws, the loop ends and the list keeps
                            // two colors. A failure on C0 logs the error, rebuilds the data from
                            // defaults and saves it.
                            for (int i = 0; i < totalPhase; i++)
                            {
                                try
                                {
                                    string str = (string)subLightingMode.GetValue(keyColorPhase + i);
                                    zData.Brushs.Add((SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(str));
                                }
                                catch (Exception ex)
                                {
                                    if (i == staticPhaseIndex)
                                    {
                                        this.LogError($"{this.GetType().Name}.GetZoneMode : {ex}", nameof(this.GetZoneMode));
                                        zData = CreateDefaultZoneData(lightingMode, wakeOrSleep, ZoneToBeSave);
                                        SaveZoneMode(ZoneToBeSave, lightingMode, wakeOrSleep, zData);
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                            }
                            break;
                        default:
                            break;
                    }
                    if (lightingMode == TracerLightIngMode.AudioPulse)
                    {
                        // A missing value throws here, and the outer catch rebuilds defaults.
                        zData.AudioPulseSetting = (AudioPulse)(int)subLightingMode.GetValue(keyAudioPulseSetting);
                    }
                    else
                    {
                        // Every mode other than AudioPulse reports Bass, whatever value is stored
                        // in its subkey.
                        zData.AudioPulseSetting = AudioPulse.BASS;
                    }
                    if ((lightingMode == TracerLightIngMode.Blinking || lightingMode == TracerLightIngMode.Breathing || lightingMode == TracerLightIngMode.ColorLoop))
                    {
                        zData.AniModeInfo = new AnimationModeZoneInfo();
                        // Enum values are read as DWORDs, mirroring how SaveZoneMode writes Theme,
                        // Scheme and Duration.
                        zData.AniModeInfo.Theme = (KeyboardLightingConsts.KbThemes)(int)subLightingMode.GetValue(keyTheme);
                        zData.AniModeInfo.Scheme = (KeyboardLightingConsts.KbColorScheme)(int)subLightingMode.GetValue(keyScheme);
                        zData.AniModeInfo.LedSpeed = (KeyboardLightingConsts.LedRunSpeed)(int)subLightingMode.GetValue(keyDuration);
                    }

                    if (lightingMode == TracerLightIngMode.SystemVitals)
                    {
                        zData.SysVitalData = new SystemVitalsData();
                        zData.SysVitalData.Mode = (Enums.SystemVitals)(int)subLightingMode.GetValue(keySystemVitals);
                        // The preset is narrowed through byte, like the lighting-mode reads above.
                        zData.SysVitalData.Preset = (SystemVitalsPreset)(byte)(int)subLightingMode.GetValue(keySystemVitalPreset);
                    }
                }
                catch (Exception ex)
                {
                    // Returns complete defaults rather than partially read data, and writes them
                    // back so this subkey reads cleanly next time.
                    this.LogError($"{this.GetType().Name}.GetZoneMode : {ex}", nameof(this.GetZoneMode));
                    zData = CreateDefaultZoneData(lightingMode, wakeOrSleep, ZoneToBeSave);
                    SaveZoneMode(ZoneToBeSave, lightingMode, wakeOrSleep, zData);
                }
                return zData;


            }
        }

        /// <summary>
        /// Builds the default for one mode, reading and parsing the embedded JSON on every call.
        /// Entry indices match CreateDefaultSetting, except that SystemVitals takes the first
        /// SystemVitalDefault entry for any zone.
        /// </summary>
        private ZoneData CreateDefaultZoneData(TracerLightIngMode lightingMode, WakeSleepMode wakeSleep, Zone zoneToBeCreate)
        {
            //read default json
            TracerLightingJsonDefaultData readJsonData;
            using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("IXVEVO.Omen.TracerLightingModule.JSON.TracerLightingDefaultSetting.json"))
            {
                var result = new StreamReader(stream).ReadToEnd();
                readJsonData = JsonConvert.DeserializeObject<TracerLightingJsonDefaultData>(result);
            }

            switch (lightingMode)
            {
                case TracerLightIngMode.StaticColor:
                    return new ZoneData() { LightingMode = lightingMode, WakeOrSleep = wakeSleep, ZoneInfo = zoneToBeCreate, Brushs = readJsonData.StaticColor };
                case TracerLightIngMode.ColorLoop:
                    return new ZoneData() { LightingMode = lightingMode, WakeOrSleep = wakeSleep, ZoneInfo = zoneToBeCreate, Brushs = readJsonData.AnimationDefault[1].CustomColor, AniModeInfo = new AnimationModeZoneInfo { Scheme = KeyboardLightingConsts.KbColorScheme.COLOR_SCHEME_SINGLE, Theme = readJsonData.AnimationDefault[1].Theme, LedSpeed = readJsonData.AnimationDefault[1].Speed } };
                case TracerLightIngMode.SystemVitals:
                    return new ZoneData() { LightingMode = lightingMode, WakeOrSleep = wakeSleep, ZoneInfo = zoneToBeCreate, SysVitalData = new SystemVitalsData { Preset = readJsonData.SystemVitalDefault[0].Preset, Mode = readJsonData.SystemVitalDefault[0].Mode } };
                case TracerLightIngMode.AudioPulse:
                    ZoneData ap = new ZoneData() { LightingMode = lightingMode, WakeOrSleep = wakeSleep, ZoneInfo = zoneToBeCreate };
                    ap.Brushs.Add(readJsonData.AudioColor[0]);
                    // Same split as the seeded defaults: Exterior gets Bass and Interior gets
                    // Treble.
                    if (zoneToBeCreate == Zone.Exterior)
                    {
                        ap.AudioPulseSetting = AudioPulse.BASS;
                    } else
                    {
                        ap.AudioPulseSetting = AudioPulse.TREBLE;
                    }
                    return ap;
                case TracerLightIngMode.Breathing:
                    // Breathing has separate defaults for Wake and Sleep, AnimationDefault entries
                    // 0 and 3.
                    if (wakeSleep == WakeSleepMode.Wake)
                    {
                        return new ZoneData() { LightingMode = lightingMode, WakeOrSleep = wakeSleep, ZoneInfo = zoneToBeCreate, Brushs = readJsonData.AnimationDefault[0].CustomColor, AniModeInfo = new AnimationModeZoneInfo { Theme = readJsonData.AnimationDefault[0].Theme, LedSpeed = readJsonData.AnimationDefault[0].Speed} };
                    } else
                    {
                        return new ZoneData() { LightingMode = lightingMode, WakeOrSleep = wakeSleep, ZoneInfo = zoneToBeCreate, Brushs = readJsonData.AnimationDefault[3].CustomColor, AniModeInfo = new AnimationModeZoneInfo { Theme = readJsonData.AnimationDefault[3].Theme, LedSpeed = readJsonData.AnimationDefault[3].Speed } };
                    }
                case TracerLightIngMode.Blinking:
                    return new ZoneData() { LightingMode = lightingMode, WakeOrSleep = wakeSleep, ZoneInfo = zoneToBeCreate, Brushs = readJsonData.AnimationDefault[2].CustomColor, AniModeInfo = new AnimationModeZoneInfo { Theme = readJsonData.AnimationDefault[2].Theme, LedSpeed = readJsonData.AnimationDefault[2].Speed } };
                // ModeChanging and any unlisted mode get only identity fields, with no colors or
                // settings.
                case TracerLightIngMode.ModeChanging:
                    return new ZoneData() { LightingMode = lightingMode, WakeOrSleep = wakeSleep, ZoneInfo = zoneToBeCreate };
                default:
                    return new ZoneData() { LightingMode = lightingMode, WakeOrSleep = wakeSleep, ZoneInfo = zoneToBeCreate };
            }
        }

        /// <summary>
        /// True when DeviceModel.FeatureByte contains "jr". InitWSData uses this to choose the
        /// two-zone loader over the one-zone loader.
        /// </summary>
        public bool IsTwoZoneSupported()
        {
            if (DeviceModel.FeatureByte.Contains("jr"))
                return true;
            else
                return false;
        }
        /// <summary>
        /// Sends the same pipe message that CreateDefaultSetting sends, after SetZoneData has
        /// finished its registry writes. It does not wait for the send, and errors in the task are
        /// not observed by the caller.
        /// </summary>
        private void ApplyRegistryToMcu()
        {
            

            _ = Task.Run(async () => {
                await pipeclient.SendMsgAsync(new PerseusRevMsg { SendParameter = 0 }, PipeConnectTimeout);
            });

        }

        /// <summary>
        /// Shared write helper. A null key is ignored, and a failed write is logged and swallowed,
        /// so one failing value does not stop the rest of a save. The default kind is DWORD, which
        /// suits the enum and integer values written without a kind.
        /// </summary>
        private void SetRegistryKey(RegistryKey key, String keyName, object value, RegistryValueKind kind = RegistryValueKind.DWord)
        {
            try
            {
                if (key == null)
                {
                    return;
                }
                key.SetValue(keyName, value, kind);
            }
            catch (Exception ex)
            {
                TracerLightingHelper.LogError(ex.Message);
            }
        }

        #endregion

        #region ViewModel needs handle

        /// <summary>
        /// Returns a Clone of the stored collection rather than the stored collection itself.
        /// </summary>
        public ZoneDataCollection GetOriginZoneDataCollection(WakeSleepMode wsMode, Zone zone)
        {
            return OriginData[wsMode].ZoneDataCollection[zone].Clone() as ZoneDataCollection;
        }

        /// <summary>
        /// Returns the live dictionary, not a copy. Callers edit it in place, and SetZoneData later
        /// reads those edits from it.
        /// </summary>
        public Dictionary<WakeSleepMode, WakeSleepData> GetCacheData()
        {
            return CacheData;
        }

        /// <summary>
        /// Chooses the loader by zone support; the empty dictionary created first is always
        /// replaced by the loader's result.
        /// </summary>
        private Dictionary<WakeSleepMode, WakeSleepData> InitWSData()
        {
            
            bool flag = IsTwoZoneSupported();
            Dictionary<WakeSleepMode, WakeSleepData> ws = new Dictionary<WakeSleepMode, WakeSleepData>();
            if (flag)
            {
                ws = InitWSData_ForTwoZone();
            }
            else
            {
                ws = InitWSData_ForOneZone();
            }
            return ws;
        }

        /// <summary>
        /// Commits one zone of one state. For example, CopyData(Wake, Interior, CacheData,
        /// OriginData) clones OriginData's Wake entry, swaps in a clone of CacheData's Interior
        /// collection, and stores the result, leaving Origin's Exterior as it was. If the target
        /// has no entry for the state, a clone of the whole source entry is added instead.
        /// </summary>
        private void CopyData(WakeSleepMode wsMode, Zone zone, Dictionary<WakeSleepMode, WakeSleepData> copyFrom, Dictionary<WakeSleepMode, WakeSleepData> copyTo)
        {
            if (copyTo.ContainsKey(wsMode))
            {
                WakeSleepData copyWake = copyTo[wsMode].Clone() as WakeSleepData;
                ZoneDataCollection wakeExt = copyFrom[wsMode].ZoneDataCollection[zone].Clone() as ZoneDataCollection;
                copyWake.ZoneDataCollection[zone] = wakeExt;
                copyTo[wsMode] = copyWake;
            } else
            {
                copyTo.Add(wsMode, copyFrom[wsMode].Clone() as WakeSleepData);
            }
        }

        /// <summary>
        /// Loads OriginData from the registry, then stores a separate Clone of each state in
        /// CacheData, so both start with equal contents. It runs only after InitialDefaultSetting
        /// has made sure defaults exist.
        /// </summary>
        private void InitData()
        {
            OriginData = InitWSData();
            foreach (WakeSleepMode key in OriginData.Keys)
            {
                WakeSleepData data = OriginData[key];
                CacheData.Add(key, data.Clone() as WakeSleepData);
            }
        }

        /// <summary>
        /// Commits the cached edits for one state and zone: it copies them into OriginData, writes
        /// the registry and notifies the background process. The notification goes last, so the
        /// registry already holds the new values when it is sent.
        /// </summary>
        public void SetZoneData(WakeSleepMode wsMode, Zone zone)
        { 
            CopyData(wsMode, zone, CacheData, OriginData);

            // Only the zone's current lighting mode is saved to the registry. Edits to other modes
            // in the cache reach OriginData through CopyData but are not written.
            ZoneData zdata = CacheData[wsMode].ZoneDataCollection[zone].GetCurrentLightingObj();
            TracerLightIngMode lightingMode = CacheData[wsMode].ZoneDataCollection[zone].CurrentLightingMode;
            TracerLightIngMode animationMode = CacheData[wsMode].ZoneDataCollection[zone].AnimationLightingIndex;

            SaveZoneMode(zone, lightingMode, wsMode, zdata);
            SetAnimationIndexToRegistry(wsMode, zone, animationMode);
            SetCurrentLightingModeToRegistry(wsMode, zone, lightingMode);
            // The selected zone comes from the state as a whole, so it is written even when it
            // differs from the zone being committed.
            Zone selectZone = CacheData[wsMode].SelectZone;
            SetSelectedZoneToRegistry(wsMode, selectZone);
            ApplyRegistryToMcu();
        }


        #endregion
    }

}
