/*
 * Converts a privacy onboarding model into the values the analytics code needs: a combined
 * preference action and whether app-analytics consent is on.
 */
using IXVEVO.Omen.Onboarding.Privacy.Constants;
using IXVEVO.Omen.Onboarding.Privacy.Data.Models;
using IXVEVO.Omen.Onboarding.Privacy.Enums;

namespace IXVEVO.Omen.PrivacyModule
{
    public static class PrivacyUtil
    {
        public const PrivacyOnboardingConfigurationOptionValue YES =
            PrivacyOnboardingConfigurationOptionValue.Yes;


        public static PrivacyAnalytics.PrivacyPreferenceAction GetPrivacyPreferenceAction(PrivacyOnboardingModel privacyOnboardingModel)
        {
            // A plain cast, so an out-of-range number becomes an unnamed enum value instead of
            // throwing.
            return (PrivacyAnalytics.PrivacyPreferenceAction)privacyOnboardingModel.ConfigurationOptionSelections;
        }

        public static bool IsGAConsentGranted(
            PrivacyOnboardingModel privacyOnboardingModel)
        {
            // Only the first option named AppAnalytics is checked. If no option has that name, the
            // result is false.
            for (var i = 0; i < privacyOnboardingModel.ConfigurationOptions.Length; i += 1)
            {
                if (privacyOnboardingModel.ConfigurationOptions[i].Name ==
                    ConfigurationOptionNames.AppAnalytics)
                    return privacyOnboardingModel.ConfigurationOptions[i].Value ==
                           PrivacyOnboardingConfigurationOptionValue.Yes;
            }

            return false;
        }
    }
}
