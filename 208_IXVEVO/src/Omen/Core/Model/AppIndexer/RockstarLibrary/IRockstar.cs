namespace IXVEVO.Omen.Core.Model.AppIndexer.RockstarLibrary
{
    internal interface IRockstar
    {
        string InstallationPath { get; }
        bool IsInstalled { get; }
        string UninstallRegistryPath { get; }
    }
}
