/*
 * Selects which command table GetCommandTable builds for SetAnimationEffect.
 */
namespace Ixvevo.Bridge.Client.SDKs.MemoryLightingSDK.Enums
{
    public enum AnimationEffect
    {
        Wave,
        Breathing,
        Blinking,
        ColorCycle
    }
}
