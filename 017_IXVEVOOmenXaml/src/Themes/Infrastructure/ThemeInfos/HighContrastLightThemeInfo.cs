using IXVEVO.Omen.Xaml.Themes.Infrastructure.Sources;
using IXVEVO.Omen.Xaml.Themes.Interfaces;

namespace IXVEVO.Omen.Xaml.Themes.Infrastructure.ThemeInfos
{
    internal sealed class HighContrastLightThemeInfo : AbstractThemeInfo
    {
        private readonly IObservableTheme _observableTheme;

        internal HighContrastLightThemeInfo(IObservableTheme observableTheme)
        {
            _observableTheme = observableTheme;
        }

        /// <inheritdoc />
        public override string Name => "High Contrast Light";

        /// <summary>
        /// Loads the resource dictionary association with the <see cref="HighContrastLightThemeInfo"/> instance.
        /// </summary>
        /// <remarks>
        /// After this method is called, the <see cref="HighContrastLightTheme"/> instance can be applied to the <see cref="ThemeResourceDictionary"/>.
        /// </remarks>
        protected override ITheme LoadTheme() => new HighContrastLightTheme(_observableTheme.ApplicationTheme.Name != _observableTheme.SystemTheme.Name ? new HighContrastLightRuntimeThemeSource() : new SystemThemeSource());
    }
}
