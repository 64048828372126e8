/*
 * Read-only view of a file's path, product name and file description.
 */
namespace IXVEVO.Omen.GamesCommonLib.GameTracking
{
    internal interface IOmenFileInfo {
        string ProductName { get; }
        string FileDescription { get; }
        string FilePath { get; }
        
    }
}
