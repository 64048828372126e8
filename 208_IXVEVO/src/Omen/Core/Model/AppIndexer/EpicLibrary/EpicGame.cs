using System.Collections.Generic;

namespace IXVEVO.Omen.Core.Model.AppIndexer.EpicLibrary
{
    /// <summary>
    /// One Epic Games Launcher manifest (.item file); property names match the manifest's keys.
    /// </summary>
    internal class EpicGame
    {
        public string AppName { get; set; }

        public string MainGameAppName { get; set; }

        public string DisplayName { get; set; }

        public string CatalogItemId { get; set; }

        public string InstallLocation { get; set; }

        public string LaunchExecutable { get; set; }

        public string MainWindowProcessName { get; set; }

        public List<string> AppCategories { get; set; } = new List<string>();
    }
}
