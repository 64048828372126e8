/*
 * Response-time settings: Lv01 to Lv05 take 0 to 4, then named speeds follow on from Off at 5.
 */
namespace IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums
{
    public enum ResponseTime
    {
        Lv01,
        Lv02,
        Lv03,
        Lv04,
        Lv05,
        Off,
        Fast,
        Faster,
        Fastest,
        Standard,
        FaceRaceEsports
    }
}
