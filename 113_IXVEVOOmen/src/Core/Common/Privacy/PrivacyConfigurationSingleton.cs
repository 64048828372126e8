using System.Globalization;
using System.Linq;
using IXVEVO.Omen.Onboarding.Privacy;
using IXVEVO.Omen.Onboarding.Privacy.Data.Models;
using IXVEVO.Omen.Onboarding.Privacy.Enums;

namespace IXVEVO.Omen.Core.Common.Privacy
{
    /// <summary>
    /// The privacy configuration of this process. The foreground app sets Instance once its
    /// privacy module is registered; until then (and in processes that never set it) Instance
    /// reads the stored onboarding selections on every query.
    /// </summary>
    public static class PrivacyConfigurationSingleton
    {
        public static IPrivacyConfiguration Instance { get; set; } = new StoredPrivacyConfiguration();

        private sealed class StoredPrivacyConfiguration : IPrivacyConfiguration
        {
            private const int FILE_LOCK_TIMEOUT_MS = 1000;

            public string CountryCode { get; } = RegionInfo.CurrentRegion.TwoLetterISORegionName;

            public bool IsComplete => HasOptions(Read());

            public bool IsAdvertisingEnabled => IsSelected(ConfigurationOptionSelections.Advertising);

            public bool IsAnalyticsEnabled => IsSelected(ConfigurationOptionSelections.Analytics);

            public bool IsPersonalizedSuggestionsEnabled => IsSelected(ConfigurationOptionSelections.PersonalizedSuggestions);

            private PrivacyOnboardingModel Read()
            {
                return PrivacyOnboardingFileService.GetPrivacyOnboarding(CountryCode, FILE_LOCK_TIMEOUT_MS);
            }

            private static bool HasOptions(PrivacyOnboardingModel model)
            {
                return model?.ConfigurationOptions != null && model.ConfigurationOptions.Any();
            }

            private bool IsSelected(ConfigurationOptionSelections option)
            {
                PrivacyOnboardingModel model = Read();
                return HasOptions(model) && (model.ConfigurationOptionSelections & option) == option;
            }
        }
    }
}
