namespace IXVEVO.Omen.Core.Model.AppIndexer.WeGameLibrary
{
    internal interface IWeGame
    {
        string InstallationPath { get; }
        bool IsInstalled { get; }
        string UninstallRegistryPath { get; }
        string TencentGamesRoot { get; }
        string RegistryGamesRoot { get; }
    }
}
