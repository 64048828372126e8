/*
 * Writes a DisplayDataInfo to a Rath monitor as a series of MonitorVCPConfiguration.SetVCPValue
 * calls, each followed by a delay. VCP code 244 carries several settings, told apart by value
 * ranges: FPS counter status raw, location plus 512, crosshair status plus 2560, color index plus
 * 2816 and style bits plus 4352. Response time, brightness, contrast and adaptive sync use codes
 * 235, 16, 18 and 236. DefaultDisplayInfo supplies values when storage holds none.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Media;
using IXVEVO.Omen.Core.Common.Monitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;

namespace IXVEVO.Omen.Background.RathBg;

public class RathDisplayControlHelper
{
	public static DisplayDataInfo DefaultDisplayInfo = new DisplayDataInfo
	{
		FpsCounterStatus = OnOffSwitch.Off,
		CrosshairOverlayStatus = OnOffSwitch.Off,
		AdaptiveSyncStatus = OnOffSwitch.On,
		FpsCounterLocation = FPSCounterLocation.TopLeft,
		ResponseTime = ResponseTime.Lv01,
		CrosshairColor = new Color
		{
			A = byte.MaxValue,
			R = byte.MaxValue,
			G = byte.MaxValue,
			B = byte.MaxValue
		},
		CrosshairStyleTable = new Dictionary<CrosshairStyle, bool>
		{
			{
				CrosshairStyle.Ring,
				true
			},
			{
				CrosshairStyle.Dot,
				true
			},
			{
				CrosshairStyle.Outline,
				true
			},
			{
				CrosshairStyle.Center,
				false
			}
		},
		Position_X = 890,
		Position_Y = 470,
		DisplayBrightness = 80,
		DisplayContrast = 80
	};

	/// <summary>
	/// Both overlays are switched off before color, style and location are written. Each is
	/// switched back on only when dataInfo asks for it. Adaptive sync comes last, with the longest
	/// wait.
	/// </summary>
	public static async Task SetDisplayDataInfo(DisplayDataInfo dataInfo, nint handle)
	{
		await SetFPSCounterStatus(OnOffSwitch.Off, handle);
		await SetCrosshairStatus(OnOffSwitch.Off, handle);
		await SetCrosshairColor(dataInfo.CrosshairColor, handle);
		await SetCrosshairStyle(dataInfo.CrosshairStyleTable, handle);
		await SetFPSCounterLocation(dataInfo.FpsCounterLocation, handle);
		if (dataInfo.FpsCounterStatus == OnOffSwitch.On) await SetFPSCounterStatus(OnOffSwitch.On, handle);

		if (dataInfo.CrosshairOverlayStatus == OnOffSwitch.On) await SetCrosshairStatus(OnOffSwitch.On, handle);

		await SetResponseTime(dataInfo.ResponseTime, handle);
		await SetDisplayBrightness(dataInfo.DisplayBrightness, handle);
		await SetDisplayContrast(dataInfo.DisplayContrast, handle);
		await SetAdaptiveSyncStatus(dataInfo.AdaptiveSyncStatus, handle);
	}

	private static async Task SetFPSCounterStatus(OnOffSwitch status, nint handle)
	{
		MonitorVCPConfiguration.SetVCPValue(handle, 244u, (uint)status);
		await Task.Delay(80);
	}

	private static async Task SetFPSCounterLocation(FPSCounterLocation location, nint handle)
	{
		// Example: an enum value of 4 gives index 3, then position 3/2 + 3%2 = 1 + 1 = 2, so 514
		// is written.
		var index = (int)location - 1;
		var position = (uint)index / 2u + (uint)index % 2u;
		var value = position + 512u;
		MonitorVCPConfiguration.SetVCPValue(handle, 244u, value);
		await Task.Delay(80);
	}

	private static async Task SetCrosshairStatus(OnOffSwitch status, nint handle)
	{
		// For example, a status numeric value of 1 is sent as 2561.
		MonitorVCPConfiguration.SetVCPValue(handle, 244u, (uint)status + 2560u);
		await Task.Delay(80);
	}

	private static async Task SetCrosshairColor(Color color, nint handle)
	{
		// The color's ToString form is looked up in the Rath color list, and its index is offset
		// by 2816. An unmatched color gives -1, so 2815 is written.
		var value = (uint)(AccessoryMonitorDefaultConfigHelper.CrosshairColorList(DisplayProductEnum.Rath)
			.FindIndex((string str) => str == color.ToString()) + RathBackgroundConst.CrosshairColor_Offset);
		MonitorVCPConfiguration.SetVCPValue(handle, 244u, value);
		await Task.Delay(80);
	}

	private static async Task SetCrosshairStyle(Dictionary<CrosshairStyle, bool> styleTable, nint handle)
	{
		var styleCode = GetStyleCode(styleTable);
		MonitorVCPConfiguration.SetVCPValue(handle, 244u, styleCode + 4352u);
		await Task.Delay(80);
	}

	/// <summary>
	/// Builds a bitmask where Ring is bit 0, Dot bit 1, Outline bit 2 and Center bit 3, setting a
	/// bit for each true entry. The default table gives 0b0111 = 7, written as 4359.
	/// </summary>
	protected static uint GetStyleCode(Dictionary<CrosshairStyle, bool> styleTable)
	{
		uint code = 0u;
		var bit = 0;
		foreach (var item in styleTable)
		{
			switch (item.Key)
			{
				case CrosshairStyle.Ring:
					bit = 0;
					break;
				case CrosshairStyle.Dot:
					bit = 1;
					break;
				case CrosshairStyle.Outline:
					bit = 2;
					break;
				case CrosshairStyle.Center:
					bit = 3;
					break;
			}

			if (item.Value) code |= 1u << bit;
		}

		return code;
	}

	private static async Task SetResponseTime(ResponseTime responseTime, nint handle)
	{
		// The enum value is shifted up by one, so a response time of 0 is sent as 1.
		MonitorVCPConfiguration.SetVCPValue(handle, 235u, (uint)responseTime + 1u);
		await Task.Delay(80);
	}

	private static async Task SetDisplayBrightness(int brightness, nint handle)
	{
		MonitorVCPConfiguration.SetVCPValue(handle, 16u, (uint)brightness);
		await Task.Delay(80);
	}

	private static async Task SetDisplayContrast(int contrast, nint handle)
	{
		MonitorVCPConfiguration.SetVCPValue(handle, 18u, (uint)contrast);
		await Task.Delay(80);
	}

	private static async Task SetAdaptiveSyncStatus(OnOffSwitch status, nint handle)
	{
		MonitorVCPConfiguration.SetVCPValue(handle, 236u, (uint)status);
		// Waits 3500 ms (AdaptiveSyncDelayTime) instead of the 80 ms used after the other writes.
		await Task.Delay(RathBackgroundConst.AdaptiveSyncDelayTime);
	}
}
