/*
 * Reuses Redd's view model with no overrides, so Resetti shows Redd's eight modes, with NEUTRAL
 * instead of STANDARD, and Redd's tables.
 */
using IXVEVO.Omen.AccessoryMonitorPictureModule.Properties;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.AccessoryMonitorPictureModule.ViewModels;
using System.Windows;
using IXVEVO.Omen.Core.UI.Common.Models;

namespace IXVEVO.Omen.AccessoryMonitorPictureModule.ViewModels
{
    public class ResettiPictureControlViewModel : ReddPictureControlViewModel
    {
    }
}
