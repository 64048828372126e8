/*
 * Enumerations for wallpaper placement and slideshow direction, whose integer values cross the COM
 * wallpaper interface unchanged, plus an off/on switch.
 */
namespace IXVEVO.Omen.DraxSettingModule.Enums
{
    public enum DesktopWallpaperPosition
    {
        Center = 0,
        Tile = 1,
        Stretch = 2,
        Fit = 3,
        Fill = 4,
        Span = 5
    }

    public enum DesktopSlideshowDirection
    {
        Forward = 0,
        Backward = 1
    }

    public enum SwitchEnum
    {
        OFF = 0,
        ON = 1
    }
}
