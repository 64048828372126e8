namespace IXVEVO.Omen.Core.Model.AppIndexer.WildTangentLibrary
{
    internal interface IWildTangent
    {
        string InstallationPath { get; }
        bool IsInstalled { get; }
        string UninstallRegistryPath { get; }
    }
}
