/*
 * Builds ObservableCollection<MyGame> lists from app records, either for a usage "awareness" view
 * over the last 24 hours or 7 days or for the full library, and launches a game from a widget.
 * Awareness lists come from two sources: the cloud app list, whose apps carry their own usage
 * totals, or the local repository combined with per-game IGameTimeService lookups. Each path keeps
 * only games past a usage threshold, then sorts by usage or by last-used date. Every MyGame is
 * created through the supplied IMyGameFactory.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Logger;
using IXVEVO.Omen.Core.Model.AppIndexer.Models;
using IXVEVO.Omen.Features.Services.Games.Common.Api;
using IXVEVO.Omen.Features.Services.Games.Common.Events;
using IXVEVO.Omen.Features.Services.Games.Common.GameList;
using IXVEVO.Omen.Features.Services.Games.Common.GameTime;
using IXVEVO.Omen.Features.Services.Games.Common.Repository;
using IXVEVO.Omen.Features.Services.Games.Module.Models;
using IXVEVO.Omen.Features.Services.Games.Module.Utilities;
using IXVEVO.Omen.Logger;
using Prism.Events;
using Prism.Ioc;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Features.Services.Games.Module
{
    /// """<summary>""" Utility class for games """</summary>
    public static class MyGamesUtils
    {
        /// <summary>
        /// Cloud path for the 24-hour view: usage comes from each app's TotalUsageLast24Hrs, and
        /// sorting calls the same two sorters SortGameList would choose.
        /// </summary>
        public static async Task<ObservableCollection<MyGame>> GetMyGameForAwarenessLast24(bool sortByUsage, IMyGameFactory myGameFactory)
        {
            ObservableCollection<MyGame> myGames = GetMyGameListFromAppListForAwareness(await CloudAPI.GetAppListV3(""), true, myGameFactory);
            return sortByUsage ? SortMyGamesListBy24Hrs(myGames) : SortMyGamesListByRecent(myGames);
        }

        /// <summary>
        /// Local path for the 24-hour view: the repository supplies only games with recorded game
        /// time, and usage is looked up per game ID through gameTimeLogic.
        /// </summary>
        public static ObservableCollection<MyGame> GetMyGameForAwarenessLast24(bool sortByUsage, IGameTimeService gameTimeLogic, IGamesRepository appsDataRepository, IMyGameFactory myGameFactory)
        {
            var games = appsDataRepository.GetAllGamesWithGameTime().ToList();
            var myGames = GetMyGameWithGameTime(games, true, gameTimeLogic, myGameFactory);
            return SortGameList(myGames, sortByUsage);
        }

        /// <summary>
        /// Cloud path for the 7-day view, using each app's TotalUsageLast7Days as usage.
        /// </summary>
        public static async Task<ObservableCollection<MyGame>> GetMyGameForAwarenessLast7Days(bool sortByUsage, IMyGameFactory myGameFactory)
        {
            ObservableCollection<MyGame> myGames = GetMyGameListFromAppListForAwareness(await CloudAPI.GetAppListV3(""), false, myGameFactory);
            return SortGameList(myGames, sortByUsage);
        }

        /// <summary>
        /// Local path for the 7-day view; unlike the 24-hour version it starts from
        /// GetAllGames(true) rather than the game-time subset, and each game is then filtered by
        /// its last-week total.
        /// </summary>
        public static ObservableCollection<MyGame> GetMyGameForAwarenessLast7Days(bool sortByUsage, IGameTimeService gameTimeLogic, IGamesRepository appsDataRepository, IMyGameFactory myGameFactory)
        {
            var games = appsDataRepository.GetAllGames(true).ToList();
            var myGames = GetMyGameWithGameTime(games, false, gameTimeLogic, myGameFactory);
            return SortGameList(myGames, sortByUsage);
        }

        /// <summary>
        /// Builds the full library with one MyGame per app, in input order and without any usage
        /// filtering.
        /// </summary>
        public static ObservableCollection<MyGame> GetMyGameListFromAppList(IReadOnlyCollection<App> apps, IMyGameFactory myGameFactory)
        {
            var myLibrary = new ObservableCollection<MyGame>();
            foreach (App app in apps)
            {
                MyGame myGame = myGameFactory.CreateMyGame();
                // The publish flag is cleared before the fields are copied from the app and set
                // again once the item is filled in, so the initial IsGameBoosterEnabled assignment
                // happens with the flag off.
                ToggleShouldPublishGameBoosterValueChangedEvent(myGame, false);
                myGame.GameNode = app;
                myGame.Favorite = app.IsLauncherFavorite;
                // Games from the geforcenow launcher are never shown as boosted, even when
                // app.IsGameBoosted is true.
                myGame.IsGameBoosterEnabled = app.Launcher != Platform.geforcenow && app.IsGameBoosted;
                myGame.IsOmenAIActive = app.IsOmenAIActive;
                myLibrary.Add(myGame);
                ToggleShouldPublishGameBoosterValueChangedEvent(myGame, true);
            }
            return myLibrary;
        }
        private static void ToggleShouldPublishGameBoosterValueChangedEvent(MyGame myGame, bool shouldPublish)
        {
            myGame.ShouldPublishGameBoosterValueChangedEvent = shouldPublish;
        }

        public static bool LaunchGameFromWidget(MyGame game, IBoostService boostService, IGamesBGAdapter gamesBGAdapter)
        {
            // The boost-all setting both widens the analytics condition and is handed to
            // LaunchGame, so it applies even when this game's own booster is off.
            bool boostAllEnabled = boostService.GetOrCreateBoostAllRegistryKeyValue();

            if (game.IsGameBoosterEnabled || boostAllEnabled)
            {
                // The boost event is tracked before the launch, so it is recorded whether or not
                // LaunchGame succeeds.
                GameLauncherAnalytics.TrackGameBoostedEvent(game.GameNode.GetMetaDataId());
            }
            return gamesBGAdapter.LaunchGame(game, boostAllEnabled);
        }
        #region Internal Methods

        /// """<summary>""" Get MyGames using game time """</summary>
        internal static ObservableCollection<MyGame> GetMyGameWithGameTime(List<App> games, bool last24hrs, IGameTimeService gameTimeLogic, IMyGameFactory myGameFactory)
        {
            var myGames = new ObservableCollection<MyGame>();
            if (games != null)
            {
                foreach (var game in games)
                {
                    var usage = last24hrs ? gameTimeLogic.GetGameTimeForLastDay(game.ID) : gameTimeLogic.GetGameTimeForLastWeekForGame(game.ID);
                    // Usage is in seconds, so a game needs at least a full minute in the chosen
                    // period: 59 is dropped, 60 is kept.
                    if (usage > 59) //GameTime is in Seconds
                    {
                        var myGame = myGameFactory.CreateMyGame();
                        myGame.GameNode = game;
                        myGame.Usage = usage;
                        myGames.Add(myGame);
                    }
                }
            }
            return myGames;
        }

        /// """<summary>""" Gets the list of MyGame for app list. """</summary>
        /// """<param name="apps">The apps.</param>"""
        /// """<returns></returns>"""
        internal static ObservableCollection<MyGame> GetMyGameListFromAppListForAwareness(List<App> apps, bool last24Hrs, IMyGameFactory myGameFactory)
        {
            var myLibrary = new ObservableCollection<MyGame>();
            if (apps != null)
            {
                foreach (App app in apps)
                {
                    // A MyGame is created for every app, but only those passing the usage check
                    // below are added to the result.
                    MyGame myGame = myGameFactory.CreateMyGame();
                    myGame.GameNode = app;
                    if (last24Hrs)
                    {
                        // If the usage totals are integers this drops anything under a minute: 59
                        // / 60 is 0 and skipped, 60 / 60 is 1 and kept, matching the > 59 rule of
                        // the local path.
                        if (app.TotalUsageLast24Hrs / 60 != 0)
                        {
                            myGame.Usage = app.TotalUsageLast24Hrs;
                            myLibrary.Add(myGame);
                        }
                    }
                    else
                    {
                        if (app.TotalUsageLast7Days / 60 != 0)
                        {
                            myGame.Usage = app.TotalUsageLast7Days;
                            myLibrary.Add(myGame);
                        }
                    }
                }
            }
            return myLibrary;
        }

        internal static ObservableCollection<MyGame> SortGameList(ObservableCollection<MyGame> listToBeSorted, bool sortByUsage)
        {
            return sortByUsage ? SortMyGamesListBy24Hrs(listToBeSorted) : SortMyGamesListByRecent(listToBeSorted);
        }

        internal static ObservableCollection<MyGame> SortMyGamesListBy24Hrs(ObservableCollection<MyGame> mygames)
        {
            // Orders by Usage, highest first, whatever period the usage covers, so the 7-day lists
            // use it too. LINQ ordering is stable, so ties keep their input order, and a new
            // collection is returned with the input left unchanged.
            return new ObservableCollection<MyGame>(mygames.OrderByDescending(x => x.Usage));
        }

        internal static ObservableCollection<MyGame> SortMyGamesListByRecent(ObservableCollection<MyGame> mygames)
        {
            // Most recently used first, by each game's LastUsedDate.
            return new ObservableCollection<MyGame>(mygames.OrderByDescending(x => x.GameNode.LastUsedDate));
        }
        #endregion Internal Methods
    }
}
