using System.Windows;
using IXVEVO.Omen.AccessoryMonitorDisplayModule.Models;
using IXVEVO.Omen.AccessoryMonitorDisplayModule.Resources;

namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.ViewModels
{
    /// <summary>
    /// Accessory Monitor overlay control view model class.
    /// </summary>
    public class HypnoOverlayControlViewModel : AccessoryMonitorOverlayControlBaseViewModel
    {
    }
}
