/*
 * Enumerations for grouping, filtering and listing games, and for the menu shown on a game.
 * GameGroup is GameGroupsToDisplay with NoGroup added first, so a shared name has different values
 * in the two: GenreName is 1 in GameGroup and 0 in GameGroupsToDisplay. LocalGameFilter puts
 * ReleaseYear before Publisher, so its values for those names differ again.
 */
namespace IXVEVO.Omen.Core.UI.Common.Enums
{
    /// <summary>
    /// These four members have the same names and values as the first four of LocalGameFilter, so a
    /// value converts between the two directly.
    /// </summary>
    public enum CloudGameFilter
    {
        GenreName,
        SubGenre,
        Theme,
        Library
    }

    public enum GameGroup
    {
        NoGroup,
        GenreName,
        SubGenre,
        Theme,
        Library,
        Publisher,
        Developer,
        ReleaseYear,
        SortLastPlayed
    }

    public enum GameGroupsToDisplay
    {
        GenreName,
        SubGenre,
        Theme,
        Library,
        Publisher,
        Developer,
        ReleaseYear,
        SortLastPlayed
    }

    public enum ListType
    {
        None,
        TopGooglePlayGames,
        Favorites,
        AllGames,
        OmenHomeDynamic,
        OmenHomeGear,
        OmenHomeServices,
        OmenHomeWidgets,
        HomePromotions,
        GFNFreeToPlay,
        GFNFullCatalog,
        OwnedAndOnGFN,
        Installed,
        OmenAI,
        Discover,
        RecentlyLaunched
    }

    public enum LocalGameFilter
    {
        GenreName,
        SubGenre,
        Theme,
        Library,
        ReleaseYear,
        Publisher,
        Developer
    }

    public enum MenuType
    {
        normal,
        install,
        installing,
        installed,
        launch,
        onlylaunch,
        promotional,
        link
    }
}
