/*
 * Adds theme files by path and applies the CurrentTheme ThemesEnum value.
 */
using IXVEVO.Omen.Core.Utilities.Enums;

namespace IXVEVO.Omen.Core.Utilities
{
    public interface IThemeSelector
    {
        ThemesEnum CurrentTheme { get; }

        bool AddTheme(string themePath);

        void ApplyTheme();
    }
}
