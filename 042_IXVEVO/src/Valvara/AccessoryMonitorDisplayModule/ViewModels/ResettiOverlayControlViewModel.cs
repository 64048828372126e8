/*
 * Overlay view model reusing NookOverlayControlViewModel's FPS-counter preview description
 * unchanged.
 */
using IXVEVO.Omen.Core.UI.Common;

namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.ViewModels
{
    public class ResettiOverlayControlViewModel : NookOverlayControlViewModel
    {
    }
}
