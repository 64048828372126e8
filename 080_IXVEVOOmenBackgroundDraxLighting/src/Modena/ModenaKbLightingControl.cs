/*
 * Drives keyboard RGB lighting on a device opened through the MCU SDK, replaying the mode and
 * effect settings kept in a profile storage whenever the profile, the shared Light Studio
 * configuration or a hardware button report changes. Initialize opens the device and wires up the
 * report callback, the profile subscription and the Light Studio helper, and each of these paths
 * ends in ResetLighting, which reads the stored state and sends static, animated or off commands.
 * The audio-sync effect instead runs a background thread that pushes volume-driven brightness
 * every 200 ms until StopAudioThread signals and aborts it. When the Light Studio helper reports
 * the keyboard as its item, ResetLighting only stops that thread and sends nothing.
 */
namespace IXVEVO.Omen.Background.DraxLightingBg.Modena
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Threading;
    using System.Threading.Tasks;

    using Ixvevo.Bridge.Client.SDKs.McuSDK2;
    using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common;
    using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.DataStructure;
    using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums;
    using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums.Lighting;

    using Newtonsoft.Json;

    using IXVEVO.Omen.Core.Common;
    using IXVEVO.Omen.Core.Common.Extensions;
    using IXVEVO.Omen.Core.Common.LightStudio;
    using IXVEVO.Omen.Core.Common.Storage;
    using IXVEVO.Omen.Core.Model.DataStructure;
    using IXVEVO.Omen.Core.Model.DataStructure.Modules.RgbKbLighting.Structs;
    using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;

    using static IXVEVO.Omen.Core.Common.ModenaKbLightingEffectCommandHelper;

    public class ModenaKbLightingControl : ILightingControl
    {
        /// <summary>
        /// Holds the state that ResetLighting replays: "LightsOn", "KbLightingMode", "AniEffect",
        /// the three "Last…Command" byte arrays, and per-effect values under a subkey named by the
        /// effect number.
        /// </summary>
        private readonly IStorage storage = ProfileFactory.CreateProfileStorage("ModenaRgbLighting", null);

        private const int StartAudioPulse = 0;

        private const int StopAudioPulse = 1;

        private const int ResetLightingEffect = 2;

        /// <summary>
        /// Filled once by the constructor; ResetLighting indexes it with effect - 1, so stored
        /// effect numbers must run from 1 up to the list's count.
        /// </summary>
        private List<KbLightingAniEffectInfoInt> defaultAniEffectInfos { get; set; }

        /// <summary>
        /// Stays 0 until OpenDevice returns a value; only a value above 0 counts as an open device
        /// for the callback wiring and for Dispose.
        /// </summary>
        private int handleIndex;

        private LightStudioHelper _lightStudioHelper;

        private Thread audioThread;

        /// <summary>
        /// Replaced with a fresh event on each thread start, so a signal left set by an earlier
        /// stop cannot end the new loop at once.
        /// </summary>
        private ManualResetEvent audioPulseManualResetEvent = new ManualResetEvent(false);

        private readonly AudioMonitor audioInstance = AudioMonitor.Instance();

        /// <summary>
        /// Shared with the audio thread, which reads this instance on every pass; StartAudioThread
        /// swaps it out even while a thread already runs, so new colors reach the running loop.
        /// </summary>
        private LightingSetting audioLightingSetting = new LightingSetting();

        /// <summary>
        /// Async void, so callers cannot await it; when the handle is not above 0, none of the
        /// callback, the profile subscription or the Light Studio helper is set up. Every exception
        /// is caught here, logged and sent as an event.
        /// </summary>
        public async void Initialize()
        {
            try
            {
                this.handleIndex = await McuGeneralHelper.OpenDevice(8760, 8137, "mi_02");
                if (this.handleIndex > 0)
                {
                    var addCallResult = HardwareEventHelper.AddReportCallback(
                        this.handleIndex, ReportType.Auto, this.AutoReportCallback);

                    if (!addCallResult)
                    {
                        this.LogError(nameof(ModenaKbLightingControl) + " (AddReportCallback): FAIL");
                    }

                    // Profile changes and Light Studio config changes both lead to ResetLighting
                    // on a thread-pool task.
                    ProfileManager.Instance.SubscribeProfileChanged(this.OnProfileChanged);
                    this._lightStudioHelper = new LightStudioHelper("ModenaPerKeyRGB", this.SharedConfigsChangedHandler);
                }
            }
            catch (Exception ex)
            {
                this.LogError(nameof(ModenaKbLightingControl) + " (OpenHandler): " + ex.Message);
                VSAppCenterLogger.Instance.SendEvent("RpcCallEvent", nameof(ModenaKbLightingControl) + " (OpenHandler): " + ex.Message);
            }
        }

        public ModenaKbLightingControl()
        {
            // The default effect list comes from an embedded JSON resource; a missing resource or
            // bad JSON throws out of the constructor.
            using (Stream jsonStream = CommonDataStructureHelper.GetAJsonStreamFromCommonDataStructure("IXVEVO.Omen.Core.Model.DataStructure.Modules.RgbKbLighting.JSON.KbAnimationDefaultSetting.json"))
            {
                string json = new StreamReader(jsonStream).ReadToEnd();
                this.defaultAniEffectInfos = JsonConvert.DeserializeObject<List<KbLightingAniEffectInfoInt>>(json);
            }
        }

        /// <summary>
        /// Only ResetLighting calls this, for the audio-sync effect; a null color list leaves both
        /// the settings and any running thread untouched.
        /// </summary>
        private void StartAudioThread(List<System.Windows.Media.Color> colorBrushes)
        {
            if (colorBrushes == null)
            {
                return;
            }

            // Effect value 14 is sent as given; only the brightness fields change per pass
            // afterwards.
            this.audioLightingSetting = new LightingSetting();
            this.audioLightingSetting.Effect = 14;
            // With exactly one color nothing is copied, so the setting keeps its default color
            // fields.
            if (colorBrushes.Count > 1)
            {
                for (int i = 0; i < colorBrushes.Count; i++)
                {
                    // Color i goes to fields R{i+1}, G{i+1} and B{i+1} by reflection, so
                    // LightingSetting must have such fields for every position; with three colors,
                    // R1..R3, G1..G3 and B1..B3 are set.
                    FieldInfo fieldR = typeof(LightingSetting).GetField($"R{i + 1}");
                    FieldInfo fieldG = typeof(LightingSetting).GetField($"G{i + 1}");
                    FieldInfo fieldB = typeof(LightingSetting).GetField($"B{i + 1}");

                    System.Windows.Media.Color brush = colorBrushes[i];
                    fieldR.SetValue(this.audioLightingSetting, brush.R);
                    fieldG.SetValue(this.audioLightingSetting, brush.G);
                    fieldB.SetValue(this.audioLightingSetting, brush.B);
                }
            }

            // A running thread is reused: only the settings object was replaced above.
            if (this.audioThread != null)
            {
                return;
            }

            this.audioPulseManualResetEvent = new ManualResetEvent(false);
            // The loop waits on this local copy, not on the field, so it keeps watching its own
            // event after the field is replaced.
            ManualResetEvent stopEvent = this.audioPulseManualResetEvent;
            this.audioThread = new Thread(new ThreadStart(() =>
            {
                try
                {
                    // If turning the keyboard on fails, the thread ends before the audio monitor
                    // is enabled, while audioThread still refers to it.
                    McuGeneralHelper.SetKeyboardLightingOn(this.handleIndex).GetAwaiter().GetResult();
                }
                catch (Exception ex)
                {
                    DraxKBLightingHelper.LogError(nameof(ModenaKbLightingControl) + " (AudioPulseThread)", ex.Message);
                    return;
                }

                this.audioInstance.SetAudioMonitor(true);

                // WaitOne returns false after each 200 ms timeout, giving one brightness update
                // per pass; it returns true once StopAudioThread sets the event, which ends the
                // loop.
                while (!stopEvent.WaitOne(TimeSpan.FromMilliseconds(200)))
                {
                    try
                    {
                        // The monitor's high level drives the inner brightness and the low level
                        // the outer, each cast to a byte.
                        byte inner = (byte)this.audioInstance.HighValue;
                        byte outer = (byte)this.audioInstance.LowValue;

                        this.audioLightingSetting.InnerBrightness = inner;
                        this.audioLightingSetting.OuterBrightness = outer;

                        var result = McuGeneralHelper.SetLightingEffect(this.handleIndex, this.audioLightingSetting, LightingEffectTarget.Keyboard).GetAwaiter().GetResult();
                        if (!result)
                        {
                            this.LogError(nameof(ModenaKbLightingControl) + " (AudioPulseThread): set lighting FAIL");
                        }
                    }
                    catch (Exception ex)
                    {
                        DraxKBLightingHelper.LogError(nameof(ModenaKbLightingControl) + " (AudioPulseThread)", ex.Message);
                        // Any exception ends the loop, and with it the thread, after logging.
                        break;
                    }
                }
            }));
            this.audioThread.IsBackground = true;
            this.audioThread.Priority = ThreadPriority.Lowest;
            this.audioThread.Start();
        }

        /// <summary>
        /// Raised by the Light Studio helper; when it owns the keyboard, the lighting is switched
        /// on in the background without awaiting and the audio loop stops, otherwise the stored
        /// state is replayed.
        /// </summary>
        private void SharedConfigsChangedHandler()
        {
            if (this._lightStudioHelper.IsLightStudioItem)
            {
                Task.Run(async () =>
                {
                    bool result = await McuGeneralHelper.SetKeyboardLightingOn(this.handleIndex);
                });

                this.StopAudioThread();
            }
            else
            {
                Task.Run(() => this.ResetLighting());
            }
        }

        private void AutoReportCallback(object sender, object msg)
        {
            // Only button reports are handled; every other report type is ignored.
            if (msg is ButtonPressedInfoReport)
            {
                ButtonPressedInfoReport info = msg as ButtonPressedInfoReport;

                try
                {
                    this.LogInfo($"{nameof(ModenaKbLightingControl)} (AutoReportCallback, ButtonNumber:{info.ButtonNumber.ToString()}, ButtonStatus: {info.ButtonStatus})");

                    switch (info.ButtonNumber)
                    {
                        case ButtonPressedType.Illumination:
                            {
                                switch (info.ButtonStatus)
                                {
                                    // Status 0 only records the lights as off; no device command
                                    // is sent here.
                                    case 0x00:
                                        {
                                            this.storage.SetValue("LightsOn", false);
                                            break;
                                        }

                                    // Status 1 records the lights as on and then replays the
                                    // stored mode; the 100 ms block on the callback thread runs
                                    // before the replay. Any other status is ignored.
                                    case 0x01:
                                        {
                                            this.storage.SetValue("LightsOn", true);

                                            Task.Delay(100).Wait();
                                            this.ResetLighting();
                                            break;
                                        }
                                }

                                break;
                            }

                        case ButtonPressedType.Perkey_Theme: // theme
                            {
                                // Reverse lookup in the effect command table: the effect number
                                // whose command equals the reported status. When no entry matches,
                                // FirstOrDefault yields the default pair, so the effect becomes 0.
                                int effect = EffectCommandTable.FirstOrDefault(x => x.Value == info.ButtonStatus).Key;

                                // The theme button forces animated mode, so ResetLighting takes
                                // the AniSet branch with this effect.
                                this.storage.SetValue("KbLightingMode", (int)LightingMode.AniSet);
                                this.storage.SetValue("AniEffect", effect);

                                Task.Delay(100).Wait();
                                // ResetLighting is async void, so this call returns at its first
                                // await and the callback does not wait for the device commands.
                                this.ResetLighting();

                                break;
                            }
                    }
                }
                catch (Exception ex)
                {
                    this.LogError($"{nameof(ModenaKbLightingControl)} (AutoReportCallback, ButtonNumber:{info.ButtonNumber.ToString()}, ButtonStatus: {info.ButtonStatus}): " + ex.Message);
                    VSAppCenterLogger.Instance.SendEvent("RpcCallEvent", $"{nameof(ModenaKbLightingControl)} (AutoReportCallback, ButtonNumber:{info.ButtonNumber.ToString()}, ButtonStatus: {info.ButtonStatus}): " + ex.Message);
                }
            }
        }

        private void OnProfileChanged()
        {
            Task.Run(() => this.ResetLighting());
        }

        private void StopAudioThread()
        {
            // The monitor is turned off even when no thread exists.
            this.audioInstance.SetAudioMonitor(false);
            if (this.audioThread == null)
            {
                return;
            }

            // The event is set before Abort so the loop can also end through its wait; the field
            // is then cleared so the next StartAudioThread builds a new thread.
            this.audioPulseManualResetEvent.Set();
            this.audioThread.Abort();
            this.audioThread = null;
        }

        public void CancelLightingTask()
        {
            this.StopAudioThread();
        }

        /// <summary>
        /// Async void, so the caller does not wait for CloseDevice; the audio thread is stopped
        /// first, before the handle is closed.
        /// </summary>
        public async void Dispose()
        {
            this.StopAudioThread();
            if (this.handleIndex > 0)
            {
                await McuGeneralHelper.CloseDevice(this.handleIndex);
            }
        }

        /// <summary>
        /// A subkey groups values per effect number; a null from storage gives the default. The
        /// result is cast straight to T, so the stored value must be of that exact type or an
        /// InvalidCastException follows.
        /// </summary>
        private T GetRegistryValue<T>(string keyName, T defaultValue, string subKeyName = null)
        {
            object result = null;
            if (string.IsNullOrEmpty(subKeyName))
            {
                result = this.storage.GetValue(keyName);
            }
            else
            {
                result = this.storage.GetValue(subKeyName, keyName);
            }

            if (result == null)
            {
                result = defaultValue;
            }

            return (T)result;
        }

        /// <summary>
        /// Requires the Light Studio helper from a successful Initialize; otherwise the first check
        /// throws and the catch below logs it. Every failure in the branches ends in the same
        /// log-and-event path.
        /// </summary>
        public async void ResetLighting()
        {
            try
            {
                if (this._lightStudioHelper.IsLightStudioItem)
                {
                    this.StopAudioThread();
                    return;
                }

                // Only a string value is parsed; a missing entry or one of another type leaves the
                // lights off, which forces the TurnOff branch.
                object lightsOnObj = this.storage.GetValue("LightsOn");
                bool lightOn = false;
                if (lightsOnObj is string)
                {
                    lightOn = Convert.ToBoolean(lightsOnObj as string);
                }

                int mode = (int)LightingMode.TurnOff;
                if (lightOn)
                {
                    mode = this.GetRegistryValue("KbLightingMode", (int)LightingMode.AniSet);
                }

                switch (mode)
                {
                    // A mode without a matching case sends nothing and leaves any audio thread
                    // running.
                    default:
                        break;

                    case (int)LightingMode.Static: // static
                        {
                            byte[] cmdRed = (byte[])this.storage.GetValue("LastRedCommand");
                            byte[] cmdGreen = (byte[])this.storage.GetValue("LastGreenCommand");
                            byte[] cmdBlue = (byte[])this.storage.GetValue("LastBlueCommand");

                            // With any of the three saved arrays missing the method returns
                            // without touching the device or the audio thread.
                            if (cmdRed == null || cmdGreen == null || cmdBlue == null)
                            {
                                return;
                            }

                            this.StopAudioThread();
                            await McuGeneralHelper.SetKeyboardLightingOn(this.handleIndex);
                            await McuGeneralHelper.SetKeyboardStaticLighting(this.handleIndex, cmdRed, cmdGreen, cmdBlue);
                            break;
                        }

                    case (int)LightingMode.AniSet: // ani
                        {
                            int effect = this.GetRegistryValue("AniEffect", (int)AniEffects.Wave);
                            string subKeyName = effect.ToString();

                            // Clone keeps the stored overrides below from changing the shared
                            // default list. Effect 3 uses the third entry; effect 0 gives index
                            // -1, which throws and is caught below.
                            KbLightingAniEffectInfoInt effectItem = this.defaultAniEffectInfos[effect - 1].Clone();
                            effectItem.Scheme = this.GetRegistryValue("Scheme", effectItem.Scheme, subKeyName);
                            effectItem.Themes = this.GetRegistryValue("Theme", effectItem.Themes, subKeyName);
                            effectItem.Speed = this.GetRegistryValue("Speed", effectItem.Speed, subKeyName);
                            effectItem.Direction = this.GetRegistryValue("Direction", effectItem.Direction, subKeyName);
                            effectItem.Size = this.GetRegistryValue("Size", effectItem.Size, subKeyName);
                            // The colors are kept as a JSON string; an empty one keeps the default
                            // colors of the effect.
                            string colorArray = this.GetRegistryValue("ColorArray", string.Empty, subKeyName);

                            if (!string.IsNullOrEmpty(colorArray))
                            {
                                effectItem.ColorArray = JsonConvert.DeserializeObject<List<System.Windows.Media.Color>>(colorArray);
                            }

                            // Audio sync needs no command here; the audio thread sends the setting
                            // repeatedly instead.
                            if (effect == (int)AniEffects.AudioSync)
                            {
                                this.StartAudioThread(effectItem.ColorArray);
                            }
                            else
                            {
                                this.StopAudioThread();

                                bool result = await McuGeneralHelper.SetKeyboardLightingOn(this.handleIndex);

                                // With the default scheme no colors are passed, so the effect's
                                // own colors are left to the helper.
                                List<System.Windows.Media.Color> colors = (effectItem.Scheme == (int)SchemeType.Default) ? null : effectItem.ColorArray;
                                result = await ModenaKbLightingEffectCommandHelper.SetLightingEffect(this.handleIndex, effectItem.Effect, effectItem.Themes, effectItem.Speed, effectItem.Direction, effectItem.Size, colors);
                                // The effect is stored to flash even when setting it failed; the
                                // failure is only logged afterwards.
                                await McuGeneralHelper.StoreLightingToFlash(this.handleIndex, LightingEffectTarget.Keyboard);

                                if (!result)
                                {
                                    this.LogInfo($"{nameof(ModenaKbLightingControl)} ({nameof(ResetLighting)}) FAIL");
                                }
                            }

                            break;
                        }

                    // Turning off also stores to flash, so the off state is kept on the device.
                    case (int)LightingMode.TurnOff: // off
                        {
                            this.StopAudioThread();

                            await McuGeneralHelper.SetKeyboardLightingOff(this.handleIndex);
                            await McuGeneralHelper.StoreLightingToFlash(this.handleIndex, LightingEffectTarget.Keyboard);
                            break;
                        }
                }
            }
            catch (Exception ex)
            {
                DraxKBLightingHelper.LogError(nameof(ResetLighting), ex.Message);
                VSAppCenterLogger.Instance.SendEvent("RpcCallEvent", $"{nameof(ResetLighting)} : " + ex.Message);
            }
        }

        /// <summary>
        /// Blocks the caller until the command finishes; it is skipped when the Light Studio helper
        /// owns the keyboard, and unlike ResetLighting it tolerates a missing helper.
        /// </summary>
        public void SetLightingOff()
        {
            Task.Run(async () =>
            {
                if (this._lightStudioHelper != null && this._lightStudioHelper.IsLightStudioItem)
                {
                    return;
                }

                // Three zero-filled arrays of 144 bytes each are sent as static red, green and
                // blue data.
                byte[] cmdRedLastState = new byte[144];
                byte[] cmdGreenLastState = new byte[144];
                byte[] cmdBlueLastState = new byte[144];
                await McuGeneralHelper.SetKeyboardStaticLighting(this.handleIndex, cmdRedLastState, cmdGreenLastState, cmdBlueLastState);
            }).Wait();
        }
    }
}
