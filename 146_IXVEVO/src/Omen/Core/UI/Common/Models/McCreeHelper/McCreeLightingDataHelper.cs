/*
 * Keeps per-zone lighting settings for the mouse's wheel and logo zones, turns them into device
 * commands and sends them through McuMouseHelper, all through one lazily created shared instance.
 * Each zone's MouseZoneData is serialized to JSON and stored as UTF-8 bytes under the zone's name
 * in a profile storage. GetCacheData reads that data back, or falls back to factory defaults built
 * from embedded JSON resources and writes those back. SetCommand maps the selected mode,
 * brightness and animation into a LightingSetting via ConvertToCommandObject and
 * AnimationCommandWrapper, applies it, then stores it to flash. Target must be set before any
 * device call, because Handle opens the device from it on every read.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using Ixvevo.Bridge.Client.SDKs.McuSDK2;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.DataStructure;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Mouse.Enum;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Mouse.Provider;
using IXVEVO.Omen.Core.Common.Storage;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.UI.Common.Enums.AccessoryLighting;
using IXVEVO.Omen.Core.UI.Common.Enums.AccessoryLighting.Mouse;
using IXVEVO.Omen.Core.UI.Common.Models.AccessoryLighting;
using IXVEVO.Omen.Core.UI.Common.Models.AccessoryLighting.Mouse;
using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using Microsoft.Win32;
using Newtonsoft.Json;

namespace IXVEVO.Omen.Core.UI.Common.Models.McCreeHelper
{
    /// <summary>
    /// Mouse Lighting Value Class
    /// </summary>
    public class McCreeLightingDataHelper
    {
        /// <summary>
        /// Device identity used by Handle; while it is null, SetCommand and RestartLightingZones
        /// return false without touching the device.
        /// </summary>
        public HWID Target;

        /// <summary>
        /// Created on first read; the private constructor makes this the only way to obtain an
        /// instance.
        /// </summary>
        public static McCreeLightingDataHelper Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new McCreeLightingDataHelper();
                }
                return _instance;
            }
        }

        public int Handle
        {
            get
            {
                // PID and VID are parsed as hexadecimal text, so "1A2B" gives 6699, and a non-hex
                // string throws FormatException. Every read calls OpenDevice again and blocks on
                // its result, so SetCommand opens the device once for each time it reads Handle.
                return null == Target ? -1 : McuMouseHelper.OpenDevice(System.Convert.ToInt32( Target.PID, 16), System.Convert.ToInt32(Target.VID, 16), Target.InterfaceString).Result;
            }
        }

        /// <summary>
        /// 亮度Table
        /// </summary>
        private static readonly Dictionary<BrightnessLevel, Brightness> BrightnessTable = new ()
        {
            { BrightnessLevel.Percent100, Brightness.LV_Level_100 },
            { BrightnessLevel.Percent75, Brightness.LV_Level_75 },
            { BrightnessLevel.Percent50, Brightness.LV_Level_50 },
            { BrightnessLevel.Percent25, Brightness.LV_Level_25 }
        };

        /// <summary>
        /// 存储动效模式各效果的值
        /// </summary>
        private static readonly Dictionary<MouseLightingEffect, byte> AnimationEffectTable = new()
        {
            { MouseLightingEffect.ColorLoop, 0x04 },
            { MouseLightingEffect.Breathing, 0x02 },
            { MouseLightingEffect.Blinking, 0x03 }
        };

        /// <summary>
        /// Value name used under every zone's sub key; the zone name tells the entries apart, so
        /// Wheel and Logo each keep their own bytes.
        /// </summary>
        private const string UserDataRegKey = "RawData";

        /// <summary>
        /// 桌上保存的档案名
        /// </summary>
        private static IStorage _storage = ProfileFactory.CreateProfileStorage("AccMouseLightingV2");

        private static McCreeLightingDataHelper _instance = null;

        /// <summary>
        /// Constructor
        /// </summary>
        private McCreeLightingDataHelper()
        {
        }

        /// <summary>
        /// reads the registry value. If it failed, return null
        /// </summary>
        /// <returns>values if succeeded</returns>
        public T ReadRegistryValue<T>(string subKeyName, string keyName)
        {
            // Casts whatever the storage returns: a stored value of another type throws
            // InvalidCastException, while a missing value comes back as null for reference types
            // such as byte[].
            return (T)_storage.GetValue(subKeyName, keyName);
        }

        public object ReadKeyValue(string valueName)
        {
            return _storage.GetValue(valueName);
        }

        /// <summary>
        /// Set the registry value
        /// </summary>
        /// <returns>if success, return true</returns>
        public bool SetKeyValue(string valueName, object value, RegistryValueKind tyoe)
        {
            return _storage.SetValue(valueName, value);
        }

        /// <summary>
        ///  Record lighting setting in registry
        /// </summary>
        public bool WriteRegistry(MouseZoneData dataSets)
        {
            // The zone enum's name, e.g. "Wheel", becomes the sub key, which matches what
            // GetCacheData reads back.
            var dataRegKey = dataSets.LightingZone.ToString();

            // The whole object, with all its mode entries, is stored as UTF-8 JSON bytes.
            string json = JsonConvert.SerializeObject(dataSets);
            byte[] bytesToWrite = System.Text.Encoding.UTF8.GetBytes(json);

            return _storage.SetValue(dataRegKey, UserDataRegKey, bytesToWrite);
        }

        public Dictionary<MouseZone, MouseZoneData> GetCacheData()
        {
            // Reads both zones; either call may write factory defaults for a zone that has nothing
            // stored yet.
            return new Dictionary<MouseZone, MouseZoneData>()
            {
                { MouseZone.Wheel, GetCacheData(MouseZone.Wheel) },
                { MouseZone.Logo, GetCacheData(MouseZone.Logo) }
            };
        }

        public Dictionary<MouseZone, MouseZoneData> GetFactoryDefaultData()
        {
            // Builds fresh defaults for both zones without writing them to storage.
            return new Dictionary<MouseZone, MouseZoneData>()
            {
                { MouseZone.Wheel, GetFactoryDefaultData(MouseZone.Wheel) },
                { MouseZone.Logo, GetFactoryDefaultData(MouseZone.Logo) }
            };
        }

        public MouseZoneData GetCacheData(MouseZone zone)
        {
            MouseZoneData dataSets = new MouseZoneData(zone, MouseMode.Static, BrightnessLevel.Percent100);
            var data = ReadRegistryValue<byte[]>(zone.ToString(), UserDataRegKey);
            if (data != null)
            {
                dataSets = JsonConvert.DeserializeObject<MouseZoneData>(System.Text.Encoding.UTF8.GetString(data));
                // After the full parse, the animation entry's Data is turned back into text and
                // parsed again as MouseAnimationModeData, so the later 'as MouseAnimationModeData'
                // cast in ConvertToCommandObject finds that type; the other mode entries are left
                // as first parsed.
                string animationDataString = dataSets.LightingPartDataSets[MouseMode.Animation].Data.ToString();
                dataSets.LightingPartDataSets[MouseMode.Animation].Data = JsonConvert.DeserializeObject<MouseAnimationModeData>(animationDataString);
            }
            else
            {
                // Nothing is stored for this zone, so defaults are built and written, and the next
                // read takes the stored path.
                dataSets = GetFactoryDefaultData(zone);
                WriteRegistry(dataSets);
            }
            return dataSets;
        }

        public MouseZoneData GetFactoryDefaultData(MouseZone zone)
        {
            // Defaults select Animation at full brightness, then load the Static, Animation, DPI
            // and Off entries from four embedded resources, in that order.
            var dataSets = new MouseZoneData(zone, MouseMode.Animation, BrightnessLevel.Percent100);
            GetDefaultData_FromJSON(ref dataSets, MouseMode.Static, @"IXVEVO.Omen.Core.UI.Common.JSON.AccessoryMouse.Photon.MouseStaticDefaultSetting.json");
            GetDefaultData_FromJSON(ref dataSets, MouseMode.Animation, @"IXVEVO.Omen.Core.UI.Common.JSON.AccessoryMouse.Photon.MouseAnimationDefaultSetting.json");
            GetDefaultData_FromJSON(ref dataSets, MouseMode.DPI, @"IXVEVO.Omen.Core.UI.Common.JSON.AccessoryMouse.Photon.MouseDPIDefaultSetting.json");
            GetDefaultData_FromJSON(ref dataSets, MouseMode.Off, @"IXVEVO.Omen.Core.UI.Common.JSON.AccessoryMouse.Photon.MouseOffDefaultSetting.json");
            return dataSets;
        }

        private void GetDefaultData_FromJSON(ref MouseZoneData dataSets, MouseMode mode, string JSONPath)
        {
            BaseLightingObject baseLightingData = new BaseLightingObject();
            // Looks the resource up by its manifest name; if the name matches no embedded resource
            // the stream is null and the StreamReader constructor throws.
            using (Stream location = Assembly.GetExecutingAssembly().GetManifestResourceStream(JSONPath))
            {
                baseLightingData = JsonConvert.DeserializeObject<BaseLightingObject>(new StreamReader(location).ReadToEnd());
                // The same resource files serve both zones, so the zone is taken from the target
                // object instead of the file.
                baseLightingData.LightingZone = dataSets.LightingZone;
                if (mode == MouseMode.Animation)
                {
                    MouseAnimationModeData animationModeData = JsonConvert.DeserializeObject<MouseAnimationModeData>(baseLightingData.Data.ToString());
                    if (MouseZone.Wheel == dataSets.LightingZone)
                    {
                        // Both zones start with effect index 0, which ConvertToCommandObject uses
                        // to pick the first EffectList entry; any other zone keeps the file's
                        // value.
                        animationModeData.Effect = 0;
                    }
                    else if (MouseZone.Logo == dataSets.LightingZone)
                    {
                        animationModeData.Effect = 0;
                    }
                    baseLightingData.Data = animationModeData;
                }
            }
            dataSets.LightingPartDataSets.Add(mode, baseLightingData.Clone() as BaseLightingObject);
        }

        public async Task<bool> SetCommand(MouseZoneData applydata)
        {
            // Handle is -1 only when Target is null, so no device call is made in that case.
            if (Handle < 0)
            {
                return false;
            }

            var commandData = ConvertToCommandObject(applydata);
            bool success = false;
            // The zone enum is cast to byte as the zone argument. Settings go to flash only after
            // the effect is accepted, and false from either step makes the result false.
            if (await McuMouseHelper.SetLightingEffect(Handle, commandData, (byte)applydata.LightingZone))
            {
                success = await McuMouseHelper.StoreSettingsToFlash(Handle);
            }
            return success;
        }

        /// <summary>
        /// Convert Display Lighting Info 2 PacketLighting Entity
        /// </summary>
        /// <param name="data">
        ///     Different from Keyboard, Only MouseMode.Off / Static / Animation / DPI four mode
        ///     Keyboard: off / Static / KLC / Ko-op / Breath / Knight / DPI
        /// </param>
        public LightingSetting ConvertToCommandObject(MouseZoneData data)
        {
            LightingSetting setting = new LightingSetting();
            // Brightness comes from BrightnessTable; a level outside its four entries throws
            // KeyNotFoundException.
            setting.Brightness = (byte)BrightnessTable[data.BrightnessLevel];

            // Effect codes are Off 0, Static 1 and DPI 5, while Animation takes its code from
            // AnimationEffectTable; any other mode sets only brightness and leaves Effect and the
            // colors untouched.
            switch (data.SelectedMode)
            {
                case MouseMode.Off:
                    setting.Effect = 0;
                    break;
                case MouseMode.Static:
                    setting.Effect = 1;
                    // Static data is expected to be one color string, wrapped here as a one-entry
                    // list; if Data is not a string, the 'as' cast puts null in the list.
                    List<string> mouseColor = new List<string> { data.LightingPartDataSets[MouseMode.Static].Data as string };
                    MouseColorProvider.SetColors(setting, mouseColor);
                    break;
                case MouseMode.DPI:
                    setting.Effect = 5;
                    break;
                case MouseMode.Animation:
                    // The animation's Effect is an index into EffectList, so an index beyond its
                    // count throws.
                    var animationModeData = data.LightingPartDataSets[MouseMode.Animation].Data as MouseAnimationModeData;
                    // Play Animation
                    AnimationLightingInfo animationLightingInfo = animationModeData.EffectList[animationModeData.Effect];
                    AnimationCommandWrapper(animationLightingInfo, ref setting);
                    break;
                default:
                    break;
            }
            return setting;
        }

        /// <summary>
        /// Make the Command Object
        /// </summary>
        private void AnimationCommandWrapper(AnimationLightingInfo aniInfo, ref LightingSetting setting)
        {
            // Only ColorLoop (4), Breathing (2) and Blinking (3) have codes, so any other effect
            // throws KeyNotFoundException; Speed is passed on as a byte.
            setting.Effect = AnimationEffectTable[aniInfo.Effect];
            setting.LedSpeed = (byte)aniInfo.Speed;

            // 配置 - 固定顏色
            if (aniInfo.Scheme == KeyboardLightingConsts.KbColorScheme.Custom)
            {
                // Custom scheme: the info's own color list is sent.
                MouseColorProvider.SetColors(setting, aniInfo.ColorArray);
            }
            // 配置 - 預設顏色
            else if (aniInfo.Scheme == KeyboardLightingConsts.KbColorScheme.Preset)
            {
                // Preset scheme: a theme number is sent instead; any other scheme leaves the
                // colors unset.
                MouseColorProvider.SetPresetColor(setting, (byte)aniInfo.Themes);
                if (aniInfo.Themes == KeyboardLightingConsts.KbThemes.SHOW_MODE_PRESET_RAINBOW)
                {
                    // For the rainbow preset the color count is forced to 0 after SetPresetColor,
                    // overriding whatever count that call set.
                    setting.ColorNumber = 0;
                }
            }
        }

        public async Task<bool> RestartLightingZones()
        {
            if (Handle < 0)
            {
                return false;
            }

            // Like SetCommand, returns false without a device call while Target is null.
            return await McuMouseHelper.RestartLightingEffect(Handle, 0);
        }
    }
}
