namespace IXVEVO.Omen.OverclockingAMDModule.Models
{
    public enum OverclockRunningState
    {
        /// <summary>
        /// Set to -1 so every working state is zero or above.
        /// </summary>
        InitializeFailed = -1,
        None,
        Normal,
        FirstUse,
        ShowTutorial
    }
}
