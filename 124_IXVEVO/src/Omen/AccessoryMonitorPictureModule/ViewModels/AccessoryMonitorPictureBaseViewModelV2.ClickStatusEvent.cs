/*
 * Handles a click on one of the monitor picture sliders by copying the displayed value into the
 * applied settings entry selected by _appliedData, then awaiting the matching model setter. The
 * click parameter's string form picks which of brightness, red, green or blue gain is written.
 * Afterwards the shared button state is updated and an analytics event named after the same string
 * is sent.
 */
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using Prism.Ioc;
using System;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.Model.Device;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Features.Services.Profiles.Common;
using IXVEVO.Omen.Core.Model.DataStructure;
using System.Windows;
using Microsoft.CSharp;
using Newtonsoft.Json;

namespace IXVEVO.Omen.AccessoryMonitorPictureModule.ViewModels
{
	public partial class AccessoryMonitorPictureBaseViewModelV2 : AccessoryMonitorBaseViewModel
	{
		protected async void OnClickStatusEvent(object obj)
        {
            // While the on-screen display is open nothing is written; the view is refreshed from
            // the applied data and the method returns before button status and analytics run.
            if (CheckIsOSDOpen())
            {
                RefreshSetting(_appliedData, EnhanceLevel, _appliedSettingsData);
                return;
            }

            // Any other string writes nothing but still falls through to the button update and
            // analytics below.
            switch (obj.ToString())
            {
                case "Brightness":
                    // The comparison only skips a redundant assignment; the model setter is
                    // awaited either way, so an unchanged value is still sent.
                    if (DisplayBrightness != _appliedSettingsData[_appliedData].Brightness)
                    {
                        _appliedSettingsData[_appliedData].Brightness = DisplayBrightness;
                    }
                    await _model.SetDisplayBrightness(_appliedSettingsData, _appliedData);
                    break;
                case "GainR":
                    if (DisplayGainR != _appliedSettingsData[_appliedData].GainR)
                    {
                        _appliedSettingsData[_appliedData].GainR = DisplayGainR;
                    }
                    await _model.SetDisplayGainR(_appliedSettingsData, _appliedData);
                    break;
                case "GainG":
                    if (DisplayGainG != _appliedSettingsData[_appliedData].GainG)
                    {
                        _appliedSettingsData[_appliedData].GainG = DisplayGainG;
                    }
                    await _model.SetDisplayGainG(_appliedSettingsData, _appliedData);
                    break;
                case "GainB":
                    if (DisplayGainB != _appliedSettingsData[_appliedData].GainB)
                    {
                        _appliedSettingsData[_appliedData].GainB = DisplayGainB;
                    }
                    await _model.SetDisplayGainB(_appliedSettingsData, _appliedData);
                    break;
            }
            // Runs only after the awaited write finishes, so button state sees the updated entry.
            SetCommonButtonStatus();
            //Send Analytic
            SendCustomGAEvent(obj.ToString());
        }
	}
}
