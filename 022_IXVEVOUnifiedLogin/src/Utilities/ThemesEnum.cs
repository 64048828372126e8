namespace IXVEVO.UnifiedLogin.Utilities
{
    public enum ThemesEnum
    {
        DefaultTheme = 0,
        HighContrastDarkTheme,
        HighContrastLightTheme
    }
}
