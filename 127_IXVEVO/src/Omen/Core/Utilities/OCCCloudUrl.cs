namespace IXVEVO.Omen.Core.Utilities
{
    /// <summary>
    /// OCC Cloud URL
    /// </summary>
    public class OCCCloudUrl
    {
        /// <summary>
        /// The URL string for Endpoints
        /// </summary>
        public string URL { get; set; }

        /// <summary>
        /// The Version string for Endpoints
        /// </summary>
        public string Version { get; set; }
    }
}
