using System.Collections.Generic;
using IXVEVO.Omen.Core.Common.Storage;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
using Newtonsoft.Json;
using ProfileService = IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;

namespace IXVEVO.Omen.Core.UI.Common.Models.AccessoryLighting.Keyboard
{
    /// <summary>
    /// Single-color keyboard lighting settings of one keyboard type, kept as JSON in the current
    /// profile under "{type}\Lighting". A value never saved reads as the factory settings.
    /// </summary>
    public class SingleColorStorageModel : ISingleColorStorageModel
    {
        private const string MainSettingsKey = "MainSettings";
        private const string StaticSettingsKey = "StaticSettings";
        private const string AnimationSettingsKey = "AnimationSettings";
        private const string BackupStaticTemplateKey = "BackupStaticTemplate";

        private readonly AccessoryType _type;
        private readonly IStorage _storage;

        public SingleColorSettingData AppliedSettings { get; set; }
        public SingleColorSettingData CachedSettings { get; set; }

        public SingleColorStorageModel(AccessoryType type)
        {
            _type = type;
            _storage = ProfileService.ProfileFactory.CreateProfileStorage($@"{type}\Lighting");
            AppliedSettings = new SingleColorSettingData
            {
                Main = RegLoadMainSettings(),
                StaticLighting = RegLoadStaticSettings(),
                AnimationLighting = RegLoadAnimationSettings(),
            };
            CachedSettings = Clone(AppliedSettings);
        }

        #region Applied / cached

        /// <summary>
        /// Makes the cached main settings and the cached settings of the mode the applied ones and
        /// saves them.
        /// </summary>
        public void ApplyChanges(LightingMode mode)
        {
            AppliedSettings.Main = Clone(CachedSettings.Main);
            RegSaveMainSettings(AppliedSettings.Main);
            switch (mode)
            {
                case LightingMode.Static:
                    AppliedSettings.StaticLighting = Clone(CachedSettings.StaticLighting);
                    RegSaveStaticSettings(AppliedSettings.StaticLighting);
                    break;
                case LightingMode.Animation:
                    AppliedSettings.AnimationLighting = Clone(CachedSettings.AnimationLighting);
                    RegSaveAnimationSettings(AppliedSettings.AnimationLighting);
                    break;
            }
        }

        public bool CompareAppliedAndCachedSettings(LightingMode mode)
        {
            return Differs(AppliedSettings, CachedSettings, mode, true);
        }

        public bool CompareCachedAndFactorySettings(LightingMode mode)
        {
            return Differs(CachedSettings, FactorySettings(), mode, false);
        }

        public void DiscardChanges(LightingMode mode)
        {
            CachedSettings.Main = Clone(AppliedSettings.Main);
            switch (mode)
            {
                case LightingMode.Static:
                    CachedSettings.StaticLighting = Clone(AppliedSettings.StaticLighting);
                    break;
                case LightingMode.Animation:
                    CachedSettings.AnimationLighting = Clone(AppliedSettings.AnimationLighting);
                    break;
            }
        }

        /// <summary>
        /// Puts the factory settings of the mode into the cached settings; nothing is saved until
        /// ApplyChanges.
        /// </summary>
        public void ResetToDefault(LightingMode mode)
        {
            var factory = FactorySettings();
            switch (mode)
            {
                case LightingMode.Static:
                    CachedSettings.StaticLighting = factory.StaticLighting;
                    break;
                case LightingMode.Animation:
                    CachedSettings.AnimationLighting = factory.AnimationLighting;
                    break;
            }
        }

        public void SetAppliedAndCachedSettingsTo(LightingMode mode, object anotherSettings)
        {
            switch (mode)
            {
                case LightingMode.Static:
                    AppliedSettings.StaticLighting = Clone((SingleColorStaticSettings)anotherSettings);
                    CachedSettings.StaticLighting = Clone(AppliedSettings.StaticLighting);
                    RegSaveStaticSettings(AppliedSettings.StaticLighting);
                    break;
                case LightingMode.Animation:
                    AppliedSettings.AnimationLighting = Clone((SingleColorAnimationSettings)anotherSettings);
                    CachedSettings.AnimationLighting = Clone(AppliedSettings.AnimationLighting);
                    RegSaveAnimationSettings(AppliedSettings.AnimationLighting);
                    break;
            }
        }

        #endregion

        #region Storage

        public MainSettings RegLoadMainSettings() => Load(MainSettingsKey, FactoryMainSettings());

        public SingleColorStaticSettings RegLoadStaticSettings() => Load(StaticSettingsKey, FactoryStaticSettings());

        public SingleColorAnimationSettings RegLoadAnimationSettings() => Load(AnimationSettingsKey, FactoryAnimationSettings());

        /// <summary>
        /// The template the static hotkey returns to; the first template of the type when none was
        /// saved.
        /// </summary>
        public CommonStaticTemplate RegLoadBackupStaticTemplate() => Load(BackupStaticTemplateKey, LightingCapabilities.StaticTemplateList[_type][0]);

        public void RegSaveMainSettings(MainSettings settings) => Save(MainSettingsKey, settings);

        public void RegSaveStaticSettings(SingleColorStaticSettings settings) => Save(StaticSettingsKey, settings);

        public void RegSaveAnimationSettings(SingleColorAnimationSettings settings) => Save(AnimationSettingsKey, settings);

        public void RegSaveBackupStaticTemplate(CommonStaticTemplate template) => Save(BackupStaticTemplateKey, template);

        private T Load<T>(string key, T factoryValue)
        {
            var json = _storage.GetValue(key) as string;
            return string.IsNullOrEmpty(json) ? factoryValue : JsonConvert.DeserializeObject<T>(json);
        }

        private void Save<T>(string key, T value)
        {
            _storage.SetValue(key, JsonConvert.SerializeObject(value));
        }

        #endregion

        #region Factory settings

        private SingleColorSettingData FactorySettings()
        {
            return new SingleColorSettingData
            {
                Main = FactoryMainSettings(),
                StaticLighting = FactoryStaticSettings(),
                AnimationLighting = FactoryAnimationSettings(),
            };
        }

        private MainSettings FactoryMainSettings()
        {
            return new MainSettings
            {
                Mode = LightingMode.Static,
                Brightness = LEDBrightnessLevelUnidentified.High,
                BrightnessPercentage = LEDBrightnessLevel.Brightness_100,
            };
        }

        /// <summary>
        /// First template (all keys lit) with no key bitmaps stored yet.
        /// </summary>
        private SingleColorStaticSettings FactoryStaticSettings()
        {
            return new SingleColorStaticSettings { CurrentTemplateIndex = 0 };
        }

        /// <summary>
        /// One entry per effect of the type at medium speed; the waves carry their direction.
        /// </summary>
        private SingleColorAnimationSettings FactoryAnimationSettings()
        {
            var settings = new SingleColorAnimationSettings { CurrentEffectIndex = 0 };
            foreach (var effect in LightingCapabilities.AnimationEffectList[_type])
            {
                settings.EffectInfos.Add(new SingleColorAnimationEffectInfo
                {
                    Effect = (int)effect,
                    Speed = KeyboardLightingConsts.LedRunSpeed.LED_RUN_SPEED_MEDIUM,
                    Direction = effect == CommonAnimationEffect.RightWave ? KeyboardLightingConsts.Directions.DIRECTION_LEFT_TO_RIGHT
                              : effect == CommonAnimationEffect.LeftWave ? KeyboardLightingConsts.Directions.DIRECTION_RIGHT_TO_LEFT
                              : KeyboardLightingConsts.Directions.DIRECTION_OUTWARD,
                });
            }
            return settings;
        }

        #endregion

        private static bool Differs(SingleColorSettingData a, SingleColorSettingData b, LightingMode mode, bool includeMain)
        {
            if (includeMain && JsonConvert.SerializeObject(a.Main) != JsonConvert.SerializeObject(b.Main))
            {
                return true;
            }
            switch (mode)
            {
                case LightingMode.Static:
                    return JsonConvert.SerializeObject(a.StaticLighting) != JsonConvert.SerializeObject(b.StaticLighting);
                case LightingMode.Animation:
                    return JsonConvert.SerializeObject(a.AnimationLighting) != JsonConvert.SerializeObject(b.AnimationLighting);
                default:
                    return false;
            }
        }

        private static T Clone<T>(T value) => JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(value));
    }
}
