namespace IXVEVO.Omen.Xaml.Themes.Interfaces
{
    /// <summary>
    /// The theme options the system (os) can report.
    /// </summary>
    public enum SystemThemeOption
    {
        Default,
        HighContrastDark,
        HighContrastLight
    }
}
