namespace IXVEVO.Omen.Features.Services.Notifications.Common.Enums
{
    /// <summary>
    /// Focus Assist (quiet hours) profile as Windows reports it; negative values mean the state
    /// could not be read.
    /// </summary>
    public enum FocusAssistResult
    {
        NOT_SUPPORTED = -2,
        FAILED = -1,
        OFF = 0,
        PRIORITY_ONLY = 1,
        ALARMS_ONLY = 2
    }
}
