using System.Globalization;

namespace IXVEVO.Omen.Xaml.Localization
{
    public sealed class ApplicationCultureChangedEventArgs : System.EventArgs
    {
        internal ApplicationCultureChangedEventArgs(CultureInfo currentCulture, CultureInfo previousCulture)
        {
            CurrentCulture = currentCulture;
            PreviousCulture = previousCulture;
        }

        public CultureInfo CurrentCulture { get; }

        public CultureInfo PreviousCulture { get; }
    }
}
