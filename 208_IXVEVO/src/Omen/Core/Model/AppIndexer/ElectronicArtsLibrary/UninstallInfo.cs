namespace IXVEVO.Omen.Core.Model.AppIndexer.ElectronicArtsLibrary
{
    /// <summary>
    /// One EA-matched uninstall registry entry; UninstallKey is the subkey name and IconExe is
    /// empty when no .exe icon was found.
    /// </summary>
    internal class UninstallInfo
    {
        public string DisplayName { get; set; }
        public string InstallationPath { get; set; }
        public string UninstallKey { get; set; }
        public string IconExe { get; set; }
    }
}
