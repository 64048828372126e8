/*
 * Reads and writes keyboard lighting state in the current user's registry and sends it to the
 * keyboard through a LightingHSAClient and a named pipe. Initial loads the saved static mode,
 * animation effect and keyboard mode, publishes each on KBBaseLightingEvents typed by payload,
 * then creates the pipe client. The Set methods first send a Lighting message over the pipe, then
 * pass color or effect data to the HSA client; SetEffect also stores the command bytes so
 * InitialEffect can rebuild the effect later. The Write methods save static mode choices under
 * KBStatic subkeys in formats that GetStaticData parses back. CurrentKeyboardLanguage, set while
 * static data loads, changes which key indices SetKeyColor clears.
 */
using Ixvevo.Bridge.Client;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.DragonKeyboard.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.DragonKeyboard.Structs;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Media;

namespace IXVEVO.Omen.DragonLightingModule.Models
{
    /// <summary>
    /// One saved static mode. keyCollection maps a key index to a brush, with a null brush when
    /// only the index is stored; the zone brushes come from the zone0 and zone1 values.
    /// </summary>
    public class KBStaticModeColorData
    {
        public int Mode;
        public Dictionary<int, SolidColorBrush> keyCollection;
        public SolidColorBrush BrushZone0;
        public SolidColorBrush BrushZone1;
    }

    public class KBLightingHelper
    {
        /// <summary>
        /// Shared by all static methods; every hardware call and the registry key deletion go
        /// through this one instance.
        /// </summary>
        static LightingHSAClient _hsaClient = new LightingHSAClient();

        /// <summary>
        /// Set from the keyboard's reported language in GetStaticData; until then SetKeyColor
        /// treats the keyboard as Global.
        /// </summary>
        static LightingConsts.KeyboardLang CurrentKeyboardLanguage = LightingConsts.KeyboardLang.Global;
        /// <summary>
        /// Length of the R, G and B arrays sent by SetKeyColor; key index i maps to array slot i.
        /// </summary>
        const int keyCount = 144;
        /// <summary>
        /// Manifest resource name of the default effect list that InitialEffect deserializes.
        /// </summary>
        const string animationDefaultDataJSONFilePath = "IXVEVO.Omen.DragonLightingModule.JSON.KbAnimationDefaultSetting.json";
        /// <summary>
        /// Parts of reflected field names on KBLightingAniMcuData, joined as "MultiColor" + channel
        /// + 1-based index, e.g. "MultiColorG2" for the second color's green.
        /// </summary>
        const string colorFieldName = "MultiColor";
        const string rFieldName = "R";
        const string gFieldName = "G";
        const string bFieldName = "B";
        /// <summary>
        /// The static mode choice is stored here as Mode, with one subkey per StaticMode name
        /// holding that mode's colors.
        /// </summary>
        const string _keyboardStaticModeRegKey = "SOFTWARE\\IXVEVO\\OMEN Ally\\DragonLighting\\KBStatic";
        const string _keyboardSstaticModeRegValue = "Mode";
        /// <summary>
        /// Holds the AniEffect and KbLightingMode values, plus one numbered subkey per effect
        /// holding its Command bytes.
        /// </summary>
        const string _keyboardAnimationModeRegKey = "SOFTWARE\\IXVEVO\\OMEN Ally\\DragonLighting";
        const string _keyboardAnimationModelRegValue = "AniEffect";
        const string _keyboardCommandRegValue = "Command";
        const string _keyboardLightingModeRegKey = "SOFTWARE\\IXVEVO\\OMEN Ally\\DragonLighting";
        const string _keyboardLightingModeRegValue = "KbLightingMode";
        /// <summary>
        /// Assigned only at the end of Initial; before that, SendPipeMsgAsync calls fail inside
        /// their try and yield false.
        /// </summary>
        static PipeClientV2 pipeClient;
        /// <summary>
        /// Wraps the message in a PerseusRevMsg and sends it on a thread-pool task without awaiting
        /// it, so callers continue at once; the result is discarded and any exception becomes
        /// false.
        /// </summary>
        private static void SendPipeMsgAsync(MessageDragonKB msgData)
        {
            _ = Task.Run(async () =>
            {
                try
                {
                    var msg = new PerseusRevMsg
                    {
                        SendParameter = msgData
                    };
                    return await pipeClient.SendMsgAsync(msg);
                }
                catch (Exception)
                {
                    return false;
                }
            });
        }

        /// <summary>
        /// async void, so callers cannot await it or observe its exceptions. Events are published
        /// in this order: static data, animation data, then keyboard mode.
        /// </summary>
        public static async void Initial()
        {
            KBStaticModeData staticData = await GetStaticData();
            KBBaseLightingEvents<KBStaticModeData>.Instance.Publish(staticData);
            KBAnimationModeData aniData = InitialEffect();
            KBBaseLightingEvents<KBAnimationModeData>.Instance.Publish(aniData);
            var curKBMode = GetMode();
            KBBaseLightingEvents<LightingConsts.KeyboardMode>.Instance.Publish(curKBMode);
            pipeClient = new PipeClientV2("IXVEVO.Omen.Background.DragonKBMcu",null,false);
        }

        /// <summary>
        /// Builds static mode data from the keyboard language and the KBStatic registry subtree.
        /// Mode stays -1 with an empty list when no Mode value is saved; otherwise one entry is
        /// added for each StaticMode name that has a subkey.
        /// </summary>
        static async Task<KBStaticModeData> GetStaticData()
        {
            KBStaticModeData kbStatic = new KBStaticModeData
            {
                Mode = -1,
                ModeDataList = new List<KBStaticModeColorData>()
            };

            var mcuLang = await _hsaClient.GetKeyboardLanguage();
            // US and any language not listed map to Global; only JP maps to JP.
            switch (mcuLang)
            {
                case Ixvevo.Bridge.Client.SDKs.McuKeyboardLightingSDK.Enums.Mcu.KeyboardLanguage.LANGUAGE_US: kbStatic.Language = LightingConsts.KeyboardLang.Global; break;
                case Ixvevo.Bridge.Client.SDKs.McuKeyboardLightingSDK.Enums.Mcu.KeyboardLanguage.LANGUAGE_JP: kbStatic.Language = LightingConsts.KeyboardLang.JP; break;
                default: kbStatic.Language = LightingConsts.KeyboardLang.Global; break;
            }
            // Cached for SetKeyColor, which clears an extra index range on JP layouts.
            CurrentKeyboardLanguage = kbStatic.Language;

            //step 1: initial STATIC effect 
            RegistryKey modeMode = Registry.CurrentUser.CreateSubKey(_keyboardStaticModeRegKey);
            // CreateSubKey opens the key or creates it empty, so on first run GetValue returns
            // null instead of failing.
            int? curMode = (int?)modeMode.GetValue(_keyboardSstaticModeRegValue);
            modeMode.Dispose();
            if (curMode == null)
            {
                return kbStatic;
            }
            kbStatic.Mode = curMode.Value;

            // Converts saved brush strings such as "#FFFF0000", the form SolidColorBrush.ToString
            // produces in the Write methods, back into brushes.
            BrushConverter bc = new BrushConverter();
            foreach (var value in Enum.GetNames(typeof(LightingConsts.StaticMode)))
            {
                string regKey = Path.Combine(_keyboardStaticModeRegKey, value);
                // Modes that were never written have no subkey and are left out of ModeDataList.
                if (Registry.CurrentUser.OpenSubKey(regKey) == null)
                {
                    continue;
                }

                KBStaticModeColorData data = new KBStaticModeColorData
                {
                    keyCollection = new Dictionary<int, SolidColorBrush>()
                };
                var sMode = (LightingConsts.StaticMode)Enum.Parse(typeof(LightingConsts.StaticMode), value);
                data.Mode = (int)sMode;
                // NONE entries keep only their Mode and an empty keyCollection.
                if (sMode != LightingConsts.StaticMode.NONE)
                {
                    switch (sMode)
                    {
                        case LightingConsts.StaticMode.AllKeys:
                            // AllKeys saves a single color in zone0, written by the two-argument
                            // WriteKeyColor.
                            string zone = Registry.CurrentUser.OpenSubKey(regKey).GetValue("zone0") as string;
                            data.BrushZone0 = (SolidColorBrush)bc.ConvertFromString(zone);
                            break;
                        case LightingConsts.StaticMode.CUSTOM:
                            // CUSTOM values are named "KeyN" and hold a brush string, as written
                            // by WriteAllKeyColor; e.g. "Key12" lowercases to "key12" and splits
                            // on 'y' into "ke" and "12", giving index 12.
                            foreach (var valueName in Registry.CurrentUser.OpenSubKey(regKey).GetValueNames())
                            {
                                var index = Convert.ToInt16(valueName.ToLower().Split('y')[1]);
                                var brush = (SolidColorBrush)bc.ConvertFromString(Registry.CurrentUser.OpenSubKey(regKey).GetValue(valueName).ToString());
                                data.keyCollection.Add(index, brush);
                            }
                            break;
                        // Other modes use zone0 and zone1 brushes plus "KeyN" values whose data is
                        // the key index itself, as written by the four-argument WriteKeyColor;
                        // those keys get a null brush.
                        default:
                            foreach (var valueName in Registry.CurrentUser.OpenSubKey(regKey).GetValueNames())
                            {
                                if (valueName == "zone0")
                                {
                                    var brush = (SolidColorBrush)bc.ConvertFromString(Registry.CurrentUser.OpenSubKey(regKey).GetValue(valueName).ToString());
                                    data.BrushZone0 = brush;
                                }
                                else if (valueName == "zone1")
                                {
                                    var brush = (SolidColorBrush)bc.ConvertFromString(Registry.CurrentUser.OpenSubKey(regKey).GetValue(valueName).ToString());
                                    data.BrushZone1 = brush;
                                }
                                else if (valueName.Contains("Key"))
                                {
                                    int index = Convert.ToInt16(Registry.CurrentUser.OpenSubKey(regKey).GetValue(valueName));
                                    data.keyCollection.Add(index, null);
                                }
                            }
                            break;
                    }
                }
                kbStatic.ModeDataList.Add(data);
            }
            return kbStatic;
        }
        /// <summary>
        /// Loads the default effect list from the embedded JSON, then applies saved registry
        /// settings to each effect that has a subkey.
        /// </summary>
        public static KBAnimationModeData InitialEffect()
        {
            KBAnimationModeData effectData = new KBAnimationModeData();

            //STEP 1:initial all effect collection
            List<KBLightingAniEffectInfo> effectList = new List<KBLightingAniEffectInfo>();
            using (Stream stream = Assembly.GetExecutingAssembly()
                  .GetManifestResourceStream(animationDefaultDataJSONFilePath))
            {
                // Every entry comes from the JSON defaults; the registry data below only changes
                // entries in place.
                effectList = JsonConvert.DeserializeObject<List<KBLightingAniEffectInfo>>(new StreamReader(stream).ReadToEnd());
            }
            effectData.EffectList = effectList;
            //STEP 2:get current effect in registry 
            int? curAniEffect = Registry.CurrentUser.OpenSubKey(_keyboardAnimationModeRegKey).GetValue(_keyboardAnimationModelRegValue) as int?;
            // With no AniEffect value saved, Effect is OFF and the JSON defaults are returned
            // unchanged.
            if (curAniEffect == null)
            {
                effectData.Effect = (int)LightingConsts.KeyboardAnimationMode.OFF;
                return effectData;
            }
            effectData.Effect = curAniEffect.Value;

            // Walks the numeric effect values from StarryNight to Drops; effectList[i - 1] relies
            // on the JSON holding effect i at position i - 1.
            for (int i = (int)LightingConsts.KeyboardAnimationMode.StarryNight; i <= (int)LightingConsts.KeyboardAnimationMode.Drops; i++)
            {
                string regKey = Path.Combine(_keyboardAnimationModeRegKey, i.ToString());
                if (Registry.CurrentUser.OpenSubKey(regKey) == null)
                {
                    continue;
                }

                // Command is the byte array SetEffect stored for this effect.
                byte[] effectSetting = Registry.CurrentUser.OpenSubKey(regKey).GetValue(_keyboardCommandRegValue) as byte[];
                var effectConfig = effectList[i - 1];

                // Non-Music effects stored KBLightingAniMcuData bytes, which
                // GetLightingEffectSetting parses back.
                if (effectConfig.Effect != (int)LightingConsts.KeyboardAnimationMode.Music)
                {
                    var settingData = KBLightingAniMcuData.GetLightingEffectSetting(effectSetting);

                    // A preset color number means a theme was chosen, so only the theme is
                    // restored and ColorArray keeps its defaults.
                    if (settingData.ColorNumber == KeyboardLightingConsts.ColorNumbers.COLOR_NUMBER_PRESET)
                    {
                        effectConfig.Themes = settingData.Theme;
                        effectConfig.Scheme = KeyboardLightingConsts.KbColorScheme.Themes;
                    }
                    else
                    {
                        effectConfig.Scheme = KeyboardLightingConsts.KbColorScheme.Custom;
                        // Single-color settings live in the SingleColor fields and replace only
                        // the first brush.
                        if (settingData.ColorNumber == KeyboardLightingConsts.ColorNumbers.COLOR_NUMBER_SINGLE_COLOR)
                        {
                            effectConfig.ColorArray[0] = new SolidColorBrush(System.Windows.Media.Color.FromRgb(settingData.SingleColorR, settingData.SingleColorG, settingData.SingleColorB));
                        }
                        else
                        {
                            Type t = typeof(KBLightingAniMcuData);
                            // ColorNumber is the color count minus one, as SetEffect writes it, so
                            // three colors give ColorNumber 2 and j runs from 0 to 2, reading
                            // MultiColorR1 through MultiColorB3.
                            for (int j = 0; j <= (int)settingData.ColorNumber; j++)
                            {
                                string postFix = (j + 1).ToString();
                                FieldInfo fiColorR = t.GetField(colorFieldName + rFieldName + postFix);
                                FieldInfo fiColorG = t.GetField(colorFieldName + gFieldName + postFix);
                                FieldInfo fiColorB = t.GetField(colorFieldName + bFieldName + postFix);
                                byte rValue = (byte)fiColorR.GetValue(settingData);
                                byte gValue = (byte)fiColorG.GetValue(settingData);
                                byte bValue = (byte)fiColorB.GetValue(settingData);
                                // The first color overwrites slot 0; each later color is appended
                                // after the brushes already in the list.
                                if (effectConfig.ColorArray.Count >= j && j != 0)
                                {
                                    effectConfig.ColorArray.Add(new SolidColorBrush(System.Windows.Media.Color.FromRgb(rValue, gValue, bValue)));
                                }
                                else
                                {
                                    effectConfig.ColorArray[j] = new SolidColorBrush(System.Windows.Media.Color.FromRgb(rValue, gValue, bValue));
                                }
                            }
                        }
                    }
                    // Speed, size and direction are restored for every non-Music effect, whether
                    // it uses a theme or custom colors.
                    effectConfig.Speed = settingData.RunSpeed;
                    effectConfig.Size = settingData.Intensity;
                    effectConfig.Direction = settingData.Direction;
                }
                else
                {
                    // Music stored raw bytes: 0-2 are the first color's RGB and 4-6 the second's,
                    // matching SetEffect's layout; the list is rebuilt to exactly two brushes.
                    effectConfig.ColorArray.Clear();
                    effectConfig.ColorArray.Add(new SolidColorBrush(System.Windows.Media.Color.FromRgb(effectSetting[0], effectSetting[1], effectSetting[2])));
                    effectConfig.ColorArray.Add(new SolidColorBrush(System.Windows.Media.Color.FromRgb(effectSetting[4], effectSetting[5], effectSetting[6])));
                }
            }

            return effectData;
        }

        /// <summary>
        /// Defaults to Animation when KbLightingMode is absent; otherwise the stored int is cast
        /// directly to KeyboardMode.
        /// </summary>
        public static LightingConsts.KeyboardMode GetMode()
        {
            var mode = LightingConsts.KeyboardMode.Animation;

            int? kblightingMode = Registry.CurrentUser.OpenSubKey(_keyboardLightingModeRegKey).GetValue(_keyboardLightingModeRegValue) as int?;
            if (kblightingMode != null)
            {
                mode = (LightingConsts.KeyboardMode)kblightingMode.Value;
            }
            return mode;
        }

        /// <summary>
        /// Sends a Lighting pipe message with no data, then asks the HSA client to turn the keys
        /// off; as async void, the caller waits for neither.
        /// </summary>
        public static async void SetKeyOff()
        {
            SendPipeMsgAsync(new MessageDragonKB
            {
                KBEnum = DragonKBEnum.Lighting,
                KBData = null
            });
            await _hsaClient.SetKeyOff();
        }

        /// <summary>
        /// Builds per-key R, G and B arrays from the collection's brushes and sends them to the HSA
        /// client. Keys map by list position, so the collection must hold at most keyCount entries;
        /// positions it does not reach stay 0.
        /// </summary>
        public static async void SetKeyColor(ObservableCollection<KBLightingInfoValue> keyCollection)
        {
            SendPipeMsgAsync(new MessageDragonKB
            {
                KBEnum = DragonKBEnum.Lighting,
                KBData = null
            });
            byte[] colorR = Enumerable.Repeat((byte)0, keyCount).ToArray();
            byte[] colorG = Enumerable.Repeat((byte)0, keyCount).ToArray();
            byte[] colorB = Enumerable.Repeat((byte)0, keyCount).ToArray();

            for (int i = 0; i < keyCollection.Count(); i++)
            {
                var brush = keyCollection[i].curKeyItem.MenuBackgroundBrush;
                colorR[i] = brush.Color.R;
                colorG[i] = brush.Color.G;
                colorB[i] = brush.Color.B;
            }

            // These fixed index ranges are set to 0 whatever color the collection gave them; each
            // end index is exclusive.
            SetNullBytesTo0(100, 104, colorR, colorG, colorB);
            SetNullBytesTo0(108, 112, colorR, colorG, colorB);
            SetNullBytesTo0(116, 120, colorR, colorG, colorB);
            SetNullBytesTo0(124, 128, colorR, colorG, colorB);
            SetNullBytesTo0(132, 136, colorR, colorG, colorB);

            SetNullBytesTo0(90, 91, colorR, colorG, colorB);
            SetNullBytesTo0(44, 45, colorR, colorG, colorB);

            // On JP layouts, index 77 is cleared as well.
            if (CurrentKeyboardLanguage == LightingConsts.KeyboardLang.JP)
            {
                SetNullBytesTo0(77, 78, colorR, colorG, colorB);
            }

            // A failed send is retried once; the result of the retry is not checked.
            if(!(await _hsaClient.SetKeyColor(colorR, colorG, colorB)))
            {
                await _hsaClient.SetKeyColor(colorR, colorG, colorB);
            }
        }
        /// <summary>
        /// Zeroes all three arrays over the half-open range [iFrom, iTo), e.g. (100, 104) clears
        /// indices 100 to 103; when iFrom &gt;= iTo nothing changes.
        /// </summary>
        static void SetNullBytesTo0(int iFrom, int iTo, byte[] colorR, byte[] colorG, byte[] colorB)
        {
            for (int i = iFrom; i < iTo; i++)
            {
                colorR[i] = 0x0;
                colorG[i] = 0x0;
                colorB[i] = 0x0;
            }
        }

        /// <summary>
        /// Stored as a DWORD because SetValue infers the kind from the int; GetMode reads it back.
        /// </summary>
        public static void WriteModeReg(int mode)
        {
            RegistryKey lightingMode = Registry.CurrentUser.CreateSubKey(_keyboardLightingModeRegKey);
            lightingMode.SetValue(_keyboardLightingModeRegValue, mode);
            lightingMode.Dispose();
        }

        /// <summary>
        /// Read back by GetStaticData as the saved static mode.
        /// </summary>
        public static void WriteStaticModeReg(int mode)
        {
            RegistryKey staticMode = Registry.CurrentUser.CreateSubKey(_keyboardStaticModeRegKey);
            staticMode.SetValue(_keyboardSstaticModeRegValue, mode);
            staticMode.Dispose();
        }

        /// <summary>
        /// Writes only zone0, as the brush's string form, and leaves any other values in that
        /// mode's subkey.
        /// </summary>
        public static void WriteKeyColor(LightingConsts.StaticMode staticMode, SolidColorBrush brush)
        {
            string regPath = Path.Combine(_keyboardStaticModeRegKey, staticMode.ToString());
            RegistryKey rgbKey = Registry.CurrentUser.CreateSubKey(regPath);
            rgbKey.SetValue("zone0", brush.ToString(), RegistryValueKind.String);
            rgbKey.Dispose();
        }

        public static void WriteKeyColor(LightingConsts.StaticMode staticMode, ObservableCollection<KBLightingInfoValue> keyCollection, SolidColorBrush brush1, SolidColorBrush brush2)
        {
            // Registry value has maximum size 
            // so remove the older value/files to make registry value empty
            string regPath = Path.Combine(_keyboardStaticModeRegKey, staticMode.ToString());
            _hsaClient.DeleteRegistryKey(_keyboardStaticModeRegKey, staticMode.ToString());

            // Write the new data with new size
            RegistryKey rgbKey = Registry.CurrentUser.CreateSubKey(regPath);
            rgbKey.SetValue("zone0", brush1.ToString(), RegistryValueKind.String);
            rgbKey.SetValue("zone1", brush2.ToString(), RegistryValueKind.String);
            // Only keys whose MenuTag is 0 are stored, each as "KeyN" with value N; GetStaticData
            // takes the index from the value, not the name.
            for (int i = 0; i < keyCollection.Count(); i++)
            {
                // curKeyItem must be a KBLightingMenuItem, or the cast throws.
                if ((int)((KBLightingMenuItem)keyCollection[i].curKeyItem).MenuTag == 0)
                {
                    rgbKey.SetValue("Key" + i.ToString(), i);
                }
            }
            rgbKey.Dispose();
        }

        /// <summary>
        /// Saves every key's brush string as "KeyN" by list position, which the CUSTOM branch of
        /// GetStaticData parses by splitting the name.
        /// </summary>
        public static void WriteAllKeyColor(LightingConsts.StaticMode staticMode, ObservableCollection<KBLightingInfoValue> keyCollection)
        {
            // this below code is sequentially overriding the values that found in registry 
            // so there is no need to remove older keys here
            string regPath = Path.Combine(_keyboardStaticModeRegKey, staticMode.ToString());
            for (int i = 0; i < keyCollection.Count(); i++)
            {
                var info = keyCollection[i];
                // The subkey is opened, written and closed once per key.
                RegistryKey rgbKey = Registry.CurrentUser.CreateSubKey(regPath);
                rgbKey.SetValue("Key" + i.ToString(), info.curKeyItem.MenuBackgroundBrush.ToString(), RegistryValueKind.String);
                rgbKey.Dispose();
            }
        }

        /// <summary>
        /// Sends an animation effect to the keyboard and saves it so InitialEffect can restore it.
        /// Music goes only over the pipe, as 8 raw bytes; other effects send a Lighting message
        /// with no data, then packed KBLightingAniMcuData bytes to the HSA client. Both paths store
        /// the bytes under the effect's numbered subkey and set AniEffect.
        /// </summary>
        public static async void SetEffect(KBLightingAniEffectInfo effectItem)
        {
            KBLightingAniMcuData effectSetting = new KBLightingAniMcuData()
            {
                Effect = effectItem.Effect,
                Color = KeyboardLightingConsts.AssigningColors.ASSIGNING_COLORS_ALL_KEY
            };

            byte[] inputData;
            if (effectItem.Effect == (int)LightingConsts.KeyboardAnimationMode.Music)
            {
                // Byte layout: 0-2 hold the first color's RGB, 4-6 the last color's RGB, and 3 and
                // 7 stay 0; with one color, both triples are the same.
                byte[] settingData = new byte[8];
                settingData[0] = effectItem.ColorArray.First().Color.R;
                settingData[1] = effectItem.ColorArray.First().Color.G;
                settingData[2] = effectItem.ColorArray.First().Color.B;
                settingData[4] = effectItem.ColorArray.Last().Color.R;
                settingData[5] = effectItem.ColorArray.Last().Color.G;
                settingData[6] = effectItem.ColorArray.Last().Color.B;
                inputData = settingData;

                SendPipeMsgAsync(new MessageDragonKB
                {
                    KBEnum = DragonKBEnum.Lighting,
                    KBData = settingData
                });
            }
            else
            {
                SendPipeMsgAsync(new MessageDragonKB
                {
                    KBEnum = DragonKBEnum.Lighting,
                    KBData = null
                });
                // Themes send the preset color number with the chosen theme; custom colors send
                // SHOW_MODE_MULTI_COLOR with the color count.
                if (effectItem.Scheme == KeyboardLightingConsts.KbColorScheme.Themes)
                {
                    effectSetting.Theme = effectItem.Themes;
                    effectSetting.ColorNumber = KeyboardLightingConsts.ColorNumbers.COLOR_NUMBER_PRESET;
                }
                else
                {
                    effectSetting.Theme = KeyboardLightingConsts.KbThemes.SHOW_MODE_MULTI_COLOR;
                    // ColorNumber is the count minus one, e.g. three colors give 2; InitialEffect
                    // loops up to this value inclusive.
                    effectSetting.ColorNumber = (KeyboardLightingConsts.ColorNumbers)(effectItem.ColorArray.Count() - 1);

                    if (effectItem.ColorArray.Count == 1)
                    {
                        //for single color effect
                        effectSetting.SingleColorR = effectItem.ColorArray[0].Color.R;
                        effectSetting.SingleColorG = effectItem.ColorArray[0].Color.G;
                        effectSetting.SingleColorB = effectItem.ColorArray[0].Color.B;
                    }
                    else
                    {
                        Type t = typeof(KBLightingAniMcuData);
                        // Reflection writes go to this one boxed object, and the cast afterwards
                        // copies them back into effectSetting.
                        object boxed = effectSetting;
                        // Color j goes to the MultiColor fields with suffix j + 1, e.g. the first
                        // color to MultiColorR1, G1 and B1; a missing field makes GetField return
                        // null and SetValue throw.
                        for (int j = 0; j < effectItem.ColorArray.Count; j++)
                        {
                            string postFix = (j + 1).ToString();
                            FieldInfo fiColorR = t.GetField(colorFieldName + rFieldName + postFix);
                            FieldInfo fiColorG = t.GetField(colorFieldName + gFieldName + postFix);
                            FieldInfo fiColorB = t.GetField(colorFieldName + bFieldName + postFix);
                            var color = effectItem.ColorArray[j];
                            fiColorR.SetValue(boxed, color.Color.R);
                            fiColorG.SetValue(boxed, color.Color.G);
                            fiColorB.SetValue(boxed, color.Color.B);
                        }
                        effectSetting = (KBLightingAniMcuData)boxed;
                    }
                }
                effectSetting.RunSpeed = effectItem.Speed;
                effectSetting.Intensity = effectItem.Size;
                effectSetting.Direction = effectItem.Direction;
                // GetBytes produces the exact bytes that are both sent to the HSA client and saved
                // as Command.
                inputData = effectSetting.GetBytes();
                await _hsaClient.SetLightingEffect(inputData);
            }

            // The effect number names the subkey, e.g. effect 3 is saved under DragonLighting\3,
            // the path InitialEffect reads.
            string regKey = Path.Combine(_keyboardAnimationModeRegKey, effectItem.Effect.ToString());
            RegistryKey command = Registry.CurrentUser.CreateSubKey(regKey);
            command.SetValue(_keyboardCommandRegValue, inputData, RegistryValueKind.Binary);
            command.Dispose();

            RegistryKey dynamicMode = Registry.CurrentUser.CreateSubKey(_keyboardAnimationModeRegKey);
            // AniEffect marks the active effect for InitialEffect; the Music path sets it too,
            // because effectSetting.Effect was filled when the object was built.
            dynamicMode.SetValue(_keyboardAnimationModelRegValue, (int)effectSetting.Effect);
            dynamicMode.Dispose();
        }
    }
}
