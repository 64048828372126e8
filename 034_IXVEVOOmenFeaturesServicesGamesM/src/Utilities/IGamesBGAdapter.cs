/*
 * A contract through which the games module reads and changes the background game list. Query
 * methods return ObservableCollection<MyGame> results for all apps, games, favorites, uninstalled
 * and local entries. The async refresh and revert methods report their outcome as a bool. Changes
 * go through AddNewApp, UpdateApp, UpdateApps and DeleteApp. Callers receive background messages
 * by passing a GamesBGMessage callback to RegisterForEvents, which is paired with
 * UnRegisterForEvents taking the same delegate type.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using IXVEVO.Omen.Features.Services.Games.Common.GameList;
using IXVEVO.Omen.Features.Services.Games.Common.GameTime;
using IXVEVO.Omen.Features.Services.Games.Module.Models;

namespace IXVEVO.Omen.Features.Services.Games.Module.Utilities
{
    /// <summary>
    /// Interface for a Games Background Adapter that handles all interactions with Games List
    /// </summary>
    public interface IGamesBGAdapter
    {
        void AddNewApp(string appPath);
        ObservableCollection<MyGame> GetAllOtherApps();
        ObservableCollection<MyGame> GetAllApps();
        ObservableCollection<MyGame> GetAllGamesInDatabase();
        Task<ObservableCollection<MyGame>> GetAwarenessGameList(
            bool enableLocalTime, bool last24, bool sortOnUsage, IGameTimeService gameTimeService);
        /// <summary>
        /// includeUninstalledGames defaults to false, so calls that omit it ask for installed
        /// entries only.
        /// </summary>
        ObservableCollection<MyGame> GetFavoriteList(bool includeUninstalledGames = false);
        ObservableCollection<MyGame> GetGamesList(bool includeUninstalledGames = false);
        ObservableCollection<MyGame> GetLocalGamesList();
        ObservableCollection<MyGame> GetUninstalledGames();
        bool HasGameMetadata();
        bool LaunchGame(MyGame game, bool isBoostAllEnabled);
        void NotifyGameListChanged();
        Task<bool> RefreshLocalGamesList();
        Task<bool> RequestAppConfigRevert(App app);
        Task<bool> RefreshGooglePlayTopGamesList();
        ObservableCollection<MyGame> GetGamesFromCustomAppsList(IReadOnlyCollection<App> apps);
        void RegisterForEvents(GamesBGAdapter.GamesBGMessage callback);
        void UnRegisterForEvents(GamesBGAdapter.GamesBGMessage callback);
        void UpdateApp(App app);
        void UpdateApps(List<App> apps);
        bool DeleteApp(App app);
    }
}
