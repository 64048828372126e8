/*
 * Only RecentGamesWidget makes SetSelectedSortKey skip the stored sort lookup.
 */
namespace IXVEVO.Omen.Features.Services.Games.Module.Enums
{
    public enum SortKeyTypes
    {
        Default,
        RecentGamesWidget,
        FavoriteGamesWidget
    }
}
