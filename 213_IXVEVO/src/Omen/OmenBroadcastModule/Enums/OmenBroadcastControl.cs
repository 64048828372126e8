/*
 * Camera or audio selector, carried by TeachingTipLaunchEvent and TeachingTipData.
 */
namespace IXVEVO.Omen.OmenBroadcastModule.Enums
{
    public enum OmenBroadcastControl
    {
        Camera = 0,
        Audio = 1
    }
}
