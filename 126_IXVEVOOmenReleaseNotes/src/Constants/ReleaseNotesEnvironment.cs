namespace IXVEVO.Omen.ReleaseNotes.Constants
{
    /// <summary>
    /// Defines the level of testing to get documents from
    /// </summary>
    public enum ReleaseNotesEnvironment
    {
        /// <summary>
        /// Selects which documents base address content is fetched from.
        /// </summary>
        Staging,
        Production
    }
 
}
