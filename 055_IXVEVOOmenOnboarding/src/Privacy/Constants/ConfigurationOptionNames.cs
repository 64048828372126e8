/*
 * Option names stored in each option model's Name field; the model code matches them with
 * case-sensitive string equality.
 */
namespace IXVEVO.Omen.Onboarding.Privacy.Constants
{
    public static class ConfigurationOptionNames
    {
        public static readonly string AppAnalytics = "AppAnalytics";
        public static readonly string PersonalizedSuggestions = "PersonalizedSuggestions";
        public static readonly string Advertising = "Advertising";
        public static readonly string SendDataToUnitedStates = "SendDataToUnitedStates";
    }
}
