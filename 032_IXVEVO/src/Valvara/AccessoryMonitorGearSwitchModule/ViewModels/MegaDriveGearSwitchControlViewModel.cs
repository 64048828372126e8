/*
 * Links the gear-switch screen to the monitor model: it reads the switch state into the UI data,
 * shows a notice when the switch is off, writes the UI state back, and swaps inputs unless the OSD
 * is open.
 */
using IXVEVO.Omen.AccessoryMonitorGearSwitchModule.Models;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using Newtonsoft.Json;
using Prism.Events;
using System;
using System.Threading.Tasks;
using System.Windows;

namespace IXVEVO.Omen.AccessoryMonitorGearSwitchModule.ViewModels;

public partial class MegaDriveGearSwitchControlViewModel : BaseMainViewModel
{
	/// <summary>
	/// 讀取顯示器的 Gear Switch 開關狀態並更新畫面
	/// </summary>
	private async Task UpdeateGearSwitchOnOffStatus()
	{
		bool? gearSwitchOnOffStatus = await _model.GetOGSStatus();
		// A null result is logged and treated as off, so the UI falls back to disabled.
		if (gearSwitchOnOffStatus.HasValue)
		{
			GearSwitchUiData.GearSwitchEnabled = gearSwitchOnOffStatus.Value;
		}
		else
		{
			this.LogError(GetType().Name + ", _model.GetOGSStatus() return NULL!");
			GearSwitchUiData.GearSwitchEnabled = false;
		}

		this.LogInfo($"{GetType().Name}, GearSwitchEnabled = {GearSwitchUiData.GearSwitchEnabled}");

		// 關閉時顯示提示
		if (!GearSwitchUiData.GearSwitchEnabled)
		{
			// This method only ever makes the bar visible; it never hides it.
			GearSwitchOffInforBar.InforBarControlVisibility = Visibility.Visible;
		}
	}

	/// <summary>
	/// 切換輸入按鈕
	/// </summary>
	private async Task OnSwitchInputButtonClick()
	{
		// While the OSD is open, the method returns early, so neither the local mode nor the
		// monitor changes.
		if (CheckIsOSDOpen())
		{
			this.LogInfo(GetType().Name + ", OSD is opened.");
			return;
		}

		SwitchInputs();
		// SwitchInputs runs first, so the monitor receives the mode as it stands after that call.
		await _model.SetSwapInput(CurrentModeData.Mode);
	}

	/// <summary>
	/// 將 Gear Switch 開關狀態寫入顯示器
	/// </summary>
	private async Task SetGearSwitchOnOffStatus()
	{
		await _model.SetOGSStatus(GearSwitchUiData.GearSwitchEnabled);
	}
}
