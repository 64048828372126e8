/*
 * Saves and restores per-zone lighting settings in a profile storage named "OrisaLighting", under
 * a key named after each zone with one subkey per animation effect. GetLightingZoneData starts
 * from the base class's zone list and overlays whatever values storage holds.
 * SetSingleLightingZoneData and SetLEDBrightness write values back. Each write then calls
 * SendPipe, which sends a message over a named pipe. The storage field belongs to each instance,
 * while the pipe client is static and shared by all instances.
 */
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Storage;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.OrisaLighting;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.OrisaLighting.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.OrisaLighting.Structs;
using IXVEVO.Omen.Core.Model.DataStructure.Structs;
using IXVEVO.Omen.Core.UI.Common.Converter;
using IXVEVO.Omen.Features.Services.Profiles.Common;
using IXVEVO.Omen.Features.Services.Profiles.Common.Storage;
using ProfileService = IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using IXVEVO.Omen.OrisaLightingModule.Const;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Media;

namespace IXVEVO.Omen.OrisaLightingModule.Models
{
    public interface IOrisaLightingModel
    {
        List<LightingZoneData> GetLightingZoneData();
        void SetSingleLightingZoneData(LightingZoneData data);
        void SetLEDBrightness(LightingZoneData data);
    }

    public class OrisaLightingModel : SettingDataModel, IOrisaLightingModel
    {
        /// <summary>
        /// Paths in this storage are the zone name, or the zone name combined with an
        /// AnimationEffect member name for that effect's settings.
        /// </summary>
        IStorage storage = ProfileService.ProfileFactory.CreateProfileStorage("OrisaLighting", null);
        /// <summary>
        /// Writes only the zone's brightness as an int, leaving mode, color and effect values as
        /// they are.
        /// </summary>
        public void SetLEDBrightness(LightingZoneData data)
        {
            string ZonePath = data.Zone.ToString();
            storage.SetValue(ZonePath, "Brightness", (int)data.Brightness);

            // SendPipe is async void, so this method returns before the message has been sent.
            SendPipe();
        }

        /// <summary>
        /// A value missing from storage leaves the base default in place, so a zone that has never
        /// been saved comes back unchanged.
        /// </summary>
        public override List<LightingZoneData> GetLightingZoneData()
        {
            var datas = base.GetLightingZoneData();

            foreach (var data in datas)
            {
                // The try covers one zone at a time. An error logs and moves on to the next zone,
                // but fields already applied to the failing zone stay changed.
                try
                {
                    string sub_zone_path = data.Zone.ToString();
                    var mode = storage.GetValue(sub_zone_path, "Mode");
                    if (mode != null)
                    {
                        data.Mode = (LightingMode)mode;
                    }

                    var brightness_obj = storage.GetValue(sub_zone_path, "Brightness");
                    if (brightness_obj != null)
                    {
                        data.Brightness = (LEDBrightnessLevel)brightness_obj;
                    }

                    var color = storage.GetValue(sub_zone_path, "StaticColor");
                    if (color != null)
                    {
                        // StaticColor holds the brush's ToString text as written by
                        // SetSingleLightingZoneData, and is parsed back into a SolidColorBrush
                        // here.
                        data.Color = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(color as string);
                    }

                    var effect = storage.GetValue(sub_zone_path, "Effect");
                    if (effect != null)
                    {
                        data.Effect = (int)effect;
                    }

                    // Each subkey name must be an AnimationEffect member name. Enum.Parse throws
                    // on any other name, which ends this zone's loading through the catch.
                    foreach (string effect_zone_path in storage.GetSubKeyNames(sub_zone_path))
                    {
                        AnimationEffect effect_type = (AnimationEffect)Enum.Parse(typeof(AnimationEffect), effect_zone_path);
                        // The default entry is looked up at the enum's int value, so
                        // DefaultEffectList must be ordered to match AnimationEffect.
                        LightingAnimationData effect_data = data.DefaultEffectList[(int)effect_type].Clone();
                        string effect_path = Path.Combine(sub_zone_path, effect_zone_path);

                        // Effect-level values are cast without a null check. A missing value
                        // throws, and the remaining effects of this zone are skipped.
                        switch (effect_type)
                        {
                            case AnimationEffect.Breathing:
                            case AnimationEffect.ColorCycle:
                            case AnimationEffect.Blinking:
                                {
                                    var schemeTheme_obj = storage.GetValue(effect_path, "SchemeTheme");
                                    effect_data.SchemeTheme = (CommonAnimationTheme)schemeTheme_obj;

                                    var theme_obj = storage.GetValue(effect_path, "Theme");
                                    effect_data.Theme = (CommonAnimationTheme)theme_obj;

                                    var speed_obj = storage.GetValue(effect_path, "Speed");
                                    effect_data.Speed = (LedRunSpeed)speed_obj;
                                }
                                break;
                            case AnimationEffect.AudioPulse:
                                {
                                    var audioPulse_obj = storage.GetValue(effect_path, "AudioPulseMode");
                                    effect_data.AudioPulseMode = (AudioPulse)audioPulse_obj;
                                }
                                break;
                            case AnimationEffect.SystemVitals:
                                {
                                    var mode_obj = storage.GetValue(effect_path, "SystemVitalsMode");
                                    effect_data.SystemVitalsMode = (SystemVitals)mode_obj;

                                    var preset_obj = storage.GetValue(effect_path, "SystemVitalsPresetMode");
                                    effect_data.SystemVitalsPresetMode = (SystemVitalsPreset)preset_obj;
                                }
                                break;
                        }
                        // CustomColors is optional and is stored as a JSON array of brushes. Only
                        // a key that exists is read.
                        if (storage.IsExist(effect_path, "CustomColors"))
                        {
                            var customColors_obj = storage.GetValue(effect_path, "CustomColors");
                            effect_data.CustomColors = JsonConvert.DeserializeObject<List<SolidColorBrush>>(customColors_obj as string);
                        }

                        // The entry is keyed by its Effect value, which is the key
                        // SetSingleLightingZoneData later uses to look it up.
                        data.EffectList.Add(effect_data.Effect, effect_data);
                    }
                }
                catch (Exception e)
                {
                    this.LogError("OrisaLightingModel GetLightingZoneData(Zone = " + data.Zone.ToString() + "), message: " + e.ToString());
                }
            }


            return datas;
        }

        /// <summary>
        /// Mode is always written. After that, only the settings of the current mode and the
        /// currently selected effect are written, so values stored earlier for other modes and
        /// effects remain and are loaded again.
        /// </summary>
        public void SetSingleLightingZoneData(LightingZoneData data)
        {
            string sub_zone_path = data.Zone.ToString();
            storage.SetValue(sub_zone_path, "Mode", (int)data.Mode);

            switch (data.Mode)
            {
                case LightingMode.Static:
                    storage.SetValue(sub_zone_path, "StaticColor", data.Color.ToString());
                    break;
                case LightingMode.Animation:
                    {
                        // The Effect value doubles as the key into EffectList, so the list needs
                        // an entry for the selected effect.
                        storage.SetValue(sub_zone_path, "Effect", data.Effect);

                        LightingAnimationData effect_data = data.EffectList[data.Effect];
                        // The subkey is the enum member name, matching what GetLightingZoneData
                        // parses back with Enum.Parse.
                        string effect_path = Path.Combine(sub_zone_path, ((AnimationEffect)effect_data.Effect).ToString());

                        switch ((AnimationEffect)effect_data.Effect)
                        {
                            case AnimationEffect.Breathing:
                            case AnimationEffect.ColorCycle:
                            case AnimationEffect.Blinking:
                                {
                                    // SchemeTheme is read through Value, so these three effects
                                    // need a scheme theme set before saving.
                                    storage.SetValue(effect_path, "SchemeTheme", (int)effect_data.SchemeTheme.Value);
                                    storage.SetValue(effect_path, "Theme", (int)effect_data.Theme);
                                    storage.SetValue(effect_path, "Speed", (int)effect_data.Speed);
                                    break;
                                }
                            case AnimationEffect.AudioPulse:
                                {
                                    storage.SetValue(effect_path, "AudioPulseMode", (int)effect_data.AudioPulseMode);
                                }
                                break;
                            case AnimationEffect.SystemVitals:
                                {
                                    storage.SetValue(effect_path, "SystemVitalsMode", (int)effect_data.SystemVitalsMode);
                                    storage.SetValue(effect_path, "SystemVitalsPresetMode", (int)effect_data.SystemVitalsPresetMode);
                                }
                                break;
                        }

                        // A null list writes nothing, so earlier stored custom colors are kept and
                        // still load.
                        if (effect_data.CustomColors != null)
                        {
                            string customColors = JsonConvert.SerializeObject(effect_data.CustomColors);
                            storage.SetValue(effect_path, "CustomColors", customColors);
                        }
                    }
                    break;
                // Off changes only the stored Mode.
                case LightingMode.Off:
                    break;
            }

            SendPipe();
        }

        /// <summary>
        /// Appending the current process's session ID to the pipe name gives each Windows session
        /// its own pipe.
        /// </summary>
        private static PipeClientV2 pipeclient = new PipeClientV2($"IXVEVO.Omen.Background.OrisaLightingBg{Process.GetCurrentProcess().SessionId}", null, false);
        /// <summary>
        /// The message is a freshly constructed PerseusRevMsg carrying none of the zone data, so it
        /// only signals that a write has happened after storage was updated.
        /// </summary>
        private async void SendPipe()
        {
            PerseusRevMsg starMsg = new PerseusRevMsg();
            await pipeclient.SendMsgAsync(starMsg, -1);
        }
    }
}
