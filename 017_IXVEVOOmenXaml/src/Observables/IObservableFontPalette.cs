using System;
using System.ComponentModel;
using IXVEVO.Omen.Xaml.Fonts;

namespace IXVEVO.Omen.Xaml.Observables
{
    /// <summary>
    /// The font palette of the application culture; reports when the palette is swapped.
    /// </summary>
    public interface IObservableFontPalette : IFontPalette, INotifyPropertyChanged, INotifyPropertyChanging, IDisposable
    {
        event EventHandler<FontPaletteChangedEventArgs> FontPaletteChanged;

        event EventHandler<FontPaletteChangingEventArgs> FontPaletteChanging;
    }
}
