/*
 * Response time levels, sent to and read from VCP 0xE3 as raw numbers from 0.
 */
namespace IXVEVO.Omen.TurbulencePerformanceModule.Enums
{
    public enum ResponseTime
    {
        Lv01 = 0,
        Lv02,
        Lv03,
        Lv04
    }
}
