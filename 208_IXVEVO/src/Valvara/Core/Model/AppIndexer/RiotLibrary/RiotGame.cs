/*
 * Holds one game from a metadata file: product key, display name, install folder.
 */
namespace IXVEVO.Omen.Core.Model.AppIndexer.RiotLibrary
{
    internal class RiotGame
    {
        public string LauncherProduct { get; set; }

        public string FriendlyName { get; set; }

        public string ProductInstallFullPath { get; set; }
    }
}
