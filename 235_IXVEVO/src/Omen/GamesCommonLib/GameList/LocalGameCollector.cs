/*
 * Turns apps found on this PC into App objects whose IDs stay stable across runs. Each ID is a
 * SHA-256 hash of an installation-wide GUID joined with either the indexer's app ID or a file
 * path. That GUID is read from settings, and when it is absent it is created once and stored back.
 */
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.AppIndexer;
using IXVEVO.Omen.Core.Model.AppIndexer.Models;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.GamesCommonLib.GameList.Interfaces;
using IXVEVO.Omen.GamesCommonLib.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace IXVEVO.Omen.GamesCommonLib.GameList
{
    public class LocalGameCollector : ILocalGameCollector
    {
        private readonly IOmenCommandCenterRegistry _omenCommandCenterRegistry;
        private readonly IOCCCommonStore _commonStore;

        internal const string APP_GUID = "APP_GUID";

        public LocalGameCollector(IOmenCommandCenterRegistry omenCommandCenterRegistry,
            IOCCCommonStore commonStore)
        {
            this._omenCommandCenterRegistry = omenCommandCenterRegistry;
            this._commonStore = commonStore;
        }

        /// <summary>
        /// Awaits the indexer's list, wraps each entry, and collects the results in a HashSet that
        /// compares by ID through App.Equals, so entries that hash to the same ID collapse into
        /// one; the output order follows the set, not the indexer.
        /// </summary>
        public async Task<List<App>> GetAllAppsOnPCAsync(IAppIndexer appIndexer)
        {
            OMENEventSource.Log.Info("LocalGameCollector: Get all apps on PC.");
            string appGuid = this.GetAppGuid();
            List<AppInfo> apps = await appIndexer.GetAppsList();
            OMENEventSource.Log.Info($@"LocalGameCollector: Found {apps.Count} apps on the machine");
            HashSet<App> gameSet = new HashSet<App>();
            foreach (AppInfo app in apps)
            {
                App game = new App(CryptUtil.GetHashSha256(appGuid + app.Id), app);
                gameSet.Add(game);
            }

            return gameSet.ToList();
        }

        /// <summary>
        /// Builds a user-added custom app from an executable path, using the file name without
        /// extension as both display name and process name; for example, C:\Games\foo.exe gives
        /// foo. Once the GUID is stored, the same path always yields the same ID.
        /// </summary>
        public App GetAppFromPath(string appPath)
        {
            return new App
            {
                ID = CryptUtil.GetHashSha256(GetAppGuid() + appPath),
                FriendlyName = Path.GetFileNameWithoutExtension(appPath),
                ProcessNameToTrack = Path.GetFileNameWithoutExtension(appPath),
                NodeType = NodeType.game,
                AppType = App.APPTYPE_GAME,
                Launcher = Platform.custom,
                LaunchString = appPath,
                FullIconPath = appPath,
                IsUserAdded = true,
            };
        }

        internal string GetAppGuid()
        {
            // The result of the Try call is not checked; a null or empty value is treated as
            // absent below.
            this._omenCommandCenterRegistry.TryGetValueFromSettings(APP_GUID, out string appGuid, null);
            if (string.IsNullOrEmpty(appGuid))
            {
                // Prefers the store's device ID and falls back to a new random GUID; writing the
                // value back means later calls reuse it, which keeps the IDs stable.
                appGuid = string.IsNullOrEmpty(this._commonStore.DeviceId) ? Guid.NewGuid().ToString() : this._commonStore.DeviceId;
                this._omenCommandCenterRegistry.TrySetValueToSettings(APP_GUID, appGuid);
            }

            return appGuid;
        }
    }
}
