/*
 * Reads the lighting settings for each zone from "ArticunoLighting" profile storage and turns them
 * into chassis LED commands. GetLightingZoneData starts from the base model's zone list. For each
 * zone it lays the stored mode, install flag, brightness, static color, selected effect and
 * per-effect animation settings over it, read from a path made of the profile name and the zone
 * name. ResetLightingAsync walks the installed zones and sends an off, static or animation command
 * for each through the WMI helper. SetLightingOffAsync runs the same walk with the off state
 * forced. Initialize subscribes to profile changes, so each change queues a reset.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Media;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Storage;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Enums.Lighting.McuChassis;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.ArticunoLighting;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.ArticunoLighting.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.ArticunoLighting.Structs;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.OrisaLighting;
using IXVEVO.Omen.Core.Model.DataStructure.Structs;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using TyphonChasisLightingSDK;
using Newtonsoft.Json;
using System;
using IXVEVO.Omen.Core.Common.Extensions;
using System.IO;
using ProfileService = IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using SettingDataModel = IXVEVO.Omen.Core.Model.DataStructure.Modules.ArticunoLighting.SettingDataModel;

namespace IXVEVO.Omen.Background.NoctaliLightingBg
{
    public class NoctaliLightingControl : SettingDataModel
    {
        /// <summary>
        /// The store read by GetLightingZoneData. Keys sit under the path profile\zone, and effect
        /// settings sit one level deeper.
        /// </summary>
        public readonly IStorage Storage = ProfileService.ProfileFactory.CreateProfileStorage("ArticunoLighting");
        /// <summary>
        /// Parses stored static-color strings into brushes.
        /// </summary>
        private readonly BrushConverter bConv = new BrushConverter();
        private const int TotalZoneCount = 7;

        public NoctaliLightingControl()
        {
        }

        public void Initialize()
        {
            try
            {
                // A failed subscription is logged and reported but not rethrown. Direct calls to
                // ResetLightingAsync still work, but profile changes will not trigger a reset.
                ProfileService.ProfileManager.Instance.SubscribeProfileChanged(OnProfileChanged);
            }
            catch (System.Exception e)
            {
                this.LogError("NoctaliLightingControl Initialize " + e.ToString());
                VSAppCenterLogger.Instance.SendEvent("RpcCallEvent", "Initialize lighting control: " + e.Message);
            }
        }
        private void OnProfileChanged()
        {
            // The reset is queued without waiting, so the profile-change callback returns at once.
            Task.Run(async () =>
            {
                await ResetLightingAsync();

            });
        }

        /// <summary>
        /// Every installed zone is processed in turn and each zone sends its own command, so with
        /// several zones the last one written is the one that stays. A forced-off call sends the
        /// off command once per installed zone.
        /// </summary>
        public async Task ResetLightingAsync(bool lightingForcedOff = false)
        {

            // Storage is read again on every reset, so the values of the current profile are
            // applied.
            var zoneDataList = GetLightingZoneData();
            foreach (var data in zoneDataList)
            {
                if (!data.IsInstall)
                {
                    continue;
                }

                // The command index is the zone's enum value plus one.
                var zoneIdx = GetZoneIndexCmd(data.Zone);
                LightingMode curMode = data.Mode;
                // A forced off overrides any stored mode. A mode other than Off, Static or Effect
                // sends nothing for that zone.
                if (curMode == LightingMode.Off || lightingForcedOff)
                {
                    await SetOffLighting();
                }
                else if (curMode == LightingMode.Static)
                {
                    await SetStaticLighting(data, zoneIdx);

                }
                else if (curMode == LightingMode.Effect)
                {
                    await SetAnimationLighting(data, zoneIdx);
                }
            }
        }

        private static async Task SetOffLighting()
        {
            await NoctaliChassisLightingWmiHelper.SetOffColorAsync();
        }

        private static async Task SetStaticLighting(LightingZoneData data, byte zoneIdx)
        {

            // The array is used only for its length. The same static color is sent zoneIdx times;
            // for example, zone value 1 gives index 2, which sends two identical commands.
            // Brightness is not passed, so the helper writes 0.
            LedZoneColorInfo[] colors = new LedZoneColorInfo[zoneIdx];
            for (int i = 0; i < colors.Length; i++)
            {
                await NoctaliChassisLightingWmiHelper.SetStaticColorAsync(data.Color);
            }
        }
        private static async Task SetAnimationLighting(LightingZoneData data, byte zoneIdx)
        {
            LightingAnimationData curEffect;

            // A stored per-effect override is used if there is one. Otherwise the default is used,
            // and that indexer throws if the effect is missing there too.
            if (data.EffectList.ContainsKey(data.Effect))
            {
                curEffect = data.EffectList[data.Effect];
            }
            else
            {
                curEffect = data.DefaultEffectList[data.Effect];
            }

            // Enum.Parse throws ArgumentException if McuThemeCmd has no member with the same name
            // as the theme.
            var theme = (McuThemeCmd)Enum.Parse(typeof(McuThemeCmd), curEffect.Theme.ToString());
            // Only the numeric value is carried from the stored speed to the keyboard LedRunSpeed
            // enum that the helper tables are keyed by.
            var speed = (byte)curEffect.Speed;

            List<SolidColorBrush> customColors = null;
            // Stored custom colors are used only for the Custom theme with a non-null list. Every
            // other case takes the colors of the theme from the shared table.
            if (curEffect.Theme == CommonAnimationTheme.Custom && curEffect.CustomColors != null)
            {
                if (curEffect.Effect == (byte)AnimationEffect.Wave)
                {
                    // wave need enough colors, extended to 6 as max
                    customColors = new List<SolidColorBrush>();
                    // The list is repeated cyclically up to 6 entries; for example, [A, B] becomes
                    // A, B, A, B, A, B. An empty list makes the modulo throw
                    // DivideByZeroException.
                    for (int i = 0; i < 6; i++)
                    {
                        var index = i % curEffect.CustomColors.Count;
                        customColors.Add(curEffect.CustomColors[index]);
                    }
                }
                else
                {
                    // The stored list instance itself is passed on, not a copy.
                    customColors = curEffect.CustomColors;
                }
            }
            else
            {
                // The indexer throws KeyNotFoundException if the theme has no entry in the table.
                var colorList = LightingAniColorSpeedHelper.ThemeColorTable[curEffect.Theme];
                customColors = new List<SolidColorBrush>();
                foreach (var color in colorList)
                {
                    customColors.Add(new SolidColorBrush(color));
                }
            }

            // The switch is on the zone's selected effect. Any effect other than Breathing,
            // ColorCycle or Blinking sends no command.
            switch ((AnimationEffect)data.Effect)
            {
                case AnimationEffect.Breathing:
                    await NoctaliChassisLightingWmiHelper.SetBreathingEffectAsync((KeyboardLightingConsts.LedRunSpeed)speed, customColors);
                    break;
                case AnimationEffect.ColorCycle:
                    await NoctaliChassisLightingWmiHelper.SetColorcycleEffectAsync((KeyboardLightingConsts.LedRunSpeed)speed, customColors);
                    break;
                case AnimationEffect.Blinking:
                    await NoctaliChassisLightingWmiHelper.SetBlinkingEffectAsync((KeyboardLightingConsts.LedRunSpeed)speed, customColors);
                    break;
            }
        }

        public async Task SetLightingOffAsync()
        {
            // Same zone walk as a normal reset, but every installed zone sends the off command.
            await ResetLightingAsync(true);
        }

        public void Dispose()
        {
        }
        private byte GetZoneIndexCmd(LightingZone zone)
        {
            // For example, a zone value of 0 gives command index 1. The result is truncated to a
            // byte.
            return (byte)((int)zone + 1);
        }

        public override List<LightingZoneData> GetLightingZoneData()
        {
            // The base list supplies defaults, and the stored values below are written into these
            // same objects.
            List<LightingZoneData> lightingZoneDataList = base.GetLightingZoneData();


            // One try wraps the whole loop. An exception on any zone stops the remaining zones,
            // and the list is returned as filled so far.
            try
            {
                foreach (LightingZoneData lightingZoneData in lightingZoneDataList)
                {
                    // The path is profile\zone, for example the profile's name combined with
                    // "Logo".
                    string path = Path.Combine(ProfileData.Profile.ToString(),
                        lightingZoneData.Zone.ToString());

                    // This unboxing cast works when the stored value is boxed as the enum or as
                    // its underlying integer type. Any other type throws InvalidCastException,
                    // which the outer catch takes.
                    object storageObj = Storage.GetValue(path, "Mode");
                    if (storageObj != null)
                    {
                        lightingZoneData.Mode = (LightingMode)storageObj;
                        this.LogInfo(
                            $"NoctaliLightingControl GetLightingZoneData zone {path} mode = {lightingZoneData.Mode}");
                    }

                    // 空判断
                    object storageObj_Install = Storage.GetValue(path, "Install");
                    // With no Install key, Logo and InternalBar count as installed. Every other
                    // zone keeps the value it got from the base.
                    if (storageObj_Install == null)
                    {
                        switch (lightingZoneData.Zone)
                        {
                            case LightingZone.Logo:
                            case LightingZone.InternalBar:
                                lightingZoneData.IsInstall = true;
                                break;

                            default:
                                // the storage data maybe wrong，no source
                                break;
                        }
                    }
                    else
                    {
                        // Convert.ToBoolean accepts a bool, a number (nonzero is true) or the
                        // strings "True" and "False".
                        lightingZoneData.IsInstall = Convert.ToBoolean(storageObj_Install);
                    }

                    object storageObj_Brightness = Storage.GetValue(path, "Brightness");
                    if (storageObj_Brightness != null)
                    {
                        lightingZoneData.Brightness = (LEDBrightnessLevel)storageObj_Brightness;
                    }

                    object storageObj_StaticColor = Storage.GetValue(path, "StaticColor");
                    if (storageObj_StaticColor != null)
                    {
                        // as string gives null for a value that is not a string, and
                        // ConvertFromString then throws.
                        lightingZoneData.Color =
                            (SolidColorBrush)bConv.ConvertFromString(storageObj_StaticColor as string);
                    }

                    object storageObj_Effect = Storage.GetValue(path, "Effect");
                    if (storageObj_Effect != null)
                    {
                        lightingZoneData.Effect = (int)storageObj_Effect;
                        this.LogInfo(
                            $"NoctaliLightingControl GetLightingZoneData zone {path} effect = {lightingZoneData.Effect}");
                    }

                    // Each subkey under the zone must be the name of an AnimationEffect. An
                    // unknown name throws in Enum.Parse and ends the loop.
                    foreach (var effectTypeString in Storage.GetSubKeyNames(path))
                    {
                        AnimationEffect aniEffect =
                            (AnimationEffect)Enum.Parse(typeof(AnimationEffect), effectTypeString);
                        
                        
                        // The default is cloned, so stored overrides do not change the default
                        // entry.
                        LightingAnimationData animationData = lightingZoneData.DefaultEffectList[(int)aniEffect].Clone();

                        string effectPath = Path.Combine(path, effectTypeString);

                        // These four fields are read only for the listed effects, which include
                        // the value after Wave. Every other effect can only take CustomColors.
                        if (aniEffect == AnimationEffect.Breathing ||
                            aniEffect == AnimationEffect.ColorCycle ||
                            aniEffect == AnimationEffect.Blinking ||
                            aniEffect == AnimationEffect.Wave ||
                            aniEffect == AnimationEffect.Wave + 1)
                        {
                            object storageObj_SchemeTheme = Storage.GetValue(effectPath, "SchemeTheme");
                            if (storageObj_SchemeTheme != null)
                            {
                                animationData.SchemeTheme = (CommonAnimationTheme)storageObj_SchemeTheme;

                            }

                            object storageObj_Theme = Storage.GetValue(effectPath, "Theme");
                            if (storageObj_Theme != null)
                            {
                                animationData.Theme = (CommonAnimationTheme)storageObj_Theme;
                            }

                            object storageObj_Speed = Storage.GetValue(effectPath, "Speed");
                            if (storageObj_Speed != null)
                            {
                                animationData.Speed = (LedRunSpeed)storageObj_Speed;
                            }

                            object storageObj_Direction = Storage.GetValue(effectPath, "Direction");
                            if (storageObj_Direction != null)
                            {
                                animationData.Direction = (LedDirections)storageObj_Direction;

                            }
                        }
                        // Custom colors are stored as a JSON string of a brush list.
                        if (Storage.IsExist(effectPath, "CustomColors"))
                        {
                            object storageObj_CustomColors =
                                Storage.GetValue(effectPath, "CustomColors");
                            if (storageObj_CustomColors != null)
                            {
                                animationData.CustomColors = JsonConvert.DeserializeObject<List<SolidColorBrush>>(
                                    storageObj_CustomColors as string);
                            }
                        }
                        // The key is the Effect of the cloned default, not the subkey name.
                        // Dictionary.Add throws ArgumentException if that key is already present,
                        // which ends the loop through the outer catch.
                        lightingZoneData.EffectList.Add(animationData.Effect, animationData);
                    }
                }
            }
            catch (System.Exception e)
            {
                this.LogError("NoctaliLightingControl GetLightingZoneData failed, message: " + e.ToString());
            }

            // The list is returned even after a failure, so callers always get the base defaults
            // plus whatever was overlaid.
            return lightingZoneDataList;
        }
    }
}
