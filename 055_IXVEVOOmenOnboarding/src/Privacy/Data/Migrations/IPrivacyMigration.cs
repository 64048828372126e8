/*
 * Defines a migration step with a minimum version, transforming the privacy onboarding model for a
 * country code.
 */
using IXVEVO.Omen.Onboarding.Privacy.Data.Models;
using System;

namespace IXVEVO.Omen.Onboarding.Privacy.Data.Migrations
{
    internal interface IPrivacyMigration
    {
        Version MinimumVersion { get; }
        PrivacyOnboardingModel Execute(PrivacyOnboardingModel privacyOnboardingModel, string countryCode);
    }
}
