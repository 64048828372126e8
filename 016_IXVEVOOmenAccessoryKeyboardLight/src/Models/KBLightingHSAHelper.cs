/*
 * Loads accessory keyboard lighting settings from profile storage and embedded JSON defaults,
 * publishes them as events, and sends key colors and animation effects to the keyboard through a
 * shared HID handle. Initialize registers the device-change, key-up and window-closing handlers
 * and then calls ResetSettings. ResetSettings creates the storage that the read and write methods
 * use. The static handleIndex is passed to every hardware call. Detaching the device resets it to
 * 0, while reattaching the device or releasing F24 leads to it being reopened. The write methods
 * keep the storage layout that InitializeStaticData and InitializeEffect read back.
 */
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Storage;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using IXVEVO.Omen.Features.Services.Profiles.Common.Storage;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using static IXVEVO.Omen.AccessoryKeyboardLightingModule.Models.AccessoryKeyboardLightingConsts;
using static IXVEVO.Omen.Core.UI.Common.Models.KeyboardLightingConsts;

namespace IXVEVO.Omen.AccessoryKeyboardLightingModule.Models
{
    public class KBLightingHSAHelper
    {
        /// <summary>
        /// A single client shared by all methods; every hardware call passes handleIndex to it.
        /// </summary>
        private static McuKBLightingHSAClient _hsaClient = new McuKBLightingHSAClient();
        /// <summary>
        /// Created in ResetSettings and null before that, which the ?. accesses tolerate.
        /// </summary>
        private static IStorage storage = null;
        /// <summary>
        /// Handle returned by GetKeyboardHidHandler. DeviceChangeEventHandler and
        /// MainWindow_Closing treat a value of 0 or below as no open handle.
        /// </summary>
        private static int handleIndex = 0;
        /// <summary>
        /// Set by KeyUpEventHandler and cleared by SetKeyColor once it has closed and reopened the
        /// handle.
        /// </summary>
        private static bool isReopenHandler = false;
        private static Thread kbDeviceChangeThread; 

        //key count
        private const int keyCount = 144;

        //Default Setting Table
        private const string animationDefaultDataJSONFilePath = "IXVEVO.Omen.AccessoryKeyboardLightingModule.JSON.KbAnimationDefaultSetting.json";
        /// <summary>
        /// Embedded resource holding the per-mode default static colors, which is deserialized into
        /// DefaultModeDataList.
        /// </summary>
        private const string staticDefaultDataJSONFilePath = "IXVEVO.Omen.AccessoryKeyboardLightingModule.JSON.KbStaticDefaultSetting.json";

        //Color Type 
        private const string colorFieldName = "MultiColor";
        /// <summary>
        /// These are joined to build field names on KBLightingAniMcuData for reflection, for
        /// example MultiColor + R + 1 gives MultiColorR1.
        /// </summary>
        private const string redFieldName = "R";
        private const string greenFieldName = "G";
        private const string blueFieldName = "B";

        //Default Effect
        private const KbLightingEffect DefaultLightingEffect = KbLightingEffect.LIGHTING_EFFECT_STATIC_SHUFFLE;

        /// <summary>
        /// Needs Application.Current.MainWindow to be set, because it attaches to its Closing
        /// event. It is async void, so callers cannot await it, and ResetSettings starts only after
        /// the first handle request completes.
        /// </summary>
        public async static void Initialize()
        {
            OmenHwndSourceHook.Instance.RegisterDeviceChangeEvent(DeviceChangeEventHandler);
            OmenHwndSourceHook.Instance.RegisterKeyUpEvent(KeyUpEventHandler);
            Application.Current.MainWindow.Closing += MainWindow_Closing;
            handleIndex = await _hsaClient.GetKeyboardHidHandler(8001, 1008, "mi_02");
            ResetSettings();

        }

        /// <summary>
        /// The order matters. Storage is created first because InitializeStaticData,
        /// InitializeEffect and InitializeMode read it. The handle is fetched before
        /// InitializeStaticData because that method queries the keyboard language through
        /// handleIndex. CurrentKbApplyMode is assigned before its event is published, and
        /// PreviousEditMode starts out equal to it.
        /// </summary>
        public async static void ResetSettings()
        {
            //初始化storage
            storage = ProfileFactory.CreateProfileStorage("AccKbLighting", (ILegacyProfileHandler)null);
            //初始化handleIndex
            handleIndex = await _hsaClient.GetKeyboardHidHandler(8001, 1008, "mi_02");
            OmenPubSubEventBase<AccessoryKeyboardLightingEvents<KBStaticModeData>, KBStaticModeData>.Instance.Publish(await InitializeStaticData());
            OmenPubSubEventBase<AccessoryKeyboardLightingEvents<KBAnimationModeData>, KBAnimationModeData>.Instance.Publish(InitializeEffect());
            KBLightingHelper.CurrentKbApplyMode = InitializeMode();
            OmenPubSubEventBase<AccessoryKeyboardLightingEvents<KeyboardMode>, KeyboardMode>.Instance.Publish(KBLightingHelper.CurrentKbApplyMode);
            KBLightingHelper.PreviousEditMode = KBLightingHelper.CurrentKbApplyMode;
        }

        /// <summary>
        /// Initialize the color of keys--static mode
        /// </summary>
        private async static Task<KBStaticModeData> InitializeStaticData()
        {
            // Mode stays 0 when no StaticTemplate value is stored.
            KBStaticModeData kBStatic = new KBStaticModeData();
            kBStatic.Mode = 0;
            kBStatic.ModeDataList = new List<KBStaticModeColorData>();

            //DefaultSetting
            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(staticDefaultDataJSONFilePath))
            {
                // The default list is filled from the embedded JSON whether or not any stored
                // settings exist.
                var reader = new StreamReader(stream);
                string str = reader.ReadToEnd();
                kBStatic.DefaultModeDataList = JsonConvert.DeserializeObject<List<KBStaticModeDefaultColorData>>(str);
                reader.Dispose();
            }

            // The language comes from the keyboard through the current handle. If the cast to
            // KeyboardLang throws, Global is used instead.
            var result = await _hsaClient.GetLanguageByteData(handleIndex);
            try
            {
                kBStatic.Language = (KeyboardLang)result;
            }
            catch
            {
                kBStatic.Language = KeyboardLang.Global;
            }

            //CurrentSetting From registry
            try
            {
                // If the StaticTemplate value is missing or storage is null, the method returns
                // only the defaults and the language, with an empty ModeDataList.
                int? registryMode = (int?)storage?.GetValue("StaticTemplate");
                if (!registryMode.HasValue)
                {
                    return kBStatic;
                }
                kBStatic.Mode = registryMode.Value;

                BrushConverter converter = new BrushConverter();

                // Every StaticMode name is tried, and only names whose storage key exists become a
                // ModeDataList entry.
                foreach (var modeName in Enum.GetNames(typeof(StaticMode)))
                {
                    if (IsKeyPathExist(modeName))
                    {
                        KBStaticModeColorData modeData = new KBStaticModeColorData();
                        modeData.keyCollection = new Dictionary<int, SolidColorBrush>();
                        var mode = (StaticMode)Enum.Parse(typeof(StaticMode), modeName);
                        modeData.Mode = (int)mode;

                        // Multizone colors are stored per zone. Each subkey under the mode key
                        // holds zoneName, zoneColor and values whose names contain Key and whose
                        // data is a key number. That number goes into keyCollection with a null
                        // brush and into the zone's KeyList.
                        if (mode == StaticMode.Multizone)
                        {
                            //contains multi zone infomation
                            modeData.MultiZones = new List<MultiZoneData>();
                            Dictionary<string, object> keyValues = null;
                            if (storage == null) continue;
                            foreach (var zoneNum in storage.GetSubKeyNames(mode.ToString()))
                            {
                                MultiZoneData data = new MultiZoneData();
                                data.KeyList = new List<int>();
                                // Index counts 0, 1, 2 in load order and is not parsed from the
                                // subkey name.
                                data.Index = modeData.MultiZones.Count();
                                keyValues = ReadRgistryKeyValueNames(mode.ToString(), zoneNum);
                                foreach (var keyName in keyValues.Keys)
                                {
                                    if (keyName == "zoneName")
                                    {
                                        data.Name = keyValues[keyName].ToString();
                                    }
                                    else if (keyName == "zoneColor")
                                    {
                                        // BrushConverter parses the brush string written by
                                        // WriteKeyColor, such as #FFFF0000, back into a
                                        // SolidColorBrush.
                                        var newBrush = (SolidColorBrush)converter.ConvertFromString(keyValues[keyName].ToString());
                                        data.Color = newBrush;
                                    }
                                    else if (keyName.Contains("Key"))
                                    {
                                        var keyNum = Convert.ToInt16(keyValues[keyName]);
                                        // Dictionary.Add throws if a key number appears twice, for
                                        // example in two zones. The outer catch then logs the
                                        // error and stops loading, and the mode being parsed is
                                        // not added.
                                        modeData.keyCollection.Add(keyNum, null);
                                        data.KeyList.Add(keyNum);
                                    }
                                }
                                modeData.MultiZones.Add(data);
                            }
                        }
                        else
                        {
                            // Other modes are read from a top-level key named after the mode, and
                            // every value there, including zone0 and zone1, is parsed as a brush.
                            var keyValues = ReadRgistryKeyValueNames(string.Empty, modeName);

                            foreach (var keyName in keyValues.Keys)
                            {
                                var newBrush = (SolidColorBrush)converter.ConvertFromString(keyValues[keyName].ToString());
                                if (keyName == "zone0")
                                {
                                    modeData.BrushZone0 = newBrush;
                                }
                                else if (keyName == "zone1")
                                {
                                    modeData.BrushZone1 = newBrush;
                                }
                                else if (keyName.Contains("Key"))
                                {
                                    // The key number comes from the value name. TrimStart strips
                                    // leading K, e and y characters, so Key37 becomes 37.
                                    var keyNum = Convert.ToInt16(keyName.ToString().TrimStart("Key".ToCharArray()));

                                    modeData.keyCollection.Add(keyNum, newBrush);
                                }
                            }
                        }

                        kBStatic.ModeDataList.Add(modeData);
                    }
                }
            }
            catch (Exception e)
            {
                // A failure anywhere in the stored-settings pass is logged, and the partly filled
                // result is still returned.
                KBLightingHelper.LogError("InitializeStaticData", e.Message);
            }

            return kBStatic;
        }

        /// <summary>
        /// Initialize the color of keys--animation mode
        /// </summary>
        public static KBAnimationModeData InitializeEffect()
        {
            // Effect becomes the stored AniEffect value, or 1 when none is stored.
            KBAnimationModeData kBAnimationModeData = new KBAnimationModeData();
            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(animationDefaultDataJSONFilePath))
            {
                var reader = new StreamReader(stream);
                string str = reader.ReadToEnd();
                // EffectList starts as the embedded defaults, and stored settings overwrite its
                // entries in place.
                kBAnimationModeData.EffectList = JsonConvert.DeserializeObject<List<KBLightingAniEffectInfo>>(str);
            }
            try
            {
                //get current setting from registry
                int? registryEffectMode = (int?)storage?.GetValue("AniEffect");
                if (registryEffectMode.HasValue)
                {
                    kBAnimationModeData.Effect = registryEffectMode.Value;
                    // Effects 1 to 8 are looked up under subkeys named by their number and map to
                    // EffectList[effectNum - 1]. A JSON list shorter than eight entries makes the
                    // index throw, which is caught and logged.
                    for (int effectNum = 1; effectNum <= 8; effectNum++)
                    {
                        var effectName = effectNum.ToString();
                        if (IsKeyPathExist(effectName))
                        {
                            // The Command value holds the bytes saved by SetEffect, which are
                            // decoded back into effect fields.
                            KBLightingAniMcuData effectSetting = KBLightingAniMcuData.GetLightingEffectSetting((byte[])storage.GetValue(effectName, "Command"));
                            KBLightingAniEffectInfo effectInfo = kBAnimationModeData.EffectList[effectNum - 1];
                            // Preset colors restore the theme. Otherwise the scheme is Custom, and
                            // colors come from either the single-color fields or the numbered
                            // multi-color fields.
                            if (effectSetting.ColorNumber == ColorNumbers.COLOR_NUMBER_PRESET)
                            {
                                effectInfo.Themes = effectSetting.Theme;
                                effectInfo.Scheme = KbColorScheme.Themes;
                            }
                            else
                            {
                                effectInfo.Scheme = KbColorScheme.Custom;
                                if (effectSetting.ColorNumber == ColorNumbers.COLOR_NUMBER_SINGLE_COLOR)
                                {
                                    effectInfo.ColorArray[0] = new SolidColorBrush(Color.FromRgb(effectSetting.SingleColorR, effectSetting.SingleColorG, effectSetting.SingleColorB));
                                }
                                else
                                {
                                    Type type = typeof(KBLightingAniMcuData);
                                    // The loop runs from 0 to ColorNumber inclusive, so it reads
                                    // ColorNumber + 1 colors starting at MultiColorR1/G1/B1. For
                                    // example, ColorNumber 2 reads fields 1 to 3, which matches
                                    // SetEffect storing three colors as 3 - 1.
                                    for (int i = 0; i <= (int)effectSetting.ColorNumber; i++)
                                    {
                                        FieldInfo fieldInfoR = type.GetField(colorFieldName + redFieldName + (i + 1).ToString());
                                        FieldInfo fieldInfoG = type.GetField(colorFieldName + greenFieldName + (i + 1).ToString());
                                        FieldInfo fieldInfoB = type.GetField(colorFieldName + blueFieldName + (i + 1).ToString());
                                        byte rValue = (byte)fieldInfoR.GetValue(effectSetting);
                                        byte gValue = (byte)fieldInfoG.GetValue(effectSetting);
                                        byte bValue = (byte)fieldInfoB.GetValue(effectSetting);
                                        // Slots beyond the current list length are appended, while
                                        // existing slots and slot 0 are replaced.
                                        if (effectInfo.ColorArray.Count <= i && i != 0)
                                        {
                                            effectInfo.ColorArray.Add(new SolidColorBrush(Color.FromRgb(rValue, gValue, bValue)));
                                        }
                                        else
                                        {
                                            effectInfo.ColorArray[i] = new SolidColorBrush(Color.FromRgb(rValue, gValue, bValue));
                                        }
                                    }
                                }
                            }
                            // Speed, size and direction are restored for every stored effect,
                            // whatever its color scheme.
                            effectInfo.Speed = effectSetting.RunSpeed;
                            effectInfo.Size = effectSetting.Intensity;
                            effectInfo.Direction = effectSetting.Direction;
                        }
                    }
                }
                else
                {
                    kBAnimationModeData.Effect = 1;
                }
            }
            catch (Exception ex)
            {
                KBLightingHelper.LogError("InitializeEffect", ex.Message);
            }
            return kBAnimationModeData;
        }

        public static KeyboardMode InitializeMode()
        {
            // Static is the fallback when no KbLightingMode value is stored or storage is null.
            var Module = KeyboardMode.Static;
            int? modeResult = (int?)storage?.GetValue("KbLightingMode");
            if (modeResult.HasValue)
            {
                Module = (KeyboardMode)modeResult.Value;
            }

            // Records whether a mode had been stored before.
            KBLightingHelper.HasDefultSetting = modeResult.HasValue;
            return Module;
        }

        /// <summary>
        /// Runs its work on the UI dispatcher. If the keyboard is attached without an open handle,
        /// a background thread waits three seconds, reopens the handle on the dispatcher and
        /// republishes CurrentKbApplyMode. If the keyboard is absent, handleIndex is cleared so the
        /// next attach reopens it.
        /// </summary>
        private static void DeviceChangeEventHandler(DeviceChangeEventObject obj)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (DeviceModel.Instance.IsAccessoryAttached(IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums.AccessoryType.Keyboard_Woodstock))
                {
                    // A positive handle means the device is already open, so further change events
                    // for an attached keyboard do nothing.
                    if (handleIndex <= 0)
                    {
                        //enable Kb Lighting, Plug off , and plug on
                        kbDeviceChangeThread = new Thread(new ParameterizedThreadStart((o) =>
                        {
                            Thread.Sleep(TimeSpan.FromSeconds(3));
                            Application.Current.Dispatcher.BeginInvoke(new Action(async () =>
                            {
                                handleIndex = await _hsaClient.GetKeyboardHidHandler(8001, 1008, "mi_02");
                                OmenPubSubEventBase<AccessoryKeyboardLightingEvents<KeyboardMode>, KeyboardMode>.Instance.Publish(KBLightingHelper.CurrentKbApplyMode);
                            }));
                            kbDeviceChangeThread.Abort();
                        }));

                        kbDeviceChangeThread.Start();

                    }
                }
                else
                {
                    handleIndex = 0;
                }
            }));
        }

        /// <summary>
        /// Releasing F24 only sets a flag; the handle is reopened at the start of the next
        /// SetKeyColor call.
        /// </summary>
        private static void KeyUpEventHandler(KeyUpEventObject obj)
        {
            if (((KeyboardHookEventArgs)obj.Payload.Object).Key == Key.F24)
            {
                isReopenHandler = true;
            }
        }

        /// <summary>
        /// Releases the handle when the main window closes, and skips this when no handle is open.
        /// </summary>
        private static async void MainWindow_Closing(object sender, CancelEventArgs e)
        {
            if (handleIndex > 0)
            {
                await _hsaClient.CloseKeyboardHidHandler(handleIndex);
            }
        }

        /// <summary>
        /// Any exception, including one caused by storage still being null, yields false.
        /// </summary>
        private static bool IsKeyPathExist(string keyPath)
        {
            try
            {
                return storage.IsExist(keyPath, string.Empty);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Reads every value under folderName\subKeyName into a dictionary keyed by value name.
        /// Path.Combine with an empty folderName returns subKeyName alone. On any exception, the
        /// values read so far are returned, so callers may get a partial or empty result.
        /// </summary>
        private static Dictionary<string, object> ReadRgistryKeyValueNames(string folderName, string subKeyName)
        {
            var result = new Dictionary<string, object>();
            try
            {
                string subPath = System.IO.Path.Combine(folderName, subKeyName);

                foreach (var keyValueName in storage.GetValueNames(subPath))
                {
                    result.Add(keyValueName, storage.GetValue(subPath, keyValueName));
                }
                return result;
            }
            catch
            {
                return result;
            }
        }

        /// <summary>
        /// Persists the value that InitializeMode reads back, and does nothing when storage is
        /// null.
        /// </summary>
        public static void WriteModeReg(int mode)
        {
            storage?.SetValue("KbLightingMode", mode);
        }

        /// <summary>
        /// Persists the value that InitializeStaticData reads into kBStatic.Mode.
        /// </summary>
        public static void WriteStaticModeReg(int mode)
        {
            storage?.SetValue("StaticTemplate", mode);
        }

        /// <summary>
        /// Saves one static mode under a key named after its StaticMode value, using the layout
        /// that InitializeStaticData reads.
        /// </summary>
        public static void WriteKeyColor(KBStaticModeColorData colorData)
        {
            var mode = ((StaticMode)colorData.Mode).ToString();
            if (colorData.Mode == 0)//Multi Zone
            {
                // The mode key is deleted before writing so that keys or zones removed since the
                // last save do not remain.
                storage?.DeleteSubKey(mode);
                storage?.CreateSubKey(mode);
                foreach (var data in colorData.MultiZones)
                {
                    // Each zone is written under mode\Index with zoneName, the brush string as
                    // zoneColor, and one Key<n> value holding n per key, for example Key37 = 37.
                    var sKey = System.IO.Path.Combine(mode, data.Index.ToString());
                    storage.SetValue(sKey, "zoneName", data.Name);
                    storage.SetValue(sKey, "zoneColor", data.Color.ToString());
                    foreach (int value in data.KeyList)
                    {
                        storage.SetValue(sKey, "Key" + value.ToString(), value);
                    }
                }
            }
            else
            {
                // Non-zone modes store the zone0 and zone1 brush strings plus one Key<id> value
                // per keyCollection entry, and the reader recovers the id from the value name.
                storage?.DeleteSubKey(mode);
                storage.SetValue(mode, "zone0", colorData.BrushZone0.ToString());
                storage.SetValue(mode, "zone1", colorData.BrushZone1.ToString());
                foreach (var keyid in colorData.keyCollection.Keys)
                {
                    storage.SetValue(mode, "Key" + keyid.ToString(), colorData.BrushZone1.ToString());
                }
            }
        }

        public static void WriteTutorialFinish()
        {
            // The flag is kept in storage from StorageFactory under AccKbLighting, not in the
            // profile storage created by ResetSettings.
            var storage = StorageFactory.CreateStorage();
            storage.SetValue("AccKbLighting", "FinishTutorial", 1);
        }

        public static bool IsTutorialFinish()
        {
            var storage = StorageFactory.CreateStorage();
            int? result = (int?)storage.GetValue("AccKbLighting", "FinishTutorial");
            // True only when a FinishTutorial value exists and is nonzero.
            return result.HasValue && Convert.ToBoolean(result);
        }

        public async static void SetKeyOff()
        {
            // Sends the off command for the current handle. The method is async void, so callers
            // cannot await completion.
            await _hsaClient.SetKeyOff(handleIndex);
        }

        // To Set the color of the Keyboard keys.
        // in:	keyCollection is the collection of the key colors.
        //      isSetLightingOn set to true to light the keys, set to false to close them.
        // return: None
        public async static void SetKeyColor(ObservableCollection<KBLightingInfoValue> keyCollection, bool isSetLightingOn, bool isWriteRegistry, bool doWriteHardware = true)
        {
            // Each channel array has keyCount slots, all starting at zero. Slot i takes the color
            // of keyCollection[i], so the collection order is the hardware slot order. More than
            // keyCount entries would throw IndexOutOfRangeException.
            byte[] colorR = Enumerable.Repeat((byte)0, keyCount).ToArray();
            byte[] colorG = Enumerable.Repeat((byte)0, keyCount).ToArray();
            byte[] colorB = Enumerable.Repeat((byte)0, keyCount).ToArray();

            for (int i = 0; i < keyCollection.Count(); i++)
            {
                SolidColorBrush keyColor = keyCollection[i].curKeyItem.MenuBackgroundBrush;
                // Brushes are compared by their string form, so a key whose color equals
                // NoColorBackgroundBrush is sent as NoColorHWBrush.
                if (keyColor.ToString() == AccessoryKeyboardLightingConsts.NoColorBackgroundBrush.ToString())
                {
                    keyColor = (SolidColorBrush)AccessoryKeyboardLightingConsts.NoColorHWBrush;
                }
                colorR[i] = keyColor.Color.R;
                colorG[i] = keyColor.Color.G;
                colorB[i] = keyColor.Color.B;
            }
            // Each call zeroes the half-open range [from, to) after the fill and overrides any
            // color there, for example (62, 64) clears slots 62 and 63.
            SetNullBytesTo0(23, 24, colorR, colorG, colorB);

            SetNullBytesTo0(29, 30, colorR, colorG, colorB);

            SetNullBytesTo0(45, 46, colorR, colorG, colorB);

            SetNullBytesTo0(53, 54, colorR, colorG, colorB);

            SetNullBytesTo0(56, 57, colorR, colorG, colorB);

            SetNullBytesTo0(59, 60, colorR, colorG, colorB);

            SetNullBytesTo0(62, 64, colorR, colorG, colorB);

            SetNullBytesTo0(72, 73, colorR, colorG, colorB);

            SetNullBytesTo0(75, 76, colorR, colorG, colorB);

            SetNullBytesTo0(78, 80, colorR, colorG, colorB);

            SetNullBytesTo0(85, 86, colorR, colorG, colorB);

            SetNullBytesTo0(91, 92, colorR, colorG, colorB);

            SetNullBytesTo0(94, 96, colorR, colorG, colorB);

            SetNullBytesTo0(101, 102, colorR, colorG, colorB);

            SetNullBytesTo0(105, 106, colorR, colorG, colorB);

            SetNullBytesTo0(107, 108, colorR, colorG, colorB);

            SetNullBytesTo0(110, 112, colorR, colorG, colorB);

            SetNullBytesTo0(123, 124, colorR, colorG, colorB);

            SetNullBytesTo0(126, 128, colorR, colorG, colorB);

            SetNullBytesTo0(138, 140, colorR, colorG, colorB);

            // A pending F24 request closes and reopens the handle before this write.
            if (isReopenHandler)
            {
                await _hsaClient.CloseKeyboardHidHandler(handleIndex);
                handleIndex = await _hsaClient.GetKeyboardHidHandler(8001, 1008, "mi_02");
                isReopenHandler = false;
            }

            // When doWriteHardware is false, the arrays can still be saved below.
            if (doWriteHardware)
            {
                await _hsaClient.SetKeyColor(handleIndex, colorR, colorG, colorB, isSetLightingOn);
            }

            // The arrays are saved as LastRedCommand, LastGreenCommand and LastBlueCommand only
            // when isWriteRegistry is true, independently of the hardware write.
            if (isWriteRegistry)
            {
                storage?.SetValue("LastRedCommand", colorR);
                storage?.SetValue("LastGreenCommand", colorG);
                storage?.SetValue("LastBlueCommand", colorB);
            }

        }

        //set [from, to) to 0
        private static void SetNullBytesTo0(int from, int to, byte[] colorR, byte[] colorG, byte[] colorB)
        {
            // Clears indexes from through to - 1 in all three arrays. A from value of to or more
            // changes nothing, and a to value beyond the array length throws
            // IndexOutOfRangeException.
            for (int i = from; i < to; i++)
            {
                colorR[i] = 0;
                colorG[i] = 0;
                colorB[i] = 0;
            }
        }

        /// <summary>
        /// Encodes effectItem into the device command and sends it. The bytes are then stored as
        /// Command under the effect's subkey for InitializeEffect to read, the effect is stored as
        /// AniEffect, and the bytes are stored again as LastAniCommand.
        /// </summary>
        public async static void SetEffect(KBLightingAniEffectInfo effectItem)
        {
            KBLightingAniMcuData effectSetting = new KBLightingAniMcuData();
            effectSetting.Effect = effectItem.Effect;
            // Color is set to ASSIGNING_COLORS_ALL_KEY for every effect.
            effectSetting.Color = AssigningColors.ASSIGNING_COLORS_ALL_KEY;

            if (effectItem.Scheme == KbColorScheme.Themes)
            {
                effectSetting.Theme = effectItem.Themes;
                effectSetting.ColorNumber = ColorNumbers.COLOR_NUMBER_PRESET;
            }
            else
            {
                // Custom schemes set ColorNumber to the color count minus one. One color fills the
                // single-color fields, and more colors fill MultiColorR1, G1 and B1 onward by
                // reflection.
                effectSetting.Theme = KbThemes.SHOW_MODE_MULTI_COLOR;
                effectSetting.ColorNumber = (ColorNumbers)(effectItem.ColorArray.Count - 1);
                if (effectItem.ColorArray.Count == 1)
                {
                    effectSetting.SingleColorR = effectItem.ColorArray[0].Color.R;
                    effectSetting.SingleColorG = effectItem.ColorArray[0].Color.G;
                    effectSetting.SingleColorB = effectItem.ColorArray[0].Color.B;
                }
                else
                {
                    // Reflection writes into settingObject, which is cast back into effectSetting
                    // after the loop.
                    object settingObject = effectSetting;
                    for (int i = 0; i < effectItem.ColorArray.Count; i++)
                    {
                        string num = (i + 1).ToString();
                        FieldInfo fieldInfoR = typeof(KBLightingAniMcuData).GetField(colorFieldName + redFieldName + num);
                        FieldInfo fieldInfoG = typeof(KBLightingAniMcuData).GetField(colorFieldName + greenFieldName + num);
                        FieldInfo fieldInfoB = typeof(KBLightingAniMcuData).GetField(colorFieldName + blueFieldName + num);
                        SolidColorBrush solidColorBrush = effectItem.ColorArray[i];

                        fieldInfoR.SetValue(settingObject, solidColorBrush.Color.R);
                        fieldInfoG.SetValue(settingObject, solidColorBrush.Color.G);
                        fieldInfoB.SetValue(settingObject, solidColorBrush.Color.B);
                    }
                    effectSetting = (KBLightingAniMcuData)settingObject;
                }
            }

            // Speed, size and direction are copied for both themed and custom schemes.
            effectSetting.RunSpeed = effectItem.Speed;
            effectSetting.Intensity = effectItem.Size;
            effectSetting.Direction = effectItem.Direction;

            byte[] AnimationEffectInputData = effectSetting.GetBytes();
            await _hsaClient.SetLightingEffect(handleIndex, AnimationEffectInputData);
            storage.SetValue(effectItem.Effect.ToString(), "Command", AnimationEffectInputData);
            storage.SetValue("AniEffect", effectSetting.Effect);
            storage.SetValue("LastAniCommand", AnimationEffectInputData);
        }

        public static int GetCurrentAnimationMode()
        {
            // Returns the stored AniEffect value, or 1, the same fallback that InitializeEffect
            // uses.
            int? registryMode = (int?)storage.GetValue("AniEffect");
            if (registryMode.HasValue)
            {
                return registryMode.Value;
            }
            return 1;
        }
    }

    /// <summary>
    /// Shape of each entry in the embedded static defaults JSON.
    /// </summary>
    public class KBStaticModeDefaultColorData
    {
        public StaticMode Mode;
        public List<string> Zone0KeyCollection;
        public SolidColorBrush BrushZone0;
        public SolidColorBrush BrushZone1;
    }
    /// <summary>
    /// The loaded and saved form of one static mode. keyCollection maps key numbers to brushes,
    /// with null brushes for Multizone data, whose colors are kept in MultiZones. MultiZones is set
    /// only for Multizone data.
    /// </summary>
    public class KBStaticModeColorData
    {
        public int Mode;
        public Dictionary<int, SolidColorBrush> keyCollection;
        public SolidColorBrush BrushZone0;
        public SolidColorBrush BrushZone1;
        public List<MultiZoneData> MultiZones;
    }
}
