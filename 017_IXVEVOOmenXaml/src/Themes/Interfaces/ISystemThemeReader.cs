namespace IXVEVO.Omen.Xaml.Themes.Interfaces
{
    /// <summary>
    /// Reads the theme option that is currently set in the system (os).
    /// </summary>
    internal interface ISystemThemeReader
    {
        SystemThemeOption ReadSystemTheme();
    }
}
