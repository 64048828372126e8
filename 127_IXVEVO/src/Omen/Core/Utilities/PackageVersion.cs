using Windows.ApplicationModel;

namespace IXVEVO.Omen.Core.Utilities
{
    public static class PackageVersion
    {
        public static string GetCurrentVersion()
        {
            var v = Package.Current.Id.Version;
            var version = string.Format("{0}.{1}.{2}.{3}", v.Major, v.Minor, v.Build, v.Revision);
            return version;
        }
    }
}
