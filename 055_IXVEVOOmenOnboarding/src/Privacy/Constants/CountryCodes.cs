/*
 * Two-letter country codes, compared case-insensitively wherever the shown code uses them.
 */
namespace IXVEVO.Omen.Onboarding.Privacy.Constants
{
    internal static class CountryCodes
    {
        internal static readonly string CHINA = "CN";
        public static readonly string UNITED_STATES = "US";
    }
}
