using System;

namespace IXVEVO.Omen.GamesCommonLib.GameTime
{
    public interface IGameTimeService
    {
        bool StoreGameTimeForToday(string gameId, int duration);

        int GetGameTimeForLastDay(string gameId);

        int GetGameTimeForLastWeekForGame(string gameId);

        /// <summary>
        /// The result is nullable, so callers must handle the case where no weekly insight value is
        /// available.
        /// </summary>
        Nullable<int> GetWeeklyInsight();

        bool HaveEnoughDataLocally();

        /// <summary>
        /// Deletes all accumulated game time.
        /// </summary>
        bool DeleteAllTime();

        /// <summary>
        /// Delete the old game time entries (really old - about 1 month).
        /// </summary>
        bool DeleteOlderGameTime();
    }
}
