/*
 * Lighting view model for this device, reusing the shared lighting control view model with only a
 * region manager passed on.
 */
using System.Windows;
using System.Windows.Controls;
using IXVEVO.Omen.ArticunoLightingModule.Views.Snowflake.Chassis;
using Prism.Regions;

namespace IXVEVO.Omen.ArticunoLightingModule.ViewModels.Snowflake
{
    public class SnowflakeLightingControlViewModel : ArticunoLightingControlViewModel
    {
        public SnowflakeLightingControlViewModel(IRegionManager regionManager) : base(regionManager)
        {
        }
    }
}
