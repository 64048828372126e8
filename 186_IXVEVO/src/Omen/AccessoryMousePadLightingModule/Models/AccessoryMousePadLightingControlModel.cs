/*
 * Keeps per-zone mouse pad lighting settings in three groups (main, static and animation), each
 * held as an applied dictionary and an editable cached dictionary keyed by LedZone. Settings are
 * persisted to a profile storage as UTF-8 JSON bytes, under a name made of a group prefix plus the
 * zone name. Edits go into the cached side. The apply methods copy cached to applied, then write
 * the applied values to storage. The discard methods copy applied back to cached. Every generic
 * method chooses its group by comparing T with the three settings types.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Newtonsoft.Json;
using IXVEVO.Omen.AccessoryMousePadLightingModule.Enums;
using IXVEVO.Omen.Core.Common.Storage;
using IXVEVO.Omen.Features.Services.Profiles.Common;
using ProfileService = IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using static IXVEVO.Omen.AccessoryMousePadLightingModule.Models.Consts;

namespace IXVEVO.Omen.AccessoryMousePadLightingModule.Models
{
    public class AccessoryMousePadLightingControlModel : IAccessoryMousePadLightingControlModel
    {
        /// <summary>
        /// Only the Mode of each applied main setting is stored, under "BackupLightingMode" plus
        /// the zone name, for example "BackupLightingModeLogo". RegLoadBackupModeForSingleZone
        /// reads back from that same name.
        /// </summary>
        public void RegSaveBackupModeForAllZones()
        {
            foreach (var data in GetAppliedSettings<MainSettings>())
            {
                var jsonStr = JsonConvert.SerializeObject(data.Value.Mode);
                var jsonSettingByte = Encoding.UTF8.GetBytes(jsonStr);
                var regName = "BackupLightingMode" + data.Key.ToString();
                _storage.SetValue(regName, jsonSettingByte);
            }
        }

        public LightingMode RegLoadBackupModeForSingleZone(LedZone zone)
        {
            var regName = "BackupLightingMode" + zone.ToString();
            var jsonMode = (byte[])_storage.GetValue(regName);
            if (jsonMode == null)
            {
                // If no backup was ever written for this zone, the mode from MainFactorySettings
                // is returned.
                return MainFactorySettings.Mode;
            }
            return JsonConvert.DeserializeObject<LightingMode>(Encoding.UTF8.GetString(jsonMode));
        }
        /// <summary>
        /// The storage is created once per instance, when the field is initialized, and is shared
        /// by every load and save below.
        /// </summary>
        private IStorage _storage = ProfileService.ProfileFactory.CreateProfileStorage("AccMousePadLighting", null);
        /// <summary>
        /// RegSaveSettingsForSingleZone resolves LedZone.Selected to this property. The apply,
        /// reset and discard methods for a single zone use it directly.
        /// </summary>
        public LedZone SelectedZone { get; set; } = LedZone.Logo;

        private SettingData<MainSettings> _mainData = new SettingData<MainSettings>();
        private SettingData<StaticLightingSettings> _staticLightingData = new SettingData<StaticLightingSettings>();
        private SettingData<AnimationLightingSettings> _animationLightingData = new SettingData<AnimationLightingSettings>();


        public AccessoryMousePadLightingControlModel()
        {
        }

        /// <summary>
        /// The prefix plus the zone name forms the storage entry name, for example
        /// "StaticLightingSettingsPad". Any other T gets an empty prefix, so the entry name is the
        /// zone name alone.
        /// </summary>
        private string GetRegPrefix<T>()
        {
            if (typeof(T) == typeof(MainSettings))
            {
                return "MainSettings";
            }
            else if (typeof(T) == typeof(StaticLightingSettings))
            {
                return "StaticLightingSettings";
            }
            else if (typeof(T) == typeof(AnimationLightingSettings))
            {
                return "AnimationLightingSettings";
            }
            return "";
        }
        /// <summary>
        /// The result is the key into FactorySettings. MainSettings maps to LightingMode.None, so
        /// its factory values come from that entry.
        /// </summary>
        private LightingMode GetLightingMode<T>()
        {
            if (typeof(T) == typeof(MainSettings))
            {
                return LightingMode.None;
            }
            else if (typeof(T) == typeof(StaticLightingSettings))
            {
                return LightingMode.Static;
            }
            else if (typeof(T) == typeof(AnimationLightingSettings))
            {
                return LightingMode.Animation;
            }
            return LightingMode.None;
        }

        /// <summary>
        /// The as cast succeeds because T has just been checked against the stored type. For any
        /// other T the result is null, and callers that index it throw.
        /// </summary>
        public Dictionary<LedZone, T> GetAppliedSettings<T>()
        {
            if (typeof(T) == typeof(MainSettings))
            {
                return _mainData.AppliedSettings as Dictionary<LedZone, T>;
            }
            else if (typeof(T) == typeof(StaticLightingSettings))
            {
                return _staticLightingData.AppliedSettings as Dictionary<LedZone, T>;
            }
            else if (typeof(T) == typeof(AnimationLightingSettings))
            {
                return _animationLightingData.AppliedSettings as Dictionary<LedZone, T>;
            }
            return null;
        }

        public Dictionary<LedZone, T> GetCachedSettings<T>()
        {
            if (typeof(T) == typeof(MainSettings))
            {
                return _mainData.CachedSettings as Dictionary<LedZone, T>;
            }
            else if (typeof(T) == typeof(StaticLightingSettings))
            {
                return _staticLightingData.CachedSettings as Dictionary<LedZone, T>;
            }
            else if (typeof(T) == typeof(AnimationLightingSettings))
            {
                return _animationLightingData.CachedSettings as Dictionary<LedZone, T>;
            }
            return null;
        }

        /// <summary>
        /// Replaces each cached dictionary as a whole with a copy produced by Utilities.CloneJson,
        /// for all three groups at once.
        /// </summary>
        public void CloneAppliedSettingsToCached()
        {
            _mainData.CachedSettings = Utilities.CloneJson(_mainData.AppliedSettings);
            _staticLightingData.CachedSettings = Utilities.CloneJson(_staticLightingData.AppliedSettings);
            _animationLightingData.CachedSettings = Utilities.CloneJson(_animationLightingData.AppliedSettings);
        }

        public void CloneCachedSettingsToApplied()
        {
            _mainData.AppliedSettings = Utilities.CloneJson(_mainData.CachedSettings);
            _staticLightingData.AppliedSettings = Utilities.CloneJson(_staticLightingData.CachedSettings);
            _animationLightingData.AppliedSettings = Utilities.CloneJson(_animationLightingData.CachedSettings);
        }

        /// <summary>
        /// Returns true only if every zone in ZoneList has a stored entry that deserializes and
        /// passes the animation check. It stops at the first failure, so zones handled before that
        /// point have already been overwritten in both dictionaries.
        /// </summary>
        public bool RegLoadSettings<T>()
        {
            foreach (var zone in Consts.ZoneList)
            {
                var regName = GetRegPrefix<T>() + zone.ToString();
                var jsonSetting = (byte[])_storage.GetValue(regName);
                // jsonsetting为null -> 曾经没有这个注册表
                if (jsonSetting == null)
                {
                    return false;
                }
                var strSetting = Encoding.UTF8.GetString(jsonSetting);
                try
                {
                    // Both sides deserialize the same string separately, so the applied and cached
                    // objects are distinct instances.
                    GetAppliedSettings<T>()[zone] = JsonConvert.DeserializeObject<T>(strSetting);
                    GetCachedSettings<T>()[zone] = JsonConvert.DeserializeObject<T>(strSetting);

                    // 判断是否为动画 以及动画是否有变化
                    // 如果有变化、需要重新写注册表
                    if (typeof(T) == typeof(AnimationLightingSettings) &&
                        (GetAppliedSettings<T>()[zone] as AnimationLightingSettings).EffectInfos.Count != AnimationLightingFactorySettings.EffectInfos.Count)
                    {
                        // An animation entry whose EffectInfos count differs from the factory
                        // count counts as a failed load, even though its values were already
                        // placed in both dictionaries.
                        return false;
                    }
                }
                catch
                {
                    // Any exception during deserialization or the checks, such as malformed JSON,
                    // gives false.
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Gives both sides of every zone a fresh factory copy and then writes all zones to
        /// storage. After this call the stored entries and the memory contents agree.
        /// </summary>
        public void LoadFactorySettings<T>()
        {
            var mode = GetLightingMode<T>();

            foreach (var zone in Consts.ZoneList)
            {
                GetAppliedSettings<T>()[zone] = ((T)FactorySettings[mode]).CloneJson();
                GetCachedSettings<T>()[zone] = ((T)FactorySettings[mode]).CloneJson();
            }
            RegSaveSettingsForAllZones<T>();
        }

        public void RegSaveSettingsForAllZones<T>()
        {
            foreach (var data in GetAppliedSettings<T>())
            {
                var jsonStr = JsonConvert.SerializeObject(data.Value);
                var jsonSettingByte = Encoding.UTF8.GetBytes(jsonStr);
                var regName = GetRegPrefix<T>() + data.Key.ToString();
                _storage.SetValue(regName, jsonSettingByte);
            }
        }

        /// <summary>
        /// Saves the applied value, not the cached one. Calling it without an argument saves the
        /// current SelectedZone.
        /// </summary>
        public void RegSaveSettingsForSingleZone<T>(LedZone zone = LedZone.Selected)
        {
            if (zone == LedZone.Selected)
                zone = SelectedZone;
            var jsonStr = JsonConvert.SerializeObject(GetAppliedSettings<T>()[zone]);
            var jsonSettingByte = Encoding.UTF8.GetBytes(jsonStr);
            var regName = GetRegPrefix<T>() + zone.ToString();
            _storage.SetValue(regName, jsonSettingByte);
        }


        public void ApplyChangesForSelectedZone<T>()
        {
            // Applied must be updated before the save, because RegSaveSettingsForSingleZone
            // serializes the applied dictionary.
            GetAppliedSettings<T>()[SelectedZone] = GetCachedSettings<T>()[SelectedZone].CloneJson();
            RegSaveSettingsForSingleZone<T>();
        }

        public void ApplyChangesForAllZones<T>()
        {
            foreach (var zone in Consts.ZoneList)
            {
                GetAppliedSettings<T>()[zone] = GetCachedSettings<T>()[zone].CloneJson();
            }
            RegSaveSettingsForAllZones<T>();
        }

        public void ResetToDefaultForSelectedZone<T>()
        {
            // Main settings are skipped here, while ResetToDefaultForAllZones resets them too,
            // using the LightingMode.None factory entry.
            if (typeof(T) == typeof(MainSettings))
            {
                return;
            }

            var mode = GetLightingMode<T>();
            GetAppliedSettings<T>()[SelectedZone] = ((T)FactorySettings[mode]).CloneJson();
            GetCachedSettings<T>()[SelectedZone] = ((T)FactorySettings[mode]).CloneJson();
            RegSaveSettingsForSingleZone<T>();
        }
        public void ResetToDefaultForAllZones<T>()
        {
            foreach (var zone in Consts.ZoneList)
            {
                var mode = GetLightingMode<T>();
                GetAppliedSettings<T>()[zone] = ((T)FactorySettings[mode]).CloneJson();
                GetCachedSettings<T>()[zone] = ((T)FactorySettings[mode]).CloneJson();
            }
            RegSaveSettingsForAllZones<T>();
        }

        public void DiscardChangesForSelectedZone<T>()
        {
            // Main settings are left as they are for a single zone. DiscardChangesForAllZones has
            // no such check.
            if (typeof(T) == typeof(MainSettings))
            {
                return;
            }

            GetCachedSettings<T>()[SelectedZone] = GetAppliedSettings<T>()[SelectedZone].CloneJson();
            return;
        }
        public void DiscardChangesForAllZones<T>()
        {
            // Only Logo and Pad are named here, rather than iterating ZoneList as the other
            // all-zone methods do.
            GetCachedSettings<T>()[LedZone.Logo] = GetAppliedSettings<T>()[LedZone.Logo].CloneJson();
            GetCachedSettings<T>()[LedZone.Pad] = GetAppliedSettings<T>()[LedZone.Pad].CloneJson();
        }

        public bool CompareSettings<T>(T settings1, T settings2)
        {
            // Two values count as equal when their JSON text is identical. Two nulls both
            // serialize to "null" and compare equal.
            return JsonConvert.SerializeObject(settings1).Equals(JsonConvert.SerializeObject(settings2));
        }

    }
}
