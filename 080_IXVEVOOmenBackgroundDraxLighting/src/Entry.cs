/*
 * Starts the lighting background service and picks a lighting path for the device. Device 13 uses
 * the static Drax keyboard and chassis helpers, with one pipe server whose messages go to
 * ReceiveMsg. Listed per-key RGB models and device 29 each get an ILightingControl and a pipe
 * server that sends messages to that control. The lock, unlock, logout, power and display events
 * then call either the Drax helpers or each entry in lightingControls. Pipe names end with the
 * session ID, so each Windows session has its own pipe.
 */
using IXVEVO.Omen.Background.DraxLightingBg.Starmade;
using IXVEVO.Omen.Core.Background.Basic;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.Device.Enums;
using IXVEVO.Omen.Core.Model.Device.Models;
using DeviceEnums = IXVEVO.Omen.Core.Model.Device.Models.DeviceEnums;
using Newtonsoft.Json;
using System;
using System.Diagnostics;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Background.DraxLightingBg
{
	public class Entry : BaseEntry
	{
		/// <summary>
		/// These values match the FuncType cases 0, 1, 2 and 10 in ReceiveMsg.
		/// </summary>
		private const int StartAudioPulse = 0;

		private const int StopAudioPulse = 1;

		private const int ResetLightingEffect = 2;

		private const int ChassisLightingFunctionType = 10;

		/// <summary>
		/// Kept so that Dispose can close every pipe started in Initial.
		/// </summary>
		private System.Collections.Generic.List<PipeServerV2> pipeServers = new System.Collections.Generic.List<PipeServerV2>();

		/// <summary>
		/// Empty for device 13, so the per-control loops in the event handlers do nothing on that
		/// path.
		/// </summary>
		private System.Collections.Generic.List<ILightingControl> lightingControls = new System.Collections.Generic.List<ILightingControl>();

		public override bool Initial()
		{
			try
			{
				// Device 13 is checked first, so it never takes the per-key path, even with a
				// per-key RGB keyboard.
				if (DeviceModel.ThisDevice == 13)
				{
					PipeServerV2 pipeServerV;
					pipeServers.Add(pipeServerV = new PipeServerV2("IXVEVO.Omen.Background.DraxLightingBg" + Process.GetCurrentProcess().SessionId, ReceiveMsg, null, isNameRandomized: false, 3));
					pipeServerV.StartServer();
					// InitializeKb runs before chassis setup starts, and its exceptions reach the
					// catch below.
					InitializeKb();
					InitializeChassis();
				}
				else if (StarmadeKeyboardHelper.KeyboardLightingType == NbKeyboardLightingType.RgbPerKey)
				{
					switch ((DeviceEnums.DeviceType)DeviceModel.ThisDevice)
					{
					case DeviceEnums.DeviceType.REMUS15:
					{
						ILightingControl lightingControl4 = new StarmadeKbLightingControl();
						lightingControl4.Initialize();
						// Lighting is reset before the pipe server starts, so the initial state is
						// applied before any client message is handled.
						lightingControl4.ResetLighting();
						lightingControls.Add(lightingControl4);
						PipeServerV2 pipeServerV4;
						pipeServers.Add(pipeServerV4 = new PipeServerV2("IXVEVO.Omen.Background.StarmadeLightingBg" + Process.GetCurrentProcess().SessionId, lightingControl4.PipeReceiveMsg, null, isNameRandomized: false, 3));
						pipeServerV4.StartServer();
						break;
					}
					case DeviceEnums.DeviceType.LAGOON_HP:
					case DeviceEnums.DeviceType.LAGOON_OORT:
					case DeviceEnums.DeviceType.GALE:
					case DeviceEnums.DeviceType.HIGGS_HP:
					case DeviceEnums.DeviceType.HIGGS_OORT:
					case DeviceEnums.DeviceType.HAYES_MAINSTREAM:
					case DeviceEnums.DeviceType.NIAGARA_HP:
					case DeviceEnums.DeviceType.NIAGARA_OORT:
					{
						ILightingControl lightingControl2 = new NbPerKeyRgbLightingControl();
						lightingControl2.Initialize();
						// Easter egg data is created before the reset, so the reset can use it.
						if (IsEasterEggMode)
						{
							lightingControl2.CreateEasterEggData();
						}
						lightingControl2.ResetLighting();
						lightingControls.Add(lightingControl2);
						PipeServerV2 pipeServerV2;
						pipeServers.Add(pipeServerV2 = new PipeServerV2("IXVEVO.Omen.Background.NbPerKeyRgbLightingBg" + Process.GetCurrentProcess().SessionId, lightingControl2.PipeReceiveMsg, null, isNameRandomized: false, 3));
						pipeServerV2.StartServer();
						break;
					}
					// Other per-key RGB models get no control and no pipe, so later events do
					// nothing for them.
					default:
						break;
					}
				}
				else if (DeviceModel.ThisDevice == 29)
				{
					ILightingControl lightingControl = new NbPerKeyRgbLightingControl();
					lightingControl.Initialize();
					lightingControl.ResetLighting();
					lightingControls.Add(lightingControl);
					PipeServerV2 pipeServerV3;
					pipeServers.Add(pipeServerV3 = new PipeServerV2("IXVEVO.Omen.Background.ModenaLightingBg" + Process.GetCurrentProcess().SessionId, lightingControl.PipeReceiveMsg, null, isNameRandomized: false, 3));
					pipeServerV3.StartServer();
				}
			}
			catch (Exception ex)
			{
				DraxKBLightingHelper.LogError("Initial", ex.Message);
				return false;
			}
			return true;
		}

		public override void UserUnlock()
		{
			// The lock flag is cleared before the UI check, so a later resume event is no longer
			// blocked by it.
			DraxKBLightingHelper.IsUserLock = false;
			// While the OMEN UI runs, unlock leaves the lighting as it is.
			if (OmenSessionHelper.IsOmenUiRunning)
			{
				return;
			}
			if (DeviceModel.ThisDevice == 13)
			{
				// The keyboard is reset before the chassis here; the resume path resets the
				// chassis first.
				DraxKBLightingControl.ResetLighting();
				DraxKBLightingHelper.LogInfo("UserUnlock", "Reset lighting command when omen app is not exist.");
				DraxChassisLightingHelper.ResetLighting();
				return;
			}
			foreach (ILightingControl lightingControl in lightingControls)
			{
				lightingControl.ResetLighting();
			}
		}

		public override void UserLock()
		{
			DraxKBLightingHelper.IsUserLock = true;
			if (DeviceModel.ThisDevice == 13)
			{
				// The audio pulse thread is stopped before the lights go off.
				DraxKBLightingControl.StopAudioPulseThread();
				DraxKBLightingControl.SetLightingOff();
				DraxKBLightingHelper.LogInfo("UserLock", "Lock");
				DraxChassisLightingWmiHelper.CancelLightingTask();
				return;
			}
			foreach (ILightingControl lightingControl in lightingControls)
			{
				lightingControl.CancelLightingTask();
				lightingControl.SetLightingOff();
			}
		}

		public override void UserLogout()
		{
			// Logout only cancels running lighting tasks and does not turn the lights off.
			if (DeviceModel.ThisDevice == 13)
			{
				DraxChassisLightingWmiHelper.CancelLightingTask();
				return;
			}
			foreach (ILightingControl lightingControl in lightingControls)
			{
				lightingControl.CancelLightingTask();
			}
		}

		public override void PowerEvent(object arg)
		{
			PowerEventObject powerEventObject = (PowerEventObject)arg;
			// Only flag values 18 and 32787 are handled; any other value returns at once.
			switch ((int)powerEventObject.Payload.Flags)
			{
			default:
				return;
			// The value 18 path, logged as a resume, resets lighting unless the user is locked or
			// the OMEN UI is running.
			case 18:
				if (DraxKBLightingHelper.IsUserLock || OmenSessionHelper.IsOmenUiRunning)
				{
					return;
				}
				if (DeviceModel.ThisDevice == 13)
				{
					DraxChassisLightingHelper.ResetLighting();
					DraxKBLightingControl.ResetLighting();
					DraxKBLightingHelper.LogInfo("PowerEvent", "Resume and reset lighting command when omen app is not exist");
					return;
				}
				foreach (ILightingControl lightingControl in lightingControls)
				{
					lightingControl.ResetLighting();
				}
				return;
			// Breaks out of the switch into the display-state handling below.
			case 32787:
				break;
			}
			PowerbroadcastSetting powerbroadcastSetting = (PowerbroadcastSetting)powerEventObject.Payload.Object;
			// Only console display-state notifications go on; other power settings are ignored.
			if (powerbroadcastSetting.PowerSetting != OmenCommonConsts.GUID_CONSOLE_DISPLAY_STATE)
			{
				return;
			}
			OmenCommonConsts.MONITOR_STATE _monitorState = (OmenCommonConsts.MONITOR_STATE)powerbroadcastSetting.Data;
			// The work runs on a task that is not awaited, so PowerEvent returns before the
			// lighting changes; the monitor state is captured for the task.
			_ = Task.Run(delegate
			{
				switch (_monitorState)
				{
				case OmenCommonConsts.MONITOR_STATE.OFF:
				// A dimmed display is treated like an off display, and the log says OFF for both.
				case OmenCommonConsts.MONITOR_STATE.DIM:
					if (DeviceModel.ThisDevice == 13)
					{
						DraxKBLightingControl.StopAudioPulseThread();
						DraxKBLightingControl.SetLightingOff();
						DraxChassisLightingWmiHelper.CancelLightingTask();
					}
					else
					{
						foreach (ILightingControl lightingControl2 in lightingControls)
						{
							lightingControl2.CancelLightingTask();
							lightingControl2.SetLightingOff();
						}
					}
					LoggingExtensions.LogInfo(this, "PowerEvent: MONITOR_STATE = OFF");
					break;
				case OmenCommonConsts.MONITOR_STATE.ON:
					if (DeviceModel.ThisDevice == 13)
					{
						DraxChassisLightingHelper.ResetLighting();
						DraxKBLightingControl.ResetLighting();
					}
					else
					{
						foreach (ILightingControl lightingControl in lightingControls)
						{
							lightingControl.ResetLighting();
							// Only the ILightingControl path also calls SetLightingOnForOls after
							// the reset.
							lightingControl.SetLightingOnForOls();
						}
					}
					LoggingExtensions.LogInfo(this, "PowerEvent: MONITOR_STATE = ON");
					break;
				}
			});
		}

		private void InitializeKb()
		{
			// Blocks until the async keyboard initialization finishes, so the reset runs on a
			// ready controller and init exceptions reach Initial's catch.
			DraxKBLightingControl.Initialize().GetAwaiter().GetResult();
			DraxKBLightingControl.ResetLighting();
		}

		public void ReceiveMsg(object msg)
		{
			PerseusRevMsg perseusRevMsg = (PerseusRevMsg)msg;
			// text is null when SendParameter is not a string.
			string text = perseusRevMsg.SendParameter as string;
			switch (perseusRevMsg.FuncType)
			{
			case 0:
				// The parameter is a JSON list of brushes that drives the keyboard audio pulse.
				DraxKBLightingControl.StartAudioPulseThread(JsonConvert.DeserializeObject<System.Collections.Generic.List<System.Windows.Media.SolidColorBrush>>(text));
				break;
			case 1:
				DraxKBLightingControl.StopAudioPulseThread();
				break;
			// Values 10 and 12 only cancel the running chassis lighting task.
			case 10:
			case 12:
				DraxChassisLightingWmiHelper.CancelLightingTask();
				break;
			case 11:
				// The running task is cancelled before the new animation is dispatched, so two
				// chassis animations do not run at once.
				DraxChassisLightingWmiHelper.CancelLightingTask();
				DraxChassisLightingHelper.AnimationLightingTaskDispatcher(JsonConvert.DeserializeObject<ChassisLightingAnimationInfo>(text));
				break;
			case 2:
				// Only the keyboard is reset; FuncType values not listed are ignored.
				DraxKBLightingControl.ResetLighting();
				break;
			}
		}

		public override bool Dispose()
		{
			try
			{
				// Pipes are closed first, so no new message arrives while lighting shuts down.
				foreach (PipeServerV2 pipeServer in pipeServers)
				{
					pipeServer.Dispose();
				}
				pipeServers.Clear();
				pipeServers = null;
				if (DeviceModel.ThisDevice == 13)
				{
					DraxKBLightingControl.StopAudioPulseThread();
					DraxChassisLightingWmiHelper.Dispose();
				}
				else
				{
					foreach (ILightingControl lightingControl in lightingControls)
					{
						lightingControl.Dispose();
					}
				}
			}
			catch (Exception ex)
			{
				// If an exception occurs, the remaining pipes and controls are not disposed, and
				// false is returned.
				DraxKBLightingHelper.LogError("Entry.Dispose()", ex.Message);
				return false;
			}
			return true;
		}

		private void InitializeChassis()
		{
			DraxChassisLightingHelper.Initialize();
			// The chassis is initialized before its first reset, which applies the current
			// settings.
			DraxChassisLightingHelper.ResetLighting();
		}
	}
}
