/*
 * Identifies which linked document a hyperlink refers to; Undefined, zero, is the value an unset
 * field holds.
 */
namespace IXVEVO.Omen.Onboarding.Privacy.Enums
{
    public enum HyperlinkType
    {
        Undefined = 0,
        OmenSupplemental = 1,
        HpPrivacyStatement = 2,
        EndUserLicenseAgreement = 3,
        CommunityRules = 4,
        GoogleAnalytics = 5,
    }
}
