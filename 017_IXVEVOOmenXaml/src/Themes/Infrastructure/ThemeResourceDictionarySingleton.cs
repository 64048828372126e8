namespace IXVEVO.Omen.Xaml.Themes.Infrastructure
{
    /// <summary>
    /// Specifies the singleton resource dictionary that provides theme resources.
    /// </summary>
    internal sealed class ThemeResourceDictionarySingleton : AbstractSingleton<ThemeResourceDictionarySingleton, ThemeResourceDictionary>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ThemeResourceDictionarySingleton"/> class.
        /// </summary>
        public ThemeResourceDictionarySingleton() : base(new ThemeResourceDictionary())
        {
        }
    }
}
