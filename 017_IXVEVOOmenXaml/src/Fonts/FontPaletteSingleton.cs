namespace IXVEVO.Omen.Xaml.Fonts
{
    /// <summary>
    /// The shared font palettes; fonts that are not installed fall back to the WPF default font.
    /// </summary>
    internal static class FontPaletteSingleton
    {
        internal static IFontPalette GothamFontPalette { get; } = new FontPalette("Gotham",
            "Gotham Book", "Gotham Bold", "Gotham Bold Italic", "Gotham Black", "Gotham Book Italic",
            "Gotham Light", "Gotham Light Italic", "Gotham Medium", "Gotham Medium Italic", "Segoe UI");

        internal static IFontPalette YaHeiFontPalette { get; } = new FontPalette("Microsoft YaHei",
            "Microsoft YaHei", "Microsoft YaHei", "Microsoft YaHei", "Microsoft YaHei", "Microsoft YaHei",
            "Microsoft YaHei Light", "Microsoft YaHei Light", "Microsoft YaHei", "Microsoft YaHei", "Microsoft YaHei UI");
    }
}
