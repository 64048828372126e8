/*
 * Read-only view of a file's product name, description and path.
 */
namespace IXVEVO.Omen.Features.Services.Games.Common.GameTracking
{
    internal interface IOmenFileInfo
    {
        string ProductName { get; }
        string FileDescription { get; }
        string FilePath { get; }
    }
}
