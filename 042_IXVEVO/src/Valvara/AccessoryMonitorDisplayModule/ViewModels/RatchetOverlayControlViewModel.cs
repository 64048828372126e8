using IXVEVO.Valvara.AccessoryMonitorDisplayModule.Device;
using IXVEVO.Valvara.AccessoryMonitorDisplayModule.Device.HidInterface;
using IXVEVO.Valvara.Core.UI.Common;
using Prism.Mvvm;

namespace IXVEVO.Valvara.AccessoryMonitorDisplayModule.ViewModels
{
    /// <summary>
    /// Adds no members; the overlay page behaves exactly like the shared base.
    /// </summary>
    public class RatchetOverlayControlViewModel : AccessoryMonitorOverlayControlBaseViewModel
    {
    }
}
