namespace IXVEVO.Omen.TyphonLightingModule.Enums
{
    /// <summary>
    /// Define for the available common button actions that are confirmed by the UI spec
    /// </summary>
    public enum CommonButtonActions
    {
        /// <summary>
        /// Apply is 0, and Discard follows it as 1.
        /// </summary>
        Apply = 0,
        Discard
    }
}
