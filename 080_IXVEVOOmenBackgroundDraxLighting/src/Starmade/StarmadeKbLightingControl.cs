/*
 * Drives a keyboard's RGB lighting through an MCU device handle, rebuilding the hardware state
 * from a profile store. Initialize opens the device and hooks hardware button reports and profile
 * changes. These, like pipe messages, end in ResetLighting, which reads LightsOn, the lighting
 * mode and per-effect settings, sends static colors, an animation or lights-off, and stores the
 * result to flash. The audio pulse effect instead runs on a background thread that pushes audio
 * monitor levels every 200 ms until StopAudioPulseThread signals it. While Light Studio or Windows
 * lighting control is active, resets and off commands are skipped and the audio thread is stopped.
 */
namespace IXVEVO.Omen.Background.DraxLightingBg.Starmade
{
	using IXVEVO.Omen.Core.Common;
	using IXVEVO.Omen.Core.Common.Extensions;
	using IXVEVO.Omen.Core.Common.LightStudio;
	using IXVEVO.Omen.Core.Common.Storage;
	using IXVEVO.Omen.Core.Common.WindowsLighting;
	using IXVEVO.Omen.Core.Model.DataStructure.Modules.RgbKbLighting.Structs;

	using Ixvevo.Bridge.Client.SDKs.McuSDK2;
	using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common;
	using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.Consts;
	using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.DataStructure;
	using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums;
	using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums.Lighting;
	using IXVEVO.Omen.Core.Model.DataStructure;
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Threading;
	using System.Threading.Tasks;
	using System.Windows.Media;
	using Newtonsoft.Json;
	using PipeUtility = IXVEVO.Omen.Core.Common.PipeUtility;
	using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;

	public class StarmadeKbLightingControl : ILightingControl
	{
		/// <summary>
		/// Default profile store; subclasses may replace it in their constructors.
		/// </summary>
		protected IStorage storage = ProfileFactory.CreateProfileStorage("StarmadeRgbLighting");
		/// <summary>
		/// Default animation settings indexed by effect number minus DefaultAniEffect; loaded in
		/// the constructor and may be replaced by subclasses.
		/// </summary>
		protected List<KbLightingAniEffectInfoInt> defaultAniEffectInfos = null;
		/// <summary>
		/// Stop signal for the current audio pulse thread; a fresh unsignaled event is created each
		/// time a thread starts.
		/// </summary>
		private ManualResetEvent audioPulseManualResetEvent = new ManualResetEvent(false);
		/// <summary>
		/// Device handle returned by OpenDevice; only values above zero are treated as an opened
		/// device.
		/// </summary>
		protected int handleIndex = 0;
		protected LightStudioHelper _lightStudioHelper;
		protected WindowsLightingHelper _windowsLightingHelper;
		private Thread audioPulseThread;
		/// <summary>
		/// Cleared by StopAudioPulseThread so a running loop exits on its next pass even without
		/// the event.
		/// </summary>
		private bool _isAudioPulseEnabled = false;
		private AudioMonitor audioMonitor = AudioMonitor.Instance();
		/// <summary>
		/// Function codes handled by PipeReceiveMsg.
		/// </summary>
		private const int StartAudioPulse = 0;
		private const int StopAudioPulse = 1;
		private const int ResetLightingEffect = 2;
		/// <summary>
		/// Effect number of the first entry in defaultAniEffectInfos.
		/// </summary>
		private const int DefaultAniEffect = 1;
		/// <summary>
		/// Effect number that ResetLighting runs on the audio pulse thread instead of sending it as
		/// a device animation.
		/// </summary>
		private const int AudioPulseAniEffect = 9;
		/// <summary>
		/// Device command value that CreateEasterEggData looks up in EffectCommandTable to find its
		/// effect number.
		/// </summary>
		private const int SparkleEffectCommand = 4;
		/// <summary>
		/// Payload reused by the audio pulse thread: colors are set when it starts and brightness
		/// on every tick.
		/// </summary>
		private LightingSetting audioLightingSetting = new LightingSetting();

		public StarmadeKbLightingControl()
		{
			// Loads the general default effect list from an embedded JSON resource.
			using (var stream = CommonDataStructureHelper.GetAJsonStreamFromCommonDataStructure("IXVEVO.Omen.Core.Model.DataStructure.Modules.RgbKbLighting.JSON.KbAnimationDefaultSetting.json"))
			{
				string reader = new StreamReader(stream).ReadToEnd();
				this.defaultAniEffectInfos = JsonConvert.DeserializeObject<List<KbLightingAniEffectInfoInt>>(reader);
			}
		}

		/// <summary>
		/// async void: returns at the first await, so handleIndex may still be 0 when other calls
		/// arrive; only this single id is tried.
		/// </summary>
		public virtual async void Initialize()
		{
			// try to open device
			try
			{
				this.handleIndex = await McuGeneralHelper.OpenDevice(0x4ECB, 0x461, "mi_02", string.Empty);
				if (this.handleIndex > 0)
				{
					HardwareEventHelper.AddReportCallback(this.handleIndex, ReportType.ButtonPressed, this.AutoReportCallback);
					ProfileManager.Instance.SubscribeProfileChanged(this.OnProfileChanged);
				}

				// Created even if the open failed; this class never sets _windowsLightingHelper,
				// so it stays null unless a subclass assigns it.
				this._lightStudioHelper = new LightStudioHelper("StarmadePerKeyRGB", this.SharedConfigsChangedHandler);
			}
			catch (Exception exception)
			{
				this.LogError($"StarmadeKbLightingControl (OpenHandler): {exception.Message}");
				VSAppCenterLogger.Instance.SendEvent("RpcCallEvent", $"StarmadeKbLightingControl (OpenHandler): {exception.Message}");
			}
		}

		/// <summary>
		/// Called by the shared-config helpers. Windows lighting control takes priority and only
		/// stops the audio pulse. Otherwise, if Light Studio owns the keyboard, the lights are
		/// switched on and the audio pulse is stopped.
		/// </summary>
		protected void SharedConfigsChangedHandler()
		{
			this.LogInfo($"SharedConfigsChangedHandler, IsLightStudioItem: {this._lightStudioHelper?.IsLightStudioItem}, IsWindowsLightingControlEnabled: {this._windowsLightingHelper?.IsWindowsLightingControlEnabled}");
			if (this._windowsLightingHelper != null && this._windowsLightingHelper.IsWindowsLightingControlEnabled)
			{
				this.StopAudioPulseThread();
				return;
			}

			if (this._lightStudioHelper.IsLightStudioItem)
			{
				// Fire-and-forget: lights-on is not awaited, so it may complete after the audio
				// thread has been stopped.
				Task.Run(async () => await McuGeneralHelper.SetKeyboardLightingOn(this.handleIndex));
				this.StopAudioPulseThread();
			}
		}

		/// <summary>
		/// Work moves to the thread pool so the hardware callback returns at once; reports other
		/// than ButtonPressedInfoReport are ignored.
		/// </summary>
		protected void AutoReportCallback(object sender, object msg)
		{
			Task.Run(async () =>
			{
				if (msg is ButtonPressedInfoReport)
				{
					var info = msg as ButtonPressedInfoReport;
					try
					{
						int effect;
						switch (info.ButtonNumber)
						{
							case ButtonPressedType.LIGHTING_CHANGE:
								// Reverse lookup: the button status is a device command value,
								// mapped back to its effect number key; with no match,
								// FirstOrDefault gives a default pair whose key is 0.
								effect = StarmadeKbLightingEffectCommandHelper.EffectCommandTable.Where(x => x.Value == info.ButtonStatus).FirstOrDefault().Key;
								// Mode and effect are persisted first because ResetLighting
								// rebuilds everything from storage.
								this.storage.SetValue("KbLightingMode", (int)RegistryLightMode.Animation);
								this.storage.SetValue("AniEffect", effect);

								// wait for Bridge finish setting.
								await Task.Delay(100);
								this.LogInfo($"StarmadeKbLightingControl (AutoReportCallback, ButtonNumber:{info.ButtonNumber.ToString()}, ButtonStatus: {info.ButtonStatus}): SetLightingEffect Start");
								this.ResetLighting();
								this.LogInfo($"StarmadeKbLightingControl (AutoReportCallback, ButtonNumber:{info.ButtonNumber.ToString()}, ButtonStatus: {info.ButtonStatus}): SetLightingEffect Done");
								break;
							case ButtonPressedType.LED_ON_OFF:
								// Status 0 only records lights off without touching the device;
								// status 1 records on and reapplies stored lighting; other
								// statuses do nothing.
								switch (info.ButtonStatus)
								{
									case 0:
										this.storage.SetValue("LightsOn", false);
										break;
									case 1:
										this.storage.SetValue("LightsOn", true);

										// wait for Bridge finish setting.
										await Task.Delay(100);
										this.ResetLighting();
										break;
								}

								break;
						}
					}
					catch (Exception ex)
					{
						// Any failure is logged with the button number and status and sent as an
						// event, and is not rethrown.
						this.LogError($"StarmadeKbLightingControl (AutoReportCallback, ButtonNumber:{info.ButtonNumber.ToString()}, ButtonStatus: {info.ButtonStatus}): {ex.Message}");
						VSAppCenterLogger.Instance.SendEvent("RpcCallEvent", $"StarmadeKbLightingControl (AutoReportCallback, ButtonNumber:{info.ButtonNumber.ToString()}, ButtonStatus: {info.ButtonStatus}): {ex.Message}");
					}
				}
			});
		}

		protected void OnProfileChanged()
		{
			// Reapplies the stored lighting on a pool thread whenever the active profile changes.
			Task.Run(() => this.ResetLighting());
		}

		/// <summary>
		/// async void: callers such as PipeReceiveMsg return before the device commands finish, and
		/// exceptions are caught and logged here.
		/// </summary>
		public async void ResetLighting()
		{
			try
			{
				if ((this._lightStudioHelper != null && this._lightStudioHelper.IsLightStudioItem) || (this._windowsLightingHelper != null && this._windowsLightingHelper.IsWindowsLightingControlEnabled))
				{
					// reset lighting not work in OLS mode. Ignore it.
					this.StopAudioPulseThread();
					return;
				}

				// Only a string value is parsed as a boolean; any other type or a missing value
				// leaves lights off, and an unparsable string throws into the catch below.
				var lightOp = this.storage.GetValue("LightsOn");
				bool lightsOn = false;
				if (lightOp is string)
				{
					lightsOn = Convert.ToBoolean(lightOp as string);
				}

				// When lights are off the mode is forced to LightOff; otherwise the stored mode is
				// used, defaulting to 0.
				int lastLightMode = (int)RegistryLightMode.LightOff;
				if (lightsOn)
				{
					lastLightMode = this.GetRegistryValue<int>("KbLightingMode", 0);
				}

				switch (lastLightMode)
				{
					// color mode
					case (int)RegistryLightMode.Color:
						byte[] cmdRed = (byte[])this.storage.GetValue("LastRedCommand");
						byte[] cmdGreen = (byte[])this.storage.GetValue("LastGreenCommand");
						byte[] cmdBlue = (byte[])this.storage.GetValue("LastBlueCommand");
						// If any channel is missing, nothing is sent and a running audio pulse
						// thread keeps going.
						if (cmdRed == null || cmdGreen == null || cmdBlue == null)
						{
							return;
						}

						// The audio thread is stopped first because its 200 ms effect writes would
						// otherwise overwrite the static colors.
						this.StopAudioPulseThread();
						await McuGeneralHelper.SetKeyboardLightingOn(this.handleIndex);
						await McuGeneralHelper.SetKeyboardStaticLighting(this.handleIndex, cmdRed, cmdGreen, cmdBlue);
						await McuGeneralHelper.StoreLightingToFlash(this.handleIndex, LightingEffectTarget.ALL_LED_AREA);
						break;

					// animation mode
					case (int)RegistryLightMode.Animation:
						// Example: AniEffect 3 uses defaultAniEffectInfos[2] and reads overrides
						// from sub key "3"; an effect below 1 or past the list end throws and is
						// logged.
						int aniEffect = this.GetRegistryValue<int>("AniEffect", DefaultAniEffect);

						// load registry data
						var subName = aniEffect.ToString();
						KbLightingAniEffectInfoInt effectItem = this.defaultAniEffectInfos[aniEffect - DefaultAniEffect].Clone();
						// Each stored value in the effect's sub key replaces the default field by
						// field; a missing value keeps the default.
						effectItem.Scheme = this.GetRegistryValue<int>("Scheme", effectItem.Scheme, subName);
						effectItem.Themes = this.GetRegistryValue<int>("Theme", effectItem.Themes, subName);
						effectItem.Speed = this.GetRegistryValue<int>("Speed", effectItem.Speed, subName);
						effectItem.Direction = this.GetRegistryValue<int>("Direction", effectItem.Direction, subName);
						effectItem.Size = this.GetRegistryValue<int>("Size", effectItem.Size, subName);
						string colorArray = this.GetRegistryValue<string>("ColorArray", string.Empty, subName);
						// An empty string means no stored colors, so the default ColorArray is
						// kept.
						if (!string.IsNullOrEmpty(colorArray))
						{
							effectItem.ColorArray = JsonConvert.DeserializeObject<List<Color>>(colorArray);
						}

						// Audio pulse starts its thread and leaves the switch, skipping lights-on,
						// the device animation and the flash store.
						if (aniEffect == AudioPulseAniEffect)
						{
							this.StartAudioPulseThread(effectItem.ColorArray);
							break;
						}
						else
						{
							this.StopAudioPulseThread();
						}

						var ret = await McuGeneralHelper.SetKeyboardLightingOn(this.handleIndex);

						// Multi-color schemes send null instead of a color list; other schemes
						// send the stored or default colors.
						List<Color> colors = effectItem.Scheme == (int)LightingScheme.MultiColor ? null : effectItem.ColorArray;
						ret = await StarmadeKbLightingEffectCommandHelper.SetLightingEffect(this.handleIndex, effectItem.Effect, effectItem.Themes, effectItem.Speed, effectItem.Direction, effectItem.Size, colors);
						if (!ret)
						{
							// retry and use 100ms as interval.
							for (var retryTime = 1; (retryTime < 3) && !ret; retryTime++)
							{
								this.LogWarn($"StarmadeKbLightingControl (ResetLighting, AnimationMode): SetLightingEffect failed. retry time: {retryTime}");
								await Task.Delay(100);
								ret = await StarmadeKbLightingEffectCommandHelper.SetLightingEffect(this.handleIndex, effectItem.Effect, effectItem.Themes, effectItem.Speed, effectItem.Direction, effectItem.Size, colors);
							}
						}

						// Stored to flash even when every attempt returned false.
						await McuGeneralHelper.StoreLightingToFlash(this.handleIndex, LightingEffectTarget.ALL_LED_AREA);
						break;
					// Also reached whenever LightsOn is false.
					case (int)RegistryLightMode.LightOff:
						this.StopAudioPulseThread();
						await McuGeneralHelper.SetKeyboardLightingOff(this.handleIndex);
						await McuGeneralHelper.StoreLightingToFlash(this.handleIndex, LightingEffectTarget.ALL_LED_AREA);
						break;
				}
			}
			catch (Exception ex)
			{
				DraxKBLightingHelper.LogError("ResetLighting", ex.Message);
				VSAppCenterLogger.Instance.SendEvent("RpcCallEvent", "ResetLighting : " + ex.Message);
			}
		}

		/// <summary>
		/// Blocks until the all-zero frame is sent; unlike ResetLighting it neither stops the audio
		/// thread nor stores to flash.
		/// </summary>
		public virtual void SetLightingOff()
		{
			Task.Run(async () =>
			{
				if ((this._lightStudioHelper != null && this._lightStudioHelper.IsLightStudioItem) || (this._windowsLightingHelper != null && this._windowsLightingHelper.IsWindowsLightingControlEnabled))
				{
					return;
				}

				byte[] red = new byte[144];
				byte[] green = new byte[144];
				byte[] blue = new byte[144];

				await McuGeneralHelper.SetKeyboardStaticLighting(this.handleIndex, red, green, blue);
			}).Wait();
		}

		/// <summary>
		/// Turn on lightings in OLS mode.
		/// </summary>
		public void SetLightingOnForOls()
		{
			// Acts only while Light Studio owns the keyboard; lights-on is fire-and-forget.
			if (this._lightStudioHelper.IsLightStudioItem)
			{
				Task.Run(async () => await McuGeneralHelper.SetKeyboardLightingOn(this.handleIndex));
			}
		}

		internal void StartAudioPulseThread(List<Color> colorBrushes)
		{
			// Fewer than two colors does nothing at all, leaving any running thread and its colors
			// as they are.
			if (colorBrushes == null || colorBrushes.Count < 2)
			{
				return;
			}

			// Rebuilt on every call; a running thread reads this field each tick, so it picks up
			// new colors without restarting.
			this.audioLightingSetting = new LightingSetting();
			this.audioLightingSetting.Effect = (int)LightingEffect.AudioPulse;
			// Colors fill numbered fields by reflection: two colors set R1, G1, B1 and R2, G2, B2,
			// so the list length is bounded by the numbered fields LightingSetting declares.
			for (var index = 0; index < colorBrushes.Count; ++index)
			{
				var fieldInfoR = typeof(LightingSetting).GetField($"R{index + 1}");
				var fieldInfoG = typeof(LightingSetting).GetField($"G{index + 1}");
				var fieldInfoB = typeof(LightingSetting).GetField($"B{index + 1}");
				var color = colorBrushes[index];
				fieldInfoR.SetValue(this.audioLightingSetting, color.R);
				fieldInfoG.SetValue(this.audioLightingSetting, color.G);
				fieldInfoB.SetValue(this.audioLightingSetting, color.B);
			}

			// At most one thread: when one is already running, only the colors are updated.
			if (this.audioPulseThread != null)
			{
				return;
			}

			this.audioPulseManualResetEvent = new ManualResetEvent(false);
			// Captured locally so the thread keeps watching its own event even after the field is
			// replaced by a later start.
			ManualResetEvent stopEvent = this.audioPulseManualResetEvent;
			this.audioPulseThread = new Thread(() =>
			{
				try
				{
					// Blocking wait is used here because this runs on a dedicated thread, not an
					// async context.
					McuGeneralHelper.SetKeyboardLightingOn(this.handleIndex).GetAwaiter().GetResult();
				}
				catch (Exception ex)
				{
					DraxKBLightingHelper.LogError("AudioPulseThread", ex.Message);
					return;
				}
				// A stop during the lights-on call leaves the flag and the audio monitor off.
				if (stopEvent.WaitOne(0))
				{
					return;
				}
				this._isAudioPulseEnabled = true;
				this.audioMonitor.SetAudioMonitor(true);
				// Ticks every 200 ms and exits when the stop event is set, the enabled flag is
				// cleared, or a device write throws.
				while (!stopEvent.WaitOne(TimeSpan.FromMilliseconds(200)))
				{
					try
					{
						if (!this._isAudioPulseEnabled)
						{
							break;
						}

						// Monitor levels are cast to byte, keeping only the low 8 bits if they are
						// wider.
						byte highValue = (byte)this.audioMonitor.HighValue;
						byte lowValue = (byte)this.audioMonitor.LowValue;

						this.audioLightingSetting.InnerBrightness = highValue;
						this.audioLightingSetting.OuterBrightness = lowValue;
						McuGeneralHelper.SetLightingEffect(this.handleIndex, this.audioLightingSetting, LightingEffectTarget.ALL_LED_AREA).GetAwaiter().GetResult();
					}
					catch (Exception ex)
					{
						DraxKBLightingHelper.LogError("AudioPulseThread", ex.Message);
						break;
					}
				}
			});
			// A background thread does not keep the process alive; it runs at lowest priority.
			this.audioPulseThread.IsBackground = true;
			this.audioPulseThread.Priority = ThreadPriority.Lowest;
			this.audioPulseThread.Start();
		}

		private void StopAudioPulseThread()
		{
			// The monitor and flag are switched off even with no thread; then the event is
			// signaled and the reference dropped so the next start creates a new thread.
			this.audioMonitor.SetAudioMonitor(false);
			this._isAudioPulseEnabled = false;
			if (this.audioPulseThread == null)
			{
				return;
			}

			this.audioPulseManualResetEvent.Set();
			try
			{
				// Thread.Abort throws PlatformNotSupportedException on .NET Core and later; that
				// is swallowed, so the event and flag are what end the loop there.
				this.audioPulseThread.Abort();
			}
			catch (PlatformNotSupportedException)
			{
			}
			this.audioPulseThread = null;
		}

		public void CancelLightingTask()
		{
			this.StopAudioPulseThread();
		}

		/// <summary>
		/// Writes a preset profile: lights on, animation mode and the effect mapped from
		/// SparkleEffectCommand; its sub-key settings are written only when CreateSubKey returns
		/// true.
		/// </summary>
		public virtual void CreateEasterEggData()
		{
			this.storage.SetValue("LightsOn", true);
			RegistryLightMode lightsetting = RegistryLightMode.Animation;
			this.storage.SetValue("KbLightingMode", (int)lightsetting);
			// Reverse lookup from device command value to effect number, as in AutoReportCallback.
			int effect = StarmadeKbLightingEffectCommandHelper.EffectCommandTable.Where(x => x.Value == SparkleEffectCommand).FirstOrDefault().Key;
			this.storage.SetValue("AniEffect", effect);

			// use default value for EasterEgg
			var subName = effect.ToString();
			if (this.storage.CreateSubKey(subName))
			{
				this.storage.SetValue(subName, "Scheme", (int)LightingScheme.Gradient);
				this.storage.SetValue(subName, "Theme", (int)LightingTheme.DiagonalUpward);
				this.storage.SetValue(subName, "Speed", 0);
				this.storage.SetValue(subName, "Direction", (int)LightingDirection.Counterclockwise);
				this.storage.SetValue(subName, "Size", (int)LightingSize.Big);
				List<SolidColorBrush> colorBrushes = new List<SolidColorBrush>
				{
					new SolidColorBrush(new Color { A = 0xFF, R = 0xFF, G = 0x3c, B = 0x30 }),
					new SolidColorBrush(new Color { A = 0xFF, R = 0xe6, G = 0x90, B = 0x37 })
				};
				// ColorArray is stored as a JSON string, the form ResetLighting reads back.
				this.storage.SetValue(subName, "ColorArray", JsonConvert.SerializeObject(colorBrushes));
			}
		}

		/// <summary>
		/// async void: returns before CloseDevice completes; the handle is closed only if one was
		/// opened.
		/// </summary>
		public async void Dispose()
		{
			this.StopAudioPulseThread();
			if (this.handleIndex > 0)
			{
				await McuGeneralHelper.CloseDevice(this.handleIndex);
			}
		}

		public void PipeReceiveMsg(object msg)
		{
			// The parameter is only used by StartAudioPulse, as a JSON color list; unknown
			// function codes are ignored.
			PipeUtility.PerseusRevMsg revMsg = (PipeUtility.PerseusRevMsg)msg;
			string sendMsgParams = revMsg.SendParameter as string;
			switch (revMsg.FuncType)
			{
				case StartAudioPulse:
					var colors = JsonConvert.DeserializeObject<List<Color>>(sendMsgParams);
					this.StartAudioPulseThread(colors);
					break;
				case StopAudioPulse:
					this.StopAudioPulseThread();
					break;
				case ResetLightingEffect:
					this.LogInfo($"StarmadeKbLightingControl (PipeReceiveMsg, ResetLightingEffect) Start");
					this.ResetLighting();
					// ResetLighting is async void, so this runs before its device work has
					// finished.
					this.LogInfo($"StarmadeKbLightingControl (PipeReceiveMsg, ResetLightingEffect) Done");
					break;
			}
		}

		/// <summary>
		/// Reads from the root or from the named sub key; null falls back to the default. A stored
		/// value of a different boxed type makes the unboxing cast throw.
		/// </summary>
		private T GetRegistryValue<T>(string keyName, T defaultValue, string subKeyName = null)
		{
			object value = null;
			if (string.IsNullOrEmpty(subKeyName))
			{
				value = this.storage.GetValue(keyName);
			}
			else
			{
				value = this.storage.GetValue(subKeyName, keyName);
			}

			if (value == null)
			{
				value = defaultValue;
			}

			return (T)value;
		}
	}
}
