using System;
using IXVEVO.Omen.Onboarding.Privacy.Constants;
using IXVEVO.Omen.Onboarding.Privacy.Data.Models;
using IXVEVO.Omen.Onboarding.Privacy.Enums;

namespace IXVEVO.Omen.Onboarding.Privacy.Data.Migrations
{
    internal sealed class PrivacyMigration_01_05_00 : IPrivacyMigration
    {
        public Version MinimumVersion { get; } = new Version(1, 4, 0, 0);

        public PrivacyOnboardingModel Execute(PrivacyOnboardingModel privacyOnboardingModel, String countryCode)
        {
            // Only for China...
            if (!countryCode.Equals(CountryCodes.CHINA, StringComparison.InvariantCultureIgnoreCase))
            {
                return privacyOnboardingModel;
            }

            // When the stored country code differs from the argument, the later steps modify a
            // Clone() instead of the model passed in.
            if (!privacyOnboardingModel.CountryCode.Equals(countryCode, StringComparison.InvariantCultureIgnoreCase))
            {
                privacyOnboardingModel = privacyOnboardingModel.Clone();
            }

            // Migrate from any version older than [MinimumVersion] to some equal or greater version...
            if (privacyOnboardingModel.Version < MinimumVersion)
            {
                for (var i = 0; i < privacyOnboardingModel.ConfigurationOptions.Length; i++)
                {
                    // Already migrated...
                    if (privacyOnboardingModel.ConfigurationOptions[i].Name == ConfigurationOptionNames.SendDataToUnitedStates)
                    {
                        return privacyOnboardingModel;
                    }
                }

                Logger.LogInfoInternal($"Privacy Migration {MinimumVersion} - Adding {ConfigurationOptionNames.SendDataToUnitedStates} Configuration Option for CountryCode: {privacyOnboardingModel.CountryCode}");
                
                // Add the 'Sent data to the US' Configuration Option, as required in v1.5...
                var privacyOnboardingConfigurationOptions = new PrivacyOnboardingConfigurationOptionModel[privacyOnboardingModel.ConfigurationOptions.Length + 1];
                for (var i = 0; i < privacyOnboardingModel.ConfigurationOptions.Length; i++)
                {
                    privacyOnboardingConfigurationOptions[i] = privacyOnboardingModel.ConfigurationOptions[i];
                }

                privacyOnboardingConfigurationOptions[privacyOnboardingConfigurationOptions.Length - 1] = new PrivacyOnboardingConfigurationOptionModel
                {
                    Name = ConfigurationOptionNames.SendDataToUnitedStates,
                    Value = String.Equals(privacyOnboardingModel.CountryCode, CountryCodes.CHINA, StringComparison.InvariantCultureIgnoreCase) ? 
                        PrivacyOnboardingConfigurationOptionValue.No : 
                        PrivacyOnboardingConfigurationOptionValue.Yes
                };

                // Assigning through the setter recomputes ConfigurationOptionSelections;
                // SendDataToUnitedStates sets no flag there, so the selections stay the same.
                privacyOnboardingModel.ConfigurationOptions = privacyOnboardingConfigurationOptions;
            }

            return privacyOnboardingModel;
        }
    }
}
