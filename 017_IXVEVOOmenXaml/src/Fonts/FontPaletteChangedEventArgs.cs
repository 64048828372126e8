namespace IXVEVO.Omen.Xaml.Fonts
{
    /// <summary>
    /// Raised after the font palette was swapped.
    /// </summary>
    public sealed class FontPaletteChangedEventArgs : System.EventArgs
    {
        internal FontPaletteChangedEventArgs(IFontPalette currentFontPalette, IFontPalette previousFontPalette)
        {
            CurrentFontPalette = currentFontPalette;
            PreviousFontPalette = previousFontPalette;
        }

        public IFontPalette CurrentFontPalette { get; }

        public IFontPalette PreviousFontPalette { get; }
    }
}
