/*
 * Applies chassis lighting to a Typhon device and keeps the chosen settings under a TyphonLed key
 * in the current user's registry. InitialColorSettings must run first: it loads embedded JSON
 * defaults, opens the registry key kept in myRootReg, seeds that key on first run or overlays the
 * stored values, and publishes the result through ChassisLightingEvents. Static color, color loop
 * and off first send StopThreadLighting over the background pipe, then open a HID handle through
 * the HSA client, write to the device, close the handle and save. Audio pulse and system vitals
 * only save, then send ResetLighting. After initialization, saves also set persistent per-mode
 * "changed from default" flags.
 */
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.TyphonLightingModule.Enums;
using IXVEVO.Omen.TyphonLightingModule.Properties;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Media;
using Microsoft.Win32;
using IXVEVO.Omen.Core.Common.Events;

namespace IXVEVO.Omen.TyphonLightingModule.Models
{
    /// <summary>
    /// Default chassis lighting data
    /// </summary>
    public struct ChassisLightingDefaultData
    {
        /// <summary>
        /// Zero-based LightingMode value; the registry holds it plus one.
        /// </summary>
        public int Mode;
        public int BrightnessStaticColorMode;
        public int BrightnessColorLoopMode;
        public int BrightnessSystemVitalsMode;
        public int BrightnessAudioPulseMode;
        /// <summary>
        /// Read back from the Duration value, which SetColorLoop writes as 1, 3 or 6.
        /// </summary>
        public int Duration; //unit: sec
        /// <summary>
        /// Filled from registry phase subkey P0 when stored settings exist.
        /// </summary>
        public SolidColorBrush[] StaticColorInfo;//live max 10 zone/4phases
        /// <summary>
        /// One entry per existing phase subkey P1..P4; missing phases are skipped, so the list can
        /// hold fewer than four.
        /// </summary>
        public List<SolidColorBrush[]> ColorLoopColorInfo;//live max 10 zone/4phases
        /// <summary>
        /// Its length comes from the JSON defaults, and that length decides how many SysMon slots
        /// are read back.
        /// </summary>
        public List<SystemVitalsData> SystemVitalsInfo;  //live max 10 zone/4phases
        /// <summary>
        /// Entries 0 and 1 map to the AudioA and AudioB registry values, so the array needs at
        /// least two entries.
        /// </summary>
        public SolidColorBrush[] AudioPulseColorInfo;    // always max 2 zone/4phases
    }

    /// <summary>
    /// Lighting operations and default-change flags; each setter applies one mode and persists it.
    /// </summary>
    public interface ITyphonLightingModel
    {        
        /// <summary>
        /// False while InitialColorSettings runs, so saves made during seeding do not raise the
        /// change flags.
        /// </summary>
        bool IsInitializeFinish { get; }

        void InitialColorSettings();
        void SetStaticColor(ChassisLightingConsts.BrightnessSetting brightness, SolidColorBrush[] brush);
        void SetColorLoop(ChassisLightingConsts.BrightnessSetting brightness, ChassisLightingConsts.DurationSetting duration, List<SolidColorBrush[]> brush);
        void SetAudioPulse(ChassisLightingConsts.BrightnessSetting brightness, SolidColorBrush[] colorInfo);
        void SetOffMode();
        void SetSystemVitalsMode(ChassisLightingConsts.BrightnessSetting brightness, List<SystemVitalsData> zoneInfo);
        /// <summary>
        /// Turns true after the user saves any mode once initialization is done; it is kept in the
        /// registry.
        /// </summary>
        bool IsModeDefaultChange { get; }
        bool IsStaticColorDefaultChange { get; }
        bool IsColorLoopColorDefaultChange { get; }
        bool IsSystemVitalsDefaultChange { get; }
        bool IsAudioPulseDefaultChange { get; }

        bool IsSupportInternalLighting { get; }
    }

    public class TyphonLightingModel : ITyphonLightingModel
    {
        public bool IsInitializeFinish { get; private set; } = false;

        /// <summary>
        /// The last HID handle index returned by GetTyphonHidHandler; only values above zero are
        /// used.
        /// </summary>
        private int handleIndex;
        private TyphonLightingHsaClient hsaClient;
        /// <summary>
        /// Stays null until InitializeColorSettings sets it. While it is null, SetRegistryKey and
        /// the flag setters skip writes, but the phase read and zone save methods dereference it
        /// directly.
        /// </summary>
        private RegistryKey myRootReg;
        /// <summary>
        /// Static colors live in phase subkey P0, and color loop phases use P1..P4.
        /// </summary>
        private const int staticPhaseIndex = 0;
        /// <summary>
        /// Upper bound for the color loop phases that are saved, read and deleted.
        /// </summary>
        private const int totalPhase = 4;
        /// <summary>
        /// Static, so each new model instance replaces the client that all instances share.
        /// </summary>
        private static PipeClientV2 pipeclient;
        private const int PipeConnectTimeout = 3000;
        /// <summary>
        /// Layout under HKCU\keyPath\TyphonLed: CurrMode, per-mode brightness, Duration,
        /// SysMon{i}/SysMonPre{i}, AudioA/AudioB, and subkeys P{phase} holding Z{zone} DWORD colors
        /// packed as 0xRRGGBB.
        /// </summary>
        private const string keyPath = @"SOFTWARE\IXVEVO\OMEN Ally";
        private const string keyRootKeyName = "TyphonLed";
        private const string keyCurrMode = "CurrMode";
        private const string keyBrightnessStatic = "BStatic";
        private const string keyBrightnessColorShow = "BColorShow";
        private const string keyBrightnessSysMon = "BSysMon";
        private const string keyBrightnessAudio = "BAudio";
        private const string keyPhase = "P";
        private const string keyZone = "Z";
        private const string keyDuration = "Duration";
        /// <summary>
        /// Suffixed with the zone index, as in SysMon0 and SysMonPre0.
        /// </summary>
        private const string keySysMon = "SysMon";
        private const string keySysMonPreset = "SysMonPre";
        private const string keyAudioA = "AudioA";
        private const string keyAudioB = "AudioB";
        //Change default effect flag
        private const string KeyChangeMode = "ChangeMode";
        private const string KeyChangeStatic = "ChangeStatic";
        private const string KeyChangeColorLoop = "ChangeColorLoop";
        private const string KeyChangeSystemVitals = "ChangeSystemVitals";
        private const string KeyChangeAudioPulse = "ChangeAudioPulse";

        /// <summary>
        /// Does the feature byte support "Internal Lighting"?
        /// </summary>
        public bool IsSupportInternalLighting
        {
            get
            {
                // string.Contains is an ordinal, case-sensitive match, so only the lowercase pair
                // counts.
                return DeviceModel.FeatureByte.Contains("jr"); // J/R
            }
        }

        #region Registry Definitattion
        /// <summary>
        /// Is mode change
        /// </summary>
        public bool IsModeDefaultChange
        {
            // A missing value defaults to 0, and a null myRootReg gives null; Convert.ToBoolean
            // reads both as false.
            get => Convert.ToBoolean(myRootReg?.GetValue(KeyChangeMode, 0));
            // Written as a DWORD. The same read and write pattern holds for the four flags below.
            private set => myRootReg?.SetValue(KeyChangeMode, value, RegistryValueKind.DWord);
        }

        /// <summary>
        /// Is Static Color Mode change
        /// </summary>
        public bool IsStaticColorDefaultChange
        {
            get => Convert.ToBoolean(myRootReg?.GetValue(KeyChangeStatic, 0));
            private set => myRootReg?.SetValue(KeyChangeStatic, value, RegistryValueKind.DWord);
        }

        /// <summary>
        /// Is ColorLoop Mode change
        /// </summary>
        public bool IsColorLoopColorDefaultChange
        {
            get => Convert.ToBoolean(myRootReg?.GetValue(KeyChangeColorLoop, 0));
            private set => myRootReg?.SetValue(KeyChangeColorLoop, value, RegistryValueKind.DWord);
        }

        /// <summary>
        /// Is System Vitals Mode change
        /// </summary>
        public bool IsSystemVitalsDefaultChange
        {
            get => Convert.ToBoolean(myRootReg?.GetValue(KeyChangeSystemVitals, 0));
            private set => myRootReg?.SetValue(KeyChangeSystemVitals, value, RegistryValueKind.DWord);
        }

        /// <summary>
        /// Is Audio Pulse Mode change
        /// </summary>
        public bool IsAudioPulseDefaultChange
        {
            get => Convert.ToBoolean(myRootReg?.GetValue(KeyChangeAudioPulse, 0));
            private set => myRootReg?.SetValue(KeyChangeAudioPulse, value, RegistryValueKind.DWord);
        }
        #endregion

        public TyphonLightingModel()
        {
            // Every mode setter messages this pipe through the shared static client.
            pipeclient = new PipeClientV2("IXVEVO.Omen.Background.TyphonLightingBg", null, false);
            hsaClient = new TyphonLightingHsaClient();
            // Application.Current.MainWindow must already exist when the model is constructed.
            Application.Current.MainWindow.Closing += MainWindow_Closing;
        }

        /// <summary>
        /// An async void handler: the window does not wait for the close call, and closing
        /// continues at the first await.
        /// </summary>
        private async void MainWindow_Closing(object sender, CancelEventArgs e)
        {
            if (handleIndex > 0)
            {
                await hsaClient.CloseTyphonHidHandler(handleIndex);
            }
        }

        /// <summary>
        /// Initial color settings
        /// </summary>
        public void InitialColorSettings()
        {
            // Cleared first so that seeding and any save made before this method returns leave the
            // change flags unset.
            IsInitializeFinish = false;
            ChassisLightingDefaultData defaultSetting = InitializeColorSettings();
            // Subscribers receive the JSON defaults merged with the registry values.
            ChassisLightingEvents<ChassisLightingDefaultData>.Instance.Publish(defaultSetting);
            IsInitializeFinish = true;
        }

        public async void SetStaticColor(ChassisLightingConsts.BrightnessSetting brightness, SolidColorBrush[] brush)
        {
            // Maps the brightness to 50 or 100. The background lighting thread is then stopped
            // before the device is written, so the order is stop, write, save.
            byte brightnessValue = GetBrightnessByteValue(brightness);

            //通知Background
            await pipeclient.SendMsgAsync(new PerseusRevMsg()
            {
                SendParameter = (int)PipeFunctionType.StopThreadLighting,
            }, PipeConnectTimeout);

            //呼叫hsa
            handleIndex = await hsaClient.GetTyphonHidHandler();
            // A non-positive index means no device handle; the device write is skipped, but the
            // settings are still saved below.
            if (handleIndex > 0)
            {
                await hsaClient.SetStaticColor(handleIndex, brightnessValue, brush);
                // The handle is closed right after each write instead of being held open.
                await hsaClient.CloseTyphonHidHandler(handleIndex);
            }

            // Persists the mode, the brightness and the P0 zone colors, and marks the static
            // settings as changed after initialization.
            SaveStaticMode(brightnessValue, brush);
        }

        public async void SetColorLoop(ChassisLightingConsts.BrightnessSetting brightness, ChassisLightingConsts.DurationSetting duration, List<SolidColorBrush[]> brush)
        {
            byte brightnessValue = GetBrightnessByteValue(brightness);

            //1:快速 3:正常 6:慢速
            int durationValue;
            // Any duration not listed falls back to 1, the same value as Short.
            switch (duration)
            {
                case ChassisLightingConsts.DurationSetting.Short:
                    durationValue = 1;
                    break;
                case ChassisLightingConsts.DurationSetting.Medium:
                    durationValue = 3;
                    break;
                case ChassisLightingConsts.DurationSetting.Long:
                    durationValue = 6;
                    break;
                default:
                    durationValue = 1;
                    break;
            }
            //通知Background
            await pipeclient.SendMsgAsync(new PerseusRevMsg()
            {
                SendParameter = (int)PipeFunctionType.StopThreadLighting,
            }, PipeConnectTimeout);

            //呼叫hsa
            handleIndex = await hsaClient.GetTyphonHidHandler();
            if (handleIndex > 0)
            {
                // The HSA call gets the duration narrowed to short; the int value is what gets
                // saved.
                await hsaClient.SetColorLoop(handleIndex, brightnessValue, (short)durationValue, brush);
                await hsaClient.CloseTyphonHidHandler(handleIndex);
            }

            SaveColorLoopMode(brightnessValue, durationValue, brush);
        }

        public async void SetAudioPulse(ChassisLightingConsts.BrightnessSetting brightness, SolidColorBrush[] colorInfo)
        {
            // No device handle is opened in this mode. Saving comes before the ResetLighting
            // message, so the registry already holds the new settings when the message is sent.
            byte brightnessValue = GetBrightnessByteValue(brightness);

            //不用call bg hsa
            //此模式不用設定handle

            SaveAudioPulseMode(brightnessValue, colorInfo);

            //通知Background
            await pipeclient.SendMsgAsync(new PerseusRevMsg()
            {
                SendParameter = (int)PipeFunctionType.ResetLighting,
            }, PipeConnectTimeout);
        }

        public async void SetOffMode()
        {
            //通知Background
            await pipeclient.SendMsgAsync(new PerseusRevMsg()
            {
                SendParameter = (int)PipeFunctionType.StopThreadLighting,
            }, PipeConnectTimeout);

            //呼叫hsa
            handleIndex = await hsaClient.GetTyphonHidHandler();
            if (handleIndex > 0)
            {
                await hsaClient.SetLightingOff(handleIndex);
                await hsaClient.CloseTyphonHidHandler(handleIndex);
            }

            // Writes only CurrMode (OFF 4 is stored as 5); brightness and colors saved for other
            // modes stay as they were.
            SaveMode(LightingMode.OFF);
        }

        public async void SetSystemVitalsMode(ChassisLightingConsts.BrightnessSetting brightness, List<SystemVitalsData> zoneInfo)
        {
            byte brightnessValue = GetBrightnessByteValue(brightness);

            // Same order as audio pulse: save first, then send ResetLighting; the device is not
            // touched directly.
            SaveSystemVitalsMode(brightnessValue, zoneInfo);

            //通知Background
            await pipeclient.SendMsgAsync(new PerseusRevMsg()
            {
                SendParameter = (int)PipeFunctionType.ResetLighting,
            }, PipeConnectTimeout);
        }


        /// <summary>
        /// 取得亮度的byte值
        /// </summary>
        /// <param name="brightness"></param>
        /// <returns></returns>
        private byte GetBrightnessByteValue(ChassisLightingConsts.BrightnessSetting brightness)
        {
            byte brightnessValue;
            // Medium gives 50, while Bright and any other setting give 100.
            switch (brightness)
            {
                case ChassisLightingConsts.BrightnessSetting.Medium:
                    brightnessValue = 50;
                    break;
                case ChassisLightingConsts.BrightnessSetting.Bright:
                    brightnessValue = 100;
                    break;
                default:
                    brightnessValue = 100;
                    break;
            }
            return brightnessValue;
        }

        /// <summary>
        /// Returns the JSON defaults, overlaid with registry values when CurrMode exists. When
        /// CurrMode is missing, it writes those defaults to the registry instead.
        /// </summary>
        private ChassisLightingDefaultData InitializeColorSettings()
        {
            ChassisLightingDefaultData defaultLightingData;

            //Default
            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("IXVEVO.Omen.TyphonLightingModule.JSON.ChassisLightingDefaultSetting.json"))
            {
                // The resource name must match the embedded file's full namespace path.
                defaultLightingData = JsonConvert.DeserializeObject<ChassisLightingDefaultData>(new StreamReader(stream).ReadToEnd());
            }

            // CreateSubKey opens the key or creates it. The parent closes at the end of the using
            // block, but the TyphonLed subkey kept in myRootReg stays open.
            using (var regSettingsKey = Registry.CurrentUser.CreateSubKey(keyPath))
            {
                if (regSettingsKey == null)
                {
                    return defaultLightingData;
                }
                myRootReg = regSettingsKey.CreateSubKey(keyRootKeyName);
            }

            if (myRootReg == null)
            {
                return defaultLightingData;
            }

            // CurrMode serves as the marker that settings were saved before.
            bool isKeyExist = myRootReg.GetValue(keyCurrMode) != null;
            if (!isKeyExist) //No exist
            {
                // Runs while IsInitializeFinish is false and with isDefaultChange false, so no
                // change flags are set.
                CreateDefaultSetting(defaultLightingData);
            }
            else  //Exist
            {
                // Converts the stored 1-based mode back to LightingMode; a stored 3 becomes 2,
                // which is SystemVitals.
                int mode = ((int?)myRootReg.GetValue(keyCurrMode) ?? 1) - 1; //原設定存是1(static),2(colorShow),3(sysMon),4(audio),5(OFF)
                defaultLightingData.Mode = mode;

                // These direct int casts rely on the save methods having written every value as a
                // DWORD alongside CurrMode.
                defaultLightingData.BrightnessStaticColorMode = (int)myRootReg.GetValue(keyBrightnessStatic);
                // Phase 0 holds the static colors; the result is null when P0 is missing.
                defaultLightingData.StaticColorInfo = GetPhaseColorSettings(0);

                defaultLightingData.BrightnessColorLoopMode = (int)myRootReg.GetValue(keyBrightnessColorShow);
                defaultLightingData.Duration = (int)myRootReg.GetValue(keyDuration);
                defaultLightingData.ColorLoopColorInfo = new List<SolidColorBrush[]>();
                // SaveColorLoopMode deletes unused phase subkeys, so only the phases that were
                // saved come back here.
                for (int i = 1; i <= totalPhase; i++)
                {
                    SolidColorBrush[] phaseColors = GetPhaseColorSettings(i);
                    if (phaseColors != null)
                        defaultLightingData.ColorLoopColorInfo.Add(phaseColors);
                }

                defaultLightingData.BrightnessSystemVitalsMode = (int)myRootReg.GetValue(keyBrightnessSysMon);
                // The slot count comes from the JSON default list, not from the registry; each
                // slot is replaced by SysMon{i} and SysMonPre{i}.
                for (int i = 0; i < defaultLightingData.SystemVitalsInfo.Count; i++)
                {
                    SystemVitalsData sysData = new SystemVitalsData();
                    sysData.Mode = (SystemVitals)((int)myRootReg.GetValue(keySysMon + i));
                    // The preset DWORD is narrowed to byte to match SystemVitalsPreset's
                    // underlying type.
                    sysData.Preset = (SystemVitalsPreset)((byte)((int)myRootReg.GetValue(keySysMonPreset + i)));
                    defaultLightingData.SystemVitalsInfo[i] = sysData;
                }

                defaultLightingData.BrightnessAudioPulseMode = (int)myRootReg.GetValue(keyBrightnessAudio);
                int audioA = (int)myRootReg.GetValue(keyAudioA);
                // Rebuilds "#RRGGBB" from the packed int: 0xFF00 becomes "FF00", which pads to
                // "#00FF00", green.
                Color audioAColor = (Color)ColorConverter.ConvertFromString("#" + audioA.ToString("X").PadLeft(6, '0'));
                defaultLightingData.AudioPulseColorInfo[0] = new SolidColorBrush(audioAColor);
                int audioB = (int)myRootReg.GetValue(keyAudioB);
                Color audioBColor = (Color)ColorConverter.ConvertFromString("#" + audioB.ToString("X").PadLeft(6, '0'));
                defaultLightingData.AudioPulseColorInfo[1] = new SolidColorBrush(audioBColor);
            }

            return defaultLightingData;
        }

        /// <summary>
        /// SaveMode runs last because each Save*Mode call writes its own mode; this way CurrMode
        /// ends at the JSON default rather than at AudioPulse.
        /// </summary>
        private void CreateDefaultSetting(ChassisLightingDefaultData defaultLightingData)
        {
            SaveStaticMode(defaultLightingData.BrightnessStaticColorMode, defaultLightingData.StaticColorInfo, false);
            SaveColorLoopMode(defaultLightingData.BrightnessColorLoopMode, defaultLightingData.Duration, defaultLightingData.ColorLoopColorInfo, false);
            SaveSystemVitalsMode(defaultLightingData.BrightnessSystemVitalsMode, defaultLightingData.SystemVitalsInfo, false);
            SaveAudioPulseMode(defaultLightingData.BrightnessAudioPulseMode, defaultLightingData.AudioPulseColorInfo, false);
            SaveMode((LightingMode)defaultLightingData.Mode, false);
        }

        private SolidColorBrush[] GetPhaseColorSettings(int phaseIndex)
        {
            // A phase that is found always yields ten brushes; any missing Z value reads as 0,
            // which is black.
            SolidColorBrush[] colorInfo = new SolidColorBrush[10];

            // Needs myRootReg to be set; a missing P subkey returns null instead of an array.
            using (RegistryKey phaseRegKey = myRootReg.OpenSubKey(keyPhase + phaseIndex))
            {
                if (phaseRegKey == null)
                    return null;
                for (int zoneIndex = 0; zoneIndex < 10; zoneIndex++)
                {
                    int zone = (int)phaseRegKey.GetValue(keyZone + zoneIndex, 0);
                    Color color = (Color)ColorConverter.ConvertFromString("#" + zone.ToString("X").PadLeft(6, '0'));
                    colorInfo[zoneIndex] = new SolidColorBrush(color);
                }
            }

            return colorInfo;
        }

        /// <summary>
        /// isDefaultChange defaults to true for user saves, and seeding passes false.
        /// </summary>
        private void SaveStaticMode(int brightnessValue, SolidColorBrush[] brush, bool isDefaultChange = true)
        {
            SaveMode(LightingMode.StaticColor, isDefaultChange);
            SaveBrightness(LightingMode.StaticColor, brightnessValue);
            SaveZoneColor(staticPhaseIndex, brush);

            // The flag flips only after initialization, so the startup seed never counts as a user
            // change.
            if (isDefaultChange && IsInitializeFinish)
                IsStaticColorDefaultChange = true;
        }

        private void SaveColorLoopMode(int brightnessValue, int durationValue, List<SolidColorBrush[]> brush, bool isDefaultChange = true)
        {
            SaveMode(LightingMode.ColorLoop, isDefaultChange);
            SaveBrightness(LightingMode.ColorLoop, brightnessValue);

            SetRegistryKey(myRootReg, keyDuration, durationValue);
            // Phases 1..brush.Count are written from brush[i-1] and the rest are deleted. With 2
            // brushes, P1 and P2 are written and P3 and P4 are deleted; brushes past the fourth
            // are ignored.
            for (int i = 1; i <= totalPhase; i++)
            {
                if (i <= brush.Count)
                    SaveZoneColor(i, brush[i - 1]);
                else
                    myRootReg.DeleteSubKey(keyPhase + i, false);
            }

            if (isDefaultChange && IsInitializeFinish)
                IsColorLoopColorDefaultChange = true;
        }

        private void SaveAudioPulseMode(int brightnessValue, SolidColorBrush[] colorInfo, bool isDefaultChange = true)
        {
            SaveMode(LightingMode.AudioPulse, isDefaultChange);
            SaveBrightness(LightingMode.AudioPulse, brightnessValue);

            StringBuilder colorString = new StringBuilder();
            // Packs R, G and B as two hex digits each, then parses the result. R=255, G=0, B=16
            // gives "FF0010", which is 0xFF0010; alpha is dropped.
            colorString.Append(colorInfo[0].Color.R.ToString("X").PadLeft(2, '0')).Append(colorInfo[0].Color.G.ToString("X").PadLeft(2, '0')).Append(colorInfo[0].Color.B.ToString("X").PadLeft(2, '0'));
            int colorInt = Int32.Parse(colorString.ToString(), System.Globalization.NumberStyles.HexNumber);
            SetRegistryKey(myRootReg, keyAudioA, colorInt);

            // Clear reuses the builder for the second color; colorInfo needs at least two entries.
            colorString.Clear().Append(colorInfo[1].Color.R.ToString("X").PadLeft(2, '0')).Append(colorInfo[1].Color.G.ToString("X").PadLeft(2, '0')).Append(colorInfo[1].Color.B.ToString("X").PadLeft(2, '0'));
            colorInt = Int32.Parse(colorString.ToString(), System.Globalization.NumberStyles.HexNumber);
            SetRegistryKey(myRootReg, keyAudioB, colorInt);

            if (isDefaultChange && IsInitializeFinish)
                IsAudioPulseDefaultChange = true;
        }

        private void SaveSystemVitalsMode(int brightnessValue, List<SystemVitalsData> zoneInfo, bool isDefaultChange = true)
        {
            SaveMode(LightingMode.SystemVitals, isDefaultChange);
            SaveBrightness(LightingMode.SystemVitals, brightnessValue);

            // Writes one SysMon/SysMonPre pair per list entry; slots beyond the list length are
            // left untouched.
            for (int i = 0; i < zoneInfo.Count; i++)
            {
                SystemVitalsData data = zoneInfo[i];
                SetRegistryKey(myRootReg, keySysMon + i, (int)data.Mode);
                // The preset's byte value is widened to int so it can be stored as a DWORD.
                SetRegistryKey(myRootReg, keySysMonPreset + i, (int)data.Preset);
            }

            if (isDefaultChange && IsInitializeFinish)
                IsSystemVitalsDefaultChange = true;
        }

        /// <summary>
        /// Save Mode to registery
        /// </summary>
        /// <param name="mode"></param>
        /// <param name="isDefaultChange">true:reset factory default lighting</param>
        private void SaveMode(LightingMode mode, bool isDefaultChange = true)
        {
            //add 1 on origin value until A&O remove it, start with 1. (static:1, color:2, sys:3, audio:4, off:5 )
            int newMode = (int)mode + 1;
            // ColorLoop (1), for example, is stored as 2.
            SetRegistryKey(myRootReg, keyCurrMode, newMode);

            // Set by every mode save after initialization, including SetOffMode.
            if (isDefaultChange && IsInitializeFinish)
                IsModeDefaultChange = true;
        }

        /// <summary>
        /// Save bright to registery
        /// </summary>
        /// <param name="mode"></param>
        /// <param name="bright"></param>
        private void SaveBrightness(LightingMode mode, int bright)
        {
            // Starts at the static key, so a mode with no case, such as OFF, writes to BStatic.
            string keyBright = keyBrightnessStatic;
            switch (mode)
            {
                case LightingMode.StaticColor:
                    keyBright = keyBrightnessStatic;
                    break;
                case LightingMode.ColorLoop:
                    keyBright = keyBrightnessColorShow;
                    break;
                case LightingMode.SystemVitals:
                    keyBright = keyBrightnessSysMon;
                    break;
                case LightingMode.AudioPulse:
                    keyBright = keyBrightnessAudio;
                    break;
            }

            SetRegistryKey(myRootReg, keyBright, bright);
        }

        /// <summary>
        /// Save phase color to reg
        /// </summary>
        /// <param name="phaseIndex"></param>
        /// <param name="zone">live 十格, external live 3格資料</param>
        private void SaveZoneColor(int phaseIndex, SolidColorBrush[] zone)
        {
            // Opens or creates P{phase} as writable; the key is disposed after writing.
            using (RegistryKey key = myRootReg.CreateSubKey(keyPhase + phaseIndex, true))
            {
                StringBuilder colorString = new StringBuilder();
                // An n-brush array writes Z0..Z(n-1); any higher Z values already stored are not
                // removed.
                for (int i = 0; i < zone.Length; i++)
                {
                    SolidColorBrush brush = zone[i];
                    colorString.Append(brush.Color.R.ToString("X").PadLeft(2, '0')).Append(brush.Color.G.ToString("X").PadLeft(2, '0')).Append(brush.Color.B.ToString("X").PadLeft(2, '0'));
                    // Same packing as the audio colors: two hex digits per channel, then parsed as
                    // one 0xRRGGBB int.
                    int colorInt = Int32.Parse(colorString.ToString(), System.Globalization.NumberStyles.HexNumber);
                    SetRegistryKey(key, keyZone + i, colorInt);

                    colorString.Clear();
                }
            }
        }

        private void SetRegistryKey(RegistryKey key, string keyName, object value, RegistryValueKind kind = RegistryValueKind.DWord)
        {
            try
            {
                // A null key makes the write a no-op, which covers myRootReg before
                // initialization.
                if (key == null)
                {
                    return;
                }
                key.SetValue(keyName, value, kind);
            }
            catch (Exception ex)
            {
                // Registry errors are logged with the method name and swallowed, so callers go on
                // as if the write had succeeded.
                TyphonLightingHelper.LogError(ex.Message, nameof(SetRegistryKey));
            }
        }
    }
}
