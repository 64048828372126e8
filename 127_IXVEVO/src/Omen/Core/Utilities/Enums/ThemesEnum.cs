/*
 * Theme choices; the two implicit members fall at 1 and 2.
 */
namespace IXVEVO.Omen.Core.Utilities.Enums
{
    public enum ThemesEnum
    {
        DefaultTheme = 0,
        HighContrastDarkTheme,
        HighContrastLightTheme,
        DefaultLight = 3,
    }
}
