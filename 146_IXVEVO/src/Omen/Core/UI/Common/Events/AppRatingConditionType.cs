namespace IXVEVO.Omen.Core.UI.Common.Events
{
    /// <summary>
    /// Kind of condition that triggers an app rating prompt.
    /// </summary>
    public enum AppRatingConditionType
    {
        Service,
        Hardware,
        // The user changed a performance-control setting.
        PowerCtrl
    }
}
