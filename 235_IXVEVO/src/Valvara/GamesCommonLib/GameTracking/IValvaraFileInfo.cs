namespace IXVEVO.Omen.GamesCommonLib.GameTracking
{
    internal interface IValvaraFileInfo {
        string ProductName { get; }
        string FileDescription { get; }
        string FilePath { get; }
        
    }
}
