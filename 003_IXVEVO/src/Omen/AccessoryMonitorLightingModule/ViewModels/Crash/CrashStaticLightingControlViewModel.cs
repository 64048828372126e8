/*
 * Gives the Crash monitor its own static-color view-model type, reusing the shared static lighting
 * view model with no added members.
 */
using System.Windows;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.AccessoryMonitorLightingModule.Models;
using Prism.Regions;
using IXVEVO.Omen.AccessoryMonitorLightingModule.Views.Ewok;
using IXVEVO.Omen.Core.UI.Common.Properties;

namespace IXVEVO.Omen.AccessoryMonitorLightingModule.ViewModels.Crash
{
    public class CrashStaticLightingControlViewModel : StaticLightingControlViewModel
    {
        /// <summary>
        /// Passes the region manager straight to the base constructor.
        /// </summary>
        public CrashStaticLightingControlViewModel(IRegionManager regionManager) : base(regionManager) { }
    }
}
