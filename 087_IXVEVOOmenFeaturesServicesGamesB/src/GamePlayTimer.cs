/*
 * Sends daily played-time analytics through a one-shot System.Threading.Timer that first fires ten
 * seconds after Start; each SendPlayedTime run then reschedules it. Each run counts whole days
 * since the last scan time kept by OmenCommandCenterSettingsProvider, reports per-game seconds for
 * each of those days, and stores the start of the current day as the new scan time. GameManager
 * supplies the shared game time service and calls Start and Stop.
 */
using System;
using System.Globalization;
using System.Threading;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Utilities.Settings;
using IXVEVO.Omen.Features.Services.Games.Common.GameList;
using IXVEVO.Omen.Features.Services.Games.Common.GameTime;
using IXVEVO.Omen.Features.Services.Games.Common.Repository;

namespace IXVEVO.Omen.Features.Services.Games.Background
{
    public class GamePlayTimer
    {
        private const string LAST_SCAN_GAME_PLAYED_TIME_REGISTRY_KEY = "LastScanGamePlayedTime";
        private const string SCAN_GAME_PLAYED_TIME_INTERVAL_REGISTRY_KEY = "ScanGamePlayedTimeInterval";

        private const int SEND_GAME_TIME_DELAY_SEC = 10;
        /// <summary>
        /// Passed as the constructor's period, but every Change call below uses period 0, so the
        /// timer fires only when rescheduled.
        /// </summary>
        private const int SEND_GAME_TIME_TIMER_INTERVAL = 1000 * 60 * 60 * 24;
        private const int SECONDS_IN_DAY = 60 * 60 * 24;
        private static readonly CultureInfo _culture = CultureInfo.GetCultureInfo("en-us");
        private const string GA_DATE_FORMAT = "yyyy-MM-ddZzzz";

        private readonly Timer _timer;
        private readonly IGamesRepository _gamesRepository;
        private readonly IGameTimeService _gameTimeLogic;
        private readonly IGameAwarenessStore _gameAwarenessStore;

        public GamePlayTimer(IGameTimeService gameTimeService, IGamesRepository gamesRepository)
        {
            _gameTimeLogic = gameTimeService;
            _gamesRepository = gamesRepository;
            _gameAwarenessStore = new GameAwarenessStore();
            // Created stopped with Timeout.Infinite; Start arms it.
            _timer = new Timer(SendPlayedTime, null, Timeout.Infinite, SEND_GAME_TIME_TIMER_INTERVAL);
        }

        public void Start()
        {
            this.LogInfo($"scan game played time delay start by {SEND_GAME_TIME_DELAY_SEC} sec");
            _timer.Change(SEND_GAME_TIME_DELAY_SEC * 1000, 0);
        }


        /// <summary>
        /// A missing or zero stored value falls back to exactly one day before now, so a first run
        /// reports the previous day.
        /// </summary>
        internal long GetLastScanTime(long now)
        {
            OmenCommandCenterSettingsProvider.TryGetValueFromRoot<long>(LAST_SCAN_GAME_PLAYED_TIME_REGISTRY_KEY,
                out var lastScanGamePlayedTime);

            this.LogInfo($"Last scan game play time at:{lastScanGamePlayedTime}");

            if(lastScanGamePlayedTime == 0)
            {
                // if no lastScanGamePlayedTime record, set to yesterday
                lastScanGamePlayedTime = now - SECONDS_IN_DAY;
            }

            this.LogInfo($"Last scan game play time at:{lastScanGamePlayedTime} after adjustment");

            return lastScanGamePlayedTime;
        }

        /// <summary>
        /// Counts calendar days between the two times' dates and ignores the time of day: a last
        /// scan late on one day and a now early two days later gives 2. Zero means nothing is due.
        /// </summary>
        internal int GetNotSentDays(long now, long lastScanGamePlayedTime)
        {
            var currenttDate = DateTimeUtil.EpochSecondsToDateTime(now).Date;
            return Convert.ToInt32(
                Math.Floor(currenttDate.Subtract(
                    DateTimeUtil.EpochSecondsToDateTime(lastScanGamePlayedTime).Date).TotalDays));
        }

        /// <summary>
        /// A stored interval overrides the default; otherwise this is the seconds until one minute
        /// after the next day starts, e.g. 3660 when now is 23:00 on the converted clock.
        /// </summary>
        internal long GetNextScanInterval(long now)
        {
            OmenCommandCenterSettingsProvider.TryGetValueFromRoot(SCAN_GAME_PLAYED_TIME_INTERVAL_REGISTRY_KEY,
                out long nextScanIntervalInSec);

            if(nextScanIntervalInSec == 0)
            {
                var nextTime = DateTimeUtil.EpochSecondsToDateTime(now).Date.AddDays(1);
                nextScanIntervalInSec =
                    DateTimeUtil.GetEpochSeconds(nextTime.AddMinutes(1)) - now;
            }

            this.LogInfo($"Next send game play time at:{nextScanIntervalInSec}");

            return nextScanIntervalInSec;
        }

        /// <summary>
        /// Reports each day from the last scan's date up to the day before now's date, so days = 2
        /// covers the last scan's day and the following one. The first day is measured from the
        /// exact last scan time to that day's last second, and later days use whole-date totals.
        /// Unknown and non-game IDs are skipped, and a failure on one ID is logged without stopping
        /// the rest.
        /// </summary>
        internal void SendGA(long now, long lastScanGamePlayedTime, int days)
        {

            var startDate = DateTimeUtil.EpochSecondsToDateTime(lastScanGamePlayedTime).Date;

            var startTimestamp = DateTimeUtil.GetEpochSeconds(startDate);
            var endTimestamp =
                DateTimeUtil.GetEpochSeconds(DateTimeUtil.EpochSecondsToDateTime(now).Date.AddSeconds(-1));

            this.LogInfo($"get all game ids time period: {startTimestamp} to {endTimestamp}");
            this.LogInfo(
                $"get all game ids time period: {DateTimeUtil.EpochSecondsToDateTime(startTimestamp).ToString("yyyy-MM-dd HH:mm:ss")} to {DateTimeUtil.EpochSecondsToDateTime(endTimestamp).ToString("yyyy-MM-dd HH:mm:ss")}");
            // IDs are looked up from the exact last scan time rather than startDate, up to one
            // second before the current day began.
            var ids = _gameTimeLogic.GetAllGameIdsByTimePeriod(lastScanGamePlayedTime, endTimestamp);

            if(ids != null && ids.Count > 0)
            {
                this.LogInfo($"game ids : {string.Join(",", ids)}");

                foreach(var id in ids)
                {
                    try
                    {
                        var app = _gamesRepository.GetAppByID(id);
                        if(app == null)
                        {
                            this.LogInfo($"Get App by gameId is null.");
                            continue;
                        }

                        if(app.AppType != App.APPTYPE_GAME)
                        {
                            this.LogInfo($"App type is not Game.");
                            continue;
                        }

                        for(int i = 0; i < days; i++)
                        {
                            var date = startDate.AddDays(i);
                            int time = 0;
                            if(i == 0)
                            {
                                time = _gameTimeLogic.GetGameTimeByTimePeriod(id, lastScanGamePlayedTime,
                                    DateTimeUtil.GetEpochSeconds(date.AddDays(1).AddSeconds(-1)));
                            }
                            else
                            {
                                time = _gameTimeLogic.GetGameTimeByDate(id, date);
                            }

                            // Days with no recorded time send nothing.
                            if(time > 0)
                            {
                                var label = app.GetMetaDataId() + "_" +
                                                    date.ToString(GA_DATE_FORMAT, _culture);
                                GamesAnalytics.SendGamePlayedTimeEvent(label,
                                    time);
                                this.LogInfo($"send GA label: {label}, value: {time}");
                            }
                        }
                    }
                    catch(Exception e)
                    {
                        this.LogException(e,"");
                    }
                }
            }
        }

        /// <summary>
        /// Timer callback. Returning while game awareness is off also skips the rescheduling at the
        /// end, so the timer stays idle until Start is called again.
        /// </summary>
        internal void SendPlayedTime(object args)
        {
            if(!_gameAwarenessStore.IsGameAwarenessEnabled)
            {
                return;
            }

            this.LogTrace("");

            var now = DateTimeOffset.Now.ToUnixTimeSeconds();

            var lastScanGamePlayedTime = GetLastScanTime(now);

            var days = GetNotSentDays(now, lastScanGamePlayedTime);

            this.LogInfo($"days not sent: {days}");

            if(days > 0)
            {
                SendGA(now, lastScanGamePlayedTime, days);

                // Stores the start of the current day, so the next run counts days from today's
                // date and today is sent only once it has ended.
                OmenCommandCenterSettingsProvider.TrySetValueToRoot(LAST_SCAN_GAME_PLAYED_TIME_REGISTRY_KEY,
                    DateTimeUtil.GetEpochSeconds(DateTimeUtil.EpochSecondsToDateTime(now).Date));
            }


            var nextScanIntervalInSec = GetNextScanInterval(now);

            this.LogInfo(
                $"next send gametime interval: {TimeSpan.FromSeconds(nextScanIntervalInSec)}");

            // Re-arms the one-shot timer; the interval is in seconds and is converted to
            // milliseconds.
            _timer.Change(nextScanIntervalInSec * 1000, 0);
        }

        /// <summary>
        /// Disposing the timer ends all further scans.
        /// </summary>
        internal void Stop()
        {
            _timer?.Dispose();
        }
    }
}
