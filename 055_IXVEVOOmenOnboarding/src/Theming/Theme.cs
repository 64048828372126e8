/*
 * Lists the available themes; with implicit numbering, DefaultTheme is zero and so the default
 * value.
 */
namespace IXVEVO.Omen.Onboarding.Theming
{
    public enum Theme
    {
        DefaultTheme,
        HighContrastDarkTheme,
        HighContrastLightTheme,
    }
}
