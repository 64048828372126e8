namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.ViewModels
{
    /// <summary>
    /// Accessory Monitor overlay control view model class.
    /// </summary>
    public class IsabelleOverlayControlViewModel : NookOverlayControlViewModel
    {
    }
}
