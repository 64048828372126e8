/*
 * Game platforms are numbered 2 to 8, so no member holds 0 or 1.
 */
namespace IXVEVO.Omen.Core.Utilities.Enums
{
    public enum GamePlatformName : int
    {
        Steam = 2,
        Epic = 3,
        Origin = 4,
        Ubisoft = 5,
        EAGames = 6,
        WeGame = 7,
        Microsoft = 8
    }
}
