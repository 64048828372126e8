/*
 * Where a game launch came from: the plain launch, the ellipses, details or hover play button, or
 * Unknown.
 */
namespace IXVEVO.Omen.Core.Common.Enums
{
    public enum PlayButtonEntryPointTypes
    {
        LaunchGame,
        LaunchGameEllipsesPlay,
        LaunchGameDetailsPlay,
        LaunchGameHoverPlay,
        Unknown
    }
}
