/*
 * Lists the user's installed games or other apps from a games repository and wraps each one for
 * display. GetMyAppsAsync chooses the repository query by AppType, drops entries whose launcher is
 * Google Play Games, and hands the list to GetMyGameListFromAppList, which puts each App in a
 * MyGame. A repository failure is logged and yields an empty collection. All the work runs
 * synchronously, and the finished result is wrapped in a Task.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Model.AppIndexer.Models;
using IXVEVO.Omen.Features.Services.Games.Common.GameList;
using IXVEVO.Omen.Features.Services.Games.Common.Repository;
using IXVEVO.Omen.Features.Services.Profiles.Module.Model;
using IXVEVO.Omen.Core.Common.Utilities;

namespace IXVEVO.Omen.Features.Services.Profiles.Module
{
    public class AppUtility
    {
        public enum AppType
        {
            game,
            other
        };

        public static async Task<ObservableCollection<IMyGame>> GetMyAppsAsync(AppType appType, IGamesRepository gamesRepository)
        {
            List<App> appList = new List<App>();
            try
            {
                // Any value other than game, including other, takes the else branch and queries
                // other apps.
                if (appType == AppType.game)
                {
                    appList = gamesRepository.GetAllGames(true).ToList();
                }
                else
                {
                    appList = gamesRepository.GetAllOtherApps();
                }
                appList.RemoveAll((app) => { return app.Launcher == Platform.googleplaygames; });   //  Exclude Google Play Store
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error("GetMyAppsAsync exception: " + e.Message);
                // An empty collection rather than null lets bound views show an empty list.
                return new ObservableCollection<IMyGame>();
            }

            // GetMyGameListFromAppList runs outside the try, so its exceptions reach the caller.
            return await Task.FromResult(GetMyGameListFromAppList(appList));
        }

        private static ObservableCollection<IMyGame> GetMyGameListFromAppList(List<App> apps)
        {
            ObservableCollection<IMyGame> myGames = new ObservableCollection<IMyGame>();
            // A null list gives an empty collection.
            if (apps != null)
            {
                foreach (App app in apps)
                {
                    MyGame myGame = new MyGame { gameNode = app };
                    myGames.Add(myGame);
                }
            }
            return myGames;
        }
    }
}
