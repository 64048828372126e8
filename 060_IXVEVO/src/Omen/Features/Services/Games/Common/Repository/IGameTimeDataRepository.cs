using IXVEVO.Omen.Features.Services.Games.Common.GameTime;
using System.Collections.Generic;
using System;

namespace IXVEVO.Omen.Features.Services.Games.Common.Repository
{
    /// <summary>
    /// Timestamps are seconds since the Unix epoch; mixing in millisecond values would place
    /// entries far outside any queried range.
    /// </summary>
    public interface IGameTimeDataRepository
    {
        /// <summary>
        /// Add game time to database
        /// </summary>
        /// <param name="gameTimeEntry">entry</param>
        /// <returns></returns>
        bool AddGameTime(GameTimeEntry gameTimeEntry);

        /// <summary>
        /// Calculates total time spent on games in that week
        /// </summary>
        /// <param name="weekStart"> timestamp for the week start</param>
        /// <param name="weekEnd">timestamp for the week end</param>
        /// <returns></returns>
        int GetLastWeekGameTimeForAllGames(long weekStart, long weekEnd);

        /// <summary>
        /// Calculates total time spent on the game in that week
        /// </summary>
        /// <param name="gameId">id of the game</param>
        /// <param name="weekStart"> timestamp for the week start</param>
        /// <param name="weekEnd">timestamp for the week end</param>
        /// <returns></returns>
        int GetLastWeekGameTimeByGameId(string gameId, long weekStart, long weekEnd);

        /// <summary>
        /// Deletes all game time older than deleteAfter
        /// </summary>
        /// <param name="deleteAfter"> entries older than this day will be removed </param>
        /// <returns></returns>
        bool DeleteOlderData(long deleteAfter);

        /// <summary>
        /// Returns the game time of a date
        /// </summary>
        /// <param name="gameId">id of the game</param>
        /// <param name="timeStamp"> seconds since January 1, 1970. Same as Time.time</param>
        /// <returns></returns>
        int GetGameTimeForGameByTimestamp(string gameId, long timeStamp);

        /// <summary>
        /// Deletes all game time data
        /// </summary>
        /// <returns></returns>
        bool DeleteAllGameTimeData();

        /// <summary>
        /// Returns the games that were played on a particular date
        /// </summary>
        /// <param name="timeStamp"> seconds since January 1, 1970. Same as Time.time</param>
        /// <returns></returns>
        List<string> GetAllGameIdsForGameByTimestamp(long timeStamp);

        /// <summary>
        /// Calculates the amount of time spent on a game from startTime to endTime
        /// </summary>
        /// <param name="gameId">id of the game</param>
        /// <param name="startTime">enter in unix time, epoch.</param>
        /// <param name="endTime">enter in unix time, epoch.</param>
        /// <returns></returns>
        int GetGameTimeByTimePeriod(string gameId, long startTime, long endTime);

        /// <summary>
        /// Calculates the amount of time spent on a game on the given date
        /// </summary>
        /// <param name="gameId">id of the game</param>
        /// <param name="date">the date to check game time for</param>
        /// <returns></returns>
        int GetGameTimeByDate(string gameId, DateTimeOffset date);

        /// <summary>
        /// Gets a list of all games that were played between startTime and the endTime
        /// </summary>
        /// <param name="startTime">enter in unix time, epoch.</param>
        /// <param name="endTime">enter in unix time, epoch.</param>
        /// <returns></returns>
        List<string> GetAllGameIdsByTimePeriod(long startTime, long endTime);
    }
}
