/*
 * Keeps the application's font palette in step with its culture and raises notifications when the
 * palette is swapped. The constructor chooses a palette for the current culture and subscribes to
 * culture changes; Dispose removes that subscription. Each culture change sets FontPalette, whose
 * SetProperty override raises FontPaletteChanging, property-change notifications and
 * FontPaletteChanged in that order. All public font properties read through the current palette.
 */
using System;
using System.Windows.Media;
using IXVEVO.Omen.Xaml.Fonts;
using IXVEVO.Omen.Xaml.Localization;

namespace IXVEVO.Omen.Xaml.Observables.Internal
{
    internal sealed class ObservableFontPalette : ObservableObject, IObservableFontPalette
    {
        private readonly IObservableCulture _observableCulture;
        private IFontPalette _fontPalette;

        internal ObservableFontPalette(IObservableCulture observableCulture)
        {
            _observableCulture = observableCulture;
            // Writing the field directly means no change events are raised during construction.
            _fontPalette = GetFontPaletteFromCulture(_observableCulture.ApplicationCulture);
            observableCulture.ApplicationCultureChanged += OnApplicationCultureChanged;
        }

        public event EventHandler<FontPaletteChangedEventArgs> FontPaletteChanged;
        public event EventHandler<FontPaletteChangingEventArgs> FontPaletteChanging;

        public string Name => FontPalette.Name;

        public FontFamily Primary => FontPalette.Primary;

        public FontFamily PrimaryBold => FontPalette.PrimaryBold;
        public FontFamily PrimaryBoldItalic => FontPalette.PrimaryBoldItalic;

        public FontFamily PrimaryHeavy => FontPalette.PrimaryHeavy;

        public FontFamily PrimaryItalic => FontPalette.PrimaryItalic;

        public FontFamily PrimaryLight => FontPalette.PrimaryLight;

        public FontFamily PrimaryLightItalic => FontPalette.PrimaryLightItalic;

        public FontFamily PrimaryMedium => FontPalette.PrimaryMedium;

        public FontFamily PrimaryMediumItalic => FontPalette.PrimaryMediumItalic;

        public FontFamily Secondary => FontPalette.Secondary;

        /// <summary>
        /// Every public font property forwards to this value, so replacing it swaps all fonts at
        /// once.
        /// </summary>
        internal IFontPalette FontPalette
        {
            get => _fontPalette;
            set => SetProperty(ref _fontPalette, value, null);
        }

        public void Dispose() => _observableCulture.ApplicationCultureChanged -= OnApplicationCultureChanged;

        protected override void OnPropertyChanged(string propertyName = null)
        {
            // A palette swap affects every forwarding property, so it is reported with the shared
            // empty-name arguments rather than one name.
            if (nameof(FontPalette).Equals(propertyName))
            {
                OnPropertyChanged(EmptyPropertyChangedEventArgs);
            }
            else
            {
                base.OnPropertyChanged(propertyName);
            }
        }

        protected override bool SetProperty<TValue>(ref TValue field, TValue value, string propertyName = null)
        {
            // Taken only when both old and new values are palettes; a null on either side falls
            // through to the base behaviour without the palette events.
            if (field is IFontPalette fieldFontPalette && value is IFontPalette valueFontPalette)
            {
                // Returning false here suppresses every notification.
                if (fieldFontPalette.Equals(valueFontPalette))
                {
                    return false;
                }

                FontPaletteChanging?.Invoke(this, new FontPaletteChangingEventArgs(valueFontPalette, fieldFontPalette));
                OnPropertyChanging(propertyName);
                field = value;
                OnPropertyChanged(propertyName);
                // fieldFontPalette was captured before assignment, so it still holds the old
                // palette here.
                FontPaletteChanged?.Invoke(this, new FontPaletteChangedEventArgs(valueFontPalette, fieldFontPalette));
                return true;
            }

            return base.SetProperty(ref field, value, propertyName);
        }

        /// <summary>
        /// The names must match exactly: "zh-CN" gets YaHei, while "zh-HK" or "en-US" gets Gotham.
        /// </summary>
        private static IFontPalette GetFontPaletteFromCulture(System.Globalization.CultureInfo cultureInfo) =>
            cultureInfo.Name.Equals("zh-CN") || cultureInfo.Name.Equals("zh-TW")
                ? FontPaletteSingleton.YaHeiFontPalette
                : FontPaletteSingleton.GothamFontPalette;

        /// <summary>
        /// Moving from zh-CN to zh-TW yields the same YaHei palette, so the equality check raises
        /// nothing.
        /// </summary>
        private void OnApplicationCultureChanged(object sender, ApplicationCultureChangedEventArgs cultureChangedEventArgs) => FontPalette = GetFontPaletteFromCulture(cultureChangedEventArgs.CurrentCulture);
    }
}
