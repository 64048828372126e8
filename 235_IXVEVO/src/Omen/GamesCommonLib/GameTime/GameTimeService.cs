/*
 * Records per-game play time in day buckets, each keyed by the epoch seconds of a local midnight,
 * and derives the week-over-week change. StoreGameTimeForToday adds to today's bucket. Queries and
 * cleanup use day offsets from today (-1, -7, -14) as window bounds. GetWeeklyInsight compares the
 * window between -1 and -7 with the window between -7 and -14, but only once awareness started at
 * least 14 days ago.
 */
using IXVEVO.Omen.GamesCommonLib.Repository;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Utilities;
using System;

namespace IXVEVO.Omen.GamesCommonLib.GameTime
{
    public class GameTimeService : IGameTimeService
    {
        /// <summary>
        /// These are day offsets from today; negative values point into the past.
        /// </summary>
        public const int LAST_DAY = -1;
        public const int LAST_7_DAYS = -7;
        public const int LAST_14_DAYS = -14;

        private readonly IGameTimeDataRepository _gameTimeDataRepository;
        protected readonly IGameAwarenessStore _store;

        public GameTimeService(IGameTimeDataRepository gameTimeDataRepository, IGameAwarenessStore gameAwarenessStore)
        {
            _gameTimeDataRepository = gameTimeDataRepository;
            _store = gameAwarenessStore;
        }

        public int GetGameTimeForLastDay(string gameId)
        {
            var targetLastDay = GetDayTimeStampByOffsetFromToday(LAST_DAY);
            // This reads yesterday's bucket only; today's running total is not included.
            return _gameTimeDataRepository.GetGameTimeForGameByTimestamp(gameId, targetLastDay);
        }

        public int GetGameTimeForLastWeekForGame(string gameId)
        {
            // The later bound (yesterday) is passed as startDate and the earlier bound (seven days
            // back) as endDate.
            var startDate = GetDayTimeStampByOffsetFromToday(LAST_DAY);
            var endDate = GetDayTimeStampByOffsetFromToday(LAST_7_DAYS);
            return _gameTimeDataRepository.GetLastWeekGameTimeByGameId(gameId, startDate, endDate);
        }

        public int? GetWeeklyInsight()
        {
            if (!HaveEnoughDataLocally())
            {
                OMENEventSource.Log.Info("GetWeeklyInsight not Enough data returning null");
                return null;
            }

            var startDate = GetDayTimeStampByOffsetFromToday(LAST_DAY);
            var endDate = GetDayTimeStampByOffsetFromToday(LAST_7_DAYS);
            int currentWeekPlayTime = _gameTimeDataRepository.GetLastWeekGameTimeForAllGames(startDate, endDate); // today minus 1  to now minus 7
            OMENEventSource.Log.Info($"{nameof(GetWeeklyInsight)} {nameof(currentWeekPlayTime)} : {currentWeekPlayTime}");

            startDate = GetDayTimeStampByOffsetFromToday(LAST_7_DAYS);
            endDate = GetDayTimeStampByOffsetFromToday(LAST_14_DAYS);
            int lastWeekPlayTime = _gameTimeDataRepository.GetLastWeekGameTimeForAllGames(startDate, endDate);  // now  minus 7 to now minus 14
            OMENEventSource.Log.Info($"{nameof(GetWeeklyInsight)} {nameof(lastWeekPlayTime)} : {lastWeekPlayTime}");

            if (lastWeekPlayTime == 0 && currentWeekPlayTime == 0)
            {
                return 0;
            }

            if (lastWeekPlayTime == 0)
            {
                OMENEventSource.Log.Info("lastWeekPlayTime  is zero return 100");
                return 100;
            }

            if (currentWeekPlayTime == 0)
            {
                OMENEventSource.Log.Info("currentWeekPlayTime  is zero return -100");
                return -100;
            }

            // The change is taken relative to the older week and truncated toward zero by the int
            // cast. For example, 150 against 120 gives 0.25, which returns 25. 100 against 300
            // gives -0.666…, which returns -66.
            var percent = (double)(currentWeekPlayTime - lastWeekPlayTime) / lastWeekPlayTime;
            OMENEventSource.Log.Info($"{nameof(GetWeeklyInsight)} {nameof(percent)} : {percent}");

            return (int)(percent * 100);
        }

        /// <summary>
        /// Requires at least 14 days since awareness started, so both weekly windows can hold data;
        /// a zero or unset (-1) start time means awareness never began.
        /// </summary>
        public virtual bool HaveEnoughDataLocally()
        {
            if (_store.AwarenessStartTime <= 0)
            {
                return false;
            }

            var awarenessStartTime = _store.AwarenessStartTime;
            var awarenessStartDate = DateTimeUtil.EpochSecondsToDateTime(awarenessStartTime);

            // Math.Abs turns -14 into 14 days. For example, a start on the 1st makes this true
            // from the 15th onward.
            return DateTime.Today >= awarenessStartDate.AddDays(Math.Abs(LAST_14_DAYS));
        }

        public bool StoreGameTimeForToday(string gameId, int duration)
        {
            var storedGame = new GameTimeEntry
            {
                ID = gameId,
                TimeStamp = GetDayTimeStampByOffsetFromToday(0),
            };
            // The existing duration is read and added, so calls accumulate. For example, 600
            // already stored plus 300 is written as 900.
            var existingDuration = _gameTimeDataRepository.GetGameTimeForGameByTimestamp(storedGame.ID, storedGame.TimeStamp);
            storedGame.Duration = duration + existingDuration;
            return _gameTimeDataRepository.AddGameTime(storedGame);
        }

        public bool DeleteAllTime()
        {
            return _gameTimeDataRepository.DeleteAllGameTimeData();
        }

        public bool DeleteOlderGameTime()
        {
            // The cutoff is 14 days back, the oldest bound that GetWeeklyInsight reads.
            var targetTime = GetDayTimeStampByOffsetFromToday(LAST_14_DAYS);
            return _gameTimeDataRepository.DeleteOlderData(targetTime);
        }
        public void SetUpMockDataForGame(string gameId)
        {
            var rand = new Random();
            // Writes one entry for today and one for each of the previous 13 days. Durations fall
            // in 1500–3599, because the upper bound of Random.Next is exclusive. Existing
            // durations are not added in.
            for (int i = 0; i < 14; i++)
            {
                var game = new GameTimeEntry
                {
                    ID = gameId,
                    TimeStamp = GetDayTimeStampByOffsetFromToday(-1 * i),
                    Duration = rand.Next(1500, 3600)
                };
                _gameTimeDataRepository.AddGameTime(game);
            }

        }

        internal virtual long GetDayTimeStampByOffsetFromToday(int offset)
        {
            // Every bucket and bound uses this same shifted local midnight, so calls made on the
            // same day give the same timestamp for the same offset.
            return DateTimeUtil.GetEpochSeconds(DateTime.Today.AddDays(offset));
        }
    }
}
