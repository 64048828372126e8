/*
 * Reads the saved lighting settings from profile storage, turns them into zone data and applies
 * them to the hardware through the WMI helper. Initialize gets the audio monitor, opens the pipe
 * client and subscribes to profile changes. Each change runs ResetLightingAsync on the thread
 * pool, which stops any audio loop, rebuilds the zone list through GetLightingZoneData,
 * GetLightingData and DeserializeData, and applies the first zone as static, animated or off.
 * Effect value 9 also starts a background thread that samples audio levels every 200 ms, feeds
 * them into the animation and sends them over the pipe. The static reset event and
 * _audioPulseThread are the state shared between starting and stopping that loop.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media;
using IXVEVO.Omen.Background.DojoLightingBg.Enums;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Storage;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.DojoLighting.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.DojoLighting.Structs;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.OrisaLighting;
using IXVEVO.Omen.Core.Model.DataStructure.Structs;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using Newtonsoft.Json;

namespace IXVEVO.Omen.Background.DojoLightingBg
{
    public class DojoLightingControl
    {
        /// <summary>
        /// Per-instance storage for the "DojoLighting" profile; GetLightingData reads its
        /// "LightingData" value under the given key.
        /// </summary>
        public readonly IStorage _storage = ProfileFactory.CreateProfileStorage("DojoLighting");

        /// <summary>
        /// Static, so every instance shares one event: Set tells the audio loop to exit, and Reset
        /// re-arms it before a new loop starts.
        /// </summary>
        private static readonly ManualResetEvent _audioPulseManualResetEvent = new ManualResetEvent(false);

        private readonly BrushConverter _bConv = new BrushConverter();

        private PipeClientV2 _pipeClient;

        private AudioMonitor _audioMonitor;

        private Thread _audioPulseThread;

        /// <summary>
        /// Does no setup; Initialize must run before the monitor and pipe fields are non-null.
        /// </summary>
        public DojoLightingControl()
        {
        }

        public void Initialize()
        {
            try
            {
                _audioMonitor = AudioMonitor.Instance();
                // The current process's session id is appended to the pipe name, so the name
                // differs per session.
                _pipeClient = new PipeClientV2("IXVEVO.Omen.Background.DojoLighting" + Process.GetCurrentProcess().SessionId);
                // From here on each profile change calls OnProfileChanged.
                ProfileManager.Instance.SubscribeProfileChanged(OnProfileChanged);
            }
            catch (Exception e)
            {
                this.LogError($"DojoLightingControl Initialize {e}");
                VSAppCenterLogger.Instance.SendEvent("RpcCallEvent", "Initialize lighting control: " + e.Message);
            }
        }

        private void OnProfileChanged()
        {
            // The reset runs on a pool thread and the task is not awaited, so the profile
            // notification returns at once.
            Task.Run(async delegate
            {
                await ResetLightingAsync();
            });
        }

        public async Task ResetLightingAsync(bool lightingForcedOff = false)
        {
            // The forced-off path skips reading the profile and skips the success or failure log.
            if (lightingForcedOff)
            {
                StopAudioPulseThread();
                await DojoLightingWmiHelperV2.SetOffColorAsync();
                return;
            }
            // The old loop is stopped before new settings go out, since it calls the animation API
            // every 200 ms and would overwrite them.
            StopAudioPulseThread();
            List<LightingZoneData> zoneList = GetLightingZoneData();
            // Only the first zone in the list is applied to the hardware.
            LightingZoneData sent = zoneList[0];
            bool resetResult = false;
            try
            {
                byte zoneIdxVal = GetZoneIndexCmd(sent.Zone);
                // Sync takes priority over the mode: a synced zone always gets the animation call,
                // even when its mode is Static or Off.
                if (sent.LightingSync)
                {
                    await SetAnimationLighting(sent, zoneIdxVal);
                }
                else
                {
                    switch (sent.Mode)
                    {
                    case LightingMode.Static:
                        await SetStaticLighting(sent);
                        break;
                    case LightingMode.Effect:
                        await SetAnimationLighting(sent, zoneIdxVal);
                        // Effect value 9 first sends the animation once, then starts the loop that
                        // keeps resending it with live audio levels.
                        if (sent.Effect == 9)
                        {
                            ResetAudioPulse(sent);
                        }
                        break;
                    case LightingMode.Off:
                        await SetOffLighting();
                        break;
                    }
                }
                // Reached only when no call above threw; otherwise resetResult stays false and the
                // failure is still logged below.
                resetResult = true;
            }
            catch (Exception ex)
            {
                this.LogError("DojoLightingControl ResetLighting(Zone: " + sent.Zone.ToString() + ", Mode: " + sent.Mode.ToString() + "): " + ex.ToString());
            }
            LogLightingState(sent, resetResult);
        }

        /// <summary>
        /// A failed reset is written as a warning and a successful one as info.
        /// </summary>
        public static void LogLightingState(LightingZoneData data, bool result)
        {
            if (!result)
            {
                OMENEventSource.Log.Warn("DojoLightingControl ResetLighting Fail !!!! (Zone: " + data.Zone.ToString() + ", Mode: " + data.Mode.ToString() + ")");
            }
            else
            {
                OMENEventSource.Log.Info("DojoLightingControl ResetLighting Success !!!! (Zone: " + data.Zone.ToString() + ", Mode: " + data.Mode.ToString() + ")");
            }
        }

        private static async Task SetOffLighting()
        {
            await DojoLightingWmiHelperV2.SetOffColorAsync();
        }

        private static async Task SetStaticLighting(LightingZoneData data)
        {
            await DojoLightingWmiHelperV2.SetStaticColorAsync(data.Color.Color, 100);
        }

        /// <summary>
        /// Parameters tribe and bass default to 100; ResetLightingAsync never passes them, so only
        /// the audio loop sends other values.
        /// </summary>
        private static async Task SetAnimationLighting(LightingZoneData data, byte zoneIdx, byte tribe = 100, byte bass = 100)
        {
            // A stored effect entry wins over the default entry for the same effect key.
            LightingAnimationData aniData = ((!data.EffectList.ContainsKey(data.Effect)) ? data.DefaultEffectList[data.Effect] : data.EffectList[data.Effect]);
            byte speedVal = (byte)aniData.Speed;
            List<Color> effectColors = new List<Color>();
            // Custom colours are used only for the Custom theme with a non-null list; otherwise
            // the theme's entry in the colour table is used.
            if (aniData.Theme == CommonAnimationTheme.Custom && aniData.CustomColors != null)
            {
                aniData.CustomColors?.ForEach(delegate(SolidColorBrush x)
                {
                    effectColors.Add(x.Color);
                });
            }
            else
            {
                // This assigns the table's own list, not a copy.
                effectColors = LightingAniColorSpeedHelper.ThemeColorTable[aniData.Theme];
            }
            byte brightness = (byte)data.Brightness;
            bool ledsToSync = data.LightingSync;
            AnimationDirection direction = ConvertDirection(aniData);
            AnimationTheme theme = ConvertTheme(aniData);
            await DojoLightingWmiHelperV2.SetAnimationEffectAsync((AnimationEffect)data.Effect, (KeyboardLightingConsts.LedRunSpeed)speedVal, effectColors, ledsToSync, brightness, tribe, bass, direction, theme);
        }

        private static AnimationDirection ConvertDirection(LightingAnimationData aniData)
        {
            // Any direction other than left-to-right, including unknown values, becomes LEFT.
            switch (aniData.Direction)
            {
            case LedDirections.DIRECTION_RIGHT_TO_LEFT:
                return AnimationDirection.LEFT;
            case LedDirections.DIRECTION_LEFT_TO_RIGHT:
                return AnimationDirection.RIGHT;
            default:
                return AnimationDirection.LEFT;
            }
        }

        private static AnimationTheme ConvertTheme(LightingAnimationData aniData)
        {
            // Themes not listed here fall back to GALAXY.
            return aniData.Theme switch
            {
                CommonAnimationTheme.Galaxy => AnimationTheme.GALAXY, 
                CommonAnimationTheme.Volcano => AnimationTheme.VOLCANO, 
                CommonAnimationTheme.Jungle => AnimationTheme.JUNGLE, 
                CommonAnimationTheme.Ocean => AnimationTheme.OCEAN, 
                CommonAnimationTheme.Custom => AnimationTheme.CUSTOM, 
                _ => AnimationTheme.GALAXY, 
            };
        }

        public async Task SetLightingOffAsync()
        {
            await ResetLightingAsync(lightingForcedOff: true);
        }

        private byte GetZoneIndexCmd(LightingZone zone)
        {
            // Adds one to the zone value and keeps the low 8 bits; a zone with value 0 gives 1,
            // and a value of 255 gives 0.
            return (byte)((uint)(zone + 1) & 0xFFu);
        }

        /// <summary>
        /// The loop is stopped before the monitor is disposed, because the loop reads LowValue and
        /// HighValue from it.
        /// </summary>
        public void Dispose()
        {
            StopAudioPulseThread();
            _audioMonitor?.Dispose();
            _pipeClient = null;
        }

        private T DeserializeData<T>(string jsonString)
        {
            // Nulls in the JSON leave defaults in place, and unknown members are skipped. Replace
            // creates new collections instead of adding JSON items to ones the constructor already
            // filled.
            JsonSerializerSettings settings = new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore,
                MissingMemberHandling = MissingMemberHandling.Ignore,
                ObjectCreationHandling = ObjectCreationHandling.Replace
            };
            return JsonConvert.DeserializeObject<T>(jsonString, settings);
        }

        private LightingData GetLightingData(string keyName = "DojoLighting")
        {
            // With no stored value the result is a default LightingData, not null.
            LightingData data = new LightingData();
            object value = _storage.GetValue(keyName, "LightingData");
            if (value != null)
            {
                data = DeserializeData<LightingData>(value.ToString());
            }
            this.LogInfo($"GetLightingData mode: {data.LightingMode}, theme: {data.Theme}, speed: {data.Speed}, brightness: {data.Brightness}, color: {data.Color}, system vitals: {data.SystemVitals}, preset: {data.SystemVitalsPreset}, audio pulse: {data.AudioPulse}");
            // Custom colours are logged only for the Custom theme.
            if (data.Theme == CommonAnimationTheme.Custom)
            {
                data.CustomColors.ForEach(delegate(Color x)
                {
                    this.LogInfo($"Color: R: {x.R}, G: {x.G}, B: {x.B}");
                });
            }
            return data;
        }

        public List<LightingZoneData> GetLightingZoneData()
        {
            List<LightingZoneData> zoneList = LightingZoneData.GetDefaultZoneData();
            try
            {
                // Starts as WAVE and carries across iterations, so Static and Off zones still fill
                // the WAVE entry.
                AnimationEffect defaultEffect = AnimationEffect.WAVE;
                foreach (LightingZoneData zone in zoneList)
                {
                    // Every zone reads the same key, so all zones get identical settings.
                    string zoneKeyName = "DojoLighting";
                    LightingData lightingData = GetLightingData(zoneKeyName);
                    // DeserializeData returns null when the stored text is the JSON literal null.
                    if (lightingData == null)
                    {
                        this.LogInfo("DojoLightingControl GetLightingZoneData() lightingData = null");
                        continue;
                    }
                    switch (lightingData.LightingMode)
                    {
                    case LightBarLightingMode.STATIC:
                        zone.Mode = LightingMode.Static;
                        break;
                    case LightBarLightingMode.OFF:
                        zone.Mode = LightingMode.Off;
                        break;
                    // Any mode other than STATIC or OFF is treated as an effect number taken from
                    // the mode's integer value.
                    default:
                        zone.Mode = LightingMode.Effect;
                        zone.Effect = (int)lightingData.LightingMode;
                        // Parsing the enum's own ToString gives back the same value; for a value
                        // with no name, ToString yields digits, which Parse also accepts.
                        defaultEffect = (AnimationEffect)System.Enum.Parse(typeof(AnimationEffect), ((AnimationEffect)zone.Effect).ToString());
                        break;
                    }
                    this.LogInfo($"DojoLightingControl GetLightingZoneData zone {zoneKeyName} mode = {zone.Mode}");
                    zone.Brightness = (LEDBrightnessLevel)lightingData.Brightness;
                    this.LogInfo($"DojoLightingControl GetLightingZoneData zone {zoneKeyName} mode = {zone.Brightness}");
                    zone.Color = new SolidColorBrush(lightingData.Color);
                    this.LogInfo($"DojoLightingControl GetLightingZoneData zone {zoneKeyName} effect = {zone.Effect}");
                    // Default entries are indexed from effect value 4, so an effect whose value is
                    // 6 reads entry 2.
                    int animationIndex = (int)(defaultEffect - 4);
                    // The entry is cloned so that the edits below leave the default list
                    // unchanged.
                    LightingAnimationData aniEffectData = zone.DefaultEffectList[animationIndex].Clone();
                    // Only the listed motion effects take speed and direction from storage, and
                    // audio pulse takes only its mode; other effects keep the default values.
                    switch (defaultEffect)
                    {
                    case AnimationEffect.WAVE:
                    case AnimationEffect.Meteor:
                    case AnimationEffect.Step:
                    case AnimationEffect.Triple:
                    case AnimationEffect.Pulse:
                    case AnimationEffect.Bounce:
                    case AnimationEffect.Zoom:
                    case AnimationEffect.Twinkle:
                        aniEffectData.Speed = lightingData.Speed;
                        aniEffectData.Direction = lightingData.Direction;
                        break;
                    case AnimationEffect.AUDIO_PULSE:
                        aniEffectData.AudioPulseMode = lightingData.AudioPulse;
                        break;
                    }
                    CommonAnimationTheme? schemeTheme = lightingData.SchemeTheme;
                    if (schemeTheme.HasValue)
                    {
                        aniEffectData.SchemeTheme = schemeTheme.Value;
                    }
                    aniEffectData.Theme = lightingData.Theme;
                    // Stored custom colours replace the clone's colours only when at least one is
                    // stored.
                    if (lightingData?.CustomColors?.Count > 0)
                    {
                        aniEffectData.CustomColors?.Clear();
                        lightingData.CustomColors?.ForEach(delegate(Color x)
                        {
                            aniEffectData?.CustomColors.Add(new SolidColorBrush(x));
                        });
                    }
                    // Add throws if the effect key is already present; the outer catch logs it,
                    // and later zones keep their default data.
                    zone.EffectList.Add(aniEffectData.Effect, aniEffectData);
                    zone.LightingSync = lightingData.LightingSync;
                }
            }
            catch (Exception ex)
            {
                this.LogError("DojoLightingControl GetLightingZoneData failed, message: " + ex.ToString());
            }
            return zoneList;
        }

        /// <summary>
        /// Speed is fixed at Medium, with no sync, brightness 100, direction LEFT and the CUSTOM
        /// theme; only colours and the two levels vary.
        /// </summary>
        private static async Task SetAudioPulseLighting(List<Color> customColors = null, byte tribe = 100, byte bass = 100)
        {
            await DojoLightingWmiHelperV2.SetAnimationEffectAsync(AnimationEffect.AUDIO_PULSE, KeyboardLightingConsts.LedRunSpeed.Medium, customColors, lightingSync: false, 100, tribe, bass, AnimationDirection.LEFT, AnimationTheme.CUSTOM);
        }

        /// <summary>
        /// Join blocks the caller until the loop exits, so a reset can wait up to one 200 ms wait
        /// plus one hardware call.
        /// </summary>
        public void StopAudioPulseThread()
        {
            if (_audioPulseThread != null)
            {
                // The event is set first so the loop's WaitOne returns true and the loop exits.
                // Audio sampling is then turned off, and Join waits for the loop to end.
                _audioPulseManualResetEvent.Set();
                _audioMonitor.SetAudioMonitor(audioMonitorflag: false);
                _audioPulseThread.Join();
                // Clearing the field makes repeated calls do nothing and lets ResetAudioPulse
                // start a fresh thread.
                _audioPulseThread = null;
            }
        }

        private void ResetAudioPulse(LightingZoneData data)
        {
            // Colours are copied once, so later profile edits reach the loop only after a reset
            // restarts it.
            List<Color> effectColors = new List<Color>();
            data.EffectList[data.Effect].CustomColors?.ForEach(delegate(SolidColorBrush x)
            {
                effectColors.Add(x.Color);
            });
            // Without this Reset, the Set from an earlier stop would make WaitOne return true at
            // once and the new loop would never run.
            _audioPulseManualResetEvent.Reset();
            _audioPulseThread = new Thread((ThreadStart)delegate
            {
                _audioMonitor.SetAudioMonitor(audioMonitorflag: true);
                // WaitOne returns false on each 200 ms timeout, so the body repeats until the
                // event is set.
                while (!_audioPulseManualResetEvent.WaitOne(TimeSpan.FromMilliseconds(200.0)))
                {
                    try
                    {
                        int lowValue = _audioMonitor.LowValue;
                        int highValue = _audioMonitor.HighValue;
                        // The high level goes in as tribe and the low level as bass. The byte cast
                        // keeps the low 8 bits, so 300 becomes 44. GetResult blocks because this
                        // thread runs synchronous code.
                        SetAudioPulseLighting(effectColors, (byte)highValue, (byte)lowValue).GetAwaiter().GetResult();
                        Tuple<int, int> audioData = new Tuple<int, int>(lowValue, highValue);
                        SendAudioData(audioData);
                    }
                    catch (Exception ex)
                    {
                        this.LogError("ResetAudioPulse " + ex.ToString());
                        // Any error ends the loop, but the thread field stays set until
                        // StopAudioPulseThread clears it.
                        break;
                    }
                }
            })
            {
                // As a background thread it does not keep the process alive, and the lowest
                // priority keeps it behind other work.
                IsBackground = true,
                Priority = ThreadPriority.Lowest
            };
            _audioPulseThread.Start();
        }

        private void SendAudioData(Tuple<int, int> audioData)
        {
            // Levels are sent only while a pipe server exists. Newtonsoft writes the tuple as an
            // object with Item1 (low) and Item2 (high), and the send is not awaited.
            if (_pipeClient.IsServerExist())
            {
                PerseusRevMsg telemetryReq = new PerseusRevMsg
                {
                    FuncType = 2,
                    SendParameter = Newtonsoft.Json.JsonConvert.SerializeObject(audioData)
                };
                _pipeClient.SendMsgAsync(telemetryReq);
            }
        }

        private void SendAudioValue(Tuple<int, int> audioData)
        {
            // Builds the same FuncType 2 message as SendAudioData.
            if (_pipeClient.IsServerExist())
            {
                PerseusRevMsg telemetryReq = new PerseusRevMsg
                {
                    FuncType = 2,
                    SendParameter = Newtonsoft.Json.JsonConvert.SerializeObject(audioData)
                };
                _pipeClient.SendMsgAsync(telemetryReq);
            }
        }
    }
}
