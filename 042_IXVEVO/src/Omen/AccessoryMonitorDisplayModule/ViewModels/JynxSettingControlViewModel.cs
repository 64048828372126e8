/*
 * Declares a settings view model for this device that adds no members of its own, so all of its
 * behavior comes from AccessoryMonitorSettingControlBaseViewModel.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Extensions;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryDisplay;
using IXVEVO.Omen.Core.Model.Device.Models;

namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.ViewModels
{
    public class JynxSettingControlViewModel : AccessoryMonitorSettingControlBaseViewModel
    {
    }
}
