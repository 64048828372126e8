namespace IXVEVO.Omen.OverclockingAMDModule.Models
{
    /// <summary>
    /// Which control made the last slider change.
    /// </summary>
    public enum LastChangeActionType
    {
        None,
        Slider,
        ArrowButton,
        Bar
    }
}
