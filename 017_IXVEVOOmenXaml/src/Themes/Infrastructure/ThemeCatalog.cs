/*
 * Holds the registered theme infos keyed by name. They are exposed as an ordered observable list
 * and as a read-only lookup, and both wrap the live collections, so readers see later
 * registrations without copying.
 */
using IXVEVO.Omen.Xaml.Themes.Infrastructure.ThemeInfos;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace IXVEVO.Omen.Xaml.Themes.Infrastructure
{
    internal sealed class ThemeCatalog
    {
        private readonly object _themeLock = new object();

        private ObservableCollection<AbstractThemeInfo> ObservableThemes
        {
            get;
        } = new ObservableCollection<AbstractThemeInfo>();

        private Dictionary<string, AbstractThemeInfo> ThemeLookup
        {
            get;
        } = new Dictionary<string, AbstractThemeInfo>();

        public ThemeCatalog()
        {
            Themes = new ReadOnlyObservableCollection<AbstractThemeInfo>(ObservableThemes);
            RegisteredThemesLookup = new ReadOnlyDictionary<string, AbstractThemeInfo>(ThemeLookup);
        }

        internal ReadOnlyDictionary<string, AbstractThemeInfo> RegisteredThemesLookup
        {
            get;
        }

        internal ReadOnlyObservableCollection<AbstractThemeInfo> Themes
        {
            get;
        }

        /// <summary>
        /// Returns false and changes nothing when a theme with the same name, compared
        /// case-sensitively, is already present, so the first registration under a name wins. The
        /// outer check skips locking for known names, and the inner check under the lock keeps two
        /// simultaneous adds of one name from both succeeding.
        /// </summary>
        internal bool TryAdd(AbstractThemeInfo themeInfo)
        {
            if (!ThemeLookup.ContainsKey(themeInfo.Name))
            {
                lock (_themeLock)
                {
                    if (!ThemeLookup.ContainsKey(themeInfo.Name))
                    {
                        ObservableThemes.Add(themeInfo);
                        ThemeLookup.Add(themeInfo.Name, themeInfo);
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// On a miss it returns false and sets theme to null.
        /// </summary>
        internal bool TryFind(string themeName, out AbstractThemeInfo? theme) => ThemeLookup.TryGetValue(themeName, out theme);
    }
}
