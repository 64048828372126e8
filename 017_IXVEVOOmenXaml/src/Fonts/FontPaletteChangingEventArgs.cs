namespace IXVEVO.Omen.Xaml.Fonts
{
    /// <summary>
    /// Raised before the font palette is swapped; <see cref="PreviousFontPalette" /> is still in use.
    /// </summary>
    public sealed class FontPaletteChangingEventArgs : System.EventArgs
    {
        internal FontPaletteChangingEventArgs(IFontPalette currentFontPalette, IFontPalette previousFontPalette)
        {
            CurrentFontPalette = currentFontPalette;
            PreviousFontPalette = previousFontPalette;
        }

        public IFontPalette CurrentFontPalette { get; }

        public IFontPalette PreviousFontPalette { get; }
    }
}
