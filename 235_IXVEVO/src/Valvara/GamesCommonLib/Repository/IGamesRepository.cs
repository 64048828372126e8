/*
 * Storage contract for apps and their cloud game data. It covers bulk and single inserts, and
 * queries for all apps, games, other apps, launcher favourites or games matching an icon path. It
 * also covers marking, deletion by one or many IDs, and last-used time updates.
 */
using System.Collections.Generic;
using IXVEVO.Omen.GamesCommonLib.GameList;

namespace IXVEVO.Omen.GamesCommonLib.Repository
{
    public interface IGamesRepository
    {
        int AddApps(IEnumerable<App> nodes);

        bool AddApp(App app);

        int AddGameData(IReadOnlyList<GameData> gamesData);

        List<App> GetAllApps();

        List<App> GetAllGames();

        List<App> GetAllOtherApps();

        App GetAppByID(string id);

        List<App> GetAllLauncherFavoriteApps();

        bool ShouldDeleteMetadata(List<string> metaDataIds);

        bool ShouldMarkAsGame(string gameId);

        bool ShouldMarkBlankAppsAsOther();

        bool ShouldDeleteApp(string id);

        bool ShouldDeleteMultipleApps(List<string> ids);

        bool ShouldDeleteAll();

        List<App> GetAllGamesMatchingFullIconPath(string path);

        bool UpdateLastUsedTime(string id, long lastUsedTime);
    }
}
