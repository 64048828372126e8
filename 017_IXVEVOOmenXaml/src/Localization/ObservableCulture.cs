using System;
using System.Globalization;
using IXVEVO.Omen.Xaml.Observables;

namespace IXVEVO.Omen.Xaml.Localization
{
    internal sealed class ObservableCulture : ObservableObject, IObservableCulture
    {
        private CultureInfo _applicationCulture = CultureInfo.CurrentUICulture;

        public event EventHandler<ApplicationCultureChangedEventArgs> ApplicationCultureChanged;

        public CultureInfo ApplicationCulture
        {
            get => _applicationCulture;
            internal set
            {
                CultureInfo previousCulture = _applicationCulture;
                if (SetProperty(ref _applicationCulture, value))
                {
                    ApplicationCultureChanged?.Invoke(this, new ApplicationCultureChangedEventArgs(_applicationCulture, previousCulture));
                }
            }
        }
    }
}
