/*
 * Selects the dynamic bass setting a call targets: level (0) or cutoff frequency (1).
 */
namespace Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Enums
{
    public enum DynamicBassFeatures
    {
        BassLevel,
        CutOffFrequency
    }
}
