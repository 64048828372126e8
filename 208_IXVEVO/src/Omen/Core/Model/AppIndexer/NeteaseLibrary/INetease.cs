namespace IXVEVO.Omen.Core.Model.AppIndexer.NeteaseLibrary
{
    internal interface INetease
    {
        string InstallationPath { get; }
        bool IsInstalled { get; }
        string UninstallRegistryPath { get; }
        string ProgramDataStartMenu { get; }
        string AppDataStartMenu { get; }
    }
}
