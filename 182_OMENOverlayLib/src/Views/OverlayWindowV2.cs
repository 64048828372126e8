using IXVEVO.Omen.Core.Utilities;
using OMENOverlayLib.Models;
using OMENOverlayLib.ViewModels;

namespace OMENOverlayLib.Views
{
    /// <summary>
    /// The widget window OverlayWindowManager opens: OverlayWindow with its view model set, and the
    /// theme selector the launcher hands to every widget window.
    /// </summary>
    public class OverlayWindowV2 : OverlayWindow
    {
        public static IThemeSelector ThemeSelector { get; set; }

        public OverlayWindowV2(OverlayWidget plugin) : base(plugin)
        {
            DataContext = new OverlayWindowViewModel();
        }
    }
}
