namespace IXVEVO.Omen.Core.Model.AppIndexer.UtomikLibrary
{
    internal interface IUtomik
    {
        string InstallationPath { get; }
        bool IsInstalled { get; }
        string ApplicationsPath { get; }
    }
}
