/*
 * Classifies a privacy user event; Unknown, zero, is the value an unset field holds.
 */
namespace IXVEVO.Omen.Onboarding.Privacy.Enums
{
    public enum PrivacyUserEventType
    {
        Unknown = 0,
        Hyperlink = 1,
    }
}
