/*
 * Holds per-mode lighting data and the static helper that loads, saves and sends it.
 * InitializeAllMouseData builds both zones from embedded JSON defaults for all four modes, then
 * overlays registry values whenever a zone has a saved mode. WriteRegistry stores a zone under a
 * HKEY_CURRENT_USER subkey in zone\mode child keys, which ReplaceObjValues_FromReg and
 * GetAniInfoFromReg read back. SetCommand turns a ZoneData into the SDK's LightingSetting, sends
 * it over HID, records the applied bytes and the last zone, and commits the settings to the
 * device's flash.
 */
#region Using Directives

using IXVEVO.Omen.Core.UI.Common.Models;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.DataStructure;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

using static IXVEVO.Omen.AccessoryMouseLightingModule.Models.AccessoryMouseLightingConsts;
using McuSDK2 = Ixvevo.Bridge.Client.SDKs.McuSDK2;

#endregion Using Directives

namespace IXVEVO.Omen.AccessoryMouseLightingModule.Models
{
    /// <summary>
    /// Each submenu contain its control lighting zone like: Logo, Wheel.
    /// </summary>
    public class BaseLightingObject : ICloneable
    {
        public MouseMode Mode;
        public Zone LightingZone;  //將 Logo、Wheel區分出來

        //  'MouseModeData' is contain: Off,Static,Dpi,Animation 
        public object Data;

        /// <summary>
        /// Animation data is deep-cloned; any other Data is replaced by its ToString() text, so
        /// cloned Static, DPI and Off data are strings, which the string cast in
        /// GetLightingEffectObj and the text comparisons rely on.
        /// </summary>
        public object Clone()
        {
            BaseLightingObject base_lighting_set = new BaseLightingObject()
            {
                Mode = Mode,
                LightingZone = LightingZone,
            };

            if (Data.GetType().Equals(typeof(MouseAnimationModeData)))
            {
                MouseAnimationModeData Temp = Data as MouseAnimationModeData;
                base_lighting_set.Data = Temp.Clone();
            }
            else
            {
                base_lighting_set.Data = Data.ToString();
            }
            return base_lighting_set;
        }
    }

    public class MouseLightingHelper
    {
        private static Microsoft.Win32.RegistryKey _rootKey = null;
        /// <summary>
        /// Created lazily on first use. The parent key is disposed after opening, while the child
        /// stays open in the static field. If the parent can't be created, null is returned and
        /// creation is tried again on the next access.
        /// </summary>
        private static Microsoft.Win32.RegistryKey RootKey
        {
            get
            {
                if (_rootKey == null)
                {
                    using (var accessLoggerKey =
                        Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"SOFTWARE\IXVEVO\OMEN Ally", true))
                    {
                        if (accessLoggerKey != null)
                        {
                            _rootKey = accessLoggerKey.CreateSubKey(@"AccMouseLighting", true);
                        }
                    }
                }

                return _rootKey;
            }
        }
        
        // {Wheel_or_Logo , byte_value } , because Logo zone is '1,' Wheel zone is '2'
        private static Dictionary<Zone, byte> LightingZoneTable = new Dictionary<Zone, byte>
        {
            {Zone.Logo, 0x01},
            {Zone.Wheel, 0x02}
        };

        /// <summary>
        /// Manifest resource names of the default-setting JSON, one per mode, read by
        /// GetDefaultData_FromJSON.
        /// </summary>
        private const string animationDefaultDataJSONFilePath = "IXVEVO.Omen.AccessoryMouseLightingModule.JSON.MouseAnimationDefaultSetting.json";
        private const string staticDefaultDataJSONFilePath = "IXVEVO.Omen.AccessoryMouseLightingModule.JSON.MouseStaticDefaultSetting.json";
        private const string dpiDefaultDataJSONFilePath = "IXVEVO.Omen.AccessoryMouseLightingModule.JSON.MouseDPIDefaultSetting.json";
        private const string offDefaultDataJSONFilePath = "IXVEVO.Omen.AccessoryMouseLightingModule.JSON.MouseOffDefaultSetting.json";

        public static Dictionary<Zone, ZoneData> InitializeAllMouseData()
        {
            //先拿PC DefaultSetting 當標準
            //再去讀Registry有無儲存的值，有的話就存到 'Cache'

            return GetCacheData();
        }

        /// <summary>
        /// Returns default(T) when the root or the subkey is missing, when the value is missing
        /// (null for int? or string), or when the stored value doesn't cast to T, since every
        /// exception is swallowed.
        /// </summary>
        private static T ReadRegistryValue<T>(string subKeyName, string keyName)
        {
            try
            {
                if (RootKey == null)
                    return default;

                using (var CurentSubKey = RootKey.OpenSubKey(subKeyName))
                {
                    if (CurentSubKey == null) return default;
                    return (T)CurentSubKey.GetValue(keyName);
                }
            }
            catch (Exception)
            {
                return default;
            }
        }

        //Here is the 'ZoneData' as third layer nest class
        //Root
        // - Wheel Zone
        // - Mode
        // - Mode Data
        // - Logo Zone
        // - Mode
        // - Mode Data
        public static Zone GetUserLastSelectZone()
        {
            Zone lastSelctedZone = Zone.Wheel;
            // SetCommand stores this as a DWORD, and it is unboxed here as the Zone enum.
            var value = RootKey.GetValue("UserLastSettingZone");
            if (value != null)
            {
                lastSelctedZone = (Zone)value;
            }
            return lastSelctedZone;
        }

        public static void WriteRegistry(ZoneData dataSets)
        {
            var subKeyName = dataSets.LightingZone.ToString();
            // GetType().Name gives the enum type's name "MouseMode", the same value name that
            // GetCacheData reads with nameof(MouseMode).
            var keyName = dataSets.SelectedMode.GetType().Name.ToString();

            using (var zoneSubKey = RootKey.CreateSubKey(subKeyName, true))
            {
                zoneSubKey.SetValue(keyName, (int)dataSets.SelectedMode);
            }

            // Every mode is visited, but WriteBaseObjReg stores only Animation and Static values.
            foreach (var item in dataSets.LightingPartDataSets.Values)
            {
                WriteBaseObjReg(item);
            }
        }
        private static void WriteBaseObjReg(BaseLightingObject obj)
        {
            var t = obj.Data.GetType();
            // On Windows, Path.Combine joins with a backslash, which gives nested registry paths
            // such as Wheel\Animation.
            var RootSubKeyName = Path.Combine(obj.LightingZone.ToString(), obj.Mode.ToString());

            if (MouseMode.Animation == obj.Mode)
            {
                MouseAnimationModeData value = (MouseAnimationModeData)obj.Data;
                using (var modeSubKey = RootKey.CreateSubKey(RootSubKeyName, true))
                {
                    modeSubKey.SetValue($"Effect", value.Effect);

                    foreach (var modeItem in value.EffectList)
                    {
                        // Each effect gets its own child key named after it, for example
                        // Wheel\Animation\Breathing.
                        var effectSubKey = Path.Combine(RootSubKeyName, modeItem.Effect.ToString());

                        using (var mouseEffectSubKey = RootKey.CreateSubKey(effectSubKey, true))
                        {
                            mouseEffectSubKey.SetValue($"Scheme", modeItem.Scheme, Microsoft.Win32.RegistryValueKind.DWord);
                            mouseEffectSubKey.SetValue($"Speed", modeItem.Speed, Microsoft.Win32.RegistryValueKind.DWord);
                            mouseEffectSubKey.SetValue($"Themes", modeItem.Themes, Microsoft.Win32.RegistryValueKind.DWord);

                            //Clear old list values
                            for (int i = 0; i < 4; i++)
                            {
                                // Deleting up to four earlier entries keeps a shorter new list
                                // from leaving stale colours. For example, with four old colours
                                // and two new ones, ColorArray2 and ColorArray3 are removed and
                                // the reader stops after ColorArray1.
                                mouseEffectSubKey.DeleteValue($"ColorArray{i}", throwOnMissingValue: false);
                            }

                            //Save new value to colrArray
                            for (int i = 0; i < modeItem.ColorArray.Count; i++)
                            {
                                mouseEffectSubKey.SetValue($"ColorArray{i}", modeItem.ColorArray[i], Microsoft.Win32.RegistryValueKind.String);
                            }
                        }
                    }
                }
            }
            else
            {
                if (MouseMode.Static == obj.Mode)
                {
                    using (var modeSubKey = RootKey.CreateSubKey(RootSubKeyName, true))
                    {
                        // Static data is stored as its colour text. DPI and Off are not written,
                        // so ReplaceObjValues_FromReg never finds saved values for them.
                        modeSubKey.SetValue($"Data", obj.Data, Microsoft.Win32.RegistryValueKind.String);
                    }
                }

            }
        }

        //The 'Cache' is store the data which already set
        private static Dictionary<Zone, ZoneData> GetCacheData()
        {
            // Both zones follow the same steps: fill all four modes from JSON defaults, then, only
            // if the zone has a saved MouseMode value, make it the selected mode and overlay
            // registry values; without one, the zone stays Static with the defaults.
            Dictionary<Zone, ZoneData> cacheSets = new Dictionary<Zone, ZoneData>();

            //Direct assume obj is contain Wheel and Logo in registry record
            ZoneData WheelDataSets = new ZoneData(Zone.Wheel, MouseMode.Static);
            GetDefaultData_FromJSON(ref WheelDataSets, MouseMode.Static, staticDefaultDataJSONFilePath);
            GetDefaultData_FromJSON(ref WheelDataSets, MouseMode.Animation, animationDefaultDataJSONFilePath);
            GetDefaultData_FromJSON(ref WheelDataSets, MouseMode.DPI, dpiDefaultDataJSONFilePath);
            GetDefaultData_FromJSON(ref WheelDataSets, MouseMode.Off, offDefaultDataJSONFilePath);
            // ReadRegistryValue yields null when the key or value is missing, so the registry
            // overlay is skipped entirely for a zone that was never saved.
            var WheelLastSelectedMode = ReadRegistryValue<int?>(Zone.Wheel.ToString(), nameof(MouseMode).ToString());
            if (WheelLastSelectedMode.HasValue)
            {
                WheelDataSets.SelectedMode = (MouseMode)WheelLastSelectedMode.Value;
                ReplaceObjValues_FromReg(ref WheelDataSets, MouseMode.Static);
                ReplaceObjValues_FromReg(ref WheelDataSets, MouseMode.Animation);
                ReplaceObjValues_FromReg(ref WheelDataSets, MouseMode.DPI);
                ReplaceObjValues_FromReg(ref WheelDataSets, MouseMode.Off);
            }


            ZoneData logoDataSets = new ZoneData(Zone.Logo, MouseMode.Static);
            GetDefaultData_FromJSON(ref logoDataSets, MouseMode.Static, staticDefaultDataJSONFilePath);
            GetDefaultData_FromJSON(ref logoDataSets, MouseMode.Animation, animationDefaultDataJSONFilePath);
            GetDefaultData_FromJSON(ref logoDataSets, MouseMode.DPI, dpiDefaultDataJSONFilePath);
            GetDefaultData_FromJSON(ref logoDataSets, MouseMode.Off, offDefaultDataJSONFilePath);
            var logoLastSelectedMode = ReadRegistryValue<int?>(Zone.Logo.ToString(), nameof(MouseMode).ToString());
            if (logoLastSelectedMode.HasValue)
            {
                logoDataSets.SelectedMode = (MouseMode)logoLastSelectedMode.Value;
                ReplaceObjValues_FromReg(ref logoDataSets, MouseMode.Static);
                ReplaceObjValues_FromReg(ref logoDataSets, MouseMode.Animation);
                ReplaceObjValues_FromReg(ref logoDataSets, MouseMode.DPI);
                ReplaceObjValues_FromReg(ref logoDataSets, MouseMode.Off);
            }

            cacheSets.Add(Zone.Wheel, WheelDataSets);
            cacheSets.Add(Zone.Logo, logoDataSets);

            return cacheSets;
        }

        //base on different Mode to set different default data to 'BasicLightingObject'
        //Then add the 'BasicLightingObjet' to 'ZoneData.MouseDataSets' Dictionary
        private static void GetDefaultData_FromJSON(ref ZoneData dataSets, MouseMode mode, string JSONPath)
        {
            BaseLightingObject obj = new BaseLightingObject();

            #region Read default json data from file

            // Reads an embedded resource of this assembly by its manifest name.
            using (Stream stream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(JSONPath))
            {
                obj = Newtonsoft.Json.JsonConvert.DeserializeObject<BaseLightingObject>(new StreamReader(stream).ReadToEnd());
                obj.LightingZone = dataSets.LightingZone;
                if (mode == MouseMode.Animation)
                {
                    // For Animation, Json.NET leaves Data as a generic JSON value, so its text is
                    // parsed again into the typed MouseAnimationModeData that Clone, the
                    // comparisons and the command builder cast to.
                    obj.Data = Newtonsoft.Json.JsonConvert.DeserializeObject<MouseAnimationModeData>(obj.Data.ToString());
                }
            }

            #endregion

            // Cloning turns non-animation Data into plain strings; Add throws if the mode is
            // already present, so each mode is loaded once per zone.
            dataSets.LightingPartDataSets.Add(mode, obj.Clone() as BaseLightingObject);
        }

        private static void ReplaceObjValues_FromReg(ref ZoneData dataSets, MouseMode mode)
        {
            Zone zone = dataSets.LightingZone;
            BaseLightingObject obj = dataSets.LightingPartDataSets[mode];
            string zoneAndModeRootSubKey = Path.Combine(zone.ToString(), mode.ToString());

            #region Read value of effect propeties from registry

            if (MouseMode.Animation == mode)
            {
                MouseAnimationModeData modeData = obj.Data as MouseAnimationModeData;

                // The effect list is rebuilt only when a saved Effect index exists; otherwise the
                // JSON defaults stay.
                var effect = ReadRegistryValue<int?>(zoneAndModeRootSubKey, $"Effect");
                if (effect.HasValue)
                {
                    modeData.Effect = effect.Value;
                    // Rebuilt in the fixed order ColorLoop, Breathing, Blinking so that the saved
                    // Effect int indexes into it; for example, Effect = 1 selects Breathing. An
                    // effect with no saved colours is added as null.
                    modeData.EffectList = new List<AnimationLightingInfo>();

                    modeData.EffectList.Add(GetAniInfoFromReg(MouseLightingEffect.ColorLoop, zoneAndModeRootSubKey));

                    modeData.EffectList.Add(GetAniInfoFromReg(MouseLightingEffect.Breathing, zoneAndModeRootSubKey));

                    modeData.EffectList.Add(GetAniInfoFromReg(MouseLightingEffect.Blinking, zoneAndModeRootSubKey));
                }
                obj.Data = modeData;
                return;
            }

            //For DPI mode OR Static mode OR Off mode
            if (MouseMode.Static == mode)
            {
                // Only Static data is read back, the colour WriteBaseObjReg stored; Off keeps its
                // empty JSON default.
                var static_color_hex_value = ReadRegistryValue<string>(zoneAndModeRootSubKey, $"Data");
                if (static_color_hex_value != null)
                {
                    obj.Data = static_color_hex_value;
                    return;
                }
            }
            else if (MouseMode.DPI == mode)
            {
                // DPI ignores the registry and takes entry 2 of the table.
                int deaultIndex = 2;
                obj.Data = AccessoryColorTableHelper.DPIColorTable[deaultIndex];
            }
            #endregion Read value of effect propeties from registry
        }

        private static AnimationLightingInfo GetAniInfoFromReg(MouseLightingEffect effect, string SubKeyRootName)
        {

            string subKeyName = Path.Combine(SubKeyRootName, effect.ToString());
            AnimationLightingInfo info = new AnimationLightingInfo();
            info.Effect = effect;

            var scheme = ReadRegistryValue<int?>(subKeyName, $"Scheme");
            var theme = ReadRegistryValue<int?>(subKeyName, $"Themes");
            var speed = ReadRegistryValue<int?>(subKeyName, $"Speed");

            // All three values must be present; if any is missing, the info keeps default enum
            // values and no colours, so null is returned.
            if (scheme.HasValue && theme.HasValue && speed.HasValue)
            {
                info.Scheme = (KeyboardLightingConsts.KbColorScheme)scheme;
                info.Speed = (KeyboardLightingConsts.LedRunSpeed)speed.Value;
                info.Themes = (KeyboardLightingConsts.KbThemes)theme;

                //Handle MOUSE_CUSTOM_COLOR_SET_COUNT count is 4, so need to access value with below function
                GetAniListColorByEffect(ref info, subKeyName);
            }

            // Null whenever no ColorArray value was read, even if Scheme, Themes and Speed were
            // present.
            return info.ColorArray.Count == 0 ? null : info;
        }

        private static void GetAniListColorByEffect(ref AnimationLightingInfo info, string SubKeyName, int colorIndex = 0)
        {
            string keyName = $"ColorArray{colorIndex}";
            var color = ReadRegistryValue<string>(SubKeyName, keyName);
            if (color != null)
            {
                info.ColorArray.Add(color);
                // Reads ColorArray0, ColorArray1 and so on, one per recursive call, and stops at
                // the first missing index. For example, 0 and 1 saved with 2 missing gives two
                // colours; anything after a gap is not read.
                GetAniListColorByEffect(ref info, SubKeyName, ++colorIndex);
            }

        }

        #region Mouse SetCommand SDK For UI

        /// <summary>
        /// Returns false when the device can't be opened or a lighting call throws. Otherwise the
        /// result of StoreSettingsToFlash replaces that of the lighting calls. otherZoneDataSet may
        /// be null so that only one zone is sent.
        /// </summary>
        public static async Task<bool> SetCommand(ZoneData cacheDataSets, ZoneData otherZoneDataSet)
        {
            bool success = false;
            int hid = -1;
            try
            {
                hid = await McuSDK2.McuMouseHelper.OpenDevice(AccessoryPid, AccessoryVid, "mi_02");    //8257, 1008
                if (hid < 0) { return false; }

                var mode = cacheDataSets.SelectedMode;
                string ThisApplyZone = cacheDataSets.LightingZone.ToString();
                try
                {
                    // 'zone1' == current select zone
                    //Convert MouseDataSets to mouse native command with contain mode type
                    LightingSetting

                        zone1 = GetLightingEffectObj(cacheDataSets);

                    success = await McuSDK2.McuMouseHelper.SetLightingEffect(hid, zone1, LightingZoneTable[cacheDataSets.LightingZone]);

                    //when two zone is defferent zone Consider side lighthing is CentrePanel
                    if (otherZoneDataSet != null)
                    {
                        LightingSetting
                            zone2 = GetLightingEffectObj(otherZoneDataSet);
                        // From here on, success reflects only the second zone's send.
                        success = await McuSDK2.McuMouseHelper.SetLightingEffect(
                            hid,
                            zone2,
                            LightingZoneTable[otherZoneDataSet.LightingZone]);
                    }

                    if (success)
                    {
                        //Write to registry
                        byte[] bytes = GetBytes(zone1);
                        // Saves the 20-byte form of the first zone under a value named after the
                        // zone (for example "Wheel"), and saves its zone as UserLastSettingZone,
                        // which GetUserLastSelectZone reads back.
                        RootKey.SetValue(ThisApplyZone, bytes, Microsoft.Win32.RegistryValueKind.Binary);
                        RootKey.SetValue("UserLastSettingZone", cacheDataSets.LightingZone, Microsoft.Win32.RegistryValueKind.DWord);
                    }
                }
                catch (Exception)
                {
                    // An exception here skips StoreSettingsToFlash but still closes the device.
                    await McuSDK2.McuMouseHelper.CloseDevice(hid);
                    return false;
                }
                // Reached whenever neither lighting call threw, even if they returned false; its
                // result becomes the return value.
                success = await McuSDK2.McuMouseHelper.StoreSettingsToFlash(hid);
                await McuSDK2.McuMouseHelper.CloseDevice(hid);

            }
            catch (Exception)
            {
            }

            return success;
        }

        public static byte[] GetBytes(LightingSetting item)
        {
            // Packs 20 bytes in order: Effect, ShowMode and ColorNumber, then the R, G, B triples
            // for colours 0 to 4, then LedSpeed and Brightness.
            return new byte[] { item.Effect, item.ShowMode, item.ColorNumber, item.R0, item.G0, item.B0, item.R1, item.G1, item.B1, item.R2, item.G2, item.B2, item.R3, item.G3, item.B3, item.R4, item.G4, item.B4, item.LedSpeed,item.Brightness, };
        }

        /// <summary>
        /// Builds the device command from the zone's selected mode only; data for the other modes
        /// is not used.
        /// </summary>
        private static LightingSetting GetLightingEffectObj(ZoneData zoneData)
        {
            if (zoneData == null) { return null; }

            var lightingSetting = new LightingSetting();

            var mode = zoneData.SelectedMode;

            switch (mode)
            {
                case MouseMode.Off:
                    lightingSetting.Effect = 0x00;
                    break;
                case MouseMode.Static:
                    lightingSetting.Effect = 0x01;
                    // Static data is expected to be a hex colour string here.
                    string color = zoneData.LightingPartDataSets[MouseMode.Static].Data as string;    //Hex color string
                    // Pure white, in either the 8-digit or the 6-digit form, is swapped for a
                    // fixed colour string before sending; other colours pass through unchanged.
                    if(color.Equals("#FFFFFFFF") || color.Equals("#FFFFFF"))
                    {
                        color = "#FFDDB0";
                    }
                    McuSDK2.Mouse.Provider.MouseColorProvider.SetColors(lightingSetting, new List<string> { color });
                    break;
                case MouseMode.DPI:
                    // DPI sends only the effect byte; its stored colour data is not used here.
                    lightingSetting.Effect = 0x05;
                    break;
                case MouseMode.Animation:
                    var animationModeData = zoneData.LightingPartDataSets[MouseMode.Animation].Data as MouseAnimationModeData;
                    // The saved Effect index picks one entry of EffectList, and that entry must
                    // not be null.
                    AnimationCommandWrapper(animationModeData.EffectList[animationModeData.Effect], ref lightingSetting);
                    break;
            }

            return lightingSetting;
        }

        private static void AnimationCommandWrapper(AnimationLightingInfo aniInfo, ref LightingSetting setting)
        {
            var animationCmd = McuSDK2.Mouse.Enum.IndexLightingEffect.LIGHTING_EFFECT_04_COLOR_LOOP; // LedColorGradient: value not given by any file; check on hardware

            // Maps the mode's effect to the SDK effect index; an effect not listed keeps the
            // colour-loop value set above.
            switch (aniInfo.Effect)
            {
                case MouseLightingEffect.ColorLoop:
                    animationCmd = McuSDK2.Mouse.Enum.IndexLightingEffect.LIGHTING_EFFECT_04_COLOR_LOOP;
                    break;
                case MouseLightingEffect.Breathing:
                    animationCmd = McuSDK2.Mouse.Enum.IndexLightingEffect.LIGHTING_EFFECT_02_BREATHING;
                    break;
                case MouseLightingEffect.Blinking:
                    animationCmd = McuSDK2.Mouse.Enum.IndexLightingEffect.LIGHTING_EFFECT_03_BLINKING;
                    break;
            }
            setting.Effect = (byte)animationCmd;
            // The Speed enum value is passed through as a byte.
            setting.LedSpeed = (byte)aniInfo.Speed;

            // Custom sends the stored colours; Preset instead sends the theme in ShowMode with
            // ColorNumber 2, or 0 for White; any other scheme sets no colour fields.
            if (aniInfo.Scheme == KeyboardLightingConsts.KbColorScheme.Custom)
            {
                McuSDK2.Mouse.Provider.MouseColorProvider.SetColors(setting, (List<string>)aniInfo.ColorArray);
            }
            else if (aniInfo.Scheme == KeyboardLightingConsts.KbColorScheme.Preset)
            {
                setting.ColorNumber = 0x02;
                setting.ShowMode = (byte)aniInfo.Themes;
                if (aniInfo.Themes == KeyboardLightingConsts.KbThemes.White)
                {
                    setting.ColorNumber = 0x00;     //fix for white ,make '0' will get White color
                }
            }
        }

        #endregion
    }
}
