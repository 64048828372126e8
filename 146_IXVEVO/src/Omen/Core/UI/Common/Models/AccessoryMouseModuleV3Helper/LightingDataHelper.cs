/*
 * Keeps the lighting settings for the logo and wheel zones of one mouse accessory type, and sends
 * them to the device. The constructor builds factory defaults from embedded JSON resources, one
 * resource per mode, and caches them. Stored user data is kept in profile storage as UTF-8 JSON
 * bytes under a subkey named after the zone. If a zone has nothing stored, its defaults are used
 * and written back. ConvertToCommandObject turns a zone's selected mode into a LightingConfig, and
 * SetCommand sends that through McuGeneralHelper using the base class's Handle, optionally saving
 * it to flash afterward.
 */
using Ixvevo.Bridge.Client.SDKs.McuSDK2;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.DataStructure.Lighting;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums.Lighting;
using IXVEVO.Omen.Core.Common.Storage;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
using IXVEVO.Omen.Core.UI.Common.Enums.AccessoryLighting;
using IXVEVO.Omen.Core.UI.Common.Enums.AccessoryLighting.Mouse;
using IXVEVO.Omen.Core.UI.Common.Models.AccessoryLighting.Mouse;
using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using ProfileService = IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;

namespace IXVEVO.Omen.Core.UI.Common.Models.AccessoryMouseModuleV3Helper
{
    /// <summary>
    /// Device calls depend on Handle from the base class; a negative Handle makes them return false
    /// without sending anything.
    /// </summary>
    public class LightingDataHelper : OpenDeviceBase
    {
        /// <summary>
        /// Profile storage scoped to the accessory type, created in the constructor; every read and
        /// write in this class goes through it.
        /// </summary>
        private IStorage _storage = null;
        private AccessoryType _type;

        /// <summary>
        /// H0 is paired with 100% and H3 with 25%, so a higher H number is dimmer. A
        /// BrightnessLevel missing from this table makes ConvertToCommandObject throw
        /// KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<BrightnessLevel, LightingBrightnessLv> _brightnessTable =
                    new Dictionary<BrightnessLevel, LightingBrightnessLv>()
                    {
                        { BrightnessLevel.Percent100,Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums.Lighting.LightingBrightnessLv.H0},
                        { BrightnessLevel.Percent75,Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums.Lighting.LightingBrightnessLv.H1 },
                        { BrightnessLevel.Percent50,Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums.Lighting.LightingBrightnessLv.H2 },
                        { BrightnessLevel.Percent25,Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums.Lighting.LightingBrightnessLv.H3 },
                    };

        /// <summary>
        /// Only these three effects can be sent as animations; any other MouseLightingEffect throws
        /// on lookup in ConvertToCommandObject.
        /// </summary>
        private static readonly Dictionary<MouseLightingEffect, LightingEffectType> _animationEffectTable =
            new Dictionary<MouseLightingEffect, LightingEffectType>()
            {
                {MouseLightingEffect.ColorLoop,LightingEffectType.ColorLoop },
                {MouseLightingEffect.Breathing,LightingEffectType.Breathing },
                {MouseLightingEffect.Blinking,LightingEffectType.Blinking },
            };

        /// <summary>
        /// For Drake2 this yields "Drake2\Lighting", so each accessory type gets its own storage
        /// area.
        /// </summary>
        private string _keyLightingModuleName => $@"{_type}\Lighting";

        /// <summary>
        /// Value name stored at the top level of the storage area, not under a zone subkey.
        /// </summary>
        private readonly string _lastSettingZone = "UserLastSettingZone";
        /// <summary>
        /// Value name used under each zone's subkey, such as "Logo" or "Wheel", to hold that zone's
        /// serialized data.
        /// </summary>
        private readonly string _rawData = "RawData";

        /// <summary>
        /// Manifest resource names, one per accessory type. A type missing from these tables makes
        /// the constructor throw while it builds the defaults.
        /// </summary>
        private Dictionary<AccessoryType, string> _staticDefaultDataJSONFilePath = new Dictionary<AccessoryType, string>()
        {
            {AccessoryType.Daffy2,@"IXVEVO.Omen.Core.UI.Common.JSON.AccessoryMouse.Daffy2.MouseStaticDefaultSetting.json" },
            {AccessoryType.Drake2,@"IXVEVO.Omen.Core.UI.Common.JSON.AccessoryMouse.Drake2.MouseStaticDefaultSetting.json" },
            {AccessoryType.Jolteon,@"IXVEVO.Omen.Core.UI.Common.JSON.AccessoryMouse.Jolteon.MouseStaticDefaultSetting.json" },
        };

        private Dictionary<AccessoryType, string> _animationDefaultDataJSONFilePath = new Dictionary<AccessoryType, string>()
        {
            {AccessoryType.Daffy2,@"IXVEVO.Omen.Core.UI.Common.JSON.AccessoryMouse.Daffy2.MouseAnimationDefaultSetting.json" },
            {AccessoryType.Drake2,@"IXVEVO.Omen.Core.UI.Common.JSON.AccessoryMouse.Drake2.MouseAnimationDefaultSetting.json" },
            {AccessoryType.Jolteon,@"IXVEVO.Omen.Core.UI.Common.JSON.AccessoryMouse.Jolteon.MouseAnimationDefaultSetting.json" },
        };

        private Dictionary<AccessoryType, string> _dpiDefaultDataJSONFilePath = new Dictionary<AccessoryType, string>()
        {
            {AccessoryType.Daffy2,@"IXVEVO.Omen.Core.UI.Common.JSON.AccessoryMouse.Daffy2.MouseDPIDefaultSetting.json" },
            {AccessoryType.Drake2,@"IXVEVO.Omen.Core.UI.Common.JSON.AccessoryMouse.Drake2.MouseDPIDefaultSetting.json" },
            {AccessoryType.Jolteon,@"IXVEVO.Omen.Core.UI.Common.JSON.AccessoryMouse.Jolteon.MouseDPIDefaultSetting.json" },
        };

        private Dictionary<AccessoryType, string> _offDefaultDataJSONFilePath = new Dictionary<AccessoryType, string>()
        {
            {AccessoryType.Daffy2,@"IXVEVO.Omen.Core.UI.Common.JSON.AccessoryMouse.Daffy2.MouseOffDefaultSetting.json" },
            {AccessoryType.Drake2,@"IXVEVO.Omen.Core.UI.Common.JSON.AccessoryMouse.Drake2.MouseOffDefaultSetting.json" },
            {AccessoryType.Jolteon,@"IXVEVO.Omen.Core.UI.Common.JSON.AccessoryMouse.Jolteon.MouseOffDefaultSetting.json" },
        };

        /// <summary>
        /// Mode each zone starts in before the user changes it; for example, the Drake2 wheel
        /// starts Off while every other listed zone starts in Animation.
        /// </summary>
        private Dictionary<AccessoryType, Dictionary<MouseZone, MouseMode>> _eachZoneDefaultMode = new Dictionary<AccessoryType, Dictionary<MouseZone, MouseMode>>()
        {
            {AccessoryType.Daffy2,new Dictionary<MouseZone,MouseMode>()
            {
                { MouseZone.Logo,MouseMode.Animation},
                { MouseZone.Wheel,MouseMode.Animation}
            } },
            {AccessoryType.Drake2,new Dictionary<MouseZone,MouseMode>()
            {
                { MouseZone.Logo,MouseMode.Animation},
                { MouseZone.Wheel,MouseMode.Off}
            } },
            {AccessoryType.Jolteon,new Dictionary<MouseZone,MouseMode>()
            {
                { MouseZone.Logo,MouseMode.Animation},
                { MouseZone.Wheel,MouseMode.Animation}
            } },
        };

        /// <summary>
        /// Filled once in the constructor. GetFactoryDefaultData hands out these same instances, so
        /// a caller that changes one alters every later result.
        /// </summary>
        private Dictionary<MouseZone, MouseZoneData> _eachZoneDefaultMouseData = null;

        public LightingDataHelper(AccessoryType type) : base(type)
        {
            _type = type;
            // Field initializers have already run at this point, so the path and mode tables are
            // available to the default-data loading below.
            _storage = ProfileService.ProfileFactory.CreateProfileStorage(_keyLightingModuleName);
            _eachZoneDefaultMouseData = new Dictionary<MouseZone, MouseZoneData>
            {
                { MouseZone.Logo, GetFactoryDefaultData_FromJSON(MouseZone.Logo)},
                { MouseZone.Wheel, GetFactoryDefaultData_FromJSON(MouseZone.Wheel)},
            };
        }

        /// <summary>
        /// Direct cast: a stored value of a different type throws InvalidCastException, while a
        /// null result passes through when T is a reference type.
        /// </summary>
        private T ReadRegistryValue<T>(string subKeyName, string keyName)
        {
            return (T)_storage.GetValue(subKeyName, keyName);
        }

        public object GetUserLastApplyZone()
        {
            // Returns the raw stored object, an int when it was written by
            // WriteLastSelectedZoneToRegistry, so callers must cast it themselves.
            return _storage.GetValue(_lastSettingZone);
        }

        public bool WriteLastSelectedZoneToRegistry(MouseZone zone)
        {
            return _storage.SetValue(_lastSettingZone, (int)zone);
        }

        public bool WriteRegistry(MouseZoneData dataSets)
        {
            // The zone name becomes the subkey, for example "Logo", which is the same name
            // GetCacheData reads from.
            string subKeyName = dataSets.LightingZone.ToString();
            // The whole zone object is serialized, including the parts for every mode, not only
            // the selected one.
            string valueRawDataJsonString = JsonConvert.SerializeObject(dataSets);
            byte[] rawData = Encoding.UTF8.GetBytes(valueRawDataJsonString);
            return _storage.SetValue(subKeyName, _rawData, rawData);
        }

        public Dictionary<MouseZone, MouseZoneData> GetCacheData()
        {
            return new Dictionary<MouseZone, MouseZoneData>
            {
                { MouseZone.Wheel, GetCacheData(MouseZone.Wheel)},
                { MouseZone.Logo, GetCacheData(MouseZone.Logo)},
            };
        }

        public Dictionary<MouseZone, MouseZoneData> GetFactoryDefaultData()
        {
            return new Dictionary<MouseZone, MouseZoneData>
            {
                { MouseZone.Wheel, GetFactoryDefaultData(MouseZone.Wheel)},
                { MouseZone.Logo, GetFactoryDefaultData(MouseZone.Logo)},
            };
        }

        public MouseZoneData GetCacheData(MouseZone zone)
        {
            MouseZoneData data = new MouseZoneData(zone, MouseMode.Static, BrightnessLevel.Percent100);
            // A null result is the only case that leads to the fallback of defaults plus
            // write-back.
            byte[] rawData = ReadRegistryValue<byte[]>(zone.ToString(), _rawData);
            if (rawData != null)
            {
                data = JsonConvert.DeserializeObject<MouseZoneData>(Encoding.UTF8.GetString(rawData));
                // The animation part's Data is re-parsed from its JSON text into
                // MouseAnimationModeData. ConvertToCommandObject reads it with an as-cast, which
                // would otherwise yield null.
                string animationObjString = data.LightingPartDataSets[MouseMode.Animation].Data.ToString();
                data.LightingPartDataSets[MouseMode.Animation].Data = JsonConvert.DeserializeObject<MouseAnimationModeData>(animationObjString);
            }
            else
            {
                // When a zone has no stored data, its defaults are written to storage so later
                // reads find them. The object returned is freshly built, not the one held by this
                // helper, so changes to it do not change GetFactoryDefaultData's result.
                data = GetFactoryDefaultData_FromJSON(zone);
                WriteRegistry(data);
            }

            return data;
        }

        private MouseZoneData GetFactoryDefaultData_FromJSON(MouseZone zone)
        {
            MouseZoneData data = null;
            if(_eachZoneDefaultMode != null)
            {
                // The selected mode comes from the per-type table. The four calls below then add
                // one part each for Static, Animation, DPI and Off, so every zone object carries
                // data for all modes.
                data = new MouseZoneData(zone, _eachZoneDefaultMode[_type][zone], BrightnessLevel.Percent100);
                GetDefaultData_FromJSON(ref data, MouseMode.Static, _staticDefaultDataJSONFilePath[_type]);
                GetDefaultData_FromJSON(ref data, MouseMode.Animation, _animationDefaultDataJSONFilePath[_type]);
                GetDefaultData_FromJSON(ref data, MouseMode.DPI, _dpiDefaultDataJSONFilePath[_type]);
                GetDefaultData_FromJSON(ref data, MouseMode.Off, _offDefaultDataJSONFilePath[_type]);
            }

            return data;
        }

        public MouseZoneData GetFactoryDefaultData(MouseZone zone)
        {
            return _eachZoneDefaultMouseData[zone];
        }

        /// <summary>
        /// Reads the named embedded resource, deserializes it, and stamps it with the target zone.
        /// It then adds a clone under the given mode. Dictionary.Add throws if that mode is already
        /// present, so each mode may be loaded only once per object.
        /// </summary>
        private void GetDefaultData_FromJSON(ref MouseZoneData dataSets, MouseMode mode, string JSONPath)
        {
            BaseLightingObject lightingObj = new BaseLightingObject();
            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(JSONPath))
            {
                lightingObj = JsonConvert.DeserializeObject<BaseLightingObject>(new StreamReader(stream).ReadToEnd());
                lightingObj.LightingZone = dataSets.LightingZone;
                if (mode == MouseMode.Animation)
                {
                    MouseAnimationModeData tmpData = JsonConvert.DeserializeObject<MouseAnimationModeData>(lightingObj.Data.ToString());
                    // Effect is an index into EffectList, as ConvertToCommandObject shows, so
                    // resetting it to 0 makes the first listed effect the default.
                    tmpData.Effect = 0;
                    lightingObj.Data = tmpData;
                }
            }
            dataSets.LightingPartDataSets.Add(mode, lightingObj.Clone() as BaseLightingObject);
        }

        public async Task<bool> SetCommand(MouseZoneData applydata, bool storetoflash)
        {
            if (Handle < 0)
            {
                return false;
            }

            bool result=false;
            // The numeric value of MouseZone is passed straight through as the SDK's
            // LightingEffectTarget, so the two enums' values must line up.
            byte zone = (byte)applydata.LightingZone;
            var cmd = ConvertToCommandObject(applydata);
            result = await McuGeneralHelper.SetLightingEffect(Handle, cmd, (Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums.Lighting.LightingEffectTarget)zone);
            // Saving to flash is tried only after the effect was applied. In that case the
            // returned result is the flash result alone.
            if (result && storetoflash)
            {
                result = await McuGeneralHelper.StoreLightingToFlash(Handle, (Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums.Lighting.LightingEffectTarget)zone);
            }

            return result;
        }

        public LightingConfig ConvertToCommandObject(MouseZoneData data)
        {
            // Off stays as the effect for any mode not handled below, such as MouseMode.Off, while
            // brightness is still taken from the table.
            LightingConfig command = new LightingConfig()
            {
                Effect = LightingEffectType.Off,     // lighting effect; 0:off, 1:static, 2:breathing, 3:blinking, 4:loop, 5:DPI indicator
                BrightnessLv = _brightnessTable[data.BrightnessLevel],
            };
            if (data.SelectedMode == MouseMode.Static)
            {
                command.Effect = LightingEffectType.Static;
                // Static part data is a single color string, sent as a one-element list.
                command.ListColor = new List<string>() { (data.LightingPartDataSets[MouseMode.Static].Data as string) };
            }
            else if (data.SelectedMode == MouseMode.DPI)
            {
                command.Effect = LightingEffectType.Indicator;
            }
            else if (data.SelectedMode == MouseMode.Animation)
            {
                MouseAnimationModeData animation = (data.LightingPartDataSets[MouseMode.Animation].Data as MouseAnimationModeData);
                // Effect indexes EffectList; an index outside the list throws
                // ArgumentOutOfRangeException.
                AnimationLightingInfo currentEffect = animation.EffectList[animation.Effect];
                command.Effect = _animationEffectTable[currentEffect.Effect];
                // The speed number is cast directly to LedRunSpeed, so stored speeds must match
                // that enum's values.
                command.Speed = (LedRunSpeed)currentEffect.Speed;
                // A custom scheme sends its own colors. Any other scheme sends only a preset,
                // whose theme value passes through a byte cast, so values above 255 wrap.
                if (currentEffect.Scheme == KeyboardLightingConsts.KbColorScheme.Custom)
                {
                    command.ListColor = currentEffect.ColorArray;
                }
                else
                {
                    command.PresetType = (PresetType)(byte)currentEffect.Themes;
                }
            }
            return command;
        }

        public async Task<bool> RestartLightingZones()
        {
            if (Handle < 0)
            {
                return false;
            }

            // Only the Mouse target is synced, so a single call covers both zones.
            var validZone = new List<LightingEffectTarget>() { LightingEffectTarget.Mouse };
            return await McuGeneralHelper.SyncLightingEffect(Handle, validZone);
        }
    }
}
