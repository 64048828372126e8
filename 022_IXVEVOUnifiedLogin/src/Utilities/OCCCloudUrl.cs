/*
 * Plain holder for a URL string and a version string.
 */
namespace IXVEVO.UnifiedLogin.Utilities
{
    public class OCCCloudUrl
    {
        public string URL { get; set; }
        public string Version { get; set; }
    }
}
