/*
 * Gives the Nook monitor a picture-control view model with no members of its own, so it uses
 * Redd's eight-mode menu, including NEUTRAL, and Redd's tables.
 */
using IXVEVO.Omen.AccessoryMonitorPictureModule.Properties;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using Prism.Commands;
using Prism.Events;
using System.Windows;

namespace IXVEVO.Omen.AccessoryMonitorPictureModule.ViewModels
{
    public class NookPictureControlViewModel : ReddPictureControlViewModel
    {
    }
}
