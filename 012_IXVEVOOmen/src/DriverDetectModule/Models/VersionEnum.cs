namespace IXVEVO.Omen.DriverDetectModule.Models
{
    /// <summary>
    /// enum for version.
    /// </summary>
    public enum VersionEnum
    {
        /// <summary>
        /// Explicit values keep the numbering stable if members are reordered.
        /// </summary>
        BaseVersion = 0,
        TestVersion = 1
    }    
}
