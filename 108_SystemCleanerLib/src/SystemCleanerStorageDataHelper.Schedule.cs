/*
 * Stores and computes the cleaner's schedule in global registry storage. Moments are kept as
 * DateTime tick counts and the daily clean time as an "H:M" string. Most getters write a default
 * back when nothing is stored, so the first read also initializes storage. The next auto clean
 * time depends on the weekly/monthly mode and walks forward from a recorded start tick until it
 * passes the current time. The next auto scan time is pushed forward whenever it has already gone
 * by.
 */
using System;
using IXVEVO.Omen.Core.Common.Extensions;

namespace SystemCleanerLib
{
    public partial class SystemCleanerStorageDataHelper
    {
        public void SetAutoCleanValue(int HH, int MM)
        {
            // Numbers are not zero-padded, so 9 and 5 are stored as "9:5".
            string _autoCleanTime = string.Format("{0}:{1}", HH, MM);
            GlobalStorage.SetValue(AutoCleanTime, _autoCleanTime);
        }
        public string GetAutoCleanTimeString()
        {
            object _value = GlobalStorage.GetValue(AutoCleanTime);
            // The "00:00" default is returned but not written back, unlike the other getters.
            if (null == _value) { return DefaultTimeStr; }
            return _value.ToString();
        }

        public void SetLastCleanTime()
        {
            GlobalStorage.SetValue(LastCleanTimeTick, DateTime.Now.Ticks);
        }
        public DateTime? GetLastCleanTime()
        {
            object _value = GlobalStorage.GetValue(LastCleanTimeTick);
            // Nothing stored, or an empty value, means no clean has been recorded yet.
            if (null == _value || _value.Equals(string.Empty)) { return null; }
            // The stored value is the tick count written by SetLastCleanTime.
            return new DateTime(long.Parse(_value.ToString()));
        }

        public DateTime? GetNextAutoScanTime()
        {
            object _value = GlobalStorage.GetValue(NextAutoScanTimeTick);
            long _tick = 0;
            // never scan before => next scan time = current time + 7 days
            if (null == _value || _value.Equals(string.Empty))
            {
                this.LogInfo("First time to check the next auto scan time");
                // On the first read the time is set to now plus 7 days and stored, so later calls
                // return the same moment.
                _tick = DateTime.Now.Ticks + TimeSpan.FromDays(DEFINED_AUTO_SCAN_PERIOD).Ticks;
                GlobalStorage.SetValue(NextAutoScanTimeTick, _tick);
            }
            else
            {
                this.LogInfo("Next auto scan time existed");
                _tick = long.Parse(_value.ToString());
                // need to check if skip the next auto scan time, if yes, set next scan time = current time + 5 mins
                if (DateTime.Now.Ticks > _tick)
                {
                    // A time already passed becomes now plus 5 minutes and is stored, so calls
                    // until then agree on it.
                    _tick = DateTime.Now.Ticks + TimeSpan.FromMinutes(5).Ticks;
                    GlobalStorage.SetValue(NextAutoScanTimeTick, _tick);
                }
            }
            return new DateTime(_tick);
        }
        /// <summary>
        /// Moves the next auto scan time on by 3 hours when busy, otherwise by the auto scan period.
        /// </summary>
        public void UpdateNextAutoScanTime(bool isBusy)
        {
            // This call can itself move an overdue time to now plus 5 minutes, and the adjustment
            // is added to that result. For example, when busy and overdue the new time is now + 5
            // min + 3 h.
            DateTime? _currentScanTime = GetNextAutoScanTime();
            long _tickAdjustment = isBusy ? TimeSpan.FromHours(3).Ticks : TimeSpan.FromDays(DEFINED_AUTO_SCAN_PERIOD).Ticks;
            long _nextAutoScanTick = _currentScanTime.Value.Ticks + _tickAdjustment;
            GlobalStorage.SetValue(NextAutoScanTimeTick, _nextAutoScanTick);
        }

        /// <summary>
        /// Get next clean time
        /// </summary>
        public DateTime? GetNextAutoCleanTime()
        {
            DateTime? _cleanTime = null;
            // Any stored mode other than 0 or 1 matches no case, and the method returns null.
            switch(GetWeeklyMonthlyConfig())
            {
                // weekly
                case 0:
                    _cleanTime = GetNextAutoCleanTimeByWeek();
                    break;
                // monthly
                case 1:
                    _cleanTime = GetNextAutoCleanTimeByMonth();
                    break;
            }
            return _cleanTime;
        }

        /// <summary>
        /// Rounds the start tick down to a multiple of 7 days counted from tick 0, which is a
        /// Monday, so index 0 of the options is Monday. It adds the clean time of day, then tries
        /// each enabled day of that week. If none of those is later than now, it jumps ahead by the
        /// recur interval in weeks.
        /// </summary>
        private DateTime? GetNextAutoCleanTimeByWeek()
        {
            object _value = GlobalStorage.GetValue(WeeklyRecurStartTimeTick);
            if (null == _value) { return null; }
            long _startTick = long.Parse(_value.ToString());
            DateTime? _returnValue = null;
            long _weekTick = TimeSpan.FromDays(7).Ticks;
            // Integer division truncates, so _currentTick is the Monday midnight at or before the
            // start tick.
            long _currentTick = _startTick / _weekTick * _weekTick;
            DateTime _retTime = DateTime.Parse(GetAutoCleanTimeString());
            // Adds 36,000,000,000 ticks per hour and 600,000,000 per minute; for example, 22:30
            // adds 22 × 36e9 + 30 × 6e8 ticks.
            long _retTick = _currentTick + _retTime.Hour * 36000000000 + _retTime.Minute * 600000000;
            int _recurWeek = GetWeeklyRecurValue();
            bool[] _options = {
                GetWeeklyDayOnOff(WeekDayEnum.Mon),
                GetWeeklyDayOnOff(WeekDayEnum.Tue),
                GetWeeklyDayOnOff(WeekDayEnum.Wed),
                GetWeeklyDayOnOff(WeekDayEnum.Thu),
                GetWeeklyDayOnOff(WeekDayEnum.Fri),
                GetWeeklyDayOnOff(WeekDayEnum.Sat),
                GetWeeklyDayOnOff(WeekDayEnum.Sun)
                };
            bool _isDone = false;
            int _recurWeekIndex = 1;
            // With no day enabled nothing is ever found, and the week-index cap below ends the
            // loop with null returned.
            while (!_isDone)
            {
                for (int i = 0; i < 7; i++)
                {
                    if (_isDone) { break; }
                    if (_options[i])
                    {
                        // The day offset i is counted from Monday, so i = 2 with a 22:30 clean
                        // time means Wednesday at 22:30 of the current week.
                        long _j = _retTick + i * TimeSpan.FromDays(1).Ticks;
                        DateTime? _t3 = new DateTime(_j);
                        if (_j > DateTime.Now.Ticks)
                        {
                            _isDone = true;
                            _returnValue = new DateTime(_j);
                        }
                    }
                }
                // With a recur value of 2 the index goes 1, 3, 5, ..., so the cap allows about 78
                // passes instead of 156.
                _recurWeekIndex += _recurWeek;
                _retTick += TimeSpan.FromDays(7).Ticks * _recurWeek;
                if (_recurWeekIndex > 156) { break; } // 3 years
            }
            return _returnValue;
        }
        /// <summary>
        /// Starts in the month of the recorded start tick and steps by the recur month count until
        /// the nth day at the clean time lies after now. The seconds are always 0.
        /// </summary>
        private DateTime? GetNextAutoCleanTimeByMonth()
        {
            object _value = GlobalStorage.GetValue(MonthlyRecurStartTimeTick);
            if (null == _value) { return null; }
            long startTick = long.Parse(_value.ToString());
            int[] _values = GetMonthlyValue();
            int _recurMonth = _values[0];
            int _nthDay = _values[1];
            DateTime _retTime = DateTime.Parse(GetAutoCleanTimeString());
            DateTime _sourceDate = new DateTime(startTick);
            DateTime _now = DateTime.Now;
            DateTime? _retValue = null;
            // This loop has no pass limit; it ends only when a date later than now is found.
            while (null == _retValue)
            {
                DateTime _thisMonth = new DateTime(_sourceDate.Year, _sourceDate.Month, 1, 0, 0, 0);
                DateTime _nextMonth = _thisMonth.AddMonths(1);
                // The day count is the tick gap between the first of this month and the first of
                // the next, divided by 864,000,000,000 ticks per day.
                int _totalDaysInCurrentMonth = Convert.ToInt32((_nextMonth.Ticks - _thisMonth.Ticks) / 864000000000);
                int _dayOfMonth = _nthDay;
                // A day past the month's end falls back to the last day; for example, nthDay 31 in
                // a 28-day February gives the 28th.
                if (_dayOfMonth > _totalDaysInCurrentMonth)
                {
                    _dayOfMonth = _totalDaysInCurrentMonth;
                }
                DateTime _ret = new DateTime(_sourceDate.Year, _sourceDate.Month, _dayOfMonth, _retTime.Hour, _retTime.Minute, 0);
                if (_ret.Ticks > _now.Ticks)
                {
                    _retValue = _ret;
                }
                // Only the year and month of _sourceDate are used above, so any clamping of its
                // day by AddMonths has no effect.
                _sourceDate = _sourceDate.AddMonths(_recurMonth);
            }
            return _retValue;
        }

        /// <summary>
        /// idx: 0 -> weekly, 1 -> monthly
        /// </summary>
        public void SetWeeklyMonthlyConfig(int index)
        {
            GlobalStorage.SetValue(WeeklyMonthlyConfig, index);
        }
        /// <summary>
        /// idx: 0 -> weekly, 1 -> monthly
        /// </summary>
        public int GetWeeklyMonthlyConfig()
        {
            // A missing mode is stored and returned as 0, weekly.
            object _value = GlobalStorage.GetValue(WeeklyMonthlyConfig);
            if (null == _value)
            {
                SetWeeklyMonthlyConfig(0);
                return 0;
            }
            // This is a direct unboxing cast, not a parse, so the stored object must come back as
            // a boxed int.
            return (int)_value;
        }

        public void SetWeeklyDayOnOff(WeekDayEnum day, bool isOn)
        {
            GlobalStorage.SetValue(day.ToString(), isOn);
        }
        public bool GetWeeklyDayOnOff(WeekDayEnum day)
        {

            // Each weekday's flag is stored under the enum's text name in global storage.
            object _value = GlobalStorage.GetValue(day.ToString());
            if (_value == null)
            {
                // Defaults written back on first read: Monday on and every other day off.
                if (day == WeekDayEnum.Mon)
                {
                    SetWeeklyDayOnOff(day, true);
                    _value = true;
                }
                else
                {
                    SetWeeklyDayOnOff(day, false);
                    _value = false;
                }
            }
            return bool.Parse(_value.ToString());
        }

        /// <summary>
        /// idx: how many week
        /// </summary>
        public void SetWeeklyRecurValue(int recurWeek)
        {
            GlobalStorage.SetValue(WeeklyRecurValue, recurWeek);
            // Setting the interval also resets the weekly start tick to now. The weekly
            // calculation rounds that tick down to its Monday.
            GlobalStorage.SetValue(WeeklyRecurStartTimeTick, DateTime.Now.Ticks);
        }
        /// <summary>
        /// idx: how many week
        /// </summary>
        public int GetWeeklyRecurValue()
        {
            object _value = GlobalStorage.GetValue(WeeklyRecurValue);
            if (null == _value)
            {
                SetWeeklyRecurValue(1);
                return 1;
            }
            return int.Parse(_value.ToString());
        }

        public void SetMonthlyValue(int month, int nthDay)
        {
            GlobalStorage.SetValue(MonthlyValue_Month, month);
            GlobalStorage.SetValue(MonthlyValue_nthDay, nthDay);
            // Setting the monthly values resets the monthly start tick to now, so counting
            // restarts from the current month.
            GlobalStorage.SetValue(MonthlyRecurStartTimeTick, DateTime.Now.Ticks);
        }
        public int[] GetMonthlyValue()
        {
            int[] ret = {1, 1};
            object _finalValue = GlobalStorage.GetValue(MonthlyValue_Month);
            object _clockValue = GlobalStorage.GetValue(MonthlyValue_nthDay);
            // If either part is missing, both are reset to 1 and 1, and the start tick is reset to
            // now.
            if (null == _finalValue || null == _clockValue)
            {
                SetMonthlyValue(1, 1);
                return ret;
            }
            ret[0] = _finalValue == null ? 1 : int.Parse(_finalValue.ToString());
            ret[1] = _clockValue == null ? 1 : int.Parse(_clockValue.ToString());
            return ret;
        }
    }
}
