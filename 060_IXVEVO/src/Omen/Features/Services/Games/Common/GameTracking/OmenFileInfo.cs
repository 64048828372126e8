using System.Diagnostics;

namespace IXVEVO.Omen.Features.Services.Games.Common.GameTracking
{
    /// <summary>
    /// Reads the version resource of a file each time a field is asked for; a missing file throws
    /// FileNotFoundException at that point.
    /// </summary>
    internal class OmenFileInfo : IOmenFileInfo
    {
        public OmenFileInfo(string filePath)
        {
            FilePath = filePath;
        }

        public string ProductName => FileVersionInfo.GetVersionInfo(FilePath).ProductName;

        public string FileDescription => FileVersionInfo.GetVersionInfo(FilePath).FileDescription;

        public string FilePath { get; }
    }
}
