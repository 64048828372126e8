/*
 * Answers game time queries and records play sessions through the game time repository, turning
 * day offsets into timestamps and computing a week-over-week change. Day windows come from
 * GetDayTimeStampByOffsetFromToday, which anchors at local midnight, while the "last day" queries
 * use a rolling 86400-second cutoff from now. The weekly insight is gated by
 * HaveEnoughDataLocally, which reads the awareness start time from the store and needs 14 days to
 * have passed.
 */
using System;
using System.Collections.Generic;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Features.Services.Games.Common.Repository;

namespace IXVEVO.Omen.Features.Services.Games.Common.GameTime
{
    public class GameTimeService : IGameTimeService
    {
        /// <summary>
        /// Negative day offsets for GetDayTimeStampByOffsetFromToday; LAST_14_DAYS also sets the
        /// data span HaveEnoughDataLocally requires.
        /// </summary>
        public const int LAST_DAY = -1;
        public const int LAST_7_DAYS = -7;
        public const int LAST_14_DAYS = -14;
        private const int SECONDS_IN_DAY = 86400;
        private readonly IGameTimeDataRepository _gameTimeDataRepository;
        protected readonly IGameAwarenessStore _store;

        public GameTimeService(IGameTimeDataRepository gameTimeDataRepository, IGameAwarenessStore gameAwarenessStore)
        {
            _gameTimeDataRepository = gameTimeDataRepository;
            _store = gameAwarenessStore;
        }

        public int GetGameTimeForLastDay(string gameId)
        {
            // A rolling cutoff 24 hours before now, not midnight: at 10:00 it reaches back to
            // 10:00 yesterday.
            var endTime = DateTimeOffset.Now.ToUnixTimeSeconds() - SECONDS_IN_DAY;
            return _gameTimeDataRepository.GetGameTimeForGameByTimestamp(gameId, endTime);
        }

        public int GetGameTimeByTimePeriod(string gameId, long startTime, long endTime)
        {
            return _gameTimeDataRepository.GetGameTimeByTimePeriod(gameId, startTime, endTime);
        }

        public int GetGameTimeByDate(string gameId, DateTimeOffset date)
        {
            return _gameTimeDataRepository.GetGameTimeByDate(gameId, date);
        }

        public List<string> GetAllGameIdsForLastDay()
        {
            var endTime = DateTimeOffset.Now.ToUnixTimeSeconds() - SECONDS_IN_DAY;
            return _gameTimeDataRepository.GetAllGameIdsForGameByTimestamp(endTime);
        }

        public List<string> GetAllGameIdsByTimePeriod(long startTime, long endTime)
        {
            return _gameTimeDataRepository.GetAllGameIdsByTimePeriod(startTime, endTime);
        }

        public int GetGameTimeForLastWeekForGame(string gameId)
        {
            // Both bounds are midnights: start is yesterday's, end is seven days ago, passed in
            // that order to the repository.
            var startTime = GetDayTimeStampByOffsetFromToday(LAST_DAY);
            var endTime = GetDayTimeStampByOffsetFromToday(LAST_7_DAYS);
            return _gameTimeDataRepository.GetLastWeekGameTimeByGameId(gameId, startTime, endTime);
        }

        /// <summary>
        /// Returns null while fewer than 14 days of data exist, otherwise the percent change in
        /// total play time from the previous week to the current one.
        /// </summary>
        public int? GetWeeklyInsight()
        {
            if (!HaveEnoughDataLocally())
            {
                this.LogInfo("Not enough data. Returning null.");
                return null;
            }

            var startTime = GetDayTimeStampByOffsetFromToday(LAST_DAY);
            var endTime = GetDayTimeStampByOffsetFromToday(LAST_7_DAYS);

            // gets the current week play time
            var currentWeekPlayTime = _gameTimeDataRepository.GetLastWeekGameTimeForAllGames(startTime, endTime);
            this.LogInfo($"{nameof(currentWeekPlayTime)} : {currentWeekPlayTime}");

            // gets the last week play time
            startTime = GetDayTimeStampByOffsetFromToday(LAST_7_DAYS);
            endTime = GetDayTimeStampByOffsetFromToday(LAST_14_DAYS);
            var lastWeekPlayTime = _gameTimeDataRepository.GetLastWeekGameTimeForAllGames(startTime, endTime);
            this.LogInfo($"{nameof(lastWeekPlayTime)} : {lastWeekPlayTime}");

            // Zero cases are settled before the division: no play in either week gives 0, play
            // only this week gives 100, play only last week gives -100.
            if (lastWeekPlayTime == 0 && currentWeekPlayTime == 0)
            {
                return 0;
            }

            if (lastWeekPlayTime == 0)
            {
                this.LogInfo("lastWeekPlayTime is zero. Returning 100");
                return 100;
            }
            
            if (currentWeekPlayTime == 0)
            {
                this.LogInfo("currentWeekPlayTime is zero. Returning -100");
                return -100;
            }

            // With 150 now and 100 before, (150 - 100) / 100 = 0.5 gives 50; the int cast
            // truncates toward zero, so 0.337 gives 33 and -0.337 gives -33.
            double percent = ((double) currentWeekPlayTime - lastWeekPlayTime) / lastWeekPlayTime;
            this.LogInfo($"{nameof(percent)} : {percent}");

            return (int)(percent * 100);
        }

        public virtual bool HaveEnoughDataLocally()
        {
            // Zero or the store default of -1 counts as "never started".
            if (_store.AwarenessStartTime <= 0L)
            {
                return false;
            }

            // Today is a midnight, so a start later in its day passes one calendar day late: a
            // start at noon on day 1 first passes when Today reaches day 16.
            var startTime = DateTimeUtil.EpochSecondsToDateTime(_store.AwarenessStartTime);

            // Checks if the user has 14 days of game awareness data
            return DateTime.Today >= startTime.AddDays(Math.Abs(LAST_14_DAYS));
        }

        public bool StoreGameTimeForToday(string gameId, int duration)
        {
            var gameTime = new GameTimeEntry
            {
                ID = gameId,
                TimeStamp = DateTimeOffset.Now.ToUnixTimeSeconds()
            };

            // The new duration is added to what the repository reports for this game at the
            // current timestamp, and the sum is written as one entry.
            var todaysPastPlayTime = _gameTimeDataRepository.GetGameTimeForGameByTimestamp(gameTime.ID, gameTime.TimeStamp);
            gameTime.Duration = duration + todaysPastPlayTime;

            return _gameTimeDataRepository.AddGameTime(gameTime);
        }

        public bool DeleteAllTime()
        {
            return _gameTimeDataRepository.DeleteAllGameTimeData();
        }

        public bool DeleteOlderGameTime()
        {
            return _gameTimeDataRepository.DeleteOlderData(GetDayTimeStampByOffsetFromToday(LAST_14_DAYS));
        }

        public void SetUpMockDataForGame(string gameId)
        {
            Random random = new Random();
            // Creates 14 entries, one each for today back to 13 days ago (LAST_DAY * i runs from 0
            // to -13), with durations from 1500 to 3599 because Random.Next excludes its upper
            // bound.
            for (int i = 0; i < 14; i++)
            {
                GameTimeEntry newGame = new GameTimeEntry
                {
                    ID = gameId,
                    TimeStamp = GetDayTimeStampByOffsetFromToday(LAST_DAY * i),
                    Duration = random.Next(1500, 3600)
                };

                _gameTimeDataRepository.AddGameTime(newGame);
            }
        }

        /// <summary>
        /// Local midnight today shifted by offset days, so -7 gives midnight a week ago, converted
        /// with DateTimeUtil.GetEpochSeconds.
        /// </summary>
        internal virtual long GetDayTimeStampByOffsetFromToday(int offset)
        {
            return DateTimeUtil.GetEpochSeconds(DateTime.Today.AddDays(offset));
        }
    }
}
