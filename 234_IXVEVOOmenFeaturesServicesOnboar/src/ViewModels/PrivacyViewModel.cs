/*
 * Gives the privacy view a country code and a display source, both read once from
 * IPrivacyConfiguration. A completed configuration means a user-requested read; otherwise the view
 * shows onboarding.
 */
using IXVEVO.Omen.Core.Common.Privacy;
using IXVEVO.Omen.Onboarding.Privacy.Enums;
using Prism.Mvvm;

namespace IXVEVO.Omen.Features.Services.Onboarding.Privacy.Module.ViewModels
{
    internal sealed class PrivacyViewModel : BindableBase
    {
        private DisplaySource _displaySource;
        /// <summary>
        /// Starts empty rather than null until the constructor copies the configured value.
        /// </summary>
        private string _countryCode = string.Empty;

        public PrivacyViewModel(IPrivacyConfiguration privacyConfiguration)
        {
            CountryCode = privacyConfiguration.CountryCode;
            DisplaySource = privacyConfiguration.IsComplete
                ? DisplaySource.UserReadRequested
                : DisplaySource.Onboarding;
        }

        public string CountryCode { get => _countryCode; private set => SetProperty(ref _countryCode, value); }

        public DisplaySource DisplaySource { get => _displaySource; private set => SetProperty(ref _displaySource, value); }
    }
}
