using IXVEVO.Omen.Xaml.Themes.Interfaces;

namespace IXVEVO.Omen.Xaml.Themes.Infrastructure.ThemeInfos
{
    /// <summary>
    /// Provides the base class for theme info instances.
    /// </summary>
    public abstract class AbstractThemeInfo
    {
        /// <summary>
        /// Gets the name of the <see cref="AbstractThemeInfo"/> instance.
        /// </summary>
        public abstract string Name { get; }

        /// <summary>
        /// Loads the resource dictionary association with the <see cref="AbstractThemeInfo"/> instance.
        /// </summary>
        /// <remarks>
        /// After this method is called, the <see cref="ITheme"/> instance can be applied to the <see cref="ThemeResourceDictionary"/>.
        /// </remarks>
        protected abstract ITheme LoadTheme();

        /// <summary>
        /// The constructor is private protected, so only types in this assembly can derive from it;
        /// outside callers use the sealed custom theme type.
        /// </summary>
        private protected AbstractThemeInfo()
        {
        }

        /// <summary>
        /// Returns <see cref="Name"/>.
        /// </summary>
        public sealed override string ToString() => Name;

        /// <summary>
        /// Lets the theme service load a theme without making LoadTheme public.
        /// </summary>
        internal ITheme LoadThemeInternal() => LoadTheme();
    }
}
