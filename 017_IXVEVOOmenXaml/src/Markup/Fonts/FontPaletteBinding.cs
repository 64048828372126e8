using System.Windows.Data;
using IXVEVO.Omen.Xaml.Fonts;
using IXVEVO.Omen.Xaml.Observables;

namespace IXVEVO.Omen.Xaml.Markup.Fonts;

internal sealed class FontPaletteBinding : IFontPaletteBinding
{
    private readonly IObservableFontPalette _observableFontPalette;

    internal FontPaletteBinding(IObservableFontPalette observableFontPalette) => _observableFontPalette = observableFontPalette;

    // Each option has a palette property of the same name, so the option names the binding path.
    public Binding GetBinding(FontOption fontOption) => new Binding(fontOption.ToString()) { Source = _observableFontPalette, Mode = BindingMode.OneWay };

    public object GetValue(FontOption fontOption) => fontOption switch
    {
        FontOption.PrimaryBold => _observableFontPalette.PrimaryBold,
        FontOption.PrimaryBoldItalic => _observableFontPalette.PrimaryBoldItalic,
        FontOption.PrimaryHeavy => _observableFontPalette.PrimaryHeavy,
        FontOption.PrimaryItalic => _observableFontPalette.PrimaryItalic,
        FontOption.PrimaryLight => _observableFontPalette.PrimaryLight,
        FontOption.PrimaryLightItalic => _observableFontPalette.PrimaryLightItalic,
        FontOption.PrimaryMedium => _observableFontPalette.PrimaryMedium,
        FontOption.PrimaryMediumItalic => _observableFontPalette.PrimaryMediumItalic,
        FontOption.Secondary => _observableFontPalette.Secondary,
        _ => _observableFontPalette.Primary
    };
}
