/*
 * Names the two places a game search can look: local or cloud.
 */
namespace IXVEVO.Omen.GameLauncher.Enums
{
    public enum GameSearchMode
    {
        Local = 0,
        Cloud
    }
}
