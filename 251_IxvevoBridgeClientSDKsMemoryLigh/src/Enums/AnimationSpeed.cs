/*
 * Picks the Fast, Medium or Slow timing constant for each effect.
 */
namespace Ixvevo.Bridge.Client.SDKs.MemoryLightingSDK.Enums
{
    public enum AnimationSpeed
    {
        Slow,
        Medium,
        Fast
    }
}
