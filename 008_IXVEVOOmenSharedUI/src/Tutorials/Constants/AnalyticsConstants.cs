/*
 * String names for tutorial analytics events, such as starting or completing a tutorial and the
 * Next, Back and SkipAll actions, plus an NA value.
 */
namespace IXVEVO.Omen.Shared.UI.Tutorials.Constants
{
    public static class AnalyticsConstants
    {
        public const string TUTORIAL_COMPLETED = "TutorialCompleted";
        public const string START_TUTORIAL = "StartTutorial";
        public const string NEXT = "Next";
        public const string SKIP_ALL = "SkipAll";
        public const string BACK = "Back";
        public const string NA = "NA";
    }
}
