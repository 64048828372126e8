/*
 * Handles a choice from a rename-input menu. Clicks made during a refresh are ignored. While the
 * OSD is open, the view is redrawn from the applied settings. Otherwise the chosen rename type is
 * stored for one monitor input, saved to the profile and sent to the model.
 */
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.UI.Common.Extensions;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using Prism.Events;
using Prism.Regions;
using System;
using System.Threading.Tasks;
using System.Windows;
using Application = System.Windows.Application;

namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.ViewModels
{
    public partial class AccessoryMonitorSettingControlBaseViewModel : AccessoryMonitorBaseViewModel, INavigationAware
    {
        private async Task HandleItemClick(ComboBoxMenuItem obj)
        {
            // Clicks that arrive while _isRefreshing is set are dropped without saving or applying
            // anything.
            if (_isRefreshing)
                return;

            if (CheckIsOSDOpen())
            {
                // The pick is not applied here; the view is rebuilt from _appliedDataInfo, which
                // puts back the type already in effect.
                RefreshSetting(_appliedDataInfo);
                return;
            }

            var type = obj.MenuData;
            // Enum.Parse is case-sensitive and throws ArgumentException for text that names no
            // RenameInputTypes member.
            var subType = (RenameInputTypes)Enum.Parse(typeof(RenameInputTypes), obj.MenuSelectedItem.MenuData);

            // The outer item's MenuData selects the input; an unknown name hits default and
            // changes nothing.
            switch (type)
            {
                case "USBCVideo":
                    // A write happens only when the type differs, so picking the current type
                    // again causes no save or model call; the profile is saved before the model
                    // call is awaited.
                    if (_appliedDataInfo.USBCVideoType != subType)
                    {
                        _appliedDataInfo.USBCVideoType = subType;
                        SaveDataToProfile(true);
                        await _model!.SetUSBCVideoRenameInput(_appliedDataInfo.USBCVideoType);
                    }
                    break;
                case "DisplayPort":
                    if (_appliedDataInfo.DisplayPortType != subType)
                    {
                        _appliedDataInfo.DisplayPortType = subType;
                        SaveDataToProfile(true);
                        await _model!.SetDisplayPortRenameInput(_appliedDataInfo.DisplayPortType);
                    }
                    break;
                case "HDMI1":
                    if (_appliedDataInfo.HDMI1Type != subType)
                    {
                        _appliedDataInfo.HDMI1Type = subType;
                        SaveDataToProfile(true);
                        await _model!.SetHDMI1RenameInput(_appliedDataInfo.HDMI1Type);
                    }
                    break;
                case "HDMI2":
                    if (_appliedDataInfo.HDMI2Type != subType)
                    {
                        _appliedDataInfo.HDMI2Type = subType;
                        SaveDataToProfile(true);
                        await _model!.SetHDMI2RenameInput(_appliedDataInfo.HDMI2Type);
                    }
                    break;
                default:
                    break;
            }

            // Runs for every click past both early returns, even when nothing changed.
            ShowCommonButton();
        }
    }
}
