/*
 * Shared string constants for the games library; MyGames and MyGamesModule hold equal values, and
 * GFNGameTag keeps its surrounding spaces.
 */
namespace IXVEVO.Omen.GamesCommonLib;
public static class GamesCommonLibStatics
{
    public static readonly string MyGames = "MyGames";
    public static readonly string MyGamesModule = "MyGames";
    public static readonly string LaunchGame = "LaunchGame";
    public static readonly string GamesAdded = "GamesAdded";
    public static readonly string GFNGameTag = " - GFN ";
}
