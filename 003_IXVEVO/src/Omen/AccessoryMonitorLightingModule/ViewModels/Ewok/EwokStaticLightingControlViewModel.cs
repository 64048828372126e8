/*
 * Gives the Ewok monitor its own static-color view-model type on the shared static lighting view
 * model, with no members beyond the constructor.
 */
using System.Windows;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.AccessoryMonitorLightingModule.Models;
using Prism.Regions;
using IXVEVO.Omen.AccessoryMonitorLightingModule.Views.Ewok;
using IXVEVO.Omen.Core.UI.Common.Properties;

namespace IXVEVO.Omen.AccessoryMonitorLightingModule.ViewModels.Ewok
{
    public class EwokStaticLightingControlViewModel : StaticLightingControlViewModel
    {
        /// <summary>
        /// Hands the region manager to the base constructor unchanged.
        /// </summary>
        public EwokStaticLightingControlViewModel(IRegionManager regionManager) : base(regionManager) { }
    }
}
