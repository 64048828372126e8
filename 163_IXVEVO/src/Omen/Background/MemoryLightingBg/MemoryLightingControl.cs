/*
 * Supplies the stored lighting settings for memory modules. Each getter starts from the base
 * settings model's default and replaces it with the value saved in the MemoryLighting profile
 * storage when there is one. It also lazily loads the Galaxy colour list from an embedded JSON
 * resource and reads module slot names from SMBIOS. The members that talk to hardware are empty
 * virtual methods that subclasses override.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Media;
using Ixvevo.Bridge.Client.SDKs.SmbiosSDK;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Storage;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.FuryMemoryLighting;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.FuryMemoryLighting.Structs;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.OrisaLighting;
using IXVEVO.Omen.Core.Model.DataStructure.Structs;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Features.Services.Profiles.Common;
using IXVEVO.Omen.Features.Services.Profiles.Common.Storage;
using Newtonsoft.Json;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.FuryMemoryLighting.Const;
using ProfileService = IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using SettingDataModel = IXVEVO.Omen.Core.Model.DataStructure.Modules.FuryMemoryLighting.SettingDataModel;

namespace IXVEVO.Omen.Background.MemoryLightingBg
{
    public enum AnimationSpeed
    {
        Slow,
        Medium,
        Fast,
    }

    public class MemoryLightingControl : SettingDataModel
    {
        protected IStorage _storage = ProfileService.ProfileFactory.CreateProfileStorage("MemoryLighting");
        private readonly BrushConverter _conv = new BrushConverter();

        private List<Color> _colorCycleGalaxyColors;
        /// <summary>
        /// Loaded on first access and cached in the field. The resource is read and deserialized
        /// only while the field is still null.
        /// </summary>
        public List<Color> ColorCycleGalaxyColors
        {
            get
            {
                if (_colorCycleGalaxyColors == null)
                {
                    using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("IXVEVO.Omen.Background.MemoryLightingBg.JSON.ColorCycleGalaxyColors.json"))
                    {
                        var fileContent = new StreamReader(stream).ReadToEnd();
                        _colorCycleGalaxyColors = JsonConvert.DeserializeObject<List<Color>>(fileContent);
                    }
                }
                return _colorCycleGalaxyColors;
            }
        }
        /// <summary>
        /// A stored value, when present, is unboxed directly to the enum and replaces the base
        /// default.
        /// </summary>
        public override LEDBrightnessLevel GetLEDBrightness()
        {
            LEDBrightnessLevel defaultLevel = base.GetLEDBrightness();
            var profileData = _storage.GetValue(RegistryConst.Brightness);
            if (profileData != null)
                defaultLevel = (LEDBrightnessLevel)profileData;
            return defaultLevel;
        }

        /// <summary>
        /// 獲取亮度 byte
        /// </summary>
        protected byte GetBrightnessByte()
        {
            // The level's numeric value is the byte the DDR5 code writes to its brightness
            // register, where 0 turns the lighting off.
            return (byte)GetLEDBrightness();
        }

        /// <summary>
        /// Empty by default. A subclass that talks to hardware overrides it, as the DDR5 class
        /// does.
        /// </summary>
        protected virtual void SendCommand(byte[] inputData, int sleepTime = 50)
        {
        }

        public virtual void ResetLighting()
        {
        }
        public override LightingMode GetLightingMode()
        {
            LightingMode defaultMode = base.GetLightingMode();
            var profileData = _storage.GetValue(RegistryConst.ModeName);
            if (profileData != null)
                defaultMode = (LightingMode)profileData;
            return defaultMode;
        }
        /// <summary>
        /// Starts from the adata defaults when that is supported, otherwise from the standard set.
        /// On Arcane systems every default effect gets the Arcane theme and the effect becomes 3,
        /// but a stored Effect still overrides that index. A JSON entry stored under AniEffect plus
        /// the index wins over the default; for example, Effect 2 reads the AniEffect key ending in
        /// 2.
        /// </summary>
        public LightingAnimationData GetAnimationEffect()
        {
            AnimationModeData animationData = DeviceModel.IsAdataLightingSupport ? GetAnimationData("adata") : GetAnimationData();
            //snow ball, overwrite default effect list
            if (SnowballLightingHelper.IsArcane)
            {
                foreach (var item in animationData.DefaultEffectList)
                {
                    if (SnowballLightingHelper.IsArcane)
                    {
                        item.Theme = CommonAnimationTheme.Arcane;
                        item.SchemeTheme = CommonAnimationTheme.Arcane;
                    }
                }
                animationData.Effect = 3;
            }
            var profileEffectData = _storage.GetValue(nameof(AnimationModeData.Effect));
            if (profileEffectData != null)
                animationData.Effect = (int)profileEffectData;
            string effectName = $"{RegistryConst.AniEffect}{animationData.Effect}";
            var profileAniEffectsData = _storage.GetValue(effectName);
            //profile has value
            if (!string.IsNullOrEmpty(profileAniEffectsData as string))
            {
                return JsonConvert.DeserializeObject<LightingAnimationData>(profileAniEffectsData as string);
            }
            //default effect
            return animationData.DefaultEffectList[animationData.Effect];
        }
        public virtual void SetLightingOffAsync()
        {
        }

        public virtual void Dispose()
        {
        }
        /// <summary>
        /// A stored colour string is parsed by BrushConverter into the brush returned as the static
        /// colour.
        /// </summary>
        public override StaticModeData GetStaticData()
        {
            StaticModeData defaultMode = base.GetStaticData();
            var profileColorData = _storage.GetValue("StaticColor");
            if (profileColorData != null)
                defaultMode.Color = (SolidColorBrush)_conv.ConvertFromString(profileColorData as string);
            return defaultMode;
        }

        #region DIMM
        /// <summary>
        /// Returns null when the SMBIOS read throws or yields null. The DDR5 constructor then falls
        /// back to its four default addresses.
        /// </summary>
        public async Task<List<string>> SMBiosCmd_GetLocalizationCodeAsync()
        {
            List<string> result = null;
            try
            {
                result = await SMBiosHelper.ReadString(17, 8);
                if (result != null)
                {
                    return result;
                }
            }
            catch (Exception ex)
            {
                this.LogError("Memory lighting SMBiosCmd_GetLocalizationCodeAsync: " + ex.Message);
            }
            return result;
        }
        #endregion
    }
}
