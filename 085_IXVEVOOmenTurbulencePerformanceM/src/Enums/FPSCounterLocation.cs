/*
 * FPS counter positions, sent to and read from VCP code 0xEE as raw numbers.
 */
namespace IXVEVO.Omen.TurbulencePerformanceModule.Enums
{
    public enum FPSCounterLocation
    {
        None = 0,
        TopLeft = 0x1,
        TopRight = 0x3,
        BottomLeft = 0x4,
        BottomRight = 0x6
    }
}
