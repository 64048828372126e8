using System.Windows;
using IXVEVO.Omen.AccessoryMonitorDisplayModule.Models;

namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.ViewModels
{
    /// <summary>
    /// Accessory Monitor overlay control view model class.
    /// </summary>
    public class CrashOverlayControlViewModel : AccessoryMonitorOverlayControlBaseViewModel
    {
    }
}
