/*
 * Storage contract for game play-time entries: add one, total time for one game or all games
 * between week bounds, read time at a timestamp, and delete old or all entries.
 */
using IXVEVO.Omen.GamesCommonLib.GameTime;

namespace IXVEVO.Omen.GamesCommonLib.Repository
{
    public interface IGameTimeDataRepository
    {
        bool AddGameTime(GameTimeEntry gameTimeEntry);

        int GetLastWeekGameTimeForAllGames(long weekStart, long weekEnd);

        int GetLastWeekGameTimeByGameId(string gameId, long weekStart, long weekEnd);

        bool DeleteOlderData(long deleteAfter);

        int GetGameTimeForGameByTimestamp(string gameId, long timeStamp);

        /// <summary>
        /// Delete all data from table.
        /// </summary>
        bool DeleteAllGameTimeData();
    }
}
