using IXVEVO.Omen.Xaml.Themes.Infrastructure.Sources;
using IXVEVO.Omen.Xaml.Themes.Interfaces;

namespace IXVEVO.Omen.Xaml.Themes.Infrastructure.ThemeInfos
{
    /// <summary>
    /// Provides the base class for Custom High Contrast theme implementations.
    /// </summary>
    /// <typeparam name="TThemeSource">
    /// The <see cref="AbstractThemeSource"/> type.
    /// </typeparam>
    public sealed class CustomHighContrastThemeInfo<TThemeSource> : AbstractThemeInfo where TThemeSource : AbstractThemeSource, new()
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CustomHighContrastThemeInfo{TThemeSource}" /> class.
        /// </summary>
        /// <param name="fallbackTheme">The <see cref="SystemThemeOption"/> to fallback to if the system theme is set to <see cref="SystemThemeOption.Default"/>.</param>
        /// <param name="name">The theme name.</param>
        public CustomHighContrastThemeInfo(SystemThemeOption fallbackTheme, string name)
        {
            // The fallback option is only stored here; this class does not read it.
            FallbackTheme = fallbackTheme;
            // The name is used as the catalog key, so it must differ from every registered theme
            // name, including the built-in ones, or registration returns false.
            Name = name;
        }

        /// <summary>
        /// Gets the <see cref="SystemThemeOption"/> to fallback to if the system theme is set to <see cref="SystemThemeOption.Default"/>.
        /// </summary>
        public SystemThemeOption FallbackTheme
        {
            get;
        }

        /// <inheritdoc />
        public override string Name
        {
            get;
        }

        /// <summary>
        /// Loads the resource dictionary association with the <see cref="CustomHighContrastThemeInfo{TThemeSource}"/> instance.
        /// </summary>
        /// <remarks>
        /// After this method is called, the <see cref="CustomHighContrastTheme"/> instance can be applied to the <see cref="ThemeResourceDictionary"/>.
        /// </remarks>
        protected sealed override ITheme LoadTheme() => new CustomHighContrastTheme(new TThemeSource());
    }
}
