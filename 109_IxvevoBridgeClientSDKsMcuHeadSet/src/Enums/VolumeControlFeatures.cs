/*
 * Selects which volume range attribute is meant: maximum, minimum or step.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Enums
{
    enum VolumeControlFeatures
    {
        MaxValue,
        MinValue,
        StepValue
    }
}
