/*
 * Lists the action values for this module's analytics enumerations. None is 0 and the rest count
 * up by one in declared order, so inserting a member renumbers every later one.
 */
namespace IXVEVO.Omen.OverclockingAMDModule.Models
{
    public enum AnalyticsActionAMD
    {
        None,
        GetStartedClicked,
        StartTutorial,
        SkipTutorial,
        DiscardChanges,
        LoadPreviousSetting,
        Apply,
        Cancel,
        Restore,
        RestoreDefaults,
        Clicked,
        Increase,
        Decrease,
        Closed,
        Popup,
        Highlighted,
        StepFollowed,
        DonotRemindMeAgain,
        Displayed
    }
}
