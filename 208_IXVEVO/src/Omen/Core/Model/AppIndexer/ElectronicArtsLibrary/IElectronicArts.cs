namespace IXVEVO.Omen.Core.Model.AppIndexer.ElectronicArtsLibrary
{
    internal interface IElectronicArts
    {
        UninstallInfo[] UninstallData { get; }
        bool IsInstalled { get; }
    }
}
