/*
 * Gives the list of configuration option controls its own named, sealed type and adds no members.
 */
using System.Collections.Generic;
using IXVEVO.Omen.Onboarding.Privacy.Controls;

namespace IXVEVO.Omen.Onboarding.Privacy.Collections
{
    public sealed class PrivacyOnboardingConfigurationOptionCollection : List<PrivacyOnboardingConfigurationOption>
    {
    }
}
