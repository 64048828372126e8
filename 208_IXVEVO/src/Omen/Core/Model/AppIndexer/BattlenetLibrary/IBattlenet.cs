namespace IXVEVO.Omen.Core.Model.AppIndexer.BattlenetLibrary
{
    internal interface IBattlenet
    {
        string InstallationPath { get; }
        bool IsInstalled { get; }
        string UninstallRegistryPath { get; }
        string BattlenetExe { get; }
    }
}
