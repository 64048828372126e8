/*
 * Adapts the keyboard lighting controller to per-key RGB notebook models. The constructor switches
 * storage to a profile named after the current device type. Initialize picks candidate ids, a
 * vendor id, an interface match string and a shared-config lighting type from that device type. It
 * tries each id in turn until one opens, then wires up button reports, profile changes and the
 * Light Studio and Windows lighting helpers. SetLightingOff writes a dark static frame unless
 * shared lighting control owns the keyboard; all other behavior comes from the base class.
 */
namespace IXVEVO.Omen.Background.DraxLightingBg.Starmade
{
	using IXVEVO.Omen.Core.Common;
	using IXVEVO.Omen.Core.Common.Extensions;
	using IXVEVO.Omen.Core.Common.LightStudio;
	using IXVEVO.Omen.Core.Common.Storage;
	using IXVEVO.Omen.Core.Common.WindowsLighting;

	using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common;
	using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.Consts;
	using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.DataStructure;
	using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums;
	using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums.Lighting;
	using IXVEVO.Omen.Core.Model.DataStructure;
	using IXVEVO.Omen.Core.Model.DataStructure.Modules.RgbKbLighting.Structs;
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Threading.Tasks;

	using Newtonsoft.Json;
	using IXVEVO.Omen.Core.Model.Device.Models;
	using DeviceEnums = IXVEVO.Omen.Core.Model.Device.Models.DeviceEnums;
	using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
	using Ixvevo.Bridge.Client.SDKs.McuSDK2;

	public class NbPerKeyRgbLightingControl : StarmadeKbLightingControl
	{
		public NbPerKeyRgbLightingControl()
			: base()
		{
			// Replaces the storage the base field initializer created, so profile values are kept
			// separately for each device type, named after the device type enum.
			this.storage = ProfileFactory.CreateProfileStorage($"NbPerKeyRgbLighting_{(DeviceEnums.DeviceType)DeviceModel.ThisDevice}");
		}

		/// <summary>
		/// async void: callers cannot await it, so handleIndex can still be 0 for calls made right
		/// after; failures are only logged.
		/// </summary>
		public override async void Initialize()
		{
			// try to open device
			try
			{
				// Ids are tried in list order; models with two entries fall back to the second
				// when the first does not open.
				var handleIndexs = new List<int>();
				int vid = 0x461;
				var compareString = "mi_02";
				// Default lighting type; the default branch and the CYBUG_100/QUAKER_SG branch
				// leave it unchanged, so those use this name.
				var lightingType = "RalphPerKeyRGB";
				switch ((DeviceEnums.DeviceType)DeviceModel.ThisDevice)
				{
					case DeviceEnums.DeviceType.Cybug:
						handleIndexs.Add(0x4E9A);
						lightingType = "CybugPerKeyRGB";
						break;
					case DeviceEnums.DeviceType.Ralph:
						handleIndexs.Add(0x4E9B);
						lightingType = "RalphPerKeyRGB";
						break;
					case DeviceEnums.DeviceType.Hendricks:
						handleIndexs.Add(0x4F03);
						lightingType = "HendricksPerKeyRGB";
						break;
					case DeviceEnums.DeviceType.Modena:
						handleIndexs.Add(0x2238);
						vid = 0x1FC9;
						lightingType = "ModenaPerKeyRGB";
						break;
					case DeviceEnums.DeviceType.Brunobear:
						handleIndexs.Add(0x4F11);
						handleIndexs.Add(0x4F1E);
						lightingType = "BrunobearPerKeyRGB";
						break;
					case DeviceEnums.DeviceType.Quaker:
						handleIndexs.Add(0x4F11);
						handleIndexs.Add(0x4F1E);
						lightingType = "QuakerPerKeyRGB";
						break;
					case DeviceEnums.DeviceType.Voco:
						// Voco replaces the default animation list loaded by the base constructor
						// with its own embedded JSON before the device is opened.
						using (var stream = CommonDataStructureHelper.GetAJsonStreamFromCommonDataStructure("IXVEVO.Omen.Core.Model.DataStructure.Modules.RgbKbLighting.JSON.KbAnimationDefaultSetting_Voco.json"))
						{
							string reader = new StreamReader(stream).ReadToEnd();
							this.defaultAniEffectInfos = JsonConvert.DeserializeObject<List<KbLightingAniEffectInfoInt>>(reader);
						}

						handleIndexs.Add(0x1A32);
						vid = 0xD62;
						compareString = "mi_03";
						lightingType = "VocoPerKeyRGB";
						break;
					case DeviceEnums.DeviceType.CYBUG_100:
					case DeviceEnums.DeviceType.QUAKER_SG:
						// These two models load the same Voco defaults and set a Voco-style vendor
						// id and match string, but keep the default lighting type.
						using (var stream = CommonDataStructureHelper.GetAJsonStreamFromCommonDataStructure("IXVEVO.Omen.Core.Model.DataStructure.Modules.RgbKbLighting.JSON.KbAnimationDefaultSetting_Voco.json"))
						{
							string reader = new StreamReader(stream).ReadToEnd();
							this.defaultAniEffectInfos = JsonConvert.DeserializeObject<List<KbLightingAniEffectInfoInt>>(reader);
						}

						handleIndexs.Add(0x54BF);
						vid = 0xD62;
						compareString = "mi_03";
						break;
					// Unlisted device types add no ids, so no open is attempted and handleIndex
					// stays 0, yet both helpers are still created.
					default:
						break;
				}

				foreach (var handleIndex in handleIndexs)
				{
					// Each attempt overwrites handleIndex, so after a full failed pass it holds
					// the last attempt's result.
					this.handleIndex = await McuGeneralHelper.OpenDevice(handleIndex, vid, compareString, string.Empty);
					if (this.handleIndex > 0)
					{
						break;
					}
				}

				// Callbacks are registered only for an opened device, so button reports and
				// profile changes are never wired to an unopened handle.
				if (this.handleIndex > 0)
				{
					HardwareEventHelper.AddReportCallback(this.handleIndex, ReportType.ButtonPressed, this.AutoReportCallback);
					ProfileManager.Instance.SubscribeProfileChanged(this.OnProfileChanged);
				}

				// Both shared-config helpers are created whether or not a device opened; their
				// change notifications go to the base SharedConfigsChangedHandler.
				this._lightStudioHelper = string.IsNullOrEmpty(lightingType)
					? null
					: new LightStudioHelper(lightingType, this.SharedConfigsChangedHandler);
				this._windowsLightingHelper = string.IsNullOrEmpty(lightingType)
					? null
					: new WindowsLightingHelper(lightingType, this.SharedConfigsChangedHandler);
			}
			catch (Exception exception)
			{
				// An exception here, including one while loading the Voco JSON, leaves the helpers
				// unset.
				this.LogError($"NbPerKeyRgbLightingControl (OpenHandler): {exception.Message}");
				VSAppCenterLogger.Instance.SendEvent("RpcCallEvent", $"NbPerKeyRgbLightingControl (OpenHandler): {exception.Message}");
			}
		}

		/// <summary>
		/// Blocks the caller until the frame is sent, since the async work runs on the thread pool
		/// and is waited on.
		/// </summary>
		public override void SetLightingOff()
		{
			Task.Run(async () =>
			{
				// While Light Studio or Windows lighting control owns the keyboard, nothing is
				// written.
				if ((this._lightStudioHelper != null && this._lightStudioHelper.IsLightStudioItem) ||
					(this._windowsLightingHelper != null && this._windowsLightingHelper.IsWindowsLightingControlEnabled))
				{
					return;
				}

				// 144-byte channel arrays start zeroed, so the frame is all dark.
				byte[] red = new byte[144];
				byte[] green = new byte[144];
				byte[] blue = new byte[144];
				// On Hendricks the blue channel is 1 in every slot instead of 0.
				if (DeviceModel.ThisDevice == (int)DeviceEnums.DeviceType.Hendricks)
				{
					blue = Enumerable.Repeat((byte)0x1, 144).ToArray();
				}

				await McuGeneralHelper.SetKeyboardStaticLighting(this.handleIndex, red, green, blue);
			}).Wait();
		}
	}
}
