using System.Windows;

namespace IXVEVO.Omen.Xaml.Themes.Infrastructure
{
    /// <summary>
    /// Specifies the resource dictionary that provides theme resources.
    /// </summary>
    public sealed class ThemeResourceDictionary : ResourceDictionary
    {
        /// <summary>
        /// The constructor is internal so outside code cannot create instances; the shared one
        /// comes from the singleton.
        /// </summary>
        internal ThemeResourceDictionary()
        {
        }
    }
}
