/*
 * Stores play sessions as rows of game ID, Unix-second timestamp and duration, and sums durations
 * over time windows. The queries are built as SQL text: game IDs are quote-escaped and numbers are
 * inlined. They then run through the base repository's GetValue, ExecuteScaler or
 * ExecuteNonResultQuery. The two weekly totals use SQL TOTAL and share ExecuateWeekQuery to turn
 * the scalar into an int. The other per-game totals fetch the rows and sum Duration in C#.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.DataRepository;
using IXVEVO.Omen.Core.Model.DataRepository.Repository;
using IXVEVO.Omen.Features.Services.Games.Common.GameTime;

namespace IXVEVO.Omen.Features.Services.Games.Common.Repository
{
    public class GameTimeDataRepository : DatabaseRepository<GameTimeEntry>, IGameTimeDataRepository
    {
        private readonly ITable _gameTimeTable;
        public GameTimeDataRepository(bool readOnly) : base(readOnly)
        {
            _gameTimeTable = new GameTimeTable();
            // The table definition is created once here and reused for its name in every query
            // below.
            CreateTables(new List<ITable>() { _gameTimeTable });

        }

        private static string EscapeSqlValue(string value)
        {
            // Doubles each single quote so the ID fits inside a quoted SQL literal, for example
            // a'b becomes a''b. A null stays null and is inserted as an empty string.
            return value?.Replace("'", "''");
        }

        public bool AddGameTime(GameTimeEntry gameTimeEntry)
        {
            return InsertValue(_gameTimeTable.Name, gameTimeEntry.GetProperties());
        }

        public int GetGameTimeForGameByTimestamp(string gameId, long timeStamp)
        {
            // The window runs from timeStamp up to the current Unix time, both ends included; no
            // matching rows gives 0.
            var query = $"SELECT * FROM {_gameTimeTable.Name} WHERE ID = '{EscapeSqlValue(gameId)}' AND TimeStamp BETWEEN {timeStamp} AND {DateTimeOffset.Now.ToUnixTimeSeconds()}";
            
            var result = GetValue(_gameTimeTable, query);
            this.LogInfo("Query: " + query, nameof(GetGameTimeForGameByTimestamp));
            if (result.Count == 0)
            {
                return 0;
            }

            return result.Sum(x => x.Duration);
        }

        public int GetLastWeekGameTimeByGameId(string gameId, long weekStart, long weekEnd)
        {
            // BETWEEN takes weekEnd as the lower bound and weekStart as the upper, so weekStart
            // must be the later timestamp. With the order reversed, no rows match and the total is
            // 0.
            var query = $"SELECT TOTAL(Duration) FROM GameTime WHERE ID = '{EscapeSqlValue(gameId)}' AND ( TimeStamp BETWEEN {weekEnd} AND {weekStart})";
            this.LogInfo("Query: " + query, nameof(GetLastWeekGameTimeByGameId));
            return ExecuateWeekQuery(query);
        }

        public int GetLastWeekGameTimeForAllGames(long weekStart, long weekEnd)
        {
            var query = $"SELECT TOTAL(Duration) FROM {_gameTimeTable.Name} WHERE TimeStamp BETWEEN {weekEnd} AND {weekStart}";
            this.LogInfo("Query: " + query, nameof(GetLastWeekGameTimeForAllGames));
            return ExecuateWeekQuery(query);
        }

        /// <summary>
        /// TOTAL returns a floating-point sum, which is 0.0 when no rows match. Any non-double
        /// result gives 0, and the cast truncates, so 3599.9 becomes 3599.
        /// </summary>
        internal int ExecuateWeekQuery(string query)
        {
            var result = ExecuteScaler(query);
            // Explicitly check to see if it's a double from SQL.
            double sum;
            if (result is double)
            {
                sum = (double)result;
            }
            else
            {
                // If the result isn't a double, leave the function.
                return 0;
            }
            // Cast the double to an integer.
            return (int)sum;
        }

        public bool DeleteOlderData(long deleteAfter)
        {
            // Strictly less than: a row stamped exactly deleteAfter is kept.
            var query = $"DELETE FROM {_gameTimeTable.Name} WHERE TimeStamp < {deleteAfter}";
            return ExecuteNonResultQuery(query);
    }

        public bool DeleteAllGameTimeData()
        {
            var query = $"DELETE FROM {_gameTimeTable.Name}";
            return ExecuteNonResultQuery(query);
        }

        public List<string> GetAllGameIdsForGameByTimestamp(long timeStamp)
        {
            // GROUP BY ID yields one entry per game that has any session in the window.
            var query = $"SELECT ID FROM {_gameTimeTable.Name} WHERE TimeStamp BETWEEN {timeStamp} AND {DateTimeOffset.Now.ToUnixTimeSeconds()} GROUP BY ID";

            this.LogInfo("Query: " + query, nameof(GetAllGameIdsForGameByTimestamp));

            var gameEntries = GetValue(_gameTimeTable, query);

            return gameEntries.Select(x => x.ID).ToList();
        }

        public int GetGameTimeByTimePeriod(string gameId, long startTime, long endTime)
        {
            var query = "SELECT * FROM " + _gameTimeTable.Name + " WHERE ID = '" + EscapeSqlValue(gameId) + "'";

            // An end of zero or less means "now". The start filter applies only when the start is
            // positive and earlier than the end. Otherwise the game's whole history is summed: for
            // example, start 0 with end 0 totals every row for that ID.
            if (endTime <= 0)
            {
                endTime = DateTimeOffset.Now.ToUnixTimeSeconds();
            }

            if (startTime > 0 && startTime < endTime)
            {
                query += $" AND TimeStamp BETWEEN {startTime} AND {endTime}";
            }
            this.LogInfo("Query: " + query, nameof(GetGameTimeByTimePeriod));
            var gameEntries = GetValue(_gameTimeTable, query);

            if (gameEntries.Count > 0)
            {
                return gameEntries.Sum(x => x.Duration);
            }

            return 0;
        }

        public int GetGameTimeByDate(string gameId, DateTimeOffset date)
        {
            try {
                // The window is one day minus one second, counted from the exact instant in date.
                // Midnight gives 00:00:00 through 23:59:59 inclusive. Any error is logged and
                // reported as 0.
                var query = $"SELECT * FROM {_gameTimeTable.Name} WHERE ID = '{EscapeSqlValue(gameId)}' AND TimeStamp BETWEEN {date.ToUnixTimeSeconds()} AND {date.AddDays(1).AddSeconds(-1).ToUnixTimeSeconds()}";
                var gameEntries = GetValue(_gameTimeTable, query);
                this.LogInfo("Query: " + query, nameof(GetGameTimeByDate));
                return gameEntries.Count == 0 ? 0 : gameEntries.Sum(x => x.Duration);
            }
            catch (Exception e)
            {
                this.LogException(e, string.Empty, nameof(GetGameTimeByDate));
                return 0;
            }
        }

        public List<string> GetAllGameIdsByTimePeriod(long startTime, long endTime)
        {
            try {
                var query = "SELECT ID FROM " + _gameTimeTable.Name;

                if (endTime <= 0)
                {
                    endTime = DateTimeOffset.Now.ToUnixTimeSeconds();
                }

                // Uses the same window rules as GetGameTimeByTimePeriod. With no valid start,
                // every ID in the table is returned.
                if (startTime > 0 && startTime < endTime)
                {
                    query += $" WHERE TimeStamp BETWEEN {startTime} AND {endTime}";
                }
                query += $" GROUP BY ID";
                this.LogInfo("Query: " + query, nameof(GetAllGameIdsByTimePeriod));
                var gameEntries = GetValue(_gameTimeTable, query);

                return gameEntries.Select(x => x.ID).ToList();
            }
            catch (Exception e)
            {
                this.LogException(e, string.Empty, nameof(GetAllGameIdsByTimePeriod));
                // Failure gives null, while an empty result gives an empty list, so callers need
                // to handle both.
                return null;
            }
        }
    }
}
