/*
 * Read only for Wave: Galaxy switches to Galaxy timings and sends no color.
 */
namespace Ixvevo.Bridge.Client.SDKs.MemoryLightingSDK.Enums
{
    public enum AnimationThemes
    {
        None,
        Galaxy
    }
}
