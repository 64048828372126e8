/*
 * Each value is the angle in its name divided by 90, so Rotation_270 is 3.
 */
namespace IXVEVO.Omen.LCDDisplayModule.Enums
{
    public enum RotationType
    {
        Rotation_0 = 0,
        Rotation_90 = 1,
        Rotation_180 = 2,
        Rotation_270 = 3
    }
}
