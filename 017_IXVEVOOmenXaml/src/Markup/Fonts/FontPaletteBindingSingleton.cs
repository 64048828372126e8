using IXVEVO.Omen.Xaml.Observables;

namespace IXVEVO.Omen.Xaml.Markup.Fonts;

public sealed class FontPaletteBindingSingleton : AbstractSingleton<FontPaletteBindingSingleton, IFontPaletteBinding>
{
    public FontPaletteBindingSingleton() : base(new FontPaletteBinding(ObservableFontPaletteSingleton.Instance))
    {
    }
}
