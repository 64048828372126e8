/*
 * Library sources; None has value zero, so it is the default.
 */
namespace IXVEVO.Omen.Features.Services.Games.Module.Enums
{
    public enum UninstalledGameLibrary
    {
        None,
        Steam,
        GooglePlayGames
    }
}
