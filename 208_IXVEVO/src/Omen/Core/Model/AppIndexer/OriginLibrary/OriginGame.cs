/*
 * Mutable record that OriginGamesIndexer fills from a manifest file and the uninstall registry
 * before converting it to AppInfo.
 */
namespace IXVEVO.Omen.Core.Model.AppIndexer.OriginLibrary
{
    public class OriginGame
    {
        public string InstallLocation { get; set; } = "";

        public string IconLocation { get; set; } = "";

        public string AppId { get; set; } = "";

        public string AppName { get; set; } = "";

        public string LaunchString { get; set; } = "";

        public string LaunchExecutable { get; set; } = "";

        /// <summary>
        /// Stays at zero unless a size is parsed, and such games are skipped.
        /// </summary>
        public long TotalBytes { get; set; }

    }
}
