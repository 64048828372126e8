/*
 * Stores App records and their GameData in two document collections, with GameData linked to its
 * App as a reference. Every public method first takes a named system mutex, does its work, logs
 * and swallows any exception into a false, 0, null or empty-list result, and releases the mutex in
 * finally. Writes store GameData before the App that refers to it. Reads pass x => x.GameData so
 * each App comes back with its GameData attached.
 */
namespace IXVEVO.Omen.GamesCommonLib.Repository;

using Core.Common.Extensions;
using GameList;
using Core.Model.DataRepository.LiteDB;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Security.Principal;
using System.Threading;

public class GamesLiteRepository : LiteDbRespository, IGamesRepository
{
    /// <summary>
    /// Both collection names are used in each query and mapping below; renaming either one leaves
    /// earlier stored data in a collection no longer read.
    /// </summary>
    private const string GAMES_COLLECTION = "Games_Collection";
    private const string GAMES_DATA_COLLECTION = "Games_Data_Collection";
    /// <summary>
    /// The Global\ prefix and the user's SID in the name make this mutex shared by every process of
    /// the same Windows user. _systemUser is static and so is set before this instance initializer
    /// runs. A Windows mutex can be taken again by the thread that owns it, which lets AddApp and
    /// AddApps call AddGameData while they hold it.
    /// </summary>
    private readonly Mutex _mutex = new Mutex(false, $"Global\\ValvaraMyGamesMutex_{_systemUser}");
    private static readonly string _systemUser = WindowsIdentity.GetCurrent().User.ToString();
    /// <summary>
    /// The same instance is returned by every failed read, so anything a caller adds to it shows up
    /// in later failed results.
    /// </summary>
    private readonly List<App> _emptyAppList = new List<App>();

    /// <summary>
    /// Both constructors call InitializeRepo, so the key and reference mappings hold whichever base
    /// setup is used.
    /// </summary>
    public GamesLiteRepository()
        : base("valvara_games2")
    {
        InitializeRepo();
    }

    public GamesLiteRepository(LiteDbBuilder liteDbBuilder)
        : base(liteDbBuilder)
    {
        InitializeRepo();
    }

    /// <summary>
    /// App records are keyed by ID and GameData by MetadataId, and App.GameData is mapped to the
    /// data collection; this must run before any read or write.
    /// </summary>
    private void InitializeRepo()
    {
        SetObjectKey<App, string>(x => x.ID);
        SetObjectKey<GameData, string>(x => x.MetadataId);
        AddCollectionReference<App, GameData>(x => x.GameData, GAMES_DATA_COLLECTION);
    }

    /// <summary>
    /// A null app prints &lt;EMPTY&gt; in the log, then throws at app.GameData, which is caught, so
    /// the result is false.
    /// </summary>
    public bool AddApp(App app)
    {
        try
        {
            _mutex.WaitOne();
            this.LogInfo($"Adding/Updating {(app?.FriendlyName ?? "<EMPTY>")} apps in the database");
            if (app.GameData != null)
            {
                // Upserting the GameData first means the App's reference points at a stored
                // record; AddGameData takes the mutex again and releases it before returning.
                AddGameData(new List<GameData> { app.GameData });
            }

            return UpdateOrInsert(GAMES_COLLECTION, app);
        }
        catch (Exception ex)
        {
            this.LogException(ex, "");
            return false;
        }
        finally
        {
            _mutex.ReleaseMutex();
        }
    }

    /// <summary>
    /// Returns the count from UpdateOrInsert, or 0 on failure. A null nodes survives the null-safe
    /// log line but throws in Where, giving 0. nodes is enumerated several times, by Count, Any,
    /// ToList and the upsert.
    /// </summary>
    public int AddApps(IEnumerable<App> nodes)
    {
        try
        {
            _mutex.WaitOne();
            this.LogInfo($"Adding/Updating {nodes?.Count()} apps in the database");
            // Lazy query: it runs separately for Any and for ToList.
            var gameDataValues = nodes.Where(x => x.GameData != null).Select(x => x.GameData);
            if (gameDataValues.Any())
            {
                AddGameData(gameDataValues.ToList());
            }

            return UpdateOrInsert(GAMES_COLLECTION, nodes);
        }
        catch (Exception ex)
        {
            this.LogException(ex, "");
            return 0;
        }
        finally
        {
            _mutex.ReleaseMutex();
        }
    }

    /// <summary>
    /// Upserts GameData matched by MetadataId and returns the count from UpdateOrInsert; a null
    /// list is logged as blank and yields 0 through the catch.
    /// </summary>
    public int AddGameData(IReadOnlyList<GameData> gamesData)
    {
        try
        {
            _mutex.WaitOne();
            this.LogInfo($"Adding/Updating {gamesData?.Count} GameData in the database");
            return UpdateOrInsert<GameData>(GAMES_DATA_COLLECTION, gamesData);
        }
        catch (Exception ex)
        {
            this.LogException(ex, "");
            return 0;
        }
        finally
        {
            _mutex.ReleaseMutex();
        }
    }

    public List<App> GetAllApps()
    {
        try
        {
            _mutex.WaitOne();
            return GetValues<App, GameData>(GAMES_COLLECTION, x => x.GameData).ToList();
        }
        catch (Exception ex)
        {
            this.LogException(ex, "");
            return _emptyAppList;
        }
        finally
        {
            _mutex.ReleaseMutex();
        }
    }

    /// <summary>
    /// Matches the exact text game; apps whose AppType differs, null included, are left out.
    /// </summary>
    public List<App> GetAllGames()
    {
        try
        {
            _mutex.WaitOne();
            return GetValues<App, GameData>(GAMES_COLLECTION, x => x.AppType == "game", x => x.GameData).ToList();
        }
        catch (Exception ex)
        {
            this.LogException(ex, "");
            return _emptyAppList;
        }
        finally
        {
            _mutex.ReleaseMutex();
        }
    }

    public List<App> GetAllGamesMatchingFullIconPath(string path)
    {
        try
        {
            _mutex.WaitOne();
            // FullIconPath is compared in the query, then AppType is checked in memory with a null
            // guard, so apps lacking a type are dropped.
            return GetValues<App, GameData>(GAMES_COLLECTION, x => x.FullIconPath.Equals(path), x => x.GameData)
                    .Where(x => x.AppType != null && x.AppType.Equals("game")).ToList();
        }
        catch (Exception ex)
        {
            this.LogException(ex, "");
            return _emptyAppList;
        }
        finally
        {
            _mutex.ReleaseMutex();
        }
    }

    public List<App> GetAllLauncherFavoriteApps()
    {
        try
        {
            _mutex.WaitOne();
            return GetValues<App, GameData>(GAMES_COLLECTION, x => x.IsLauncherFavorite, x => x.GameData).ToList();
        }
        catch (Exception ex)
        {
            this.LogException(ex, "");
            return _emptyAppList;
        }
        finally
        {
            _mutex.ReleaseMutex();
        }
    }

    /// <summary>
    /// Returns every app whose AppType is not exactly game.
    /// </summary>
    public List<App> GetAllOtherApps()
    {
        try
        {
            _mutex.WaitOne();
            return GetValues<App, GameData>(GAMES_COLLECTION, x => x.AppType != "game", x => x.GameData).ToList();
        }
        catch (Exception ex)
        {
            this.LogException(ex, "");
            return _emptyAppList;
        }
        finally
        {
            _mutex.ReleaseMutex();
        }
    }

    /// <summary>
    /// Returns null when an exception occurs.
    /// </summary>
    public App GetAppByID(string id)
    {
        try
        {
            _mutex.WaitOne();
            return GetValue<App, GameData>(GAMES_COLLECTION, x => x.ID == id, x => x.GameData);
        }
        catch (Exception ex)
        {
            this.LogException(ex, "");
            return null;
        }
        finally
        {
            _mutex.ReleaseMutex();
        }
    }

    /// <summary>
    /// result is overwritten on each pass, so only the last ID decides it: deleting for [a, b],
    /// where a matches and b does not, returns false. An empty list returns true, and a null list
    /// is caught and returns false.
    /// </summary>
    public bool ShouldDeleteMetadata(List<string> metaDataIds)
    {
        try
        {
            _mutex.WaitOne();
            bool result = true;
            foreach (var metaID in metaDataIds)
            {
                result = DeleteItems<GameData>(GAMES_DATA_COLLECTION, x => x.MetadataId.Equals(metaID)) > 0;
            }
            return result;
        }
        catch (Exception ex)
        {
            this.LogException(ex, "");
            return false;
        }
        finally
        {
            _mutex.ReleaseMutex();
        }
    }

    /// <summary>
    /// Clears only the App collection and leaves GameData untouched; an empty collection returns
    /// false.
    /// </summary>
    public bool ShouldDeleteAll()
    {
        try
        {
            _mutex.WaitOne();
            return DeleteItems<App>(GAMES_COLLECTION) > 0;
        }
        catch (Exception ex)
        {
            this.LogException(ex, "");
            return false;
        }
        finally
        {
            _mutex.ReleaseMutex();
        }
    }

    public bool ShouldDeleteApp(string id)
    {
        try
        {
            _mutex.WaitOne();
            return DeleteItems<App>(GAMES_COLLECTION, x => x.ID.Equals(id)) > 0;
        }
        catch (Exception ex)
        {
            this.LogException(ex, "");
            return false;
        }
        finally
        {
            _mutex.ReleaseMutex();
        }
    }

    /// <summary>
    /// As in ShouldDeleteMetadata, only the last ID's outcome is returned, and an empty list gives
    /// true.
    /// </summary>
    public bool ShouldDeleteMultipleApps(List<string> ids)
    {
        try
        {
            _mutex.WaitOne();
            bool result = true;
            foreach (var id in ids)
            {
                result = DeleteItems<App>(GAMES_COLLECTION, x => x.ID.Equals(id)) > 0;
            }
            return result;
        }
        catch (Exception ex)
        {
            this.LogException(ex, "");
            return false;
        }
        finally
        {
            _mutex.ReleaseMutex();
        }
    }

    /// <summary>
    /// The new App expression names the field to set; true means at least one record matched gameId
    /// and was updated.
    /// </summary>
    public bool ShouldMarkAsGame(string gameId)
    {
        try
        {
            _mutex.WaitOne();
            return Update<App>(GAMES_COLLECTION, x => new App { AppType = "game" }, y => y.ID.Equals(gameId)) > 0;
        }
        catch (Exception ex)
        {
            this.LogException(ex, "");
            return false;
        }
        finally
        {
            _mutex.ReleaseMutex();
        }
    }

    /// <summary>
    /// Apps whose AppType is null or empty become other; false when none matched.
    /// </summary>
    public bool ShouldMarkBlankAppsAsOther()
    {
        try
        {
            _mutex.WaitOne();
            return Update<App>(GAMES_COLLECTION, x => new App { AppType = "other" }, y => string.IsNullOrEmpty(y.AppType)) > 0;
        }
        catch (Exception ex)
        {
            this.LogException(ex, "");
            return false;
        }
        finally
        {
            _mutex.ReleaseMutex();
        }
    }

    /// <summary>
    /// Sets LastUsedDate for the app with this ID; false when no ID matches or an error is caught.
    /// </summary>
    public bool UpdateLastUsedTime(string id, long lastUsedTime)
    {
        try
        {
            _mutex.WaitOne();
            return Update<App>(GAMES_COLLECTION, x => new App { LastUsedDate = lastUsedTime }, y => y.ID.Equals(id)) > 0;
        }
        catch (Exception ex)
        {
            this.LogException(ex, "");
            return false;
        }
        finally
        {
            _mutex.ReleaseMutex();
        }
    }
}
