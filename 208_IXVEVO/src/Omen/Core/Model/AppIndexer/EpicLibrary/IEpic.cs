namespace IXVEVO.Omen.Core.Model.AppIndexer.EpicLibrary
{
    internal interface IEpic
    {
        string InstallationPath { get; }
        bool IsInstalled { get; }
        string ManifestPath { get; }
    }
}
