namespace IXVEVO.Omen.Onboarding.AgeGate.Enums
{
    /// <summary>
    /// Enum value for the status of the age gate file.
    /// </summary>
    public enum FileStatus
    {
        /// <summary>
        /// Represents nothing.
        /// </summary>
        Null,

        /// <summary>
        /// Represents the success state.
        /// </summary>
        Success,

        /// <summary>
        /// Represents the error state.
        /// </summary>
        Error
    }
}
