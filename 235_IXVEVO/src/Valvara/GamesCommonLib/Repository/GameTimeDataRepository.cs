/*
 * Stores per-game play durations in a SQL table keyed by game ID and timestamp, and creates that
 * table on construction. Lookups build query text with single quotes in the ID doubled, summed
 * durations come back as a scalar truncated to int, and deletes run as non-result queries that
 * report success as a bool.
 */
namespace IXVEVO.Omen.GamesCommonLib.Repository;

using System.Collections.Generic;
using Core.Model.DataRepository;
using Core.Model.DataRepository.Repository;
using Core.Common.Utilities;
using GameTime;

public class GameTimeDataRepository : DatabaseRepository<GameTimeEntry>, IGameTimeDataRepository
{
    private readonly ITable _gameTimeTable;

    /// <summary>
    /// readOnly goes to the base, with false as its second argument; CreateTables runs only after
    /// _gameTimeTable is assigned, so every later query can use its Name.
    /// </summary>
    public GameTimeDataRepository(bool readOnly)
        : base(readOnly, false)
    {
        _gameTimeTable = new GameTimeTable();
        this.CreateTables( new List<ITable> { _gameTimeTable } );
    }

    public bool AddGameTime(GameTimeEntry gameTimeEntry)
    {
        return this.InsertValue(_gameTimeTable.Name, gameTimeEntry.GetProperties());
    }

    public int GetGameTimeForGameByTimestamp(string gameId, long timeStamp)
    {
        // Doubling quotes keeps an ID such as a'b inside the literal as 'a''b', and a null gameId
        // yields ID = ''. Only the first row's Duration is returned, or 0 when nothing matches.
        string query = $"SELECT * FROM {_gameTimeTable.Name} WHERE ID = '{gameId?.Replace("'", "''")}' AND TimeStamp = {timeStamp}";

        var list = GetValue(_gameTimeTable, query);
        OMENEventSource.Log.Info("GetGameTimeForGameByTimestamp Query: " + query);

        if (list.Count == 0)
        {
            return 0;
        }

        return list[0].Duration;
    }

    public int GetLastWeekGameTimeByGameId(string gameId, long weekStart, long weekEnd)
    {
        // weekEnd is the lower bound and weekStart the upper bound here, and BETWEEN includes both
        // ends, so weekStart must be the later timestamp. The table name is written out, matching
        // GameTimeTable.Name.
        string query = $"SELECT TOTAL(Duration) FROM GameTime WHERE ID = '{gameId?.Replace("'", "''")}' AND ( TimeStamp BETWEEN {weekEnd} AND {weekStart})";
        OMENEventSource.Log.Info("GetLastWeekGameTimeByGameId Query: " + query);
        return ExecuateWeekQuery(query);
    }

    public int GetLastWeekGameTimeForAllGames(long weekStart, long weekEnd)
    {
        string query = $"SELECT TOTAL(Duration) FROM {_gameTimeTable.Name} WHERE TimeStamp BETWEEN {weekEnd} AND {weekStart}";
        OMENEventSource.Log.Info("GetLastWeekGameTimeForAllGames Query: " + query);
        return ExecuateWeekQuery(query);
    }

    /// <summary>
    /// TOTAL yields a floating value, so the scalar arrives as a double and is truncated: 125.9
    /// becomes 125. Any other result type, including null, gives 0.
    /// </summary>
    internal int ExecuateWeekQuery(string query)
    {
        object value = ExecuteScaler(query);
        if (value is double doubleValue)
        {
            return (int)doubleValue;
        }

        return 0;
    }

    /// <summary>
    /// Only rows with TimeStamp strictly below deleteAfter go; a row stamped exactly at deleteAfter
    /// stays.
    /// </summary>
    public bool DeleteOlderData(long deleteAfter)
    {
        string query = $"DELETE FROM {_gameTimeTable.Name} WHERE TimeStamp < {deleteAfter}";
        return this.ExecuteNonResultQuery(query);
    }

    public bool DeleteAllGameTimeData()
    {
        string query = $"DELETE FROM {_gameTimeTable.Name}";
        return this.ExecuteNonResultQuery(query);
    }
}
