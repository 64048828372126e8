/*
 * Gives the Crash monitor its own animation view-model type that inherits all behavior of the Mew
 * animation view model and adds no members.
 */
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;
using HP1 = IXVEVO.Omen.AccessoryMonitorLightingModule.Properties;
using IXVEVO.Omen.AccessoryMonitorLightingModule.ViewModels.Mew;
using Prism.Regions;
using IXVEVO.Omen.AccessoryMonitorLightingModule.Models;
using IXVEVO.Omen.Core.UI.Common;
using Prism.Commands;
using System.Security.Principal;
using IXVEVO.Omen.Core.Model.Device;
using IXVEVO.Omen.Core.Model.DataStructure;
using System.Windows;
using IXVEVO.Omen.Core.Common;

namespace IXVEVO.Omen.AccessoryMonitorLightingModule.ViewModels.Crash
{
    public class CrashAnimationLightingControlViewModel : MewAnimationLightingControlViewModel
    {
        /// <summary>
        /// Parameterless, unlike the Crash static view model, whose constructor needs an
        /// IRegionManager.
        /// </summary>
        public CrashAnimationLightingControlViewModel() { }
    }
}
