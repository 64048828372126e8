/*
 * Builds and sorts lists of MyGame items for the awareness view and the launcher. One set of
 * overloads reads the app list from the cloud and filters on usage totals the apps already carry.
 * The other reads apps from a repository and asks a game-time service for each app's usage. Both
 * paths drop games used less than 60 units in the chosen window, then SortGameList orders the
 * survivors by usage or by last-used date. Every method returns a new ObservableCollection rather
 * than changing its input.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using IXVEVO.Omen.GameLauncher.Models;
using IXVEVO.Omen.GamesCommonLib.Api;
using IXVEVO.Omen.GamesCommonLib.GameList;
using IXVEVO.Omen.GamesCommonLib.GameTime;
using IXVEVO.Omen.GamesCommonLib.Repository;

namespace IXVEVO.Omen.GameLauncher
{
    public class Utilities
    {
        /// <summary>
        /// Fetches the app list from CloudAPI, keeps only apps with enough usage in the last 24
        /// hours, and then sorts. The if/else repeats SortGameList's choice.
        /// </summary>
        public static async Task<ObservableCollection<MyGame>> GetMyGameForAwarenessLast24(bool sortByUsage)
        {
            List<App> apps = await CloudAPI.GetAppListV3("");
            ObservableCollection<MyGame> filteredGames = GetMyGameListFromAppListForawareness(apps, true);
            if (sortByUsage)
            {
                filteredGames = SortMyGamesListBy24Hrs(filteredGames);
            }
            else
            {
                filteredGames = SortMyGamesListByRecent(filteredGames);
            }

            return filteredGames;
        }

        /// <summary>
        /// Synchronous overload: usage comes from gameTimeLogic for each app in the repository
        /// rather than from the cloud totals.
        /// </summary>
        public static ObservableCollection<MyGame> GetMyGameForAwarenessLast24(bool sortByUsage, IGameTimeService gameTimeLogic, IGamesRepository appsDataRepository)
        {
            return SortGameList(GetGyGameWithGameTime(appsDataRepository.GetAllGames(), true, gameTimeLogic), sortByUsage);
        }

        /// <summary>
        /// True sorts by Usage, descending. False sorts by the app's LastUsedDate, newest first.
        /// </summary>
        internal static ObservableCollection<MyGame> SortGameList(ObservableCollection<MyGame> listToBeSorted, bool sortByUsage)
        {
            // sort my games
            if (sortByUsage)
            {
                return SortMyGamesListBy24Hrs(listToBeSorted);
            }

            return SortMyGamesListByRecent(listToBeSorted);
        }

        /// <summary>
        /// Same as the cloud 24-hour overload but filters on the 7-day usage totals.
        /// </summary>
        public static async Task<ObservableCollection<MyGame>> GetMyGameForAwarenessLast7Days(bool sortByUsage)
        {
            List<App> apps = await CloudAPI.GetAppListV3("");
            ObservableCollection<MyGame> filteredGames = GetMyGameListFromAppListForawareness(apps, false);

            return SortGameList(filteredGames, sortByUsage);
        }

        public static ObservableCollection<MyGame> GetMyGameForAwarenessLast7Days(bool sortByUsage, IGameTimeService gameTimeLogic, IGamesRepository appsDataRepository)
        {
            return SortGameList(GetGyGameWithGameTime(appsDataRepository.GetAllGames(), false, gameTimeLogic), sortByUsage);
        }

        /// <summary>
        /// Maps every app without filtering. apps must be non-null, and each FriendlyName must be
        /// non-null, because ToLower is called on it. ToLower uses the current culture.
        /// </summary>
        public static ObservableCollection<MyGame> GetMyGameListFromAppList(List<App> apps)
        {
            var gameList = new ObservableCollection<MyGame>();
            foreach (App app in apps)
            {
                gameList.Add(new MyGame
                {
                    GameNode = app,
                    Favorite = app.IsLauncherFavorite,
                    LowerCaseName = app.FriendlyName.ToLower(),
                    IsGameBoosterEnabled = app.IsGameBoosted,
                });
            }

            return gameList;
        }

        /// <summary>
        /// A null list gives an empty collection. The integer division drops apps whose usage is
        /// under 60: 59 / 60 is 0, so the app is excluded, while 60 / 60 is 1, so it is kept. The
        /// kept app's Usage is the unrounded total.
        /// </summary>
        internal static ObservableCollection<MyGame> GetMyGameListFromAppListForawareness(List<App> apps, bool last24Hrs)
        {
            var gameList = new ObservableCollection<MyGame>();
            if (apps != null)
            {
                foreach (App app in apps)
                {
                    if (last24Hrs)
                    {
                        if (app.TotalUsageLast24Hrs / 60L != 0)
                        {
                            gameList.Add(new MyGame { GameNode = app, Usage = app.TotalUsageLast24Hrs });
                        }
                    }
                    else
                    {
                        if (app.TotalUsageLast7Days / 60L != 0)
                        {
                            gameList.Add(new MyGame { GameNode = app, Usage = app.TotalUsageLast7Days });
                        }
                    }
                }
            }

            return gameList;
        }

        /// <summary>
        /// A null list gives an empty collection. Each app's usage is queried by app.ID from the
        /// service, for the last day or the last week. The check &gt; 59 keeps values of 60 and
        /// above, the same cutoff as the cloud path for non-negative values.
        /// </summary>
        internal static ObservableCollection<MyGame> GetGyGameWithGameTime(List<App> games, bool last24hrs, IGameTimeService gameTimeLogic)
        {
            var gameList = new ObservableCollection<MyGame>();
            if (games != null)
            {
                foreach (App app in games)
                {
                    int gameTimeUsage;
                    if (last24hrs)
                    {
                        gameTimeUsage = gameTimeLogic.GetGameTimeForLastDay(app.ID);
                    }
                    else
                    {
                        gameTimeUsage = gameTimeLogic.GetGameTimeForLastWeekForGame(app.ID);
                    }

                    if (gameTimeUsage > 59)
                    {
                        gameList.Add(new MyGame { GameNode = app, Usage = gameTimeUsage });
                    }
                }
            }

            return gameList;
        }

        internal static ObservableCollection<MyGame> SortMyGamesListBy24Hrs(ObservableCollection<MyGame> mygames)
        {
            // OrderByDescending is a stable sort, so games with equal Usage keep their input
            // order. The input collection is left unchanged.
            return new ObservableCollection<MyGame>(mygames.OrderByDescending(x => x.Usage));
        }

        internal static ObservableCollection<MyGame> SortMyGamesListByRecent(ObservableCollection<MyGame> mygames)
        {
            // GameNode must be non-null for every item, because the key reads its LastUsedDate.
            return new ObservableCollection<MyGame>(mygames.OrderByDescending(x => x.GameNode.LastUsedDate));
        }
    }
}
