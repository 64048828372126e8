/*
 * Contract for the local games store: populating and saving apps and metadata, deleting metadata
 * by blacklisted id, reading apps and games, checking local apps and GeForce Now games against the
 * cloud, updating and adding apps, and sending analytics for new games.
 */
using IXVEVO.Omen.Core.Model.AppIndexer;
using IXVEVO.Omen.Features.Services.Games.Common.GameList.Models;
using System.Collections.Generic;
using System.IO.Abstractions;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Features.Services.Games.Common.GameList
{
    public interface IGameListService
    {
         SyncResult PopulateGamesDatabase(IFileSystem fileSystem, List<App> appList);

         void SaveGamesListInDatabase(List<App> appsToSave);

         void SaveGameDataInDatabase(IReadOnlyList<GameData> dataToSave);
        
         void DeleteGameDataInDatabase(List<string> blacklistedIds);
        
         List<App> GetAppsFromDatabase();
        
         IEnumerable<App> GetGamesFromDatabase();
        
         Task<List<App>> CheckLocalAppsForGamesAsync(List<App> appsToUpload);
        
         Task<List<App>> GetGeForceNowGamesAsync();
        
         Task<IReadOnlyList<GameData>> CheckForMetadataWithService(List<string> gameIds);
        
         IEnumerable<string> GetGameIdsFromGamesList(IEnumerable<App> gamesList);

         bool UpdateApp(App myApp);

         /// <summary>
         /// Returns an int for a batch of apps, while UpdateApp returns a bool for a single app.
         /// </summary>
         int UpdateApps(List<App> apps);

         bool AddNewApp(App app);

         App GetAppByID(string appId);

         int SendAnalyticsForNewGames(IEnumerable<App> appsOnSys);
    }
}
