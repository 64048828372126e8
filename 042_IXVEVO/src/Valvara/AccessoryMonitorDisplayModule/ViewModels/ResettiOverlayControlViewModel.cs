using IXVEVO.Valvara.AccessoryMonitorDisplayModule.Device;
using IXVEVO.Valvara.AccessoryMonitorDisplayModule.Device.HidInterface;
using IXVEVO.Valvara.Core.UI.Common;

namespace IXVEVO.Valvara.AccessoryMonitorDisplayModule.ViewModels
{
    /// <summary>
    /// Inherits the Nook overlay page, including its FPS counter drag hint.
    /// </summary>
    public class ResettiOverlayControlViewModel : NookOverlayControlViewModel
    {
    }
}
