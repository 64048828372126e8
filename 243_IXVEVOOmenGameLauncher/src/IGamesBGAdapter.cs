/*
 * Contract for a background games adapter. It updates, adds and refreshes app entries, launches a
 * game with an entry point, GFN flags and a boost-all choice, and lets callers register and
 * unregister a GamesBGAdapter.GamesBGMessage callback. It also hands out MyGame collections for
 * all apps, the game list, favorites and the awareness list.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using IXVEVO.Omen.GamesCommonLib.GameList;
using IXVEVO.Omen.GamesCommonLib.GameTime;
using IXVEVO.Omen.GameLauncher.Models;
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Model.Device;

namespace IXVEVO.Omen.GameLauncher
{
    public interface IGamesBGAdapter
    {
        void UpdateApp(App app);
        void UpdateApps(List<App> apps);
        void AddNewApp(string appPath);
        void RefreshLocalGamesList();
        void RefreshRewardsData();

        void NotifyGameListChanged();

        void LaunchGame(App app, PlayButtonEntryPointTypes playEntryPoint, GFNGameFlags isGFNGame, bool isBoostAllEnabled);

        void RegisterForEvents(GamesBGAdapter.GamesBGMessage callback);

        void UnRegisterForEvents(GamesBGAdapter.GamesBGMessage callback);

        ObservableCollection<MyGame> GetFavoriteList();

        ObservableCollection<MyGame> GetGamesList();

        bool HasGameMetadata();

        ObservableCollection<MyGame> GetAllApps();

        Task<ObservableCollection<MyGame>> GetAwarenessGameList(bool enableLocalTime, bool last24,
            bool sortOnUsage, IGameTimeService gameTimeService);
        /// <summary>
        /// The collection is passed by ref, so an implementation may replace the caller's
        /// collection outright, not only change its items.
        /// </summary>
        void CheckRewards(ref ObservableCollection<MyGame> list);
    }
}
