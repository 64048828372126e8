/*
 * Fixed feature and screen names for profile analytics, held as internal static text.
 */
using System;

namespace IXVEVO.Omen.Features.Services.Profiles.Module.Analytics
{
    internal class ProfileAnalyticsConstants
    {
        internal static String ProfileCreateEditScreenName => "/CreateEditProfile";
        internal static String ProfileFeatureName => "Profiles";
        internal static String ProfileMainScreenName => "/ProfilesMain";
    }
}
