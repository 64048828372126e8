/*
 * A high-contrast theme that adds nothing to its base and only forwards the theme source.
 */
using IXVEVO.Omen.Xaml.Themes.Infrastructure.Sources;

namespace IXVEVO.Omen.Xaml.Themes
{
    internal sealed class CustomHighContrastTheme : AbstractHighContrastTheme
    {
        internal CustomHighContrastTheme(AbstractThemeSource themeSource) : base(themeSource)
        { }
    }
}
