using IXVEVO.Omen.Xaml.Themes.Interfaces;

namespace IXVEVO.Omen.Xaml.Themes.Infrastructure.ThemeInfos
{
    /// <summary>
    /// The name "Omen" is also what the theme service checks to report a theme as not high
    /// contrast, so renaming it changes that result.
    /// </summary>
    internal sealed class OmenThemeInfo : AbstractThemeInfo
    {
        /// <inheritdoc />
        public override string Name => "Omen";

        /// <summary>
        /// Loads the resource dictionary association with the <see cref="OmenThemeInfo"/> instance.
        /// </summary>
        /// <remarks>
        /// After this method is called, the <see cref="OmenTheme"/> instance can be applied to the <see cref="ThemeResourceDictionary"/>.
        /// </remarks>
        protected override ITheme LoadTheme() => new OmenTheme();
    }
}
