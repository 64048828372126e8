/*
 * Seven response-time levels. SetPerformanceData sends each one as its ordinal, from Lv01 as 0
 * through Lv07 as 6.
 */
namespace IXVEVO.Omen.AccessoryDisplayPerformanceModule.Enums
{
    public enum ResponseTime
    {
        Lv01,
        Lv02,
        Lv03,
        Lv04,
        Lv05,
        Lv06,
        Lv07
    }
}
