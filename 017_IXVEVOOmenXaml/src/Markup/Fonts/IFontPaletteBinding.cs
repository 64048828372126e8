using System.Windows.Data;

namespace IXVEVO.Omen.Xaml.Markup.Fonts;

/// <summary>
/// Gives the font of the current font palette for a <see cref="FontOption" />, as a value or as a binding that follows palette changes.
/// </summary>
public interface IFontPaletteBinding
{
    Binding GetBinding(FontOption fontOption);

    object GetValue(FontOption fontOption);
}
