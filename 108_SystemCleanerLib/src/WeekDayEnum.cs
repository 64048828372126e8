/*
 * Weekdays numbered like System.DayOfWeek: Sunday 0, Monday 1, through Saturday 6.
 */
namespace SystemCleanerLib
{
    public enum WeekDayEnum
    {
        Mon = 1,
        Tue = 2,
        Wed = 3,
        Thu = 4,
        Fri = 5,
        Sat = 6,
        Sun = 0,
    }
}
