/*
 * Widget kinds that MyGamesWidget uses to pick its list, text and sort.
 */
namespace IXVEVO.Omen.Features.Services.Games.Module.Enums
{
    public enum MyGamesWidgetType
    {
        NoWidget,
        RecentGames,
        FavoriteGames
    }
}
