namespace IXVEVO.Omen.Core.Model.DataStructure.Enums
{
    /// <summary>
    /// Possible state for memory lighting sdk.
    /// </summary>
    public enum MemoryLightingSdkState
    {
        /// <summary>
        /// Not initialized.
        /// </summary>
        None = -1,

        /// <summary>
        /// Initialized.
        /// </summary>
        Initialized = 0,

        /// <summary>
        /// Failed.
        /// </summary>
        Failed
    }
}
