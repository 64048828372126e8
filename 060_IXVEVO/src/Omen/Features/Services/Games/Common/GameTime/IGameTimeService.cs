/*
 * Contract for per-game play-time storage and queries: daily totals, time ranges given as long
 * start and end values, dates, weekly figures and deletion. GetWeeklyInsight returns a nullable
 * int, so it may yield no value.
 */
using System;
using System.Collections.Generic;

namespace IXVEVO.Omen.Features.Services.Games.Common.GameTime
{
    public interface IGameTimeService
    {
        bool StoreGameTimeForToday(string gameId, int duration);
        int GetGameTimeForLastDay(string gameId);
        int GetGameTimeByTimePeriod(string gameId, long startTime, long endTime);
        int GetGameTimeByDate(string gameId, DateTimeOffset date);
        List<string> GetAllGameIdsForLastDay();
        List<string> GetAllGameIdsByTimePeriod(long startTime, long endTime);
        int GetGameTimeForLastWeekForGame(string gameId);
        int? GetWeeklyInsight();
        bool HaveEnoughDataLocally();
        bool DeleteAllTime();
        bool DeleteOlderGameTime();
    }
}
