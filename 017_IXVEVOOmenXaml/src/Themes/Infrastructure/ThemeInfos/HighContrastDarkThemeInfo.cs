using IXVEVO.Omen.Xaml.Themes.Infrastructure.Sources;
using IXVEVO.Omen.Xaml.Themes.Interfaces;

namespace IXVEVO.Omen.Xaml.Themes.Infrastructure.ThemeInfos
{
    internal sealed class HighContrastDarkThemeInfo : AbstractThemeInfo
    {
        private readonly IObservableTheme _observableTheme;

        internal HighContrastDarkThemeInfo(IObservableTheme observableTheme)
        {
            _observableTheme = observableTheme;
        }

        /// <inheritdoc />
        public override string Name => "High Contrast Dark";

        /// <summary>
        /// Loads the resource dictionary association with the <see cref="HighContrastDarkThemeInfo"/> instance.
        /// </summary>
        /// <remarks>
        /// After this method is called, the <see cref="HighContrastDarkTheme"/> instance can be applied to the <see cref="ThemeResourceDictionary"/>.
        /// </remarks>
        protected override ITheme LoadTheme() => new HighContrastDarkTheme(_observableTheme.ApplicationTheme.Name != _observableTheme.SystemTheme.Name ? new HighContrastDarkRuntimeThemeSource() : new SystemThemeSource());
    }
}
