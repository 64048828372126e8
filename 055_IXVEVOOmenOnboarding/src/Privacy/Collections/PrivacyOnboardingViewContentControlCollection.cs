/*
 * Gives the list of view content controls its own named, sealed type and adds no members.
 */
using System.Collections.Generic;
using IXVEVO.Omen.Onboarding.Privacy.Controls;

namespace IXVEVO.Omen.Onboarding.Privacy.Collections
{
    internal sealed class PrivacyOnboardingViewContentControlCollection : List<PrivacyOnboardingViewContentControl>
    {
    }
}
