/*
 * Turns apps reported by an app indexer, or a single executable path the user picks, into App
 * records. Each ID is the SHA-256 hash of a per-install GUID joined with the app's indexer id or
 * path. Because GetAppGuid persists that GUID in settings, the same app keeps the same ID across
 * runs, which is what GameListService matches stored and fresh entries on.
 */
namespace IXVEVO.Omen.Features.Services.Games.Common.GameList;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using global::IXVEVO.Omen.Core.Common.Extensions;
using global::IXVEVO.Omen.Core.Model.AppIndexer;
using global::IXVEVO.Omen.Core.Model.AppIndexer.Models;
using global::IXVEVO.Omen.Core.Utilities;
using global::IXVEVO.Omen.Core.Utilities.Settings;
using global::IXVEVO.Omen.Features.Services.Games.Common.GameList.Interfaces;

public class LocalGameCollector : ILocalGameCollector
{
    private readonly IOmenCommandCenterSettingsProvider _omenCommandCenterSettingsProvider;
    private readonly IOCCCommonStore _commonStore;

    internal const string APP_GUID = "APP_GUID";

    public LocalGameCollector(
        IOmenCommandCenterSettingsProvider omenCommandCenterRegistry,
        IOCCCommonStore commonStore)
    {
        _omenCommandCenterSettingsProvider = omenCommandCenterRegistry;
        _commonStore = commonStore;
    }

    public async Task<List<App>> GetAllAppsOnPCAsync(IAppIndexer appIndexer)
    {
        var appGuid = GetAppGuid();

        var apps = await appIndexer.GetAppsList().ConfigureAwait(false);
        this.LogInfo($"Found {apps.Count} apps on the machine");

        // The HashSet drops apps that are equal under App.Equals, meaning the same hashed ID,
        // name, executable and game id.
        var list = new HashSet<App>();

        foreach (var app in apps)
        {
            // The GUID is read once per call, so every ID in this batch uses the same prefix.
            var appToAdd = new App(CryptUtil.GetHashSha256(appGuid + app.Id), app);
            list.Add(appToAdd);
        }

        return list.ToList();
    }

    public App GetAppFromPath(string appPath)
    {
        // A path "C:\Games\foo.exe" gives the FriendlyName and process name "foo". IsUserAdded
        // lets SyncAppLists keep the app out of the sync while that launch file exists.
        return new App
           {
               ID = CryptUtil.GetHashSha256(GetAppGuid() + appPath),
               FriendlyName = Path.GetFileNameWithoutExtension(appPath),
               ProcessNameToTrack = Path.GetFileNameWithoutExtension(appPath),
               LaunchString = appPath,
               FullIconPath = appPath,
               NodeType = NodeType.win32,
               IsUserAdded = true,
               Launcher = Platform.custom,
               AppType = App.APPTYPE_GAME
           };
    }

    /// <summary>
    /// Returns the stored GUID. On first use it creates one from the store's DeviceId, or from a
    /// new random GUID when that is empty, and saves it so later calls and runs reuse it.
    /// </summary>
    internal string GetAppGuid()
    {
        var appGuid = _omenCommandCenterSettingsProvider.GetStringValue(APP_GUID, "");

        if (string.IsNullOrEmpty(appGuid))
        {
            appGuid = string.IsNullOrEmpty(_commonStore.DeviceId) ? Guid.NewGuid().ToString() : _commonStore.DeviceId;
            _omenCommandCenterSettingsProvider.SetStringValue(APP_GUID, appGuid);
        }

        return appGuid;
    }
}
