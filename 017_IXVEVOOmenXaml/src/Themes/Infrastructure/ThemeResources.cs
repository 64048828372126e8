using IXVEVO.Omen.Xaml.Exceptions;
using System.Windows;

namespace IXVEVO.Omen.Xaml.Themes.Infrastructure
{
    /// <summary>
    /// Specifies the resource dictionary that provides theme resources.
    /// </summary>
    public sealed class ThemeResources : ResourceDictionary
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ThemeResources"/> class.
        /// </summary>
        public ThemeResources() : this(ThemeResourceDictionarySingleton.Instance)
        {

        }

        internal ThemeResources(ThemeResourceDictionary themeResourceDictionary)
        {
            ArgumentNullExceptionExtensions.ThrowIfNull(themeResourceDictionary, nameof(themeResourceDictionary));
            // The shared dictionary is merged rather than copied, so every ThemeResources instance
            // reflects theme changes applied to it. A null argument throws before merging.
            MergedDictionaries.Add(themeResourceDictionary);
        }
    }
}
