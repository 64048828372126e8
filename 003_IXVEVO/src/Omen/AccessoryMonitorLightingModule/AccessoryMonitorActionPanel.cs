using System.Windows;

namespace IXVEVO.Omen.AccessoryMonitorLightingModule
{
    /// <summary>
    /// The window holding the monitor action buttons, in its plainest form. It stays open when
    /// CommonButtonClick closes the other windows.
    /// </summary>
    public class AccessoryMonitorActionPanel : Window
    {
    }
}
