namespace IXVEVO.Omen.Core.Model.AppIndexer.OriginLibrary
{
    internal interface IOrigin
    {
        string InstallationPath { get; }
        bool IsInstalled { get; }
        string UninstallRegistryPath { get; }
        string DataPath { get; }
    }
}
