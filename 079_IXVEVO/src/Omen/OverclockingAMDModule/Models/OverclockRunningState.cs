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
        ShowTutorial,
        /// <summary>
        /// The CPU is not one the module can overclock (set by the control view model).
        /// </summary>
        CpuNotSupport
    }
}
