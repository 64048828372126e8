/*
 * Brings a stored privacy onboarding model up to date by running an ordered list of migrations
 * over a deep copy, so the caller's instance is never changed. Migrate first fills in a default
 * version and, if missing, the country code, then passes the model through each migration in array
 * order. The loop stops early when a migration leaves no configuration options. After each step
 * that keeps its options, the version is raised to at least that migration's minimum version.
 */
using System;
using System.IO.Abstractions;
using IXVEVO.Omen.Onboarding.Privacy.Data.Migrations;
using IXVEVO.Omen.Onboarding.Privacy.Data.Models;

namespace IXVEVO.Omen.Onboarding.Privacy.Data
{
    internal sealed class PrivacyMigrationService
    {
        /// <summary>
        /// Migrations run in the order of this array, and each one receives the model returned by
        /// the one before it.
        /// </summary>
        private static readonly IPrivacyMigration[] s_migrations = {
            new PrivacyMigration_01_05_00()
        };

        internal PrivacyOnboardingModel Migrate(PrivacyOnboardingModel privacyOnboardingModel, string countryCode)
        {
            // A null input yields a fresh model rather than an exception, so callers still get a
            // usable object.
            if (privacyOnboardingModel == null)
            {
                Logger.LogInfoInternal("Privacy Data was not available.", nameof(Migrate));
                return new PrivacyOnboardingModel();
            }

            // Deep clone the Model so migrations don't have side-effects on the original Model.
            privacyOnboardingModel = privacyOnboardingModel.DeepClone();
            if (privacyOnboardingModel.Version == null)
            {
                // Ensure Model has a Version for migrations.
                privacyOnboardingModel.Version = new Version(1, 0, 0, 0);
            }

            // A country code already stored in the model is kept; the caller's code only fills the
            // gap when the stored one is null or empty.
            if (string.IsNullOrEmpty(privacyOnboardingModel.CountryCode))
            {
                privacyOnboardingModel.CountryCode = countryCode;
            }

            for (var migrationIndex = 0; migrationIndex < s_migrations.Length; migrationIndex++)
            {
                IPrivacyMigration privacyMigration = s_migrations[migrationIndex];
                privacyOnboardingModel = privacyMigration.Execute(privacyOnboardingModel, countryCode);
                // An empty option array is treated as the migration rejecting the configuration,
                // so the version is not raised and the remaining migrations are skipped.
                if (privacyOnboardingModel.ConfigurationOptions.Length == 0)
                {
                    Logger.LogInfoInternal($"Privacy Configuration invalidated by migration: {privacyMigration.MinimumVersion}.", nameof(Migrate));
                    break;
                }

                if (privacyOnboardingModel.Version < privacyMigration.MinimumVersion)
                {
                    privacyOnboardingModel.Version = privacyMigration.MinimumVersion;
                }
            }

            for (var index = 0; index < privacyOnboardingModel.ConfigurationOptions.Length; index++)
            {
                // If any option is still Unset the model is returned through Clone rather
                // than as is.
                if (privacyOnboardingModel.ConfigurationOptions[index].Value == Enums.PrivacyOnboardingConfigurationOptionValue.Unset)
                {
                    return privacyOnboardingModel.Clone();
                }
            }

            return privacyOnboardingModel;
        }
    }
}
