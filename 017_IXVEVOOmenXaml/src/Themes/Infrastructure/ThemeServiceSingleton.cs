using IXVEVO.Omen.Xaml.Themes.Interfaces;

namespace IXVEVO.Omen.Xaml.Themes.Infrastructure
{
    /// <summary>
    /// Provides a global thread-safe singleton implementation of <see cref="IThemeService" /> which provides access to theme resources and exposes methods to manipulate themes.
    /// </summary>
    public sealed class ThemeServiceSingleton : AbstractSingleton<ThemeServiceSingleton, IThemeService>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ThemeServiceSingleton"/> class.
        /// </summary>
        public ThemeServiceSingleton() : base(new ThemeService(ObservableThemeSingleton.Instance, ThemeResourceDictionarySingleton.Instance))
        {
        }
    }
}
