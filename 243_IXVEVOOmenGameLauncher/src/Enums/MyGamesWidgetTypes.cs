/*
 * Names the two kinds of My Games widget: recent games or favorite games.
 */
namespace IXVEVO.Omen.GameLauncher.Enums;

public enum MyGamesWidgetTypes
{
    RecentGames,
    FavoriteGames
}
